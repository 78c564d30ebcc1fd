/*
 * Runs SQL Server commands through static helpers that return errors as a message in err instead
 * of throwing. Most helpers go through Run, which opens a fresh connection from ConnectionString
 * per call, builds the command with NewCommand, runs a delegate (fill, scalar or non-query) and
 * disposes both. The connection/transaction overloads of GetOneValue and ExecuteBatchCommands
 * instead let callers share one connection and transaction across several calls. ConnectionString
 * must be set before any helper that uses it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Common.Model;

namespace TelnoNia.PublicLibrary
{
    /// <summary>
    /// 数据访问：SQL Server（System.Data.SqlClient），错误信息通过 err 返回
    /// </summary>
    public static class DataAccess
    {
        /// <summary>默认连接字符串，启动时从配置设置</summary>
        public static string ConnectionString { get; set; }

        /// <summary>参数名前缀</summary>
        public static string ParamPrefix = "@";

        /// <summary>[名称, 值] 列表转换为参数列表，null 转为 DBNull</summary>
        public static List<SqlParameter> ToParameters(this List<List<object>> pairs)
        {
            List<SqlParameter> ps = new List<SqlParameter>();
            foreach (var pair in pairs)
            {
                // Null becomes DBNull so SQL receives NULL, and a char becomes a one-character
                // string, e.g. 'Y' becomes "Y"; NewCommand applies the same two conversions.
                object value = pair[1] is char ? pair[1].ToString() : pair[1];
                ps.Add(new SqlParameter(pair[0].ToString(), value ?? DBNull.Value));
            }
            return ps;
        }

        /// <summary>
        /// Applies the same NULL and char conversions to parameters that did not come from
        /// ToParameters; the command type defaults to Text.
        /// </summary>
        private static SqlCommand NewCommand(string sql, IEnumerable<SqlParameter> ps, SqlConnection conn, SqlTransaction tran, CommandType type = CommandType.Text)
        {
            SqlCommand cmd = new SqlCommand(sql, conn, tran) { CommandType = type };
            if (ps != null)
            {
                foreach (var p in ps)
                {
                    if (p.Value == null) p.Value = DBNull.Value;
                    else if (p.Value is char) p.Value = p.Value.ToString();
                    // A SqlParameter can sit in only one parameter collection at a time, which is
                    // why every caller clears cmd.Parameters after executing.
                    cmd.Parameters.Add(p);
                }
            }
            return cmd;
        }

        /// <summary>执行查询，结果放入 dt</summary>
        public static bool GetValues(string sql, ref DataTable dt, SqlParameter[] ps, ref string err)
        {
            return GetValues(ConnectionString, sql, ref dt, ps, ref err);
        }

        public static bool GetValues(string connStr, string sql, ref DataTable dt, SqlParameter[] ps, ref string err)
        {
            DataTable table = new DataTable();
            object rows = null;
            // dt is swapped for a fresh table before running, so the caller never gets back the
            // table it passed in, and the table is not null even when the query fails.
            dt = table;
            return Run(connStr, sql, ps, cmd => new SqlDataAdapter(cmd).Fill(table), ref rows, ref err);
        }

        /// <summary>执行查询，结果按列名转换为实体列表</summary>
        public static List<T> GetValues<T>(string sql, List<SqlParameter> ps, out string err) where T : new()
        {
            // On failure err holds the message and the result is built from whatever rows the
            // table holds.
            DataTable dt = null;
            err = "";
            GetValues(sql, ref dt, ps?.ToArray(), ref err);
            return dt == null ? new List<T>() : ModelConvertHelper<T>.ConvertToModel(dt);
        }

        /// <summary>执行 select count(...)，返回行数</summary>
        public static long GetRowCountDefine(string sql, SqlParameter[] ps, ref string err)
        {
            return GetRowCountDefine(ConnectionString, sql, ps, ref err);
        }

        public static long GetRowCountDefine(string sql, ref string err)
        {
            return GetRowCountDefine(ConnectionString, sql, null, ref err);
        }

        public static long GetRowCountDefine(string connStr, string sql, SqlParameter[] ps, ref string err)
        {
            object val = null;
            if (!Scalar(connStr, sql, ps, ref val, ref err)) return 0;
            // Returns 0 both on error and for a NULL result, so only err tells them apart; a count
            // of 7 comes back as 7L.
            return val == null || val == DBNull.Value ? 0 : Convert.ToInt64(val);
        }

        private static bool Scalar(string connStr, string sql, IEnumerable<SqlParameter> ps, ref object val, ref string err)
        {
            return Run(connStr, sql, ps, cmd => cmd.ExecuteScalar(), ref val, ref err);
        }

        /// <summary>新开连接执行一条命令</summary>
        private static bool Run(string connStr, string sql, IEnumerable<SqlParameter> ps, Func<SqlCommand, object> execute, ref object val, ref string err)
        {
            // Each call owns its connection: the using blocks close it even when execute throws,
            // and err is "" on success or the exception message on failure.
            try
            {
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                    using (SqlCommand cmd = NewCommand(sql, ps, conn, null))
                    {
                        val = execute(cmd);
                        // Detaches the parameters so the same SqlParameter objects can be added to
                        // another command later.
                        cmd.Parameters.Clear();
                    }
                }
                err = "";
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        /// <summary>取单个值</summary>
        public static bool GetOneValue(string sql, SqlParameter[] ps, ref object val, ref string err)
        {
            return Scalar(ConnectionString, sql, ps, ref val, ref err);
        }

        /// <summary>
        /// Runs on its own connection with no transaction and returns the first column of the first
        /// row in val.
        /// </summary>
        public static bool GetOneValue(string sql, List<SqlParameter> ps, out object val, out string err)
        {
            val = null;
            err = "";
            return Scalar(ConnectionString, sql, ps, ref val, ref err);
        }

        public static bool GetOneValue(string sql, ref object val, ref string err)
        {
            return Scalar(ConnectionString, sql, null, ref val, ref err);
        }

        /// <summary>取单个值；未传入连接时打开连接并开始事务，连接和事务交回调用者</summary>
        public static bool GetOneValue(string sql, SqlParameter[] ps, out object val, out string err, ref SqlConnection conn, ref SqlTransaction tran)
        {
            // Always asks for a transaction when it has to open the connection itself.
            val = null;
            err = "";
            return GetOneValue(sql, ps, ref val, ref err, ref conn, ref tran, true);
        }

        /// <summary>
        /// Nothing is committed, rolled back or closed here, on success or failure; a connection
        /// and transaction opened here are handed back through conn and tran for the caller to
        /// finish. A caller passing an open conn that has a pending transaction must pass that
        /// transaction as well, or SqlClient refuses to execute.
        /// </summary>
        public static bool GetOneValue(string sql, SqlParameter[] ps, ref object val, ref string err, ref SqlConnection conn, ref SqlTransaction tran, bool isNeedTransaction)
        {
            try
            {
                if (conn == null)
                {
                    conn = new SqlConnection(ConnectionString);
                    conn.Open();
                    if (isNeedTransaction) tran = conn.BeginTransaction();
                }
                using (SqlCommand cmd = NewCommand(sql, ps, conn, tran))
                {
                    val = cmd.ExecuteScalar();
                    cmd.Parameters.Clear();
                }
                err = "";
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        public static bool GetOneValue(string sql, out object val, out string err, SqlConnection conn = null, SqlTransaction tran = null, bool isNeedTransaction = false)
        {
            val = null;
            err = "";
            // Without a connection this becomes an independent single-statement query on a new
            // connection.
            if (conn == null) return Scalar(ConnectionString, sql, null, ref val, ref err);
            return GetOneValue(sql, null, ref val, ref err, ref conn, ref tran, isNeedTransaction);
        }

        /// <summary>执行命令，返回受影响行数，出错返回 -1</summary>
        public static int ExecuteCommand(string sql, IEnumerable<SqlParameter> ps, out string err)
        {
            // -1 also comes from SQL Server when row counting is off for the statement, so err
            // tells an error apart from that.
            object rows = null;
            err = "";
            return Run(ConnectionString, sql, ps, cmd => cmd.ExecuteNonQuery(), ref rows, ref err) ? (int)rows : -1;
        }

        /// <summary>在一个事务中执行多条命令；传入连接和事务时在其中执行，出错回滚</summary>
        public static bool ExecuteBatchCommands(List<DataAccessCommand> cmds, out string err, SqlConnection conn = null, SqlTransaction tran = null, bool isCommit = true)
        {
            // own records whether the connection was opened here; an own connection is always
            // committed and closed, whatever isCommit says.
            bool own = conn == null;
            try
            {
                if (own)
                {
                    conn = new SqlConnection(ConnectionString);
                    conn.Open();
                }
                // A caller's connection passed without a transaction still gets a new one here.
                if (tran == null) tran = conn.BeginTransaction();
                foreach (var item in cmds)
                {
                    // Null entries and empty texts are skipped, so a list of only such entries
                    // just commits an empty transaction.
                    if (item == null || string.IsNullOrEmpty(item.CommandText)) continue;
                    using (SqlCommand cmd = NewCommand(item.CommandText, item.Parameters, conn, tran, item.CommandType))
                    {
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                // With isCommit false and a caller's connection, the transaction and connection
                // stay open for the caller to commit.
                if (isCommit || own) tran.Commit();
                err = "";
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                // Any failure rolls back tran, including one the caller passed in; an error from
                // the rollback itself is ignored.
                try { tran?.Rollback(); } catch (Exception) { }
                return false;
            }
            finally
            {
                // With isCommit true even a caller's connection is closed here, on success and on
                // failure.
                if (isCommit || own) conn?.Close();
            }
        }

        /// <summary>分页查询</summary>
        public static DataTable GetDataTable(string tableName, string primaryKey, string fields, string where, string groupBy, string orderBy, int pageIndex, int pageSize, out string err)
        {
            // SQL Server needs ORDER BY for OFFSET, so primaryKey is the fallback order; pageIndex
            // below 1 counts as 1, and pageIndex 3 with pageSize 20 skips 40 rows and fetches 20.
            // pageSize must be positive, because SQL Server rejects FETCH NEXT 0 and err then
            // holds its message.
            string sql = "select " + (string.IsNullOrEmpty(fields) ? "*" : fields) + " from " + tableName
                + (string.IsNullOrEmpty(where) ? "" : " where " + where)
                + (string.IsNullOrEmpty(groupBy) ? "" : " group by " + groupBy)
                + " order by " + (string.IsNullOrEmpty(orderBy) ? primaryKey : orderBy)
                + " offset " + (Math.Max(pageIndex, 1) - 1) * pageSize + " rows fetch next " + pageSize + " rows only";
            DataTable dt = null;
            err = "";
            GetValues(sql, ref dt, null, ref err);
            return dt;
        }
    }
}
