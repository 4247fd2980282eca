/*
 * Business layer for the personnel archive: it lists records page by page, reads single records,
 * saves edits field group by field group, syncs the archive with the staff table, and bulk-updates
 * rows from an imported DataSet. Twenty-five A-numbered columns hold dictionary ids instead of
 * text. dsformat turns those ids into item text on read, and update_all turns imported text into
 * ids on write, adding dictionary entries that are missing. The trinfo and dsinfo fields are
 * shared by all methods of an instance and are overwritten by each call, so a method's result can
 * also sit in those fields after it returns.
 */
using LS.Model;
using System;
using System.Linq;

namespace RL.BLL
{
    public class RL_List
    {
        private LS.Model.transitinfo trinfo = new LS.Model.transitinfo();//返回值
        /// <summary>
        /// Shared dataset result; dsformat also overwrites it with each lookup it performs.
        /// </summary>
        private LS.Model.datasetinfo dsinfo = new LS.Model.datasetinfo();//返回值

        private LS.BLL.LS_Allowpaging Allowpages = new LS.BLL.LS_Allowpaging();
        private RL.DAL_SQL.rl_fielddictDAO rl_fielddictDAO = new RL.DAL_SQL.rl_fielddictDAO();
        private RL.DAL_SQL.rl_archivaldataDAO rl_archivaldataDAO = new RL.DAL_SQL.rl_archivaldataDAO();
        private LS.DAL_SQL.ls_exception exlog = new LS.DAL_SQL.ls_exception();
        private LS.DAL_SQL.ls_staffDAO staffDAO = new LS.DAL_SQL.ls_staffDAO();

        /// <summary>
        /// 数据字典
        /// </summary>
        /// <param name="dsinfo_"></param>
        /// <returns></returns>
        private LS.Model.datasetinfo dsformat(LS.Model.datasetinfo dsinfo_)
        {
            // Columns whose stored values are dictionary ids and must be translated for display;
            // update_all uses the same list in reverse.
            string[] arrF = new string[25] { 
                "A4", "A5", "A6", 
                "A9", "A10", "A11", "A12", "A13", "A14", "A20", "A25", 
                "A32", "A33", "A34", "A35", "A39", "A42", "A44", 
                "A47", "A48","A50","A52","A53","A54","A56"
                 
            };
            // Works cell by cell on the passed DataSet in place and returns the same object. Only
            // cells whose column name appears in arrF are touched.
            for (int i = 0; i < dsinfo_.ds.Tables[0].Rows.Count; i++)
            {
                for (int j = 0; j < dsinfo_.ds.Tables[0].Columns.Count; j++)
                {
                    if (arrF.Contains(dsinfo_.ds.Tables[0].Columns[j].ToString()))
                    {
                        // Empty or whitespace cells are left unchanged. DBNull converts to an
                        // empty string, so it is skipped too.
                        if (dsinfo_.ds.Tables[0].Rows[i][j] != null && dsinfo_.ds.Tables[0].Rows[i][j].ToString().Trim() != "")
                        {
                            // The trimmed id is looked up in the dictionary. The first match's
                            // fielditems text replaces the id, and an id with no match becomes an
                            // empty string rather than staying as a raw id.
                            dsinfo = rl_fielddictDAO.select_dictfielditems(dsinfo_.ds.Tables[0].Rows[i][j].ToString().Trim());
                            if (dsinfo.ds.Tables[0].Rows.Count > 0)
                            {
                                dsinfo_.ds.Tables[0].Rows[i][j] = dsinfo.ds.Tables[0].Rows[0]["fielditems"].ToString();
                            }
                            else
                            {
                                dsinfo_.ds.Tables[0].Rows[i][j] = "";
                            }
                        }
                    }
                }

            }


            return dsinfo_;
        }

        /// <summary>
        /// 获得自定义列名对照表
        /// </summary>
        /// <param name="strFieldid"></param>
        /// <param name="strHeigherlevelid"></param>
        /// <returns></returns>
        public LS.Model.datasetinfo select_FieldName(string strFieldid, string strHeigherlevelid)
        {
            dsinfo = rl_fielddictDAO.select_FieldName(strFieldid, strHeigherlevelid);
            return dsinfo;
        }

