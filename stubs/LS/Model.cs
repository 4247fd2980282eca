// Stand-in for the LS platform (LS.Model): the return types of every data call. nException > 0 = failed.
using System.Data;

namespace LS.Model
{
    public class transitinfo
    {
        public int nException;//>0 失败
        public int rowscount;//计数
        public int rowsnum;//写入行数
        public string strFail;
    }

    public class datasetinfo
    {
        public DataSet ds = new DataSet();
        public int nException;
        public int dsrowscount;
    }

    public class allowpaging
    {
        public int nException;
        public int nPageStart;//本页起始行
        public string strHtml;
    }
}
