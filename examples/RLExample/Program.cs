/*
 * Drives RL once against the database: it installs the RL tables, resets ls_staff to two people
 * and calls updateA1, then looks up the top-level 办公室 department id and writes the basic section
 * of archive 1001 with it. It then prints a list page, its pager HTML and every column of 1001.
 * Results are printed, not checked, but the lines that index Rows[0] throw if their query returned
 * no row.
 */
using LS.DAL_SQL;
using RL.BLL;
using System;
using System.Data;

namespace RLExample
{
    /// <summary>
    /// 宿主的一份工作：安装组件，添两名员工并同步档案，填一份基本信息，列出档案
    /// </summary>
    class Program
    {
        static void Main()
        {
            LS.Model.transitinfo trinfo = new RL_Install().createTable_rl();
            Console.WriteLine("createTable_rl: nException=" + trinfo.nException + " " + trinfo.strFail);

            // Emptying ls_staff first leaves exactly 1001 and 1002 for updateA1, which the tests
            // expect to make the archives follow the staff table.
            DbHelperSQL.ExecuteSql("delete from ls_staff");
            DbHelperSQL.ExecuteSql("insert into ls_staff (证件号, 姓名) values ('1001', '张三'), ('1002', '李四')");
            RL_List list = new RL_List();
            Console.WriteLine("updateA1: nException=" + list.updateA1().nException);

            // Parent "0" selects a top-level item, and the rows are ordered by id, so Rows[0] is
            // the lowest matching id.
            LS.Model.datasetinfo dsinfo = list.select_dictid("A4", "办公室", "0");
            string strOffice = dsinfo.ds.Tables[0].Rows[0][0].ToString();
            Console.WriteLine("select_dictid A4 办公室: nException=" + dsinfo.nException + " id=" + strOffice);
            // The values after A1 fill A2..A19 in order, so strOffice lands in A4 and "北京市东城区" in
            // A15.
            trinfo = list.update_jiben("1001", "张三", "110101199001011234", strOffice, "", "", "北京", "1990-01-01", "", "", "", "", "", "", "北京市东城区", "100010", "", "13800000000", "zhangsan@example.com");
            Console.WriteLine("update_jiben 1001: nException=" + trinfo.nException + " rows=" + trinfo.rowsnum);

            dsinfo = list.select_list(10, 1, "", "所有");
            Console.WriteLine("select_list 所有: nException=" + dsinfo.nException + " count=" + dsinfo.dsrowscount);
            foreach (DataRow row in dsinfo.ds.Tables[0].Rows)
            {
                Console.WriteLine("  " + row["A1"] + " " + row["A2"] + " " + row["A4"]);
            }
            LS.Model.allowpaging allowpage = list.PageHtml(10, 1, "rl_list.aspx", "", "所有");
            Console.WriteLine("PageHtml: nException=" + allowpage.nException + " " + allowpage.strHtml);

            dsinfo = list.selectListA1("1001");
            Console.WriteLine("selectListA1 1001: nException=" + dsinfo.nException);
            // Prints each column of the first row and throws if 1001 has no archive.
            foreach (DataColumn col in dsinfo.ds.Tables[0].Columns)
            {
                Console.WriteLine("  " + col.ColumnName + "=" + dsinfo.ds.Tables[0].Rows[0][col]);
            }
        }
    }
}