        /// <summary>
        /// 获得档案列表
        /// </summary>
        /// <param name="Record_Per_Page"></param>
        /// <param name="nPage"></param>
        /// <param name="strStaff"></param>
        /// <param name="strDepartment"></param>
        /// <returns></returns>
        public LS.Model.datasetinfo select_list(int Record_Per_Page, int nPage, string strStaff, string strDepartment)
        {
            dsinfo.nException = -1;

            // The literal "所有" means no department filter. Any other value is department text and
            // is turned into its A4 dictionary id, taken from the first row and first column,
            // before querying.
            if (strDepartment != "所有")
            {
                dsinfo = rl_fielddictDAO.select_dictid("A4", strDepartment, "0");
                if (dsinfo.nException > 0)
                {
                    return dsinfo;
                }

                strDepartment = dsinfo.ds.Tables[0].Rows[0][0].ToString();
            }

            try
            {
                // selectconn supplies the total row count for the filter; that count drives the
                // paging math and is also copied into dsrowscount.
                trinfo = rl_archivaldataDAO.selectconn(strStaff, strDepartment);
                if (trinfo.nException > 0)
                {
                    dsinfo.nException = trinfo.nException;
                    return dsinfo;
                }

                // Allowpage works out nPageStart from the total, the page size and the requested
                // page; selectList then fetches just that slice.
                LS.Model.allowpaging allowpage =Allowpages.Allowpage(trinfo.rowscount, Record_Per_Page, nPage);
                if (allowpage.nException > 0)
                {
                    dsinfo.nException = allowpage.nException;
                    return dsinfo;
                }

                dsinfo = rl_archivaldataDAO.selectList(allowpage.nPageStart, Record_Per_Page, strStaff, strDepartment);
                // The page is translated from dictionary ids to text before it is returned.
                dsinfo = dsformat(dsinfo);
                dsinfo.dsrowscount = trinfo.rowscount;
            }
            catch (Exception ex)
            {
                // Any exception in the query steps is logged under this method's name and reported
                // as nException 1.
                exlog.insexception("RL_List.cs select_list", ex.Message);
                dsinfo.nException = 1;
                return dsinfo;
            }
            return dsinfo;
        }

        /// <summary>
        /// 档案翻页
        /// </summary>
        /// <param name="Record_Per_Page"></param>
        /// <param name="nPage"></param>
        /// <param name="strPageName"></param>
        /// <param name="strcodeStaff"></param>
        /// <param name="strcodeDepartment"></param>
        /// <returns></returns>
        public LS.Model.allowpaging PageHtml(int Record_Per_Page, int nPage, string strPageName, string strcodeStaff, string strcodeDepartment)
        {
             // Caret characters are removed from both filters before the lookup and the count, but
             // the link query string below keeps the original values, so page links carry the
             // filters unchanged.
             string strDepartment = strcodeDepartment.Replace("^","");
            if (strDepartment != "所有")
            {
                dsinfo = rl_fielddictDAO.select_dictid("A4", strDepartment, "0");
                strDepartment = dsinfo.ds.Tables[0].Rows[0][0].ToString();
            }

            string strcodeStaff2 = strcodeStaff.Replace("^", "");
            LS.Model.allowpaging allowpage_ = new allowpaging();
            // nException stays -1 on success; only a failed count or an exception sets it to 1.
            allowpage_.nException = -1;
            try
            {
                trinfo = rl_archivaldataDAO.selectconn(strcodeStaff2, strDepartment);
                if (trinfo.nException > 0)
                {
                    allowpage_.nException = 1;
                    return allowpage_;
                }

                string url = "strDepartment="+strcodeDepartment+"&strkey="+strcodeStaff+"&";
                // AllowpageList builds the page navigation HTML from the same total used by
                // select_list, with url appended to each page link.
                LS.Model.allowpaging allowpage = Allowpages.AllowpageList(trinfo.rowscount, Record_Per_Page, nPage, strPageName, url);

                allowpage_.strHtml = allowpage.strHtml;
            }
            catch (Exception ex)
            {
                exlog.insexception("RL_List.cs PageHtml", ex.Message);
                allowpage_.nException = 1;
                return allowpage_;
            }
            return allowpage_;
        }

