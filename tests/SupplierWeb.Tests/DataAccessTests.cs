/*
 * Checks the DataAccess helpers against the database the app uses. A failing batch rolls back as
 * one transaction, and a transaction opened by a read can be handed to a batch that commits and
 * closes it. SQL errors surface in the err string, paging and counting return the expected rows,
 * and the role endpoint lists sup_Role rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using TelnoNia.PublicLibrary;
using Xunit;

namespace SupplierWeb.Tests
{
    [Collection("app")]
    public class DataAccessTests
    {
        private readonly AppFixture _app;
        public DataAccessTests(AppFixture app) { _app = app; }

        [Fact]
        public void BatchRunsInOneTransactionAndRollsBackOnError()
        {
            string prefix = "T" + AppFixture.NewId();
            var cmds = new List<DataAccessCommand>
            {
                new DataAccessCommand("insert into SysCode (Prefix, RecNum) values (@p, 1)", new List<SqlParameter> { new SqlParameter("p", prefix) }),
                new DataAccessCommand("insert into NoSuchTable (x) values (1)", new List<SqlParameter>())
            };
            Assert.False(DataAccess.ExecuteBatchCommands(cmds, out string err));
            Assert.False(string.IsNullOrEmpty(err));
            // The first insert ran in the same transaction as the failing one, so it was undone
            // too.
            Assert.Equal(0, AppFixture.Query("select * from SysCode where Prefix='" + prefix + "'").Rows.Count);
        }

        [Fact]
        public void LazilyOpenedTransactionIsHandedBackAndCommittedByTheBatch()
        {
            string prefix = "T" + AppFixture.NewId();
            AppFixture.Exec("insert into SysCode (Prefix, RecNum) values (@p, 41)", "p", prefix);
            SqlConnection conn = null;
            SqlTransaction tran = null;
            // Null conn and tran go in by ref; the read opens both and hands them back.
            Assert.True(DataAccess.GetOneValue("select RecNum from SysCode where Prefix=@p", new[] { new SqlParameter("p", prefix) }, out object value, out string err, ref conn, ref tran), err);
            Assert.NotNull(tran);
            var cmds = new List<DataAccessCommand> { new DataAccessCommand("update SysCode set RecNum = @id + 1 where Prefix=@p", new List<SqlParameter> { new SqlParameter("id", (int)value), new SqlParameter("p", prefix) }) };
            Assert.True(DataAccess.ExecuteBatchCommands(cmds, out err, conn, tran, true), err);
            Assert.Equal(ConnectionState.Closed, conn.State);
            // The value 41 read inside the transaction, plus 1. Seeing 42 over the fixture's
            // separate connection shows the batch committed.
            Assert.Equal(42, (int)AppFixture.Query("select RecNum from SysCode where Prefix='" + prefix + "'").Rows[0][0]);
        }

        [Fact]
        public void SqlErrorComesBackInTheErrString()
        {
            DataTable dt = null;
            string err = "";
            Assert.False(DataAccess.GetValues("select * from NoSuchTable", ref dt, null, ref err));
            Assert.Contains("nosuchtable", err.ToLower());
            // On error the row count comes back as 0.
            Assert.Equal(0, DataAccess.GetRowCountDefine("select count(*) from NoSuchTable", ref err));
        }

        [Fact]
        public void PagedTableAndCountReadTheRows()
        {
            // Kept below 1000000 so the prefixes stay short: n = 456781 gives P4567810 to
            // P4567812.
            int n = AppFixture.NewId() % 1000000;
            for (int i = 0; i < 3; i++)
                AppFixture.Exec("insert into SysCode (Prefix, RecNum) values (@p, @n)", "p", "P" + n + i, "n", i);
            // Prefix desc orders the rows P{n}2, P{n}1, P{n}0; with page size 2, page 2 holds only
            // P{n}0.
            DataTable page = DataAccess.GetDataTable("SysCode", "Prefix", "*", "Prefix like 'P" + n + "%'", "", "Prefix desc", 2, 2, out string err);
            Assert.Equal("P" + n + "0", (string)page.Rows[0]["Prefix"]);
            Assert.Equal(1, page.Rows.Count);
            Assert.Equal(3L, DataAccess.GetRowCountDefine("select count(*) from SysCode where Prefix like @p", new[] { new SqlParameter("p", "P" + n + "%") }, ref err));
        }

        [Fact]
        public void RolesListedFromSupRole()
        {
            string remark = "角色" + AppFixture.NewId();
            // RoleName is bound to the literal "r"; the unique remark is what the list shows as
            // label.
            AppFixture.Exec("insert into sup_Role (RoleName, RoleRemark, IsDelete) values (@n, @r, 0)", "n", "r", "r", remark);
            var roles = _app.Json(HttpMethod.Get, "/web/user/role");
            Assert.Contains(roles, r => (string)r["label"] == remark && (bool)r["disabled"] == false);
        }
    }
}
