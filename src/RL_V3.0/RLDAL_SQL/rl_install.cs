/*
 * Creates the RL tables and seeds their fixed rows: field labels, the code dictionary, the archive
 * with A1..A57 plus picurl, the change history and the rank list. Most of the create statements
 * fail if their table already exists; ins_rlrank alone uses "if not exists" and skips ranks that
 * are present, so only it can be rerun as is. ins_postanddepartment copies from rl_archivaldata
 * and ins_Field_postanddepartment writes to rl_fieldname, so both must run after those tables
 * exist.
 */
using LS.DAL_SQL;
using LS.Model;
using System;
using System.Linq;

namespace RL.DAL_SQL
{
    public class rl_install
    {
        /// <summary>
        /// 字段名表
        /// </summary>
        public transitinfo createTable_fieldname()
        {
            return DbHelperSQL.ExecuteSql("create table rl_fieldname (id serial primary key, fieldid text, fieldname text)");
        }

        public transitinfo ins_fieldname(string strFieldid, string strFieldname)
        {
            return DbHelperSQL.ExecuteSql("insert into rl_fieldname (fieldid, fieldname) values ($1, $2)", strFieldid, strFieldname);
        }

        /// <summary>
        /// 字典表：fieldid 字段，fielditems 字典项，heigherlevelid 上级项（"0" 为顶级）
        /// </summary>
        public transitinfo createTable_fielddict()
        {
            // heigherlevelid is text, so the top-level marker is compared as the string "0".
            return DbHelperSQL.ExecuteSql("create table rl_fielddict (id serial primary key, fieldid text, fielditems text, heigherlevelid text)");
        }

        /// <summary>
        /// 劳资档案表：A1(职工号)..A57 及照片
        /// </summary>
        public transitinfo createTable_Archivaldata()
        {
            // Range(2, 56) yields A2..A57 (2 + 56 − 1 = 57). A1 is the text primary key, so a
            // duplicate staff number is rejected. Every column is text, so dictionary ids are
            // stored as text.
            string strColumns = string.Join(", ", Enumerable.Range(2, 56).Select(n => "\"A" + n + "\" text"));
            return DbHelperSQL.ExecuteSql("create table rl_archivaldata (\"A1\" text primary key, " + strColumns + ", picurl text)");
        }

        /// <summary>
        /// 人事异动历史表：部门(A4)、岗位(A33)、异动日期
        /// </summary>
        public transitinfo createTable_postanddepartment()
        {
            // A1 is not a key here, so one employee gets a row for each snapshot.
            return DbHelperSQL.ExecuteSql("create table rl_postanddepartment (id serial primary key, \"A1\" text, \"A4\" text, \"A33\" text, changedate timestamp)");
        }

        public transitinfo ins_Field_postanddepartment()
        {
            // This label is the 58th, after the 57 column labels the tests count.
            return ins_fieldname("changedate", "异动日期");
        }

        /// <summary>
        /// 记下每份档案现在的部门与岗位
        /// </summary>
        public transitinfo ins_postanddepartment()
        {
            // Copies every archive row with its current A4 and A33. now() gives one timestamp for
            // the whole statement, and each run adds another full set of rows.
            return DbHelperSQL.ExecuteSql("insert into rl_postanddepartment (\"A1\", \"A4\", \"A33\", changedate) select \"A1\", \"A4\", \"A33\", now() from rl_archivaldata");
        }

        /// <summary>
        /// 职称级别表，缺表时建，缺项时补
        /// </summary>
        public transitinfo ins_rlrank()
        {
            transitinfo trinfo = DbHelperSQL.ExecuteSql("create table if not exists rl_rank (id serial primary key, rankname text)");
            // If the table can't be created, the insert would also fail, so the first error is
            // returned.
            if (trinfo.nException > 0)
            {
                return trinfo;
            }
            // "with ordinality" numbers the five names 1..5, and "order by n" inserts them in that
            // order so the serial ids follow the list. "not exists" skips names that are already
            // present, so a rerun adds 0 rows.
            return DbHelperSQL.ExecuteSql("insert into rl_rank (rankname) select r from unnest(array['正高级', '副高级', '中级', '初级', '员级']) with ordinality as t(r, n) where not exists (select 1 from rl_rank where rankname = r) order by n");
        }
    }
}