        /// <summary>
        /// 档案获取单行
        /// </summary>
        /// <param name="strA1"></param>
        /// <returns></returns>
        public LS.Model.datasetinfo selectListA1(string strA1)
        {
            dsinfo = rl_archivaldataDAO.selectListA1(strA1);
            // The single record gets the same dictionary translation as list pages.
            dsinfo = dsformat(dsinfo);
            return dsinfo;
        }

        /// <summary>
        /// 插入字段字典表
        /// </summary>
        /// <param name="strFieldid"></param>
        /// <param name="strFielditems"></param>
        /// <param name="strHeigherlevelid"></param>
        /// <returns></returns>
        public LS.Model.transitinfo ins_fielddict(string strFieldid, string strFielditems, string strHeigherlevelid)
        {
            // Inserts a dictionary item only when no row matches all three values. When one
            // already exists, rowsnum is set to 1 and the lookup result is returned, so repeated
            // calls with the same item add no duplicates.
            trinfo = rl_fielddictDAO.selectFieldrows(strFieldid, strFielditems, strHeigherlevelid);
            if (trinfo.nException > 0)
            {
                return trinfo;
            }

            if (trinfo.rowscount == 0)
            {
                trinfo = rl_fielddictDAO.ins_fielddict(strFieldid,strFielditems,strHeigherlevelid);
            }
            else
            {
                trinfo.rowsnum = 1;
            }
            return trinfo;
        }

        /// <summary>
        /// 返回目标id
        /// </summary>
        /// <param name="strFieldid"></param>
        /// <param name="strFielditems"></param>
        /// <param name="strHeigherlevelid"></param>
        /// <returns></returns>
        public LS.Model.datasetinfo select_dictid(string strFieldid, string strFielditems, string strHeigherlevelid)
        {
            dsinfo = rl_fielddictDAO.select_dictid(strFieldid, strFielditems, strHeigherlevelid);
            return dsinfo;
        }

        /// <summary>
        /// The four update_ methods split A2 to A57 into consecutive groups: A2–A19, A20–A28,
        /// A29–A46 and A47–A57. Each group is passed with A1, and each method passes its arguments
        /// straight to the DAO in order.
        /// </summary>
        public LS.Model.transitinfo update_jiben(string A1, string A2, string A3, string A4, string A5, string A6, string A7, string A8, string A9, string A10, string A11, string A12, string A13, string A14, string A15, string A16, string A17, string A18, string A19)
        {
            trinfo = rl_archivaldataDAO.update_jiben( A1, A2, A3, A4, A5, A6, A7, A8, A9, A10, A11, A12, A13, A14, A15, A16, A17, A18, A19);
            return trinfo;
        }

        public LS.Model.transitinfo update_xueli(string A1, string A20, string A21, string A22, string A23, string A24, string A25, string A26, string A27, string A28)
        {
            trinfo =  rl_archivaldataDAO.update_xueli( A1, A20, A21, A22, A23, A24, A25, A26, A27, A28);
            return trinfo;
        }

        public LS.Model.transitinfo update_gongzuo(string A1, string A29, string A30, string A31, string A32, string A33, string A34, string A35, string A36, string A37, string A38, string A39, string A40, string A41, string A42, string A43, string A44, string A45, string A46)
        {
            trinfo =  rl_archivaldataDAO.update_gongzuo( A1, A29, A30, A31, A32, A33, A34, A35, A36, A37, A38, A39, A40, A41, A42, A43, A44, A45, A46);
            return trinfo;
        }

