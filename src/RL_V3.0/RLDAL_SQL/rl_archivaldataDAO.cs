/*
 * Reads and writes rl_archivaldata, one row per employee keyed by A1, with values bound as
 * positional $n parameters. The count and list queries share one filter on staff text and
 * department id, so the total they report matches the rows paged through. Each section update
 * names a contiguous run of A columns and passes through update_section into update_all.
 * update_all builds a single UPDATE whose WHERE clause uses the parameter position of A1 among the
 * names it is given.
 */
using LS.DAL_SQL;
using LS.Model;
using System;
using System.Linq;

namespace RL.DAL_SQL
{
    /// <summary>
    /// 劳资档案 rl_archivaldata，A1(职工号)为键
    /// </summary>
    public class rl_archivaldataDAO
    {
        /// <summary>
        /// The result is "A1", "A2" … "A57", without picurl. The quotes keep the upper-case names
        /// that the create statement used, because PostgreSQL folds unquoted names to lower case.
        /// </summary>
        private static readonly string strColumns = string.Join(", ", Enumerable.Range(1, 57).Select(n => "\"A" + n + "\""));

        //$1 职工（"" 为全部，否则 A1 或 A2 含之），$2 部门字典id（"所有" 为全部）
        private const string strWhere = " where ($2 = '所有' or \"A4\" = $2) and ($1 = '' or strpos(\"A1\", $1) > 0 or strpos(\"A2\", $1) > 0)";

        /// <summary>
        /// Uses the same strWhere as selectList, so this count is the total behind the pages. For
        /// example, strStaff "李" with "所有" counts every row whose A1 or A2 contains 李.
        /// </summary>
        public transitinfo selectconn(string strStaff, string strDepartment)
        {
            return DbHelperSQL.GetCount("select count(*) from rl_archivaldata" + strWhere, strStaff, strDepartment);
        }

        public datasetinfo selectList(int nPageStart, int Record_Per_Page, string strStaff, string strDepartment)
        {
            // $3 is a row offset, not a page number (10 for the second page of 10). Ordering by A1
            // keeps the pages stable between calls.
            return DbHelperSQL.Query("select " + strColumns + " from rl_archivaldata" + strWhere + " order by \"A1\" offset $3 limit $4", strStaff, strDepartment, nPageStart, Record_Per_Page);
        }

        public datasetinfo selectListA1(string strA1)
        {
            // Returns one row, or an empty table if A1 is unknown, since A1 is the primary key.
            return DbHelperSQL.Query("select " + strColumns + " from rl_archivaldata where \"A1\" = $1", strA1);
        }

        public datasetinfo selectListA1()
        {
            return DbHelperSQL.Query("select \"A1\" from rl_archivaldata");
        }

        public datasetinfo selecPhotoA1(string strA1)
        {
            return DbHelperSQL.Query("select picurl from rl_archivaldata where \"A1\" = $1", strA1);
        }

        /// <summary>
        /// 写档案 A1 的一段字段，自 A+nFrom 起
        /// </summary>
        private transitinfo update_section(int nFrom, string A1, params string[] arrValues)
        {
            // Builds the column names in the same order as the values. For update_xueli, nFrom 20
            // with 9 values gives A1, A20..A28.
            string[] arrA = new[] { "A1" }.Concat(Enumerable.Range(nFrom, arrValues.Length).Select(n => "A" + n)).ToArray();
            // A1 goes first in both arrays, so update_all finds it at index 0 and matches on $1.
            // It is also set to its own value.
            return update_all(arrA, new[] { A1 }.Concat(arrValues).ToArray());
        }

        public transitinfo update_jiben(string A1, string A2, string A3, string A4, string A5, string A6, string A7, string A8, string A9, string A10, string A11, string A12, string A13, string A14, string A15, string A16, string A17, string A18, string A19)
        {
            // These 18 values cover A2..A19. Together with the xueli (A20..A28), gongzuo
            // (A29..A46) and zhicheng (A47..A57) runs, they cover A2..A57 without overlap.
            return update_section(2, A1, A2, A3, A4, A5, A6, A7, A8, A9, A10, A11, A12, A13, A14, A15, A16, A17, A18, A19);
        }

        public transitinfo update_xueli(string A1, string A20, string A21, string A22, string A23, string A24, string A25, string A26, string A27, string A28)
        {
            return update_section(20, A1, A20, A21, A22, A23, A24, A25, A26, A27, A28);
        }

        public transitinfo update_gongzuo(string A1, string A29, string A30, string A31, string A32, string A33, string A34, string A35, string A36, string A37, string A38, string A39, string A40, string A41, string A42, string A43, string A44, string A45, string A46)
        {
            return update_section(29, A1, A29, A30, A31, A32, A33, A34, A35, A36, A37, A38, A39, A40, A41, A42, A43, A44, A45, A46);
        }

        public transitinfo update_zhicheng(string A1, string A47, string A48, string A49, string A50, string A51, string A52, string A53, string A54, string A55, string A56, string A57)
        {
            return update_section(47, A1, A47, A48, A49, A50, A51, A52, A53, A54, A55, A56, A57);
        }

        public transitinfo update_picurl(string A1, string strPicurl)
        {
            // picurl lies outside strColumns, so it is written only here and read through
            // selecPhotoA1.
            return update_all(new[] { "A1", "picurl" }, new[] { A1, strPicurl });
        }

        /// <summary>
        /// 按列名写档案，以列 "A1" 的值定位
        /// </summary>
        public transitinfo update_all(string[] arrA, string[] arrB)
        {
            // For {"A1", "picurl"} this gives "A1" = $1, "picurl" = $2. Column names go into the
            // SQL text and only the values are bound, so arrB must match arrA in length and order.
            string strSet = string.Join(", ", arrA.Select((a, i) => "\"" + a + "\" = $" + (i + 1)));
            // arrA must contain "A1". Without it, IndexOf gives -1 and the placeholder becomes $0,
            // which matches no bound parameter.
            return DbHelperSQL.ExecuteSql("update rl_archivaldata set " + strSet + " where \"A1\" = $" + (Array.IndexOf(arrA, "A1") + 1), arrB);
        }

        public transitinfo insstaff(string strNumber, string strName)
        {
            // Only the key and the name are filled; every other column stays null until a section
            // update.
            return DbHelperSQL.ExecuteSql("insert into rl_archivaldata (\"A1\", \"A2\") values ($1, $2)", strNumber, strName);
        }

        public transitinfo delstaff(string strNumber)
        {
            return DbHelperSQL.ExecuteSql("delete from rl_archivaldata where \"A1\" = $1", strNumber);
        }
    }
}
