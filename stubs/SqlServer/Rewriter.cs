// Stand-in for Microsoft SQL Server (TDS) running on MariaDB.
// T-SQL → MariaDB rewriter: works on tokens (string literals are never touched), splits batches into
// statements, turns IF/BEGIN/END into compound statements and rewrites the T-SQL forms this project sends
// (shared/ref/sql.md §1) plus the DDL of db/schema.sql.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    public enum TK { Space, Word, Quoted, Str, Num, Op, Lit }

    public sealed class Tok
    {
        public TK K; public string T;
        public Tok(TK k, string t) { K = k; T = t; }
        public string Low => T.ToLowerInvariant();
        public override string ToString() => T;
    }

    public sealed class Node
    {
        public Tok Tok; public List<Node> Kids;
        public bool IsGroup => Kids != null;
        public static Node Of(TK k, string t) => new Node { Tok = new Tok(k, t) };
        public static Node Group(List<Node> kids) => new Node { Kids = kids };
    }

    /// <summary>One MariaDB statement to run, with the T-SQL verb that decides its DONE token.</summary>
    public sealed class SqlStatement
    {
        public string Sql; public string Verb; public bool NoCount; public bool? NoCountValue; public bool Ddl;
        public override string ToString() => Sql;
    }

    public sealed class TsqlException : Exception
    {
        public int Number;
        public TsqlException(int number, string msg) : base(msg) { Number = number; }
    }

    public static class Rewriter
    {
        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "select","from","where","and","or","not","on","as","in","is","like","between","case","when","then","else","end",
            "join","inner","outer","cross","full","by","order","group","having","union","all","distinct","top","set","values",
            "into","exists","desc","asc","over","partition","with","insert","update","delete","if","begin","limit","offset",
            "fetch","next","rows","row","only","escape","collate","for","separator","interval" };
        static readonly HashSet<string> NotAlias = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "where","order","group","left","right","inner","outer","join","cross","full","union","having","limit","on","for","offset","fetch","except","intersect" };
        static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "nolock","updlock","rowlock","holdlock","readpast","xlock","tablock","tablockx","paglock","nowait","serializable",
            "readcommitted","readuncommitted","repeatableread","forceseek","readcommittedlock","index","noexpand","forcescan" };
        static readonly HashSet<string> IgnoredSets = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "ansi_nulls","quoted_identifier","fmtonly","no_browsetable","arithabort","arithignore","textsize","xact_abort","dateformat",
            "datefirst","language","concat_null_yields_null","ansi_padding","ansi_warnings","ansi_null_dflt_on","ansi_null_dflt_off",
            "ansi_defaults","cursor_close_on_commit","implicit_transactions","lock_timeout","deadlock_priority","identity_insert",
            "numeric_roundabort","statistics","showplan_all","showplan_text","showplan_xml","rowcount","noexec","parseonly","context_info" };

        // ---------------- tokens ----------------

        public static List<Tok> Tokenize(string s, Func<string, Tok> param)
        {
            var r = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int st = i;
                if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(s[i])) i++; r.Add(new Tok(TK.Space, s.Substring(st, i - st))); continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; r.Add(new Tok(TK.Space, " ")); continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int depth = 0;
                    while (i < n)
                    {
                        if (i + 1 < n && s[i] == '/' && s[i + 1] == '*') { depth++; i += 2; }
                        else if (i + 1 < n && s[i] == '*' && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                        else i++;
                    }
                    r.Add(new Tok(TK.Space, " ")); continue;
                }
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; st = i; }
                if (c == '\'')
                {
                    var sb = new StringBuilder("'");
                    i++;
                    while (i < n)
                    {
                        if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append("''"); i += 2; continue; } i++; break; }
                        if (s[i] == '\\') sb.Append('\\');   // MariaDB (and MySqlConnector's parser) treat \ as an escape; T-SQL does not
                        sb.Append(s[i++]);
                    }
                    r.Add(new Tok(TK.Str, sb.Append('\'').ToString())); continue;
                }
                if (c == '[' || c == '"' || c == '`')
                {
                    char close = c == '[' ? ']' : c;
                    var sb = new StringBuilder(); i++;
                    while (i < n) { if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                    r.Add(new Tok(TK.Quoted, sb.ToString())); continue;
                }
                if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++;
                    string hex = s.Substring(st + 2, i - st - 2);
                    r.Add(new Tok(TK.Num, hex.Length == 0 ? "X''" : "0x" + hex)); continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    while (i < n && char.IsDigit(s[i])) i++;
                    if (i < n && s[i] == '.') { i++; while (i < n && char.IsDigit(s[i])) i++; }
                    if (i + 1 < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '-' || s[i + 1] == '+') && i + 2 < n && char.IsDigit(s[i + 2]))))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    r.Add(new Tok(TK.Num, s.Substring(st, i - st)));
                    if (i < n && (char.IsLetter(s[i]) || s[i] == '_')) r.Add(new Tok(TK.Space, " "));   // "0and" is "0 and" in T-SQL
                    continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '@' || c == '#' || c > 127)
                {
                    i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$' || (s[i] > 127 && !char.IsWhiteSpace(s[i])))) i++;
                    string w = s.Substring(st, i - st);
                    if (w.StartsWith("@") && !w.StartsWith("@@") && param != null) r.Add(param(w));
                    else r.Add(new Tok(TK.Word, w));
                    continue;
                }
                string[] ops = { "<>", "!=", ">=", "<=", "!<", "!>", "+=", "-=", "*=", "/=", "||" };
                string op = ops.FirstOrDefault(o => string.CompareOrdinal(s, i, o, 0, 2) == 0);
                if (op != null) { i += 2; r.Add(new Tok(TK.Op, op == "!<" ? ">=" : op == "!>" ? "<=" : op)); continue; }
                i++; r.Add(new Tok(TK.Op, c.ToString()));
            }
            return r;
        }

        /// <summary>A parameter value as a MariaDB literal token.</summary>
        public static Tok Literal(object v, bool decimalText = false)
        {
            var ci = CultureInfo.InvariantCulture;
            switch (v)
            {
                case null: case DBNull _: return new Tok(TK.Lit, "NULL");
                case string s when decimalText: return new Tok(TK.Num, s);
                case string s:
                    if (s == "True") return new Tok(TK.Num, "1");   // bool.ToString() sent for bit columns (sql.md §1.3)
                    if (s == "False") return new Tok(TK.Num, "0");
                    return new Tok(TK.Str, "'" + s.Replace("\\", "\\\\").Replace("'", "''") + "'");
                case bool b: return new Tok(TK.Num, b ? "1" : "0");
                case DateTime d: return new Tok(TK.Lit, "TIMESTAMP'" + d.ToString("yyyy-MM-dd HH:mm:ss.ffffff", ci) + "'");
                case TimeSpan t: return new Tok(TK.Lit, "'" + t.ToString("c", ci) + "'");
                case Guid g: return new Tok(TK.Lit, "'" + g.ToString("D") + "'");
                case byte[] bytes: return new Tok(TK.Lit, "X'" + Convert.ToHexString(bytes) + "'");
                case double dd: return new Tok(TK.Num, dd.ToString("R", ci));
                case float f: return new Tok(TK.Num, f.ToString("R", ci));
                case decimal m: return new Tok(TK.Num, m.ToString(ci));
                default: return new Tok(TK.Num, Convert.ToString(v, ci));
            }
        }

        static List<Node> Tree(List<Tok> toks)
        {
            var stack = new Stack<List<Node>>();
            var cur = new List<Node>();
            foreach (var t in toks)
            {
                if (t.K == TK.Op && t.T == "(") { stack.Push(cur); cur = new List<Node>(); }
                else if (t.K == TK.Op && t.T == ")" && stack.Count > 0) { var g = Node.Group(cur); cur = stack.Pop(); cur.Add(g); }
                else cur.Add(new Node { Tok = t });
            }
            while (stack.Count > 0) { var g = Node.Group(cur); cur = stack.Pop(); cur.Add(g); }
            return cur;
        }

        // ---------------- batches and control flow ----------------

        abstract class Stmt { }
        sealed class Simple : Stmt { public List<Tok> Toks; }
        sealed class IfStmt : Stmt { public List<Tok> Cond; public List<Stmt> Then, Else; }
        sealed class Block : Stmt { public List<Stmt> Body; }

        sealed class Parser
        {
            readonly List<Tok> t; int i;
            public Parser(List<Tok> toks) { t = toks; }
            string W(int k) => k < t.Count && t[k].K == TK.Word ? t[k].Low : null;
            void Skip() { while (i < t.Count && (t[i].K == TK.Space || (t[i].K == TK.Op && t[i].T == ";"))) i++; }
            int NextNonSpace(int k) { k++; while (k < t.Count && t[k].K == TK.Space) k++; return k; }

            public List<Stmt> List(bool inBlock)
            {
                var r = new List<Stmt>();
                while (true)
                {
                    Skip();
                    if (i >= t.Count) break;
                    if (inBlock && W(i) == "end") { i++; break; }
                    // A stray END or ELSE outside a block is skipped without an error here, where
                    // SQL Server reports a syntax error for such a batch.
                    if (W(i) == "end" || W(i) == "else") { i++; continue; } // stray
                    r.Add(Statement());
                }
                return r;
            }

            Stmt Statement()
            {
                string w = W(i);
                if (w == "if")
                {
                    i++;
                    var cond = Collect(true);
                    var s = new IfStmt { Cond = cond, Then = Body() };
                    int save = i; Skip();
                    if (W(i) == "else") { i++; s.Else = Body(); } else i = save;
                    return s;
                }
                if (w == "begin")
                {
                    string nx = W(NextNonSpace(i));
                    if (nx != "tran" && nx != "transaction" && nx != "try" && nx != "catch" && nx != "distributed")
                    { i++; return new Block { Body = List(true) }; }
                }
                return new Simple { Toks = Collect(false) };
            }

            List<Stmt> Body() { Skip(); var s = Statement(); return s is Block b ? b.Body : new List<Stmt> { s }; }

            List<Tok> Collect(bool cond)
            {
                int st = i, depth = 0, caseDepth = 0;
                string first = W(i), prev = null;
                for (; i < t.Count; i++)
                {
                    var k = t[i];
                    if (k.K == TK.Op && k.T == "(") { depth++; continue; }
                    if (k.K == TK.Op && k.T == ")") { depth--; continue; }
                    if (depth > 0 || k.K == TK.Space) continue;
                    if (k.K == TK.Op && k.T == ";") { var res = t.GetRange(st, i - st); i++; return res; }
                    if (k.K != TK.Word) { prev = null; continue; }
                    string w = k.Low;
                    if (i > st)
                    {
                        bool stop = false;
                        if (w == "case") caseDepth++;
                        else if (w == "end") { if (caseDepth > 0) caseDepth--; else stop = true; }
                        else if (w == "else") stop = caseDepth == 0;
                        else if (caseDepth == 0)
                        {
                            if (w == "if" || w == "begin" || w == "declare" || w == "exec" || w == "execute" || w == "print" || w == "return" || w == "while"
                                || w == "create" || w == "alter" || w == "drop" || w == "truncate" || w == "merge") stop = true;
                            else if (w == "insert" || w == "update" || w == "delete") stop = prev != "on" && prev != "for" && prev != "instead";
                            else if (w == "select") stop = cond || (first != "insert" && first != "with" && first != "create" && first != "alter" && first != "declare"
                                    && prev != "union" && prev != "all" && prev != "except" && prev != "intersect");
                            else if (w == "set") stop = cond || (first != "update" && first != "create" && first != "alter" && prev != "delete" && prev != "update");
                        }
                        if (stop) return t.GetRange(st, i - st);
                    }
                    prev = w;
                }
                return t.GetRange(st, i - st);
            }
        }

        /// <summary>Rewrites one T-SQL batch (parameters already bound through <paramref name="param"/>) into MariaDB statements.</summary>
        public static List<SqlStatement> Batch(string sql, Func<string, Tok> param)
        {
            var toks = Tokenize(sql, param);
            var stmts = new Parser(toks).List(false);
            var r = new List<SqlStatement>();
            Flatten(stmts, r);
            return r;
        }

        static void Flatten(List<Stmt> stmts, List<SqlStatement> r)
        {
            foreach (var s in stmts)
            {
                if (s is Block b) { Flatten(b.Body, r); continue; }
                if (s is Simple sim) { var st = Statement(sim.Toks); if (st != null) r.Add(st); continue; }
                var sb = new StringBuilder("BEGIN NOT ATOMIC ");
                Compound(s, sb);
                r.Add(new SqlStatement { Sql = sb.Append(" END").ToString(), Verb = "if" });
            }
        }

        static void Compound(Stmt s, StringBuilder sb)
        {
            switch (s)
            {
                case Block b: foreach (var x in b.Body) Compound(x, sb); break;
                case Simple sim:
                    var st = Statement(sim.Toks);
                    if (st != null && !st.NoCountValue.HasValue) sb.Append(st.Sql).Append("; ");
                    break;
                case IfStmt f:
                    sb.Append("IF ").Append(Expr(f.Cond)).Append(" THEN ");
                    int len = sb.Length;
                    foreach (var x in f.Then) Compound(x, sb);
                    if (sb.Length == len) sb.Append("DO 0; ");
                    if (f.Else != null && f.Else.Count > 0)
                    {
                        sb.Append("ELSE "); len = sb.Length;
                        foreach (var x in f.Else) Compound(x, sb);
                        if (sb.Length == len) sb.Append("DO 0; ");
                    }
                    sb.Append("END IF; ");
                    break;
            }
        }

        public static string Expr(List<Tok> toks) => new Ctx().EmitList(Tree(StripDbo(toks)));

        // ---------------- one statement ----------------

        static SqlStatement Statement(List<Tok> toks)
        {
            toks = StripDbo(toks);
            var words = toks.Where(x => x.K != TK.Space).ToList();
            if (words.Count == 0) return null;
            string verb = words[0].K == TK.Word ? words[0].Low : "";
            string w1 = words.Count > 1 ? words[1].Low : "";
            if (verb == "set")
            {
                if (w1 == "nocount") return new SqlStatement { Verb = "set", NoCountValue = words.Count > 2 && words[2].Low == "on", Sql = "" };
                if (IgnoredSets.Contains(w1)) return null;
            }
            // USE does not switch the database here, unlike SQL Server. PRINT sends no
            // informational message to the client, where SQL Server does.
            if (verb == "use" || verb == "go" || verb == "print") return null;
            // CREATE DATABASE and ALTER DATABASE are dropped, so no database is created or
            // changed, unlike SQL Server.
            if ((verb == "create" || verb == "alter") && w1 == "database") return null;
            if (verb == "begin" && (w1 == "tran" || w1 == "transaction")) return new SqlStatement { Verb = "begin", Sql = "START TRANSACTION" };
            // Everything after the verb is ignored, so ROLLBACK TRAN with a savepoint name rolls
            // back the whole transaction here, where SQL Server rolls back only to that savepoint.
            if ((verb == "commit" || verb == "rollback") ) return new SqlStatement { Verb = verb, Sql = verb.ToUpperInvariant() };
            if (verb == "save" && (w1 == "tran" || w1 == "transaction")) return new SqlStatement { Verb = verb, Sql = "SAVEPOINT " + (words.Count > 2 ? words[2].T : "sp") };
            if (verb == "exec" || verb == "execute")
            {
                // sp_addextendedproperty is dropped, so no extended property is stored, unlike SQL
                // Server.
                if (words.Count > 1 && words[1].Low.EndsWith("sp_addextendedproperty")) return null;
            }
            if (verb == "alter" && w1 == "table" && toks.Any(x => x.K == TK.Word && x.Low == "check") && !toks.Any(x => x.K == TK.Word && x.Low == "add")) return null;
            var ctx = new Ctx();
            var tree = Tree(toks);
            bool ddl = verb == "create" || verb == "alter" || verb == "drop";
            if (ddl) tree = Ddl(tree, verb);
            if (tree == null) return null;
            string sql = ctx.EmitList(tree, top: true);
            if (ctx.ForUpdate && verb == "select") sql += " FOR UPDATE";
            return new SqlStatement { Sql = sql.Trim(), Verb = verb, Ddl = ddl };
        }

        /// <summary>EVVIBEX.dbo.t, dbo.t, db..t → t.</summary>
        static List<Tok> StripDbo(List<Tok> t)
        {
            var r = new List<Tok>(t);
            for (int i = 0; i < r.Count; i++)
            {
                bool name = r[i].K == TK.Word || r[i].K == TK.Quoted;
                if (name && r[i].Low == "dbo" && i + 1 < r.Count && r[i + 1].T == ".")
                {
                    int from = i;
                    if (i >= 2 && r[i - 1].T == "." && (r[i - 2].K == TK.Word || r[i - 2].K == TK.Quoted)) from = i - 2;
                    r.RemoveRange(from, i + 2 - from); i = from - 1;
                }
                else if (name && i + 2 < r.Count && r[i + 1].T == "." && r[i + 2].T == ".")
                { r.RemoveRange(i, 3); i--; }
            }
            return r;
        }

        // ---------------- DDL ----------------

        static string Wd(Node n) => n != null && !n.IsGroup && (n.Tok.K == TK.Word) ? n.Tok.Low : null;
        static bool IsName(Node n) => n != null && !n.IsGroup && (n.Tok.K == TK.Word || n.Tok.K == TK.Quoted);
        static List<Node> Solid(List<Node> l) => l.Where(x => x.IsGroup || x.Tok.K != TK.Space).ToList();

        static List<Node> Ddl(List<Node> tree, string verb)
        {
            var l = CleanDdl(Solid(tree));
            string w1 = Wd(l.ElementAtOrDefault(1)), w2 = Wd(l.ElementAtOrDefault(2));
            if (verb == "create" && w1 == "table")
            {
                int g = l.FindIndex(x => x.IsGroup);
                if (g > 0) l[g] = Node.Group(TableDefs(l[g].Kids));
            }
            else if (verb == "alter" && w1 == "table")
            {
                // ALTER TABLE t ADD DEFAULT (v) FOR col → ALTER TABLE t ALTER col SET DEFAULT (v)
                int add = l.FindIndex(x => Wd(x) == "add");
                int def = l.FindIndex(x => Wd(x) == "default");
                int forI = l.FindIndex(x => Wd(x) == "for");
                if (add > 0 && def == add + 1 && forI > def && forI + 1 < l.Count)
                {
                    var r = l.Take(add).ToList();
                    r.Add(Node.Of(TK.Word, "ALTER")); r.Add(l[forI + 1]); r.Add(Node.Of(TK.Word, "SET DEFAULT"));
                    r.AddRange(l.GetRange(def + 1, forI - def - 1));
                    l = r;
                }
                else if (add > 0 && add + 2 < l.Count && IsName(l[add + 1]) && !IsConstraintWord(Wd(l[add + 1])))
                {
                    var col = ColumnDef(l.Skip(add + 1).ToList(), new List<string>(), new List<string>());
                    l = l.Take(add + 1).Concat(col).ToList();
                }
                int alterCol = l.FindIndex(x => Wd(x) == "column");
                if (Wd(l.ElementAtOrDefault(alterCol - 1)) == "alter" && alterCol > 0 && alterCol + 1 < l.Count)
                {
                    var col = ColumnDef(l.Skip(alterCol + 1).ToList(), new List<string>(), new List<string>());
                    l = l.Take(alterCol - 1).Concat(new[] { Node.Of(TK.Word, "MODIFY COLUMN") }).Concat(col).ToList();
                }
            }
            return Spaced(l);
        }

        /// <summary>Drops what MariaDB does not know: CLUSTERED, CONSTRAINT names, WITH (...), ON [PRIMARY], INCLUDE, COLLATE.</summary>
        static List<Node> CleanDdl(List<Node> l)
        {
            RemoveWhere(l, (x, i) => { string w = Wd(x); return w == "clustered" || w == "nonclustered" || w == "rowguidcol" || w == "sparse"; });
            for (int i = 0; i < l.Count; i++)
            {
                string w = Wd(l[i]);
                if ((w == "on" || w == "textimage_on" || w == "filestream_on") && i + 1 < l.Count && IsName(l[i + 1]) && l[i + 1].Tok.Low == "primary")
                { l.RemoveRange(i, 2); i--; }
                else if (w == "with" && i + 1 < l.Count && l[i + 1].IsGroup) { l.RemoveRange(i, 2); i--; }
                else if (w == "with" && i + 1 < l.Count && (Wd(l[i + 1]) == "check" || Wd(l[i + 1]) == "nocheck")) { l.RemoveRange(i, 2); i--; }
                else if (w == "include" && i + 1 < l.Count && l[i + 1].IsGroup) { l.RemoveRange(i, 2); i--; }
                else if (w == "collate" && i + 1 < l.Count) { l.RemoveRange(i, 2); i--; }
                else if (w == "constraint" && i + 1 < l.Count) { l.RemoveRange(i, 2); i--; }
            }
            return l;
        }

        static bool IsConstraintWord(string w) => w == "primary" || w == "unique" || w == "foreign" || w == "check" || w == "index" || w == "key" || w == "constraint";

        static void RemoveWhere(List<Node> l, Func<Node, int, bool> f) { for (int i = l.Count - 1; i >= 0; i--) if (f(l[i], i)) l.RemoveAt(i); }

        static List<Node> Spaced(List<Node> l)
        {
            var r = new List<Node>();
            foreach (var x in l) { if (r.Count > 0) r.Add(Node.Of(TK.Space, " ")); r.Add(x); }
            return r;
        }

        public static bool BigVarcharAsText; // set by the loader when a table does not fit in a row (error 1118)

        static List<Node> TableDefs(List<Node> kids)
        {
            var items = SplitArgs(kids).Select(x => CleanDdl(Solid(x))).Where(x => x.Count > 0).ToList();
            var idents = new List<string>(); var pk = new List<string>();
            var outItems = new List<List<Node>>();
            foreach (var it in items)
            {
                string w = Wd(it[0]);
                if (IsConstraintWord(w))
                {
                    if (w == "primary") foreach (var g in it.Where(x => x.IsGroup)) foreach (var c in Solid(g.Kids)) if (IsName(c)) pk.Add(c.Tok.Low);
                    outItems.Add(it);
                }
                else outItems.Add(ColumnDef(it, idents, pk));
            }
            foreach (var id in idents.Where(x => !pk.Contains(x)))
                outItems.Add(new List<Node> { Node.Of(TK.Word, "KEY"), Node.Group(new List<Node> { Node.Of(TK.Quoted, id) }) });
            var r = new List<Node>();
            foreach (var it in outItems) { if (r.Count > 0) r.Add(Node.Of(TK.Op, ",")); r.Add(Node.Of(TK.Space, "\n  ")); r.AddRange(Spaced(it)); }
            return r;
        }

        static List<Node> ColumnDef(List<Node> it, List<string> idents, List<string> pk)
        {
            var r = new List<Node> { it[0] };
            int i = 1;
            if (i < it.Count && Wd(it[i]) != null && Wd(it[i]) == "as") { return it; } // computed column: leave
            if (i < it.Count && IsName(it[i]))
            {
                string ty = it[i].Tok.Low; i++;
                Node arg = i < it.Count && it[i].IsGroup ? it[i++] : null;
                string argText = arg == null ? "" : string.Concat(Solid(arg.Kids).Select(x => x.IsGroup ? "" : x.Tok.T)).ToLowerInvariant();
                bool max = argText == "max";
                int n = int.TryParse(argText, out var nn) ? nn : 0;
                string mapped;
                switch (ty)
                {
                    case "nvarchar": case "varchar": case "sysname":
                        mapped = ty == "sysname" ? "varchar(128)" : max || n > 16000 ? "longtext" : BigVarcharAsText && n >= 256 ? "text" : "varchar(" + (n == 0 ? 1 : n) + ")"; break;
                    case "nchar": case "char": mapped = "char(" + (n == 0 ? 1 : Math.Min(n, 255)) + ")"; if (n > 255) mapped = "varchar(" + n + ")"; break;
                    case "ntext": case "text": case "xml": mapped = "longtext"; break;
                    case "varbinary": mapped = max || n > 16000 ? "longblob" : "varbinary(" + (n == 0 ? 1 : n) + ")"; break;
                    case "binary": mapped = "binary(" + (n == 0 ? 1 : n) + ")"; break;
                    case "image": mapped = "longblob"; break;
                    case "bit": mapped = "tinyint(1)"; break;
                    case "tinyint": mapped = "tinyint unsigned"; break;
                    case "uniqueidentifier": mapped = "char(36)"; break;
                    case "datetime": mapped = "datetime(3)"; break;
                    case "datetime2": case "datetimeoffset": mapped = "datetime(6)"; break;
                    case "smalldatetime": mapped = "datetime"; break;
                    case "time": mapped = "time(6)"; break;
                    case "money": mapped = "decimal(19,4)"; break;
                    case "smallmoney": mapped = "decimal(10,4)"; break;
                    case "float": mapped = "double"; break;
                    case "real": mapped = "float"; break;
                    case "timestamp": case "rowversion": mapped = "binary(8)"; break;
                    case "numeric": case "decimal": mapped = "decimal" + (arg == null ? "(18,0)" : "(" + argText + ")"); break;
                    default: mapped = ty + (arg == null ? "" : "(" + argText + ")"); break;
                }
                r.Add(Node.Of(TK.Word, mapped));
            }
            for (; i < it.Count; i++)
            {
                string w = Wd(it[i]);
                if (w == "identity") { r.Add(Node.Of(TK.Word, "AUTO_INCREMENT")); idents.Add(it[0].Tok.Low); if (i + 1 < it.Count && it[i + 1].IsGroup) i++; }
                else if (w == "primary") { pk.Add(it[0].Tok.Low); r.Add(it[i]); }
                else if (w == "default" && i + 1 < it.Count)
                {
                    r.Add(it[i]);
                    var d = it[i + 1];
                    // DEFAULT ((0)) / (getdate()) / ('x'): keep the expression in parentheses
                    while (d.IsGroup && Solid(d.Kids).Count == 1 && Solid(d.Kids)[0].IsGroup) d = Solid(d.Kids)[0];
                    i++;
                    if (!d.IsGroup && i + 1 < it.Count && it[i + 1].IsGroup) d = Node.Group(new List<Node> { d, it[++i] });   // DEFAULT getdate()
                    r.Add(d.IsGroup ? d : Node.Group(new List<Node> { d }));
                }
                else r.Add(it[i]);
            }
            return r;
        }

        internal static List<List<Node>> SplitArgs(List<Node> kids)
        {
            var r = new List<List<Node>> { new List<Node>() };
            foreach (var k in kids)
                if (!k.IsGroup && k.Tok.K == TK.Op && k.Tok.T == ",") r.Add(new List<Node>());
                else r[r.Count - 1].Add(k);
            if (r.Count == 1 && Solid(r[0]).Count == 0) r.Clear();
            return r;
        }

        // ---------------- expressions and statements ----------------

        sealed class Ctx
        {
            public bool ForUpdate;
            int aliases;

            public string EmitList(List<Node> list, bool top = false)
            {
                list = Structure(list, top);
                var sb = new StringBuilder();
                for (int i = 0; i < list.Count;)
                {
                    int e = Primary(list, i);
                    if (e > i)
                    {
                        var spans = new List<(int, int)> { (i, e) };
                        int j = e;
                        while (true)
                        {
                            int p = SkipSp(list, j);
                            if (p < list.Count && Op(list[p]) == "+")
                            {
                                int q = SkipSp(list, p + 1); int qe = Primary(list, q);
                                if (qe > q) { spans.Add((q, qe)); j = qe; continue; }
                            }
                            break;
                        }
                        if (spans.Count > 1 && spans.Any(s => IsStr(list, s)) && !spans.Any(s => IsNum(list, s)))
                        {
                            sb.Append("concat(").Append(string.Join(", ", spans.Select(s => Emit(list, s.Item1, s.Item2)))).Append(')');
                            i = j; continue;
                        }
                        sb.Append(Emit(list, i, e)); i = e; continue;
                    }
                    int e2 = i + 1;
                    if (!list[i].IsGroup && list[i].Tok.K == TK.Word) { int g = SkipSp(list, i + 1); if (g < list.Count && list[g].IsGroup) e2 = g + 1; }
                    sb.Append(Emit(list, i, e2)); i = e2;
                }
                return sb.ToString();
            }

            static int SkipSp(List<Node> l, int i) { while (i < l.Count && !l[i].IsGroup && l[i].Tok.K == TK.Space) i++; return i; }
            static string Op(Node n) => n.IsGroup || n.Tok.K != TK.Op ? null : n.Tok.T;
            static bool IsStr(List<Node> l, (int, int) s) => s.Item2 - s.Item1 == 1 && !l[s.Item1].IsGroup && l[s.Item1].Tok.K == TK.Str;
            static bool IsNum(List<Node> l, (int, int) s) => s.Item2 - s.Item1 == 1 && !l[s.Item1].IsGroup && l[s.Item1].Tok.K == TK.Num;

            /// <summary>End (exclusive) of an operand starting at i, or i when there is none.</summary>
            static int Primary(List<Node> l, int i)
            {
                if (i >= l.Count) return i;
                var n = l[i];
                if (n.IsGroup) return i + 1;
                if (n.Tok.K == TK.Str || n.Tok.K == TK.Num || n.Tok.K == TK.Lit) return i + 1;
                if (n.Tok.K == TK.Word && Keywords.Contains(n.Tok.T) && n.Tok.Low != "null") return i;
                if (n.Tok.K != TK.Word && n.Tok.K != TK.Quoted) return i;
                int j = i + 1;
                if (n.Tok.K == TK.Word)
                {
                    int g = SkipSp(l, j);
                    if (g < l.Count && l[g].IsGroup) return g + 1;
                }
                while (j + 1 < l.Count && Op(l[j]) == "." && !l[j + 1].IsGroup && (l[j + 1].Tok.K == TK.Word || l[j + 1].Tok.K == TK.Quoted)) j += 2;
                return j;
            }

            string Emit(List<Node> l, int a, int b)
            {
                var sb = new StringBuilder();
                for (int i = a; i < b; i++)
                {
                    var n = l[i];
                    if (n.IsGroup) { sb.Append('(').Append(EmitList(n.Kids)).Append(')'); continue; }
                    var t = n.Tok;
                    if (t.K == TK.Word)
                    {
                        int g = SkipSp(l, i + 1);
                        if (g < b && l[g].IsGroup && (i == 0 || Op(l[i - 1]) != "."))
                        {
                            string call = Call(t.Low, l[g].Kids);
                            if (call != null) { sb.Append(call); i = g; continue; }
                            sb.Append(t.T).Append('(').Append(EmitList(l[g].Kids)).Append(')'); i = g; continue;  // no space before '('
                        }
                        switch (t.Low)
                        {
                            // @@IDENTITY and SCOPE_IDENTITY() both become last_insert_id(), so
                            // identity values generated by triggers are not told apart here as
                            // they are in SQL Server. nullif turns the 0 that last_insert_id()
                            // gives when nothing was inserted into NULL.
                            case "@@identity": sb.Append("cast(nullif(last_insert_id(),0) as decimal(38,0))"); continue;
                            // MariaDB's row_count() gives -1 after a statement that returns a
                            // result set, so @@ROWCOUNT after a SELECT does not give the number of
                            // rows selected, as it does in SQL Server.
                            case "@@rowcount": sb.Append("row_count()"); continue;
                            case "@@spid": sb.Append("connection_id()"); continue;
                            // @@TRANCOUNT is always 0 here, even inside BEGIN TRANSACTION, where
                            // SQL Server gives the current nesting count.
                            case "@@trancount": sb.Append("0"); continue;
                            // @@VERSION gives this fixed text, not a real SQL Server version
                            // string.
                            case "@@version": sb.Append("'Microsoft SQL Server 2019 (stand-in on MariaDB)'"); continue;
                        }
                        if (t.T.StartsWith("#")) { sb.Append('`').Append(t.T).Append('`'); continue; }
                        sb.Append(t.T); continue;
                    }
                    if (t.K == TK.Quoted) { sb.Append('`').Append(t.T.Replace("`", "``")).Append('`'); continue; }
                    if (t.K == TK.Op && t.T == "+=") { sb.Append("+="); continue; }
                    sb.Append(t.T);
                }
                return sb.ToString();
            }

            string Arg(List<Node> a) => EmitList(a).Trim();

            string Call(string name, List<Node> kids)
            {
                var a = SplitArgs(kids);
                switch (name)
                {
                    case "isnull": if (a.Count == 2) return "ifnull(" + Arg(a[0]) + ", " + Arg(a[1]) + ")"; return null;
                    case "getdate": return "now(3)";
                    case "getutcdate": return "utc_timestamp(3)";
                    case "sysdatetime": return "now(6)";
                    case "sysutcdatetime": return "utc_timestamp(6)";
                    case "newid": return "uuid()";
                    case "len": return "char_length(rtrim(" + Arg(a[0]) + "))";
                    case "datalength": return "octet_length(" + Arg(a[0]) + ")";
                    case "charindex": return "locate(" + string.Join(", ", a.Select(Arg)) + ")";
                    case "iif": return "if(" + string.Join(", ", a.Select(Arg)) + ")";
                    case "count_big": return "count(" + EmitList(kids) + ")";
                    case "replicate": return "repeat(" + string.Join(", ", a.Select(Arg)) + ")";
                    case "eomonth": return "last_day(" + Arg(a[0]) + ")";
                    case "concat": return "concat_ws(''" + string.Concat(a.Select(x => ", " + Arg(x))) + ")";
                    case "stuff": return "insert(" + string.Join(", ", a.Select(Arg)) + ")";
                    // OBJECT_ID gives 1 for a name found in information_schema.TABLES and NULL
                    // otherwise, not the object's id number as SQL Server does. It only looks at
                    // tables in the current database, keeps only the part after the last dot, and
                    // ignores the optional object-type argument.
                    case "object_id":
                        return "(select 1 from information_schema.TABLES where TABLE_SCHEMA=database() and TABLE_NAME=lower(substring_index(replace(replace(" + Arg(a[0]) + ",'[',''),']',''),'.',-1)))";
                    case "scope_identity": return "cast(nullif(last_insert_id(),0) as decimal(38,0))";
                    case "ident_current":
                        return "(select cast(greatest(AUTO_INCREMENT-1,1) as decimal(38,0)) from information_schema.TABLES where TABLE_SCHEMA=database() and TABLE_NAME=lower(" + Arg(a[0]) + "))";
                    case "isdate":
                        { string x = Arg(a[0]); return "(case when " + x + " is null or trim(" + x + ")='' then 0 when cast(" + x + " as datetime) is null then 0 else 1 end)"; }
                    case "isnumeric":
                        return "ifnull((concat(" + Arg(a[0]) + ",'') regexp '^[[:space:]]*[-+]?([0-9]+[.]?[0-9]*|[.][0-9]+)([eE][-+]?[0-9]+)?[[:space:]]*$'),0)";
                    case "datediff": case "datediff_big": return a.Count == 3 ? DateDiff(Unit(a[0]), Arg(a[1]), Arg(a[2])) : null;
                    case "dateadd":
                        {
                            if (a.Count != 3) return null;
                            string u = Unit(a[0]), n = Arg(a[1]), d = Arg(a[2]);
                            if (u == "millisecond") return "date_add(" + d + ", interval (" + n + ")*1000 microsecond)";
                            return "date_add(" + d + ", interval (" + n + ") " + (u == "dayofyear" || u == "weekday" ? "day" : u) + ")";
                        }
                    case "datepart":
                        {
                            if (a.Count != 2) return null;
                            string u = Unit(a[0]), d = Arg(a[1]);
                            switch (u)
                            {
                                case "weekday": return "dayofweek(" + d + ")";
                                case "dayofyear": return "dayofyear(" + d + ")";
                                case "millisecond": return "floor(microsecond(" + d + ")/1000)";
                                case "week": return "week(" + d + ")+1";
                                default: return u + "(" + d + ")";
                            }
                        }
                    case "convert": case "try_convert":
                        {
                            if (a.Count < 2) return null;
                            var ty = CastType(a[0]);
                            string x = Arg(a[1]);
                            string style = a.Count > 2 ? Arg(a[2]) : null;
                            if (ty.IsChar && style != null && DateStyles.TryGetValue(style, out var fmt))
                            {
                                string f = "date_format(" + x + ", '" + fmt + "')";
                                return ty.Length > 0 ? "left(" + f + ", " + ty.Length + ")" : f;
                            }
                            return "cast(" + x + " as " + ty.Sql + ")";
                        }
                    case "cast": case "try_cast":
                        {
                            var s = Solid(kids);
                            int asI = s.FindLastIndex(x => Wd(x) == "as");
                            if (asI < 0) return null;
                            int asRaw = kids.IndexOf(s[asI]);
                            return "cast(" + Arg(kids.Take(asRaw).ToList()) + " as " + CastType(kids.Skip(asRaw + 1).ToList()).Sql + ")";
                        }
                }
                return null;
            }

            static readonly Dictionary<string, string> DateStyles = new Dictionary<string, string> {
                ["23"] = "%Y-%m-%d", ["120"] = "%Y-%m-%d %H:%i:%s", ["20"] = "%Y-%m-%d %H:%i:%s", ["121"] = "%Y-%m-%d %H:%i:%s.%f",
                ["21"] = "%Y-%m-%d %H:%i:%s.%f", ["126"] = "%Y-%m-%dT%H:%i:%s.%f", ["127"] = "%Y-%m-%dT%H:%i:%s.%f", ["102"] = "%Y.%m.%d",
                ["111"] = "%Y/%m/%d", ["112"] = "%Y%m%d", ["108"] = "%H:%i:%s", ["8"] = "%H:%i:%s", ["24"] = "%H:%i:%s", ["101"] = "%m/%d/%Y",
                ["103"] = "%d/%m/%Y", ["104"] = "%d.%m.%Y", ["105"] = "%d-%m-%Y", ["110"] = "%m-%d-%Y", ["114"] = "%H:%i:%s:%f", ["11"] = "%y/%m/%d", ["12"] = "%y%m%d" };

            static string Unit(List<Node> a)
            {
                var s = Solid(a);
                string u = s.Count > 0 && !s[0].IsGroup ? s[0].Tok.Low.Trim('\'') : "day";
                switch (u)
                {
                    case "yy": case "yyyy": case "year": return "year";
                    case "qq": case "q": case "quarter": return "quarter";
                    case "mm": case "m": case "month": return "month";
                    case "dy": case "y": case "dayofyear": return "dayofyear";
                    case "dd": case "d": case "day": return "day";
                    case "wk": case "ww": case "week": return "week";
                    case "dw": case "w": case "weekday": return "weekday";
                    case "hh": case "hour": return "hour";
                    case "mi": case "n": case "minute": return "minute";
                    case "ss": case "s": case "second": return "second";
                    case "ms": case "millisecond": return "millisecond";
                    case "mcs": case "microsecond": return "microsecond";
                    default: return u;
                }
            }

            /// <summary>T-SQL DATEDIFF counts unit boundaries crossed between a and b.</summary>
            static string DateDiff(string u, string a, string b)
            {
                switch (u)
                {
                    case "year": return "(year(" + b + ")-year(" + a + "))";
                    case "quarter": return "((year(" + b + ")*4+quarter(" + b + "))-(year(" + a + ")*4+quarter(" + a + ")))";
                    case "month": return "((year(" + b + ")*12+month(" + b + "))-(year(" + a + ")*12+month(" + a + ")))";
                    case "day": case "dayofyear": case "weekday": return "datediff(" + b + ", " + a + ")";
                    case "week": return "(floor(datediff(" + b + ",'1900-01-07')/7)-floor(datediff(" + a + ",'1900-01-07')/7))";
                    case "hour": return "timestampdiff(HOUR, date_format(" + a + ",'%Y-%m-%d %H:00:00'), date_format(" + b + ",'%Y-%m-%d %H:00:00'))";
                    case "minute": return "timestampdiff(MINUTE, date_format(" + a + ",'%Y-%m-%d %H:%i:00'), date_format(" + b + ",'%Y-%m-%d %H:%i:00'))";
                    case "second": return "timestampdiff(SECOND, date_format(" + a + ",'%Y-%m-%d %H:%i:%s'), date_format(" + b + ",'%Y-%m-%d %H:%i:%s'))";
                    case "millisecond": return "floor(timestampdiff(MICROSECOND, " + a + ", " + b + ")/1000)";
                    default: return "timestampdiff(" + u.ToUpperInvariant() + ", " + a + ", " + b + ")";
                }
            }

            sealed class CT { public string Sql; public bool IsChar; public int Length; }

            static CT CastType(List<Node> a)
            {
                var s = Solid(a);
                string ty = s.Count > 0 && !s[0].IsGroup ? s[0].Tok.Low : "";
                string arg = s.Count > 1 && s[1].IsGroup ? string.Concat(Solid(s[1].Kids).Select(x => x.IsGroup ? "" : x.Tok.T)).ToLowerInvariant() : null;
                int n = int.TryParse(arg, out var nn) ? nn : 0;
                switch (ty)
                {
                    case "varchar": case "nvarchar": case "char": case "nchar": case "text": case "ntext": case "sysname":
                        if (arg == "max" || ty.EndsWith("text")) return new CT { Sql = "char", IsChar = true };
                        n = arg == null ? 30 : n;
                        return new CT { Sql = "char(" + n + ")", IsChar = true, Length = n };
                    case "int": case "integer": case "bigint": case "smallint": case "tinyint": case "bit": return new CT { Sql = "signed" };
                    case "decimal": case "numeric": return new CT { Sql = "decimal" + (arg == null ? "(18,0)" : arg.Contains(",") ? "(" + arg + ")" : "(" + arg + ",0)") };
                    case "money": return new CT { Sql = "decimal(19,4)" };
                    case "smallmoney": return new CT { Sql = "decimal(10,4)" };
                    case "float": return new CT { Sql = "double" };
                    case "real": return new CT { Sql = "float" };
                    case "datetime": return new CT { Sql = "datetime(3)" };
                    case "datetime2": case "datetimeoffset": return new CT { Sql = "datetime(6)" };
                    case "smalldatetime": return new CT { Sql = "datetime" };
                    case "date": return new CT { Sql = "date" };
                    case "time": return new CT { Sql = "time(6)" };
                    case "uniqueidentifier": return new CT { Sql = "char(36)", IsChar = true };
                    case "varbinary": case "binary": case "image": return new CT { Sql = "binary" };
                    default: return new CT { Sql = string.Concat(s.Select(x => x.IsGroup ? "(" + arg + ")" : x.Tok.T + " ")).Trim() };
                }
            }

            // ---------------- statement-level shapes ----------------

            List<Node> Structure(List<Node> l, bool top)
            {
                l = new List<Node>(l);
                // table hints: WITH (UPDLOCK) / (NOLOCK)
                for (int i = 0; i < l.Count; i++)
                {
                    if (!l[i].IsGroup || !IsHintGroup(l[i])) continue;
                    int p = i - 1; while (p >= 0 && !l[p].IsGroup && l[p].Tok.K == TK.Space) p--;
                    bool withW = p >= 0 && Wd(l[p]) == "with";
                    if (!withW && !(p >= 0 && IsName(l[p]))) continue;
                    // An UPDLOCK, XLOCK or HOLDLOCK hint on any one table adds FOR UPDATE to the
                    // whole SELECT, which locks rows read from every table in it. SQL Server
                    // applies the hint only to the table it is attached to. NOLOCK and the other
                    // hints are simply removed.
                    if (Solid(l[i].Kids).Any(x => Wd(x) == "updlock" || Wd(x) == "xlock" || Wd(x) == "holdlock")) ForUpdate = true;
                    int from = withW ? p : i;
                    l.RemoveRange(from, i - from + 1); i = from - 1;
                }
                // OPTION (RECOMPILE) / OPTION (MAXDOP n)
                int opt = l.FindIndex(x => Wd(x) == "option");
                if (opt >= 0 && SkipSp(l, opt + 1) < l.Count && l[SkipSp(l, opt + 1)].IsGroup) l.RemoveRange(opt, SkipSp(l, opt + 1) - opt + 1);
                int selI = FirstWord(l, "select");
                if (selI >= 0) ForXml(l, selI);
                // FROM (select …) without an alias: MariaDB requires one
                for (int i = 0; i < l.Count; i++)
                {
                    if (!l[i].IsGroup || Wd(Solid(l[i].Kids).FirstOrDefault()) != "select") continue;
                    int p = i - 1; while (p >= 0 && !l[p].IsGroup && l[p].Tok.K == TK.Space) p--;
                    if (p < 0 || (Wd(l[p]) != "from" && Wd(l[p]) != "join")) continue;
                    int q = SkipSp(l, i + 1);
                    if (q < l.Count && IsName(l[q]) && !NotAlias.Contains(l[q].Tok.T)) continue;
                    l.Insert(i + 1, Node.Of(TK.Word, " AS _t" + (++aliases)));
                }
                // TOP n
                for (int i = 0; i < l.Count; i++)
                {
                    string w = Wd(l[i]);
                    if (w != "select" && w != "update" && w != "delete") continue;
                    int j = SkipSp(l, i + 1);
                    if (Wd(l.ElementAtOrDefault(j)) == "distinct" || Wd(l.ElementAtOrDefault(j)) == "all") j = SkipSp(l, j + 1);
                    if (Wd(l.ElementAtOrDefault(j)) != "top") continue;
                    int k = SkipSp(l, j + 1);
                    if (k >= l.Count) continue;
                    string count = l[k].IsGroup ? EmitList(l[k].Kids).Trim() : l[k].Tok.T;
                    int end = k + 1;
                    bool percent = false;
                    int m = SkipSp(l, end);
                    if (Wd(l.ElementAtOrDefault(m)) == "percent") { percent = true; end = m + 1; m = SkipSp(l, end); }
                    if (Wd(l.ElementAtOrDefault(m)) == "with" && Wd(l.ElementAtOrDefault(SkipSp(l, m + 1))) == "ties") end = SkipSp(l, m + 1) + 1;
                    l.RemoveRange(j, end - j);
                    // TOP n PERCENT is removed with no LIMIT, so all rows are returned, where SQL
                    // Server returns that share of the rows. WITH TIES is dropped, so tied rows
                    // beyond n are not included, unlike SQL Server.
                    if (!percent) { l.Add(Node.Of(TK.Space, " ")); l.Add(Node.Of(TK.Word, "LIMIT " + count)); }
                    break;
                }
                // SELECT x, * FROM → SELECT *, x FROM
                selI = FirstWord(l, "select");
                if (selI >= 0)
                {
                    int start = SkipSp(l, selI + 1);
                    if (Wd(l.ElementAtOrDefault(start)) == "distinct") start = SkipSp(l, start + 1);
                    for (int i = start; i < l.Count; i++)
                    {
                        string w = Wd(l[i]);
                        if (w == "from" || w == "into") break;
                        if (Op(l[i]) == "*" && i > start)
                        {
                            int p = i - 1; while (p >= start && !l[p].IsGroup && l[p].Tok.K == TK.Space) p--;
                            int q = SkipSp(l, i + 1);
                            bool bare = p >= start && Op(l[p]) == "," && (q >= l.Count || Op(l[q]) == "," || Wd(l[q]) == "from");
                            if (!bare) continue;
                            l.RemoveRange(p, i - p + 1);
                            l.Insert(start, Node.Of(TK.Op, "*, "));
                            break;
                        }
                    }
                }
                if (!top) return l;
                string verb = Wd(l.ElementAtOrDefault(SkipSp(l, 0)));
                if (verb == "update") return UpdateFrom(l);
                if (verb == "delete") return DeleteFrom(l);
                return l;
            }

            static bool IsHintGroup(Node g)
            {
                var s = Solid(g.Kids);
                if (s.Count == 0) return false;
                foreach (var x in s)
                {
                    if (x.IsGroup || Op(x) == "," || Op(x) == "=") continue;
                    if (x.Tok.K != TK.Word || !Hints.Contains(x.Tok.T)) return false;
                }
                return true;
            }

            static int FirstWord(List<Node> l, string w) => l.FindIndex(x => Wd(x) == w);

            /// <summary>(select ',' + x from … for xml path('')) → (select group_concat(concat(',', x) separator '') from …).</summary>
            void ForXml(List<Node> l, int selI)
            {
                int f = -1;
                for (int i = selI; i < l.Count; i++) if (Wd(l[i]) == "for" && Wd(l.ElementAtOrDefault(SkipSp(l, i + 1))) == "xml") { f = i; break; }
                if (f < 0) return;
                l.RemoveRange(f, l.Count - f);
                int from = l.FindIndex(selI, x => Wd(x) == "from");
                int listEnd = from < 0 ? l.Count : from;
                var expr = l.GetRange(selI + 1, listEnd - selI - 1);
                var se = Solid(expr);
                if (se.Count >= 2 && Wd(se[se.Count - 2]) == "as") expr = expr.Take(expr.IndexOf(se[se.Count - 2])).ToList();
                var order = new List<Node>();
                int ob = l.FindIndex(listEnd, x => Wd(x) == "order");
                if (ob >= 0) { order = l.GetRange(ob, l.Count - ob); l.RemoveRange(ob, l.Count - ob); }
                var inner = new List<Node>(expr);
                if (order.Count > 0) { inner.Add(Node.Of(TK.Space, " ")); inner.AddRange(order); }
                inner.Add(Node.Of(TK.Space, " ")); inner.Add(Node.Of(TK.Word, "separator")); inner.Add(Node.Of(TK.Space, " ")); inner.Add(Node.Of(TK.Str, "''"));
                l.RemoveRange(selI + 1, listEnd - selI - 1);
                l.Insert(selI + 1, Node.Of(TK.Space, " "));
                l.Insert(selI + 2, Node.Of(TK.Word, "group_concat"));
                l.Insert(selI + 3, Node.Group(inner));
                l.Insert(selI + 4, Node.Of(TK.Space, " "));
            }

            /// <summary>UPDATE t SET … FROM src WHERE … → UPDATE t, src SET … WHERE … (or UPDATE src SET … when src names t).</summary>
            static List<Node> UpdateFrom(List<Node> l)
            {
                int u = FirstWord(l, "update"), set = FirstWord(l, "set");
                if (set < 0) return l;
                int from = l.FindIndex(set, x => Wd(x) == "from");
                if (from < 0) return l;
                int where = l.FindIndex(from, x => Wd(x) == "where");
                if (where < 0) where = l.Count;
                var target = Solid(l.GetRange(u + 1, set - u - 1));
                string tname = target.Count > 0 && IsName(target[target.Count - 1]) ? target[target.Count - 1].Tok.Low : "";
                var src = Solid(l.GetRange(from + 1, where - from - 1));
                string first = null, alias = null;
                if (src.Count > 0)
                {
                    int k = 0;
                    if (src[0].IsGroup) k = 1;
                    else { first = src[0].Tok.Low; k = 1; while (k + 1 < src.Count && Op(src[k]) == "." && IsName(src[k + 1])) { first = src[k + 1].Tok.Low; k += 2; } }
                    if (Wd(src.ElementAtOrDefault(k)) == "as") k++;
                    if (k < src.Count && IsName(src[k]) && !Keywords.Contains(src[k].Tok.T) && Wd(src[k]) != "left" && Wd(src[k]) != "right") alias = src[k].Tok.Low;
                }
                var r = new List<Node>();
                r.AddRange(l.GetRange(0, u + 1)); r.Add(Node.Of(TK.Space, " "));
                bool self = tname == alias || (alias == null && tname == first);
                if (!self) { r.AddRange(l.GetRange(u + 1, set - u - 1)); r.Add(Node.Of(TK.Op, ",")); }
                r.AddRange(l.GetRange(from + 1, where - from - 1)); r.Add(Node.Of(TK.Space, " "));
                r.AddRange(l.GetRange(set, from - set)); r.Add(Node.Of(TK.Space, " "));
                r.AddRange(l.GetRange(where, l.Count - where));
                return r;
            }

            /// <summary>DELETE t WHERE … → DELETE FROM t WHERE …; DELETE FROM a FROM a JOIN … → DELETE a FROM a JOIN ….</summary>
            static List<Node> DeleteFrom(List<Node> l)
            {
                int d = FirstWord(l, "delete");
                int n = SkipSp(l, d + 1);
                var froms = new List<int>();
                for (int i = d; i < l.Count; i++) if (Wd(l[i]) == "from") froms.Add(i);
                if (Wd(l.ElementAtOrDefault(n)) == "from")
                {
                    if (froms.Count >= 2) l.RemoveAt(froms[0]);
                    return l;
                }
                if (froms.Count == 0) { l.Insert(n, Node.Of(TK.Word, "FROM")); l.Insert(n + 1, Node.Of(TK.Space, " ")); }
                return l;
            }
        }
    }
}