        public LS.Model.transitinfo update_zhicheng(string A1, string A47, string A48, string A49, string A50, string A51, string A52, string A53, string A54, string A55, string A56, string A57)
        {
            trinfo =  rl_archivaldataDAO.update_zhicheng( A1, A47, A48, A49, A50, A51, A52, A53, A54, A55, A56, A57);
            return trinfo;
        }

        /// <summary>
        /// 更新照片
        /// </summary>
        /// <param name="A1"></param>
        /// <param name="strPicurl"></param>
        /// <returns></returns>
        public LS.Model.transitinfo update_picurl(string A1, string strPicurl)
        {
            trinfo = rl_archivaldataDAO.update_picurl(A1, strPicurl);
            return trinfo;
        }

        /// <summary>
        /// Two-way sync between the staff table and the archive, comparing the staff column 证件号
        /// with the archive's first column after trimming. Example: staff {X, Y} and archive {Y, Z}
        /// insert X, using its 证件号 and 姓名, and delete Z. The first failed insert or delete stops
        /// the sync. If nothing changes, the result keeps nException -1.
        /// </summary>
        public LS.Model.transitinfo updateA1()
        {
            trinfo.nException = -1;

            System.Data.DataTable dtStaff = new System.Data.DataTable();
            System.Data.DataTable dtRlArchival = new System.Data.DataTable();

            ////staff
            dsinfo = staffDAO.select_staff_conditions("1=1");//获取员工表
            if (dsinfo.nException > 0)
            {
                trinfo.nException = 1;
                return trinfo;
            }
            // If a query returns no tables, the matching DataTable stays empty. With an empty
            // staff table, the second pass deletes every archive row.
            if (dsinfo.ds.Tables != null)
            {
                dtStaff = dsinfo.ds.Tables[0];
            }

            ////RlArchival
            dsinfo = rl_archivaldataDAO.selectListA1();
            if (dsinfo.nException > 0)
            {
                trinfo.nException = 1;
                return trinfo;
            }
            if (dsinfo.ds.Tables != null)
            {
                dtRlArchival = dsinfo.ds.Tables[0];
            }

            int flag = 0;

            #region Staff>>>>Rl
            // Nested loops compare every staff row with every archive row, so the work grows with
            // the product of the two row counts.
            for (int i = 0; i < dtStaff.Rows.Count; i++)//Staff>>>>Rl
            {
                flag = 0;
                for (int j = 0; j < dtRlArchival.Rows.Count; j++)
                {
                    if (dtStaff.Rows[i]["证件号"].ToString().Trim() == dtRlArchival.Rows[j][0].ToString().Trim())
                    {
                        flag = 1;
                        break;
                    }
                }

                if (flag == 0)
                {
                    trinfo = rl_archivaldataDAO.insstaff(dtStaff.Rows[i]["证件号"].ToString().Trim(), dtStaff.Rows[i]["姓名"].ToString().Trim());
                    if (trinfo.nException > 0)
                    {
                        return trinfo;
                    }
                }
            }
            #endregion

            #region Rl>>>>>Staff
            flag = 0;
            // Runs after the inserts, so rows added above already have a staff match and are not
            // deleted.
            for (int j = 0; j < dtRlArchival.Rows.Count; j++)

            {
                flag = 0;
                for (int i = 0; i < dtStaff.Rows.Count; i++)
                {
                    if (dtRlArchival.Rows[j][0].ToString().Trim() == dtStaff.Rows[i]["证件号"].ToString().Trim())
                    {
                        flag = 1;
                        break;
                    }
                }

                if (flag == 0)
                {
                    trinfo = rl_archivaldataDAO.delstaff(dtRlArchival.Rows[j][0].ToString().Trim());
                    if (trinfo.nException > 0)
                    {
                        return trinfo;
                    }
                }
            }
            #endregion

            return trinfo;
        }


