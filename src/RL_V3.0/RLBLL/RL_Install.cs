/*
 * Rebuilds the tables of the rl component and loads their starting rows. Each table step first
 * asks LS_installDAO.selectTable whether the table exists. If it does, the step drops it, then
 * creates it again and inserts seed rows. createTable_rl runs the steps in a fixed order and stops
 * at the first result whose nException is above zero, returning that result. Every step writes
 * into the one shared trinfo field, so the value a caller gets back is whatever the last executed
 * call stored.
 */
using LS.Model;
using System;
using System.Linq;

namespace RL.BLL
{
    public class RL_Install
    {
        /// <summary>
        /// Shared result object that every method reassigns; callers treat nException greater than
        /// zero as failure and any other value as success.
        /// </summary>
        private LS.Model.transitinfo trinfo = new LS.Model.transitinfo();//返回值

        private LS.DAL_SQL.ls_install LS_installDAO = new LS.DAL_SQL.ls_install();
        private RL.DAL_SQL.rl_install rl_installDAO = new RL.DAL_SQL.rl_install();
        private RL.DAL_SQL.rl_fielddictDAO rl_fielddictDAO = new RL.DAL_SQL.rl_fielddictDAO();

        /// <summary>
        /// 劳资档案表
        /// </summary>
        /// <returns></returns>
        public LS.Model.transitinfo createTable_Archivaldata()
        {
            string strTablename = "rl_archivaldata";

            // A rowsnum above zero is read as the table already existing; dropping it first lets
            // the create call below start from scratch instead of failing on an existing table.
            trinfo = LS_installDAO.selectTable(strTablename);
            if (trinfo.nException > 0)
            {
                return trinfo;
            }

            if (trinfo.rowsnum > 0)
            {
                trinfo = LS_installDAO.delTable(strTablename);
                if (trinfo.nException > 0)
                {
                    return trinfo;
                }
            }

            // The create call's result is returned as is, so a failure here reaches the caller
            // without further checks.
            trinfo = rl_installDAO.createTable_Archivaldata();
            return trinfo;
        }

        /// <summary>
        /// 人事异动历史表
        /// </summary>
        /// <returns></returns>
        public LS.Model.transitinfo createTable_postanddepartment()
        {
            trinfo = new LS.Model.transitinfo();

            string strTablename = "rl_postanddepartment";

            trinfo.nException = -1;
            trinfo = LS_installDAO.selectTable(strTablename);
            if (trinfo.nException > 0)
            {
                return trinfo;
            }


            if (trinfo.rowsnum > 0)
            {
                trinfo = null;
                trinfo = LS_installDAO.delTable(strTablename);
                if (trinfo.nException > 0)
                {
                    return trinfo;
                }
            }

            trinfo = null;
            // The table must exist before the two insert calls below, so this step has to come
            // first.
            trinfo = rl_installDAO.createTable_postanddepartment();
            if (trinfo.nException > 0)
            {
                return trinfo;
            }


            trinfo = null;
            // Field rows are inserted before the data rows; a failure here returns early and skips
            // ins_postanddepartment.
            trinfo = rl_installDAO.ins_Field_postanddepartment();
            if (trinfo.nException > 0)
            {
                return trinfo;
            }

            trinfo = null;
            trinfo = rl_installDAO.ins_postanddepartment();
            return trinfo;
        }

