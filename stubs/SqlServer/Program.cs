// Stand-in for Microsoft SQL Server (TDS) running on MariaDB.
// Listens on 127.0.0.1:1433, answers the TDS 7.4 login, and runs each SQLBatch and RPC (sp_executesql, sp_prepexec,
// sp_execute) on MariaDB through MySqlConnector after rewriting the T-SQL (Rewriter.cs); one MariaDB connection per
// client connection. On start it creates database EVVIBEX from db/schema.sql when it is missing or the file changed.
// Settings (argument or environment): --port / SQLSERVER_PORT (1433), --host / SQLSERVER_HOST (127.0.0.1),
// --mariadb / SQLSERVER_MARIADB (MySqlConnector connection string), --schema / SQLSERVER_SCHEMA (db/schema.sql),
// SQLSERVER_TRACE=1 logs every rewritten statement.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MySqlConnector;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static string MariaDb;
        public static bool Trace;
        static HashSet<string> bigintColumns = new HashSet<string>();
        static int sessionCounter = 50;

        public static int Main(string[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string Setting(string arg, string env, string def)
            {
                int i = Array.IndexOf(args, arg);
                if (i >= 0 && i + 1 < args.Length) return args[i + 1];
                return Environment.GetEnvironmentVariable(env) is string v && v != "" ? v : def;
            }
            int port = int.Parse(Setting("--port", "SQLSERVER_PORT", "1433"));
            string host = Setting("--host", "SQLSERVER_HOST", "127.0.0.1");
            string schema = Setting("--schema", "SQLSERVER_SCHEMA", FindSchema());
            Trace = Setting("--trace", "SQLSERVER_TRACE", "0") == "1";
            var csb = new MySqlConnectionStringBuilder(Setting("--mariadb", "SQLSERVER_MARIADB", "Server=127.0.0.1;Port=3316;User ID=root;Password=;Database=evvibex"))
            {
                AllowUserVariables = true, ConvertZeroDateTime = true, GuidFormat = MySqlGuidFormat.Char36, Pooling = false,
                CharacterSet = "utf8mb4", DefaultCommandTimeout = 0, UseAffectedRows = false, AllowLoadLocalInfile = false, ConnectionTimeout = 10,
            };
            if (string.IsNullOrEmpty(csb.Database)) csb.Database = "evvibex";
            MariaDb = csb.ConnectionString;
            try { EnsureDatabase(csb, schema); }
            catch (Exception e) { Console.Error.WriteLine("stand-in: cannot prepare the database: " + e.Message); return 1; }
            RefreshTypes();

            var listener = new TcpListener(IPAddress.Parse(host), port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Console.WriteLine($"stand-in: SQL Server (TDS 7.4) on {host}:{port}, running on MariaDB database '{csb.Database}'");
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var s = new Session(client, (ushort)Interlocked.Increment(ref sessionCounter));
                new Thread(s.Run) { IsBackground = true }.Start();
            }
        }

        static string FindSchema()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "db", "schema.sql"))) return Path.Combine(d.FullName, "db", "schema.sql");
            return "db/schema.sql";
        }

        // ---------------- schema ----------------

        static void EnsureDatabase(MySqlConnectionStringBuilder csb, string schemaPath)
        {
            string db = csb.Database.ToLowerInvariant();
            var admin = new MySqlConnectionStringBuilder(csb.ConnectionString) { Database = "" };
            using var c = new MySqlConnection(admin.ConnectionString);
            for (int i = 0; ; i++)
            {
                try { c.Open(); break; }
                catch (Exception) when (i < 30) { Thread.Sleep(1000); }
            }
            bool haveFile = File.Exists(schemaPath);
            string text = haveFile ? File.ReadAllText(schemaPath) : "";
            string hash = "schema:" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).Substring(0, 16);
            var comment = Scalar(c, $"select SCHEMA_COMMENT from information_schema.SCHEMATA where SCHEMA_NAME='{db}'");
            if (comment != null && (!haveFile || (string)comment == hash)) { Console.WriteLine($"stand-in: database '{db}' is up to date"); return; }
            if (!haveFile) { Console.Error.WriteLine($"stand-in: {schemaPath} not found; creating an empty database '{db}'"); }
            Exec(c, "SET SESSION sql_mode='NO_ENGINE_SUBSTITUTION'");
            Exec(c, $"drop database if exists `{db}`");
            Exec(c, $"create database `{db}` character set utf8mb4 collate utf8mb4_general_ci comment 'loading'");
            Exec(c, $"use `{db}`");
            int ok = 0, failed = 0;
            foreach (var batch in Regex.Split(text, @"^\s*GO\s*(?:\d+\s*)?;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (batch.Trim() == "") continue;
                List<SqlStatement> stmts;
                try { stmts = Rewriter.Batch(batch, null); }
                catch (Exception e) { failed++; Console.Error.WriteLine($"stand-in: schema: cannot rewrite: {e.Message}\n{batch.Trim()}"); continue; }
                for (int i = 0; i < stmts.Count; i++)
                {
                    if (stmts[i].NoCountValue.HasValue) continue;
                    try { Exec(c, stmts[i].Sql); ok++; }
                    catch (MySqlException e) when (e.Number == 1118 && !Rewriter.BigVarcharAsText)
                    {
                        Rewriter.BigVarcharAsText = true;   // row too large: long varchars become text and retry
                        try { stmts = Rewriter.Batch(batch, null); i--; } finally { Rewriter.BigVarcharAsText = false; }
                    }
                    catch (MySqlException e) { failed++; Console.Error.WriteLine($"stand-in: schema: {e.Message}\n  {stmts[i].Sql}"); }
                }
            }
            // with errors the next start loads the schema again
            Exec(c, $"alter database `{db}` comment '{(!haveFile ? "empty" : failed > 0 ? "errors:" + hash : hash)}'");
            Console.WriteLine($"stand-in: created database '{db}' from {schemaPath}: {ok} statements, {failed} failed");
        }

        static void Exec(MySqlConnection c, string sql) { using var cmd = new MySqlCommand(sql, c); cmd.ExecuteNonQuery(); }
        static object Scalar(MySqlConnection c, string sql) { using var cmd = new MySqlCommand(sql, c); var v = cmd.ExecuteScalar(); return v is DBNull ? null : v; }

        /// <summary>Columns declared bigint keep BIGINT; other 64-bit results (count(*), int arithmetic) go out as INT.</summary>
        public static void RefreshTypes()
        {
            try
            {
                using var c = new MySqlConnection(MariaDb); c.Open();
                using var cmd = new MySqlCommand("select lower(TABLE_NAME), lower(COLUMN_NAME) from information_schema.COLUMNS where TABLE_SCHEMA=database() and DATA_TYPE='bigint'", c);
                using var r = cmd.ExecuteReader();
                var set = new HashSet<string>();
                while (r.Read()) set.Add(r.GetString(0) + "." + r.GetString(1));
                bigintColumns = set;
            }
            catch (Exception e) { Console.Error.WriteLine("stand-in: " + e.Message); }
        }

        public static bool IsBigintColumn(string table, string column) =>
            !string.IsNullOrEmpty(table) && !string.IsNullOrEmpty(column) && bigintColumns.Contains(table.ToLowerInvariant() + "." + column.ToLowerInvariant());
    }

    /// <summary>One client connection: a reader thread (for Attention) and the request loop on one MariaDB connection.</summary>
    sealed class Session
    {
        readonly TcpClient client; readonly NetworkStream ns; readonly ushort spid;
        readonly BlockingCollection<TdsMessage> queue = new BlockingCollection<TdsMessage>();
        MySqlConnection db;
        MySqlCommand current; readonly object cmdLock = new object();
        int attention, packetSize = 4096, pendingPacketSize;
        bool nocount; long tranId; byte[] tranDesc; int nextHandle = 1;
        readonly Dictionary<int, string> prepared = new Dictionary<int, string>();

        public Session(TcpClient c, ushort spid) { client = c; ns = c.GetStream(); this.spid = spid; }

        public void Run()
        {
            new Thread(ReadLoop) { IsBackground = true }.Start();
            try
            {
                foreach (var m in queue.GetConsumingEnumerable())
                {
                    if (m.Type == 0x06) { if (Interlocked.Exchange(ref attention, 0) == 1) { var a = new TokenWriter(); a.Done(0xFD, 0x20, 0, 0); Send(a); } continue; }
                    var w = new TokenWriter();
                    if (m.Reset && m.Type != 0x12 && m.Type != 0x10) ResetSession();
                    try
                    {
                        switch (m.Type)
                        {
                            case 0x12: PreLogin(w); break;
                            case 0x10: Login(m.Data, w); break;
                            case 0x01: SqlBatch(m.Data, w); break;
                            case 0x03: Rpc(m.Data, w); break;
                            case 0x0E: TransactionManager(m.Data, w); break;
                            default: w.Message(true, 40000, 16, "unsupported TDS packet type 0x" + m.Type.ToString("X2")); w.Done(0xFD, 0x02, 0, 0); break;
                        }
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        Console.Error.WriteLine("stand-in: " + e);
                        w.Message(true, 50000, 16, e.Message); w.Done(0xFD, 0x02, 0, 0);
                    }
                    if (m.Type != 0x12 && Interlocked.Exchange(ref attention, 0) == 1) w.Done(0xFD, 0x20, 0, 0);
                    Send(w);
                    if (pendingPacketSize > 0) { packetSize = pendingPacketSize; pendingPacketSize = 0; }
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
            finally
            {
                try { db?.Dispose(); } catch { }
                try { client.Close(); } catch { }
            }
        }

        void ReadLoop()
        {
            try
            {
                while (true)
                {
                    var m = TdsIo.ReadMessage(ns);
                    if (m.Type == 0x06)
                    {
                        Interlocked.Exchange(ref attention, 1);
                        lock (cmdLock) { try { current?.Cancel(); } catch { } }
                    }
                    queue.Add(m);
                }
            }
            catch (Exception) { }
            finally { queue.CompleteAdding(); }
        }

        void Send(TokenWriter w) => TdsIo.WriteMessage(ns, w.S.ToArray(), packetSize, spid);

        // ---------------- login ----------------

        void PreLogin(TokenWriter w)
        {
            // VERSION(6) ENCRYPTION(1)=NOT_SUP INSTOPT(1) THREADID(0) MARS(1)
            int off = 5 * 5 + 1;
            (int tok, byte[] data)[] opts = { (0, new byte[] { 0x0F, 0x00, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 0x02 }), (2, new byte[] { 0 }), (3, new byte[0]), (4, new byte[] { 0 }) };
            foreach (var (tok, data) in opts) { w.U8(tok); w.U8(off >> 8); w.U8(off); w.U8(data.Length >> 8); w.U8(data.Length); off += data.Length; }
            w.U8(0xFF);
            foreach (var (_, data) in opts) w.Raw(data);
        }

        /// <summary>
        /// Only the packet size and the database name are read from the login. User name and
        /// password are not checked, unlike SQL Server, which refuses a login it cannot
        /// authenticate. Every session runs on the one MariaDB database from the connection string,
        /// whatever database the client names; that name is only echoed back in the ENVCHANGE.
        /// </summary>
        void Login(byte[] d, TokenWriter w)
        {
            int requested = BitConverter.ToInt32(d, 8);
            int dbOff = BitConverter.ToUInt16(d, 68), dbLen = BitConverter.ToUInt16(d, 70);
            string database = dbLen > 0 ? Encoding.Unicode.GetString(d, dbOff, dbLen * 2) : "EVVIBEX";
            try
            {
                db = new MySqlConnection(Program.MariaDb);
                db.Open();
                Exec("SET SESSION sql_mode='NO_ENGINE_SUBSTITUTION', SESSION group_concat_max_len=16777216");
            }
            catch (Exception e)
            {
                w.Message(true, 4060, 14, $"Cannot open database \"{database}\" requested by the login. {e.Message}");
                w.Done(0xFD, 0x02, 0, 0);
                return;
            }
            w.EnvChange(1, database, "master");
            w.EnvChangeBytes(7, TokenWriter.Collation, new byte[0]);
            w.EnvChange(2, "us_english", "");
            w.LoginAck();
            int size = requested >= 512 && requested <= 32767 ? requested : 4096;
            w.EnvChange(4, size.ToString(), "4096");
            w.Done(0xFD, 0, 0, 0);
            pendingPacketSize = size;   // the login answer still goes out in 4096-byte packets
        }

        /// <summary>
        /// A reset here only rolls back an open transaction, turns NOCOUNT off and drops the
        /// prepared handles. SQL Server's connection reset does more, as it also drops temporary
        /// tables and restores the other session settings.
        /// </summary>
        void ResetSession()
        {
            if (tranDesc != null) { try { Exec("ROLLBACK"); } catch { } tranDesc = null; }
            nocount = false;
            prepared.Clear();
        }

        void Exec(string sql) { using var c = new MySqlCommand(sql, db); c.ExecuteNonQuery(); }

        // ---------------- requests ----------------

        void SqlBatch(byte[] d, TokenWriter w)
        {
            var r = new TdsReader(d); r.SkipAllHeaders();
            string sql = Encoding.Unicode.GetString(d, r.Pos, d.Length - r.Pos);
            Run(sql, null, w, 0xFD);
            if (w.Empty) w.Done(0xFD, 0, 0, 0);
        }

        void Rpc(byte[] d, TokenWriter w)
        {
            var r = new TdsReader(d); r.SkipAllHeaders();
            while (!r.Eof)
            {
                int nameLen = r.U16(); int procId = 0; string procName = null;
                if (nameLen == 0xFFFF) procId = r.U16(); else procName = r.Ucs2(nameLen);
                r.U16();
                var ps = new List<RpcParam>();
                while (!r.Eof && r.B[r.Pos] != 0xFF && r.B[r.Pos] != 0xFE) ps.Add(RpcReader.ReadParam(r));
                if (!r.Eof) r.Pos++;
                string pn = procName?.ToLowerInvariant().Replace("[", "").Replace("]", "");
                if (pn != null && pn.Contains('.')) pn = pn.Substring(pn.LastIndexOf('.') + 1);
                if (pn == "sp_executesql") procId = 10; else if (pn == "sp_prepexec") procId = 13; else if (pn == "sp_execute") procId = 12;
                else if (pn == "sp_prepare") procId = 11; else if (pn == "sp_unprepare") procId = 15;
                bool ok = true;
                var outputs = new List<(RpcParam p, byte[] typeInfo, byte[] value)>();
                switch (procId)
                {
                    case 10:
                        ok = Run(Str(ps.ElementAtOrDefault(0)), ps.Skip(2).ToList(), w, 0xFF); break;
                    case 11:
                    case 13:
                        {
                            int h = nextHandle++;
                            prepared[h] = Str(ps.ElementAtOrDefault(2));
                            outputs.Add((ps[0], new byte[] { 0x26, 0x04 }, new byte[] { 4 }.Concat(BitConverter.GetBytes(h)).ToArray()));
                            if (procId == 13) ok = Run(prepared[h], ps.Skip(3).ToList(), w, 0xFF);
                            break;
                        }
                    case 12:
                        {
                            int h = Convert.ToInt32(ps[0].Value);
                            ok = prepared.TryGetValue(h, out var sql) ? Run(sql, ps.Skip(1).ToList(), w, 0xFF) : Fail(w, 8179, "Could not find prepared statement with handle " + h + ".");
                            break;
                        }
                    case 15: if (ps.Count > 0 && ps[0].Value != null) prepared.Remove(Convert.ToInt32(ps[0].Value)); break;
                    // A procedure called by name, other than the system procedures matched above,
                    // runs as a MariaDB CALL with its parameters inlined as literals. Output
                    // parameters are sent back with the values the client passed in, not with
                    // values the procedure set, unlike SQL Server.
                    case 0:
                        {
                            string call = "CALL " + procName + "(" + string.Join(", ", ps.Select(p => Rewriter.Literal(p.Value, p.IsDecimalText).T)) + ")";
                            ok = Run(call, new List<RpcParam>(), w, 0xFF, raw: true); break;
                        }
                    // Other procedure ids end with error 2812, including ones SQL Server serves,
                    // such as its cursor procedures.
                    default: ok = Fail(w, 2812, "Could not find stored procedure id " + procId + "."); break;
                }
                if (ok)
                {
                    w.ReturnStatus(0);
                    int ord = 0;
                    foreach (var o in outputs) ReturnValue(w, ord++, o.p.Name, o.typeInfo, o.value);
                    foreach (var p in ps.Skip(procId == 10 ? 2 : 0).Where(p => (p.Status & 1) != 0 && !outputs.Any(o => o.p == p)))
                        ReturnValue(w, ord++, p.Name, p.TypeInfo, p.RawValue);
                }
                w.Done(0xFE, ok ? 0 : 0x02, 0, 0);
            }
        }

        static void ReturnValue(TokenWriter w, int ordinal, string name, byte[] typeInfo, byte[] value)
        {
            w.U8(0xAC); w.U16(ordinal); w.BVarchar(name ?? ""); w.U8(1); w.I32(0); w.U16(0x0001); w.Raw(typeInfo); w.Raw(value);
        }

        static string Str(RpcParam p) => p?.Value as string ?? "";

        bool Fail(TokenWriter w, int number, string msg) { w.Message(true, number, 16, msg); return false; }

        void TransactionManager(byte[] d, TokenWriter w)
        {
            var r = new TdsReader(d); r.SkipAllHeaders();
            int type = r.U16();
            switch (type)
            {
                case 5:
                    {
                        int iso = r.U8();
                        // Isolation level 5 is SNAPSHOT in TDS. MariaDB has no such level, so it
                        // runs as REPEATABLE READ instead.
                        string[] levels = { null, "READ UNCOMMITTED", "READ COMMITTED", "REPEATABLE READ", "SERIALIZABLE", "REPEATABLE READ" };
                        if (iso > 0 && iso < levels.Length) Exec("SET TRANSACTION ISOLATION LEVEL " + levels[iso]);
                        Exec("START TRANSACTION");
                        tranDesc = BitConverter.GetBytes(++tranId);
                        w.EnvChangeBytes(8, tranDesc, new byte[0]);
                        break;
                    }
                case 7:
                    Exec("COMMIT");
                    w.EnvChangeBytes(9, new byte[0], tranDesc ?? new byte[8]); tranDesc = null;
                    break;
                case 8:
                    {
                        int n = r.Eof ? 0 : r.U8();
                        string name = n > 0 ? Encoding.Unicode.GetString(d, r.Pos, n) : "";
                        if (name == "")
                        {
                            Exec("ROLLBACK");
                            w.EnvChangeBytes(10, new byte[0], tranDesc ?? new byte[8]); tranDesc = null;
                        }
                        else Exec("ROLLBACK TO SAVEPOINT `" + name.Replace("`", "``") + "`");
                        break;
                    }
                case 9:
                    {
                        int n = r.U8();
                        Exec("SAVEPOINT `" + Encoding.Unicode.GetString(d, r.Pos, n).Replace("`", "``") + "`");
                        break;
                    }
                // Only begin (5), commit (7), rollback (8) and savepoint (9) requests are served.
                // The other transaction manager requests that SQL Server accepts, such as those
                // for distributed transactions, get error 40000 here.
                default: w.Message(true, 40000, 16, "unsupported transaction request " + type); w.Done(0xFD, 0x02, 0, 0); return;
            }
            w.Done(0xFD, 0, 0, 0);
        }

        // ---------------- running statements ----------------

        /// <summary>Rewrites and runs a batch; writes results and DONE (0xFD) or DONEINPROC (0xFF) tokens. False on error.</summary>
        bool Run(string tsql, List<RpcParam> ps, TokenWriter w, byte doneToken, bool raw = false)
        {
            List<SqlStatement> stmts;
            try
            {
                if (raw) stmts = new List<SqlStatement> { new SqlStatement { Sql = tsql, Verb = "exec" } };
                else
                {
                    var byName = new Dictionary<string, RpcParam>(StringComparer.OrdinalIgnoreCase);
                    if (ps != null) foreach (var p in ps) byName[p.Name.TrimStart('@')] = p;
                    stmts = Rewriter.Batch(tsql, ps == null ? null : (Func<string, Tok>)(name =>
                        byName.TryGetValue(name.TrimStart('@'), out var p) ? Rewriter.Literal(p.Value, p.IsDecimalText)
                        : throw new TsqlException(137, $"Must declare the scalar variable \"{name}\".")));
                }
            }
            catch (TsqlException e) { w.Message(true, e.Number, 15, e.Message); w.Done(doneToken, 0x02, 0, 0); return false; }
            catch (Exception e) { w.Message(true, 102, 15, "Incorrect syntax: " + e.Message); w.Done(doneToken, 0x02, 0, 0); return false; }

            foreach (var st in stmts)
            {
                if (Volatile.Read(ref attention) == 1) return true;
                if (st.NoCountValue.HasValue) { nocount = st.NoCountValue.Value; w.Done(doneToken, 0, 0, 0); continue; }
                if (Program.Trace) Console.WriteLine($"[{spid}] {Cut(st.Sql)}");
                try
                {
                    using var cmd = new MySqlCommand(st.Sql, db) { CommandTimeout = 0 };
                    lock (cmdLock) current = cmd;
                    bool any = false;
                    using (var rd = cmd.ExecuteReader())
                    {
                        do
                        {
                            if (rd.FieldCount == 0) continue;
                            any = true;
                            long n = WriteResult(rd, w);
                            w.Done(doneToken, nocount ? 0 : 0x10, 0xC1, n);
                        } while (rd.NextResult());
                        int curcmd = st.Verb == "insert" ? 0xC3 : st.Verb == "delete" ? 0xC4 : st.Verb == "update" ? 0xC5 : st.Verb == "if" ? 0 : -1;
                        if (!any || curcmd >= 0 && rd.RecordsAffected >= 0)
                        {
                            if (curcmd >= 0 && !nocount && rd.RecordsAffected >= 0) w.Done(doneToken, 0x10, curcmd, rd.RecordsAffected);
                            else w.Done(doneToken, 0, 0, 0);
                        }
                    }
                    if (st.Ddl) Program.RefreshTypes();
                    if (st.Verb == "begin") { tranDesc = BitConverter.GetBytes(++tranId); w.EnvChangeBytes(8, tranDesc, new byte[0]); }
                    else if ((st.Verb == "commit" || st.Verb == "rollback") && tranDesc != null) { w.EnvChangeBytes(st.Verb == "commit" ? 9 : 10, new byte[0], tranDesc); tranDesc = null; }
                }
                catch (MySqlException e)
                {
                    if (Volatile.Read(ref attention) == 1) return true;
                    if (Program.Trace || e.Number == 1064) Console.Error.WriteLine($"[{spid}] error {e.Number}: {e.Message}\n  T-SQL: {Cut(tsql)}\n  MariaDB: {Cut(st.Sql)}");
                    w.Message(true, MapError(e.Number), 16, e.Message);
                    w.Done(doneToken, 0x02, 0, 0);
                    // The first failing statement ends the whole batch. In SQL Server many
                    // statement errors, such as a duplicate key, end only that statement, and the
                    // rest of the batch still runs.
                    return false;
                }
                finally { lock (cmdLock) current = null; }
            }
            return true;
        }

        static string Cut(string s) => s.Length <= 2000 ? s : s.Substring(0, 2000) + "…";

        /// <summary>
        /// MariaDB error numbers with a SQL Server counterpart are translated, and any other number
        /// n is reported as 50000 + n. For example, deadlock 1213 becomes 1205, and an unlisted
        /// 1100 becomes 51100.
        /// </summary>
        static int MapError(int n) => n switch
        {
            1062 => 2627, 1146 => 208, 1054 => 207, 1064 => 102, 1048 => 515, 1406 => 8152, 1452 => 547, 1451 => 547,
            1213 => 1205, 1205 => 1222, 1365 => 8134, 1264 => 8115, 1366 => 245, 1292 => 241, _ => 50000 + n
        };

        /// <summary>Writes COLMETADATA and ROW tokens with SQL Server's types; returns the row count.</summary>
        static long WriteResult(MySqlDataReader rd, TokenWriter w)
        {
            // All rows are read into memory before COLMETADATA is written, because the column
            // types below depend on the values. SQL Server streams rows as it produces them.
            var schema = rd.GetColumnSchema();
            int nc = rd.FieldCount;
            var rows = new List<object[]>();
            while (rd.Read())
            {
                var row = new object[nc];
                for (int i = 0; i < nc; i++)
                {
                    try { row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i); }
                    catch (Exception) { try { row[i] = rd.GetString(i); } catch { row[i] = null; } }
                }
                rows.Add(row);
            }
            var cols = new OutColumn[nc];
            for (int i = 0; i < nc; i++) cols[i] = MapColumn((MySqlDbColumn)schema[i], rows, i);
            w.U8(0x81); w.U16(nc);
            foreach (var c in cols) c.WriteMeta(w);
            foreach (var row in rows)
            {
                w.U8(0xD1);
                for (int i = 0; i < nc; i++) cols[i].WriteValue(w, row[i]);
            }
            return rows.Count;
        }

        /// <summary>
        /// Types are picked from the MariaDB type and also from the fetched values, so one query
        /// can report int or bigint, and nvarchar(n) or nvarchar(max), depending on its rows. SQL
        /// Server fixes result types from the query alone. For example, a count(*) of 3 arrives as
        /// a 64-bit value from no base column and fits in an int, so it is sent as INT.
        /// </summary>
        static OutColumn MapColumn(MySqlDbColumn c, List<object[]> rows, int i)
        {
            var vals = rows.Select(r => r[i]).Where(v => v != null).ToList();
            bool computed = string.IsNullOrEmpty(c.BaseColumnName) || string.IsNullOrEmpty(c.BaseTableName);
            // an expression without an alias has no name in SQL Server (MariaDB names it after its text)
            var o = new OutColumn { Name = computed && c.ColumnName.IndexOfAny("()+-*/,' ".ToCharArray()) >= 0 ? "" : c.ColumnName };
            switch (c.ProviderType)
            {
                case MySqlDbType.Bool: o.Type = OutType.Bit; break;
                case MySqlDbType.UByte: o.Type = OutType.Int1; break;
                case MySqlDbType.Byte: case MySqlDbType.Int16: case MySqlDbType.Year: o.Type = OutType.Int2; break;
                case MySqlDbType.UInt16: case MySqlDbType.Int24: case MySqlDbType.UInt24: case MySqlDbType.Int32: o.Type = OutType.Int4; break;
                case MySqlDbType.UInt32: o.Type = OutType.Int8; break;
                case MySqlDbType.Int64: case MySqlDbType.UInt64:
                    o.Type = !Program.IsBigintColumn(c.BaseTableName, c.BaseColumnName) && vals.All(v => FitsInt(v)) ? OutType.Int4 : OutType.Int8;
                    if (o.Type == OutType.Int8 && vals.Any(v => v is ulong u && u > long.MaxValue)) { o.Type = OutType.Decimal; o.Precision = 20; o.Scale = 0; }
                    break;
                case MySqlDbType.Float: o.Type = OutType.Float4; break;
                case MySqlDbType.Double: o.Type = OutType.Float8; break;
                case MySqlDbType.Decimal: case MySqlDbType.NewDecimal:
                    o.Type = OutType.Decimal;
                    o.Scale = (byte)Math.Min(c.NumericScale ?? 0, 28);
                    o.Precision = (byte)Math.Max(Math.Min(c.NumericPrecision ?? 38, 38), Math.Max(o.Scale, (byte)1));
                    // SUM of an int column: SQL Server answers int, MariaDB decimal(n,0)
                    if (computed && o.Scale == 0 && o.Precision > 30 && o.Precision < 38 && vals.All(v => FitsInt(v))) o.Type = OutType.Int4;
                    break;
                case MySqlDbType.DateTime: case MySqlDbType.Timestamp: o.Type = OutType.DateTime2; break;
                case MySqlDbType.Date: case MySqlDbType.Newdate: o.Type = OutType.Date; break;
                case MySqlDbType.Time: o.Type = OutType.Time; break;
                case MySqlDbType.Guid:
                    o.Type = vals.All(v => v is Guid) ? OutType.Guid : OutType.NVarChar; o.Size = 36; break;
                case MySqlDbType.Bit:
                    o.Type = OutType.Int8; break;
                case MySqlDbType.Binary: case MySqlDbType.VarBinary: case MySqlDbType.TinyBlob: case MySqlDbType.Blob:
                case MySqlDbType.MediumBlob: case MySqlDbType.LongBlob: case MySqlDbType.Geometry:
                    o.Type = vals.All(v => v is byte[]) ? OutType.VarBinaryMax : OutType.NVarCharMax; break;
                default:
                    {
                        int size = c.ColumnSize ?? 0;
                        int longest = vals.Count == 0 ? 0 : vals.Max(v => OutColumn.Str(v).Length);
                        if (size > 0 && size <= 4000 && longest <= size) { o.Type = OutType.NVarChar; o.Size = size; }
                        else if (size <= 0 && longest <= 4000) { o.Type = OutType.NVarChar; o.Size = 4000; }
                        else o.Type = OutType.NVarCharMax;
                        break;
                    }
            }
            return o;
        }

        static bool FitsInt(object v)
        {
            try { var d = Convert.ToDecimal(v); return d == decimal.Truncate(d) && d >= int.MinValue && d <= int.MaxValue; } catch { return false; }
        }
    }
}