        /// <summary>
        /// 全字段更新
        /// </summary>
        /// <param name="arrA"></param>
        /// <param name="arrEXCEL"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        public LS.Model.transitinfo update_all(string[] arrA, string[] arrEXCEL, System.Data.DataSet ds)
        {
            trinfo.nException = -1;
            // arrA holds target field ids and arrEXCEL holds column names in the table "all",
            // paired by index. Nothing is done unless both arrays have the same non-zero length;
            // in that case the result keeps nException -1.
            string[] arrB = new string[arrEXCEL.Length];

            if (arrA.Length > 0 && arrA.Length == arrEXCEL.Length)
            {
                string[] arrFa = new string[25] { 
                "A4", "A5", "A6", 
                "A9", "A10", "A11", "A12", "A13", "A14", "A20", "A25", 
                "A32", "A33", "A34", "A35", "A39", "A42", "A44", 
                "A47", "A48","A50","A52","A53","A54","A56"
            };

                for (int i = 0; i < arrA.Length; i++)
                {
                    #region 数据字典
                    // First pass: for each dictionary field, every row's cell text is replaced in
                    // place by its dictionary id with higher level "0".
                    if (arrFa.Contains(arrA[i]))
                    {
                        for (int j = 0; j < ds.Tables["all"].Rows.Count; j++)
                        {
                            dsinfo = rl_fielddictDAO.select_dictid(arrA[i], ds.Tables["all"].Rows[j][arrEXCEL[i]].ToString(), "0");

                            if (dsinfo.ds.Tables[0].Rows.Count > 0)
                            {
                                ds.Tables["all"].Rows[j][arrEXCEL[i]] = dsinfo.ds.Tables[0].Rows[0][0].ToString();
                            }
                            else
                            {
                                // Text with no dictionary entry is added through ins_fielddict and
                                // looked up again. If the second lookup still finds nothing, the
                                // cell keeps its text.
                                trinfo = ins_fielddict(arrA[i], ds.Tables["all"].Rows[j][arrEXCEL[i]].ToString(), "0");
                                dsinfo = rl_fielddictDAO.select_dictid(arrA[i], ds.Tables["all"].Rows[j][arrEXCEL[i]].ToString(), "0");
                                if (dsinfo.ds != null && dsinfo.ds.Tables.Count > 0 && dsinfo.ds.Tables[0].Rows.Count > 0)
                                {
                                    ds.Tables["all"].Rows[j][arrEXCEL[i]] = dsinfo.ds.Tables[0].Rows[0][0].ToString();
                                }
                            }
                        }
                    }
                    #endregion

                }

                // Second pass: each row's values are copied into arrB in arrEXCEL order, so
                // arrB[k] lines up with arrA[k], and one DAO update is issued per row.
                for (int i = 0; i < ds.Tables["all"].Rows.Count; i++)//行
                {
                    for (int j = 0; j < arrEXCEL.Length; j++)//列
                    {
                        arrB[j] = ds.Tables["all"].Rows[i][arrEXCEL[j]].ToString();
                    }
                    // Every row is attempted even after a failure. The first row's result is kept
                    // and replaced by each later failing row. For example, with three rows where
                    // only row 2 fails, row 2's result is returned. An empty table leaves
                    // nException at -1.
                    LS.Model.transitinfo trrow = rl_archivaldataDAO.update_all(arrA, arrB);
                    if (i == 0 || trrow.nException > 0)//保留失败行的结果
                    {
                        trinfo = trrow;
                    }
                }

            }
            return trinfo;
        }

        /// <summary>
        /// These three methods pass their arguments to the DAO and return its result unchanged,
        /// also storing it in the shared field.
        /// </summary>
        public LS.Model.transitinfo delField_id(string strId)
        {
            trinfo = rl_fielddictDAO.delField_id(strId);
            return trinfo;
        }

        public LS.Model.transitinfo updateField(string strId,string strFieldName)
        {
            trinfo = rl_fielddictDAO.updateField(strId, strFieldName);
            return trinfo;
        }

        public LS.Model.datasetinfo selecPhotoA1(string strA1)
        {
            dsinfo = rl_archivaldataDAO.selecPhotoA1(strA1);
            return dsinfo;
        }

    }
}