        /// <summary>
        /// 新增57个字段名
        /// </summary>
        /// <returns></returns>
        public LS.Model.transitinfo createTable_fieldname()
        {
            trinfo = new LS.Model.transitinfo();

            string strTablename = "rl_fieldname";

            trinfo.nException = -1;
            trinfo = LS_installDAO.selectTable(strTablename);
            if (trinfo.nException > 0)
            {
                return trinfo;
            }


            if (trinfo.rowsnum > 0)
            {
                trinfo = null;
                trinfo = LS_installDAO.delTable(strTablename);
                if (trinfo.nException > 0)
                {
                    return trinfo;
                }
            }

            trinfo = null;
            trinfo = rl_installDAO.createTable_fieldname();
            if (trinfo.nException > 0)
            {
                return trinfo;
            }

            trinfo = null;
            // The array holds 57 names in display order, and its position decides which A-number
            // each name gets.
            string[] arrFieldname = new string[57] { "职工号", "姓名", "身份证号","部门", "性别", "民族", "籍贯", "出生日期", "健康状况", "婚姻状况", "人员性质", "外语语种", "外语水平", "宗教信仰", "住址", "邮编", "固定电话", "移动电话","电子信箱","最高学历","最高学历学校","最高学历专业","最高学历时间","最高学位","第一学历","第一学历学校","第一学历专业","第一学历时间","参加工作年月","工龄","进入本单位时间","进入方式","现任岗位","在岗情况","职业资格","职业资格证书编号","职业资格证书颁发日期","职业资格认定机构","行政职务","行政职务任职年月","行政职务任命单位","党派","参加党派时间","党内职务","党内职务任职年月","党内职务任命单位","主专业技术职称","主专业技术职称级别","主专业技术职称取得时间","聘任职称","聘任日期","其他专业技术职称","其他专业技术职称级别","工人技术等级","工人技术等级取得时间","工人技术等级聘任职务","工人技术等级聘任时间"};

            // n runs from 1 to 57, so ids are built as "A"+n and paired with arrFieldname[n-1];
            // for example n=1 gives "A1" with the first name and n=57 gives "A57" with the last.
            // The first failed insert stops the loop.
            for (int n = 1; n < 58; n++)
            {
                trinfo = rl_installDAO.ins_fieldname("A" + n.ToString(), arrFieldname[n - 1]);
                if (trinfo.nException > 0)
                {
                    return trinfo;
                }
            }

            return trinfo;
        }

        /// <summary>
        /// 字典表+初始项
        /// </summary>
        /// <returns></returns>
        public LS.Model.transitinfo createTable_fielddict()
        {
            trinfo = new LS.Model.transitinfo();

            string strTablename = "rl_fielddict";

            trinfo.nException = -1;
            trinfo = LS_installDAO.selectTable(strTablename);
            if (trinfo.nException > 0)
            {
                return trinfo;
            }


            if (trinfo.rowsnum > 0)
            {
                trinfo = null;
                trinfo = LS_installDAO.delTable(strTablename);
                if (trinfo.nException > 0)
                {
                    return trinfo;
                }
            }

            trinfo = null;
            trinfo = rl_installDAO.createTable_fielddict();
            if (trinfo.nException > 0)
            {
                return trinfo;
            }

            trinfo = null;
            // arrFieldid and arrFielditems are parallel arrays read with the same index. A field
            // id may repeat to give one field several items: A5 appears twice and A10 four times.
            // Every item is inserted with higher level id "0".
            string[] arrFieldid = new string[20] { "A4", "A5", "A5", "A6", "A9", "A10", "A10", "A10", "A10", "A11", "A12", "A13", "A14", "A20", "A25", "A32", "A33", "A34", "A42", "A44" };
            string[] arrFielditems = new string[20] { "办公室", "男", "女", "汉族", "健康", "已婚", "未婚", "离婚", "其他", "合同", "英语", "精通", "无", "大学本科毕业", "大学本科毕业", "录用毕业生", "管理", "在岗", "共产党员", "无" };

            for (int n = 0; n < 20; n++)
            {
                trinfo = rl_fielddictDAO.ins_fielddict(arrFieldid[n], arrFielditems[n], "0");
                if (trinfo.nException > 0)
                {
                    return trinfo;
                }
            }

            return trinfo;
        }

        /// <summary>
        /// 劳动人事组件
        /// </summary>
        /// <returns></returns>
        public LS.Model.transitinfo createTable_rl()
        {
            LS.BLL.LS_OA01 ls_oa01BLL = new LS.BLL.LS_OA01();
            // If the enabled component list has no "rl" entry, nothing is installed and the shared
            // result is returned with only strFail set.
            string[] arrComponent = ls_oa01BLL.componentsBL();

            if (!arrComponent.Contains("rl"))
            {
                trinfo.strFail = "不用安装";
                return trinfo;
            }

            //职称级别表
            trinfo = rl_installDAO.ins_rlrank();
            if (trinfo.nException > 0)
            {
                return trinfo;
            }

            trinfo = null;
            // createTable_fieldname must run before createTable_fielddict, since the dictionary
            // seed rows refer to the A-numbered ids it defines.
            trinfo = createTable_fieldname();//7新增57个字段名
            if (trinfo.nException > 0)
            {
                return trinfo;
            }

            trinfo = null;
            trinfo = createTable_fielddict();//8字典表+初始项
            if (trinfo.nException > 0)
            {
                return trinfo;
            }

            //劳动人事
            trinfo = null;
            trinfo = createTable_Archivaldata();//9劳资档案表
            if (trinfo.nException > 0)
            {
                return trinfo;
            }

            //人事异动历史表
            trinfo = createTable_postanddepartment();
            return trinfo;//10人事异动历史表
        }

    }
}
