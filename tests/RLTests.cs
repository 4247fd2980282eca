/*
 * xUnit tests that drive RL_List and RL_Install against a live PostgreSQL database. The
 * constructor runs before each test: it drops rl_rank, empties ls_staff, makes sure ls_oa01 lists
 * 'rl', installs, and builds archives for 001..003 through updateA1. The helpers Sql, Count,
 * DictId and Archive read and write directly through DbHelperSQL, so each test checks what was
 * stored rather than only what the business layer returns.
 */
using LS.DAL_SQL;
using RL.BLL;
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace RL.Tests
{
    // One class: the tests share the database, so xunit runs them one after another.
    public class RLTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own RL_List.
        /// </summary>
        private RL_List list = new RL_List();

        // Each test starts from a fresh install with staff 001 张三, 002 李四, 003 王五 and their archives.
        public RLTests()
        {
            // Dropping rl_rank makes install rebuild it from nothing. The not-exists guard keeps a
            // single 'rl' row in ls_oa01 across runs, and without that row install answers "不用安装".
            Sql("drop table if exists rl_rank; delete from ls_staff; insert into ls_oa01 (component) select 'rl' where not exists (select 1 from ls_oa01 where component = 'rl')");
            // The tables from the previous test already exist, so this also checks that install
            // replaces them instead of failing.
            Assert.Equal(0, new RL_Install().createTable_rl().nException);
            Sql("insert into ls_staff (证件号, 姓名) values ('001', '张三'), ('002', '李四'), ('003', '王五')");
            Assert.Equal(0, list.updateA1().nException);
        }

        private static void Sql(string strSql)
        {
            // A failed setup statement fails the test at once instead of surfacing later as a
            // wrong count.
            Assert.Equal(0, DbHelperSQL.ExecuteSql(strSql).nException);
        }

        private static int Count(string strSql)
        {
            return DbHelperSQL.GetCount(strSql).rowscount;
        }

        private string DictId(string strFieldid, string strFielditems)
        {
            // Parent "0" selects a top-level item; Rows[0] is the lowest id and throws if the item
            // is absent.
            return list.select_dictid(strFieldid, strFielditems, "0").ds.Tables[0].Rows[0][0].ToString();
        }

        private static DataRow Archive(string strA1)
        {
            // Throws if strA1 has no archive, so a missing row fails the test directly.
            return DbHelperSQL.Query("select * from rl_archivaldata where \"A1\" = '" + strA1 + "'").ds.Tables[0].Rows[0];
        }

        // 001 and 002 in 办公室, 001 男
        private void PutInOffice()
        {
            // Stores dictionary ids as the application does, so the list and detail reads have
            // codes to turn into text.
            Sql("update rl_archivaldata set \"A4\" = '" + DictId("A4", "办公室") + "' where \"A1\" in ('001', '002')");
            Sql("update rl_archivaldata set \"A5\" = '" + DictId("A5", "男") + "' where \"A1\" = '001'");
        }

        [Fact]
        public void Install_MakesEachTableAnewAndOnlyWhereTheComponentIsListed()
        {
            // Packs three counts into one number: labels × 10000 + dictionary × 100 + ranks. For
            // 58, 20 and 5 that is 582005. It holds while the last two counts stay under 100.
            string strCounts = "select (select count(*) from rl_fieldname) * 10000 + (select count(*) from rl_fielddict) * 100 + (select count(*) from rl_rank)";
            Assert.Equal(58 * 10000 + 20 * 100 + 5, Count(strCounts));//57 labels + the history's date
            // The same totals after a second install mean the seeds were not duplicated.
            Assert.Equal(0, new RL_Install().createTable_rl().nException);
            Assert.Equal(58 * 10000 + 20 * 100 + 5, Count(strCounts));
            // updateA1 has not run since the reinstall, so the rebuilt archive table is empty.
            Assert.Equal(0, Count("select count(*) from rl_archivaldata"));//made anew

            // With the component unlisted, install must refuse and must not recreate the dropped
            // table.
            Sql("drop table rl_fielddict; delete from ls_oa01 where component = 'rl'");
            Assert.Equal("不用安装", new RL_Install().createTable_rl().strFail);
            Assert.Equal(0, new LS.DAL_SQL.ls_install().selectTable("rl_fielddict").rowsnum);
        }

        [Fact]
        public void SelectList_FiltersPagesAndShowsCodesAsText()
        {
            PutInOffice();
            // Page size 2, page 1: the total is still 3, but only 001 and 002 come back. Page 2
            // holds 003.
            LS.Model.datasetinfo dsinfo = list.select_list(2, 1, "", "所有");
            Assert.Equal(3, dsinfo.dsrowscount);
            Assert.Equal(new[] { "001", "002" }, dsinfo.ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["A1"].ToString()));
            Assert.Equal("003", list.select_list(2, 2, "", "所有").ds.Tables[0].Rows[0]["A1"]);

            // The department is passed as its text, and A4/A5 come back as text rather than ids.
            dsinfo = list.select_list(10, 1, "", "办公室");
            Assert.Equal(2, dsinfo.dsrowscount);
            Assert.Equal("办公室", dsinfo.ds.Tables[0].Rows[0]["A4"]);
            Assert.Equal("男", dsinfo.ds.Tables[0].Rows[0]["A5"]);

            // "李" matches 002 through its name 李四, and only 002 is in 办公室 with that name.
            dsinfo = list.select_list(10, 1, "李", "办公室");
            Assert.Equal("002", dsinfo.ds.Tables[0].Rows.Cast<DataRow>().Single()["A1"]);

            // A page size of 0 is reported as an error.
            Assert.Equal(1, list.select_list(0, 1, "", "所有").nException);//no page size

            // With the archive table gone, the query fails, and the failure must be added to
            // ls_exception.
            Sql("drop table rl_archivaldata");
            int nLogged = Count("select count(*) from ls_exception");
            Assert.Equal(1, list.select_list(10, 1, "", "所有").nException);
            Assert.True(Count("select count(*) from ls_exception") > nLogged);
        }

        [Fact]
        public void PageHtml_LinksTheOtherPagesOfTheFilteredList()
        {
            PutInOffice();
            // With page size 1 and two matching rows, page 1 is the current page (plain text) and
            // page 2 is the only link. There is no page 3 because only 001 and 002 match the
            // filter.
            string strHtml = list.PageHtml(1, 1, "list.aspx", "^^", "^办公室^").strHtml;
            Assert.Contains("<a href=\"list.aspx?strDepartment=^办公室^&strkey=^^&page=2\">2</a>", strHtml);
            Assert.DoesNotContain("page=1", strHtml);
            Assert.DoesNotContain("page=3", strHtml);
        }

        [Fact]
        public void SelectListA1_ShowsCodesAsTextAndUnknownCodesEmpty()
        {
            PutInOffice();
            // 999 is not a dictionary id, so A6 must read back as "".
            Sql("update rl_archivaldata set \"A6\" = '999' where \"A1\" = '001'");
            DataRow row = list.selectListA1("001").ds.Tables[0].Rows[0];
            Assert.Equal(new object[] { "张三", "办公室", "男", "" }, new[] { row["A2"], row["A4"], row["A5"], row["A6"] });
        }

        [Fact]
        public void SectionUpdates_WriteTheirColumns()
        {
            // v[n] is "vn", so each value names the column it should land in; v[0] and v[1] are
            // unused.
            string[] v = Enumerable.Range(0, 58).Select(n => "v" + n).ToArray();
            // rowsnum 1 means exactly the row for 001 was updated.
            Assert.Equal(1, list.update_jiben("001", v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12], v[13], v[14], v[15], v[16], v[17], v[18], v[19]).rowsnum);
            list.update_xueli("001", v[20], v[21], v[22], v[23], v[24], v[25], v[26], v[27], v[28]);
            list.update_gongzuo("001", v[29], v[30], v[31], v[32], v[33], v[34], v[35], v[36], v[37], v[38], v[39], v[40], v[41], v[42], v[43], v[44], v[45], v[46]);
            list.update_zhicheng("001", v[47], v[48], v[49], v[50], v[51], v[52], v[53], v[54], v[55], v[56], v[57]);
            DataRow row = Archive("001");
            Assert.Equal(v.Skip(2), Enumerable.Range(2, 56).Select(n => row["A" + n].ToString()));
            // Other archives must be left as they were.
            Assert.Equal("李四", Archive("002")["A2"]);
        }

        [Fact]
        public void Photo_IsSetAndRead()
        {
            list.update_picurl("002", "photo/002.jpg");
            Assert.Equal("photo/002.jpg", list.selecPhotoA1("002").ds.Tables[0].Rows[0]["picurl"]);
        }

        [Fact]
        public void FieldDict_AddsOnceFindsRenamesAndDeletes()
        {
            list.ins_fielddict("A4", "财务处", "0");
            // The repeat call still reports rowsnum 1, yet the list below must hold a single 财务处.
            Assert.Equal(1, list.ins_fielddict("A4", "财务处", "0").rowsnum);
            Assert.Equal(new[] { "办公室", "财务处" }, list.select_FieldName("A4", "0").ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["fielditems"].ToString()));

            string strId = DictId("A4", "财务处");
            list.updateField(strId, "财务部");
            // A rename keeps the id, so a lookup by the new text finds the same id.
            Assert.Equal(strId, DictId("A4", "财务部"));
            list.delField_id(strId);
            // After the delete, only the seeded 办公室 remains under A4.
            Assert.Equal(1, list.select_FieldName("A4", "0").ds.Tables[0].Rows.Count);
        }

        [Fact]
        public void UpdateA1_FollowsTheStaff()
        {
            // Removes 002 and adds 004. updateA1 must then drop the archive for 002 and create one
            // for 004, named from 姓名.
            Sql("delete from ls_staff where 证件号 = '002'; insert into ls_staff (证件号, 姓名) values ('004', '赵六')");
            Assert.Equal(0, list.updateA1().nException);
            Assert.Equal(new[] { "001", "003", "004" }, list.select_list(10, 1, "", "所有").ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["A1"].ToString()));
            Assert.Equal("赵六", Archive("004")["A2"]);
        }

        [Fact]
        public void UpdateAll_StoresCodedTextsAsDictionaryIds()
        {
            DataSet ds = new DataSet();
            DataTable dt = ds.Tables.Add("all");
            // The source columns 工号, 部门 and 电话 map by position to A1, A4 and A17. 部门 holds text
            // that must be stored as its dictionary id, and 人事处 must exist as a top-level A4 item.
            dt.Columns.Add("工号"); dt.Columns.Add("部门"); dt.Columns.Add("电话");
            dt.Rows.Add("001", "办公室", "123");
            dt.Rows.Add("002", "办公室", "4\0");//PostgreSQL refuses the NUL: this row fails
            dt.Rows.Add("003", "人事处", "456");
            string[] arrA = { "A1", "A4", "A17" };

            // ds.Copy() leaves ds untouched for the next call, and with mismatched lengths A17
            // must stay null.
            list.update_all(arrA, new[] { "A1", "A4" }, ds.Copy());//lengths differ: nothing written
            Assert.Equal(DBNull.Value, Archive("001")["A17"]);

            // Row 002 fails. nException must still be 1 after row 003 succeeds, and rows 001 and
            // 003 are written.
            Assert.Equal(1, list.update_all(arrA, new[] { "工号", "部门", "电话" }, ds).nException);//the failed row is not hidden by the one after it
            Assert.Equal(new object[] { DictId("A4", "办公室"), "123" }, new[] { Archive("001")["A4"], Archive("001")["A17"] });
            Assert.Equal(new object[] { DictId("A4", "人事处"), "456" }, new[] { Archive("003")["A4"], Archive("003")["A17"] });
        }
    }
}
