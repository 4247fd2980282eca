// Stand-in for the LS platform (LS.BLL): its component list and its pager.
using LS.DAL_SQL;
using LS.Model;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace LS.BLL
{
    public class LS_OA01
    {
        /// <summary>
        /// 本平台已有的组件名
        /// </summary>
        public string[] componentsBL()
        {
            datasetinfo dsinfo = DbHelperSQL.Query("select component from ls_oa01");
            if (dsinfo.nException > 0)
            {
                return new string[0];
            }
            return dsinfo.ds.Tables[0].Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
        }
    }

    public class LS_Allowpaging
    {
        //页数，至少1页
        private static int pages(int rowscount, int Record_Per_Page)
        {
            return Math.Max(1, (rowscount + Record_Per_Page - 1) / Record_Per_Page);
        }

        /// <summary>
        /// 分页：nPageStart = 第nPage页的起始行，页码限在1与末页之间
        /// </summary>
        public allowpaging Allowpage(int rowscount, int Record_Per_Page, int nPage)
        {
            allowpaging allowpage = new allowpaging();
            if (Record_Per_Page < 1)
            {
                allowpage.nException = 1;
                return allowpage;
            }
            allowpage.nPageStart = (Math.Min(Math.Max(nPage, 1), pages(rowscount, Record_Per_Page)) - 1) * Record_Per_Page;
            return allowpage;
        }

        /// <summary>
        /// 翻页HTML：每页一个链接 strPageName?url page=N，本页为文字
        /// </summary>
        public allowpaging AllowpageList(int rowscount, int Record_Per_Page, int nPage, string strPageName, string url)
        {
            allowpaging allowpage = Allowpage(rowscount, Record_Per_Page, nPage);
            if (allowpage.nException > 0)
            {
                return allowpage;
            }
            StringBuilder sb = new StringBuilder();
            for (int n = 1; n <= pages(rowscount, Record_Per_Page); n++)
            {
                if (n == allowpage.nPageStart / Record_Per_Page + 1)
                {
                    sb.Append(n + " ");
                }
                else
                {
                    sb.Append("<a href=\"" + strPageName + "?" + url + "page=" + n + "\">" + n + "</a> ");
                }
            }
            allowpage.strHtml = sb.ToString().Trim();
            return allowpage;
        }
    }
}
