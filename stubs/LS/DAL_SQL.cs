// Stand-in for the LS platform (LS.DAL_SQL): its data helper and the DAOs that RL calls, on PostgreSQL through Npgsql.
using LS.Model;
using Npgsql;
using System;
using System.Data;

namespace LS.DAL_SQL
{
    /// <summary>
    /// 数据库访问，连接串取环境变量 LS_CONNECTION
    /// </summary>
    public static class DbHelperSQL
    {
        public static string connectionString = Environment.GetEnvironmentVariable("LS_CONNECTION") ?? "Host=127.0.0.1;Database=rl;Username=rl;Password=rl";

        internal static NpgsqlCommand command(NpgsqlConnection conn, string strSql, object[] cmdParms)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
            foreach (object parm in cmdParms)
            {
                cmd.Parameters.Add(new NpgsqlParameter { Value = parm ?? DBNull.Value });//$1,$2...
            }
            return cmd;
        }

        /// <summary>
        /// 执行语句，rowsnum = 影响行数
        /// </summary>
        public static transitinfo ExecuteSql(string strSql, params object[] cmdParms)
        {
            transitinfo trinfo = new transitinfo();
            try
            {
                using (NpgsqlConnection conn = new NpgsqlConnection(connectionString))
                {
                    conn.Open();
                    trinfo.rowsnum = command(conn, strSql, cmdParms).ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                new ls_exception().insexception(strSql, ex.Message);
                trinfo.nException = 1;
                trinfo.strFail = ex.Message;
            }
            return trinfo;
        }

        /// <summary>
        /// 计数，rowscount = 首行首列
        /// </summary>
        public static transitinfo GetCount(string strSql, params object[] cmdParms)
        {
            transitinfo trinfo = new transitinfo();
            datasetinfo dsinfo = Query(strSql, cmdParms);
            trinfo.nException = dsinfo.nException;
            if (dsinfo.nException == 0)
            {
                trinfo.rowscount = Convert.ToInt32(dsinfo.ds.Tables[0].Rows[0][0]);
            }
            return trinfo;
        }

        /// <summary>
        /// 查询
        /// </summary>
        public static datasetinfo Query(string strSql, params object[] cmdParms)
        {
            datasetinfo dsinfo = new datasetinfo();
            try
            {
                using (NpgsqlConnection conn = new NpgsqlConnection(connectionString))
                {
                    new NpgsqlDataAdapter(command(conn, strSql, cmdParms)).Fill(dsinfo.ds);
                }
            }
            catch (Exception ex)
            {
                new ls_exception().insexception(strSql, ex.Message);
                dsinfo.nException = 1;
            }
            return dsinfo;
        }
    }

    public class ls_install
    {
        /// <summary>
        /// 表是否存在，rowsnum = 1 存在
        /// </summary>
        public transitinfo selectTable(string strTablename)
        {
            transitinfo trinfo = DbHelperSQL.GetCount("select count(*) from information_schema.tables where table_schema = current_schema() and table_name = $1", strTablename);
            trinfo.rowsnum = trinfo.rowscount;
            return trinfo;
        }

        public transitinfo delTable(string strTablename)
        {
            return DbHelperSQL.ExecuteSql("drop table " + strTablename);
        }
    }

    public class ls_exception
    {
        /// <summary>
        /// 记录异常；记录本身失败时不再上抛
        /// </summary>
        public transitinfo insexception(string strWhere, string strMessage)
        {
            transitinfo trinfo = new transitinfo();
            try
            {
                using (NpgsqlConnection conn = new NpgsqlConnection(DbHelperSQL.connectionString))
                {
                    conn.Open();
                    trinfo.rowsnum = DbHelperSQL.command(conn, "insert into ls_exception (location, message) values ($1, $2)", new object[] { strWhere, strMessage }).ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                trinfo.nException = 1;
                trinfo.strFail = ex.Message;
            }
            return trinfo;
        }
    }

    public class ls_staffDAO
    {
        /// <summary>
        /// 员工表，strConditions 为 SQL 条件（"1=1" 为全部）
        /// </summary>
        public datasetinfo select_staff_conditions(string strConditions)
        {
            return DbHelperSQL.Query("select * from ls_staff where " + strConditions);
        }
    }
}
