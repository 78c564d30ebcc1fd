/*
 * Tests the organisation, organisation-role and branch-contact endpoints over HTTP through the
 * shared AppFixture, and checks the results by querying the database directly. Each test first
 * gets a staff token from Staff.Token for a new role plus the paths that test will call. The org
 * and org-role screens are driven by RoleTests.Crud, given each screen's key column, list property
 * names and table. Branch contacts are checked on OrgDoc rows inserted by the test. Names carry a
 * prefix from AppFixture.NewId so that rows from separate runs do not match each other's filters.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>
    /// Every class in the "app" collection shares one AppFixture, and xUnit does not run those
    /// classes in parallel with each other.
    /// </summary>
    [Collection("app")]
    public class OrgTests
    {
        private readonly AppFixture _app;
        public OrgTests(AppFixture app) { _app = app; }

        private static readonly HttpMethod Get = HttpMethod.Get, Post = HttpMethod.Post;

        [Fact]
        public void OrganisationsAddListEditDeleteAndRoleDropdown()
        {
            // The discarded out value is the staff account id; only the branch test below needs
            // it.
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/org/index", "/web/org/add", "/web/org/edit", "/web/org/delete");
            string p = "O" + AppFixture.NewId();
            // Arguments are the route prefix, the token, the key and name columns, three add
            // payloads that carry different sets of fields, an edit payload built from the new
            // key, the list's row and count property names, and the table to check.
            RoleTests.Crud(_app, "org", token, "OrgId", "OrgName",
                new object[] { new { ParentOrgId = "0", OrgCode = "01", OrgName = p + "a", FullCode = "01", FullName = "总部" }, new { OrgName = p + "b", UserId = "ub" }, new { OrgName = p + "c" } },
                id => new { OrgId = id, ParentOrgId = "0", OrgCode = "02", OrgName = p + "ae", FullCode = "02", FullName = "分部", UserId = "u" },
                "data", "totalCount", "CM_Org");
            // The second add payload sets UserId "ub", and that value must reach the stored row.
            Assert.Equal("ub", (string)AppFixture.Query("select UserId from CM_Org where OrgName='" + p + "b'").Rows[0][0]);
            // The role dropdown must return the same top 100 RoleIds as the query, in the same
            // descending order.
            Assert.Equal(RoleTests.Column("select top 100 RoleId from CM_Role order by RoleId desc"), _app.Json(Get, "/web/org/roles").Select(o => (string)o["value"]));
        }

        [Fact]
        public void OrgRolesAddListEditDeleteAndDropdowns()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/OrgRole/index", "/web/OrgRole/add", "/web/OrgRole/edit", "/web/OrgRole/delete");
            string p = "W" + AppFixture.NewId();
            // Same CRUD pattern as above, but this list answers with "rows" and "total" instead of
            // "data" and "totalCount".
            RoleTests.Crud(_app, "OrgRole", token, "OrgRoleId", "OrgId",
                new object[] { new { OrgId = p + "a", RoleId = "r1" }, new { OrgId = p + "b", RoleId = "r2" }, new { OrgId = p + "c", RoleId = "r3" } },
                id => new { OrgRoleId = id, OrgId = p + "ae", RoleId = "r9" },
                "rows", "total", "CM_OrgRole");
            Assert.Equal("r2", (string)AppFixture.Query("select RoleId from CM_OrgRole where OrgId='" + p + "b'").Rows[0][0]);
            Assert.Equal(RoleTests.Column("select top 100 RoleId from CM_Role order by RoleId desc"), _app.Json(Get, "/web/OrgRole/roles").Select(o => (string)o["value"]));
            Assert.Equal(RoleTests.Column("select top 100 OrgId from CM_Org order by OrgId desc"), _app.Json(Get, "/web/OrgRole/Orgs").Select(o => (string)o["value"]));
        }

        [Fact]
        public void BranchOrgsAreAssignedToAccountsAndReleased()
        {
            string token = Staff.Token(_app, Staff.Role(), out int me, "/web/owner/setOrgKContact", "/web/owner/delete");
            // Because % binds tighter than +, each code is "B" followed by NewId() % 1000000000.
            // For example, 1234567890123 becomes "B567890123".
            string a = "B" + AppFixture.NewId() % 1000000000, b = "B" + AppFixture.NewId() % 1000000000;
            // Both branches are type '5'. Only a is active ('Y'), which the dropdown check below
            // relies on.
            AppFixture.Exec("insert into OrgDoc (ORGID, ENTID, ORGCODE, ORGNAME, ORGTYPE, BEACTIVE) values (@a, 'E1WB67UEYPG', @a, @a, '5', 'Y'), (@b, 'E1WB67UEYPG', @b, @b, '5', 'N')", "a", a, "b", b);
            var orgs = _app.Json(Get, "/web/owner/orgs");
            Assert.False((bool)orgs.Single(o => (string)o["value"] == a)["disabled"]);
            Assert.True((bool)orgs.Single(o => (string)o["value"] == b)["disabled"]);

            Assert.True((bool)_app.Json(Post, "/web/owner/setOrgKContact", token, new { Id = me.ToString(), OrgId = a })["flag"]);
            Assert.Equal(me.ToString(), (string)AppFixture.Query("select K_UserId from OrgDoc where ORGID='" + a + "'").Rows[0][0]);
            // The delete answers "{1}" and only clears K_UserId. The OrgDoc row itself stays,
            // since the next line still reads Rows[0].
            Assert.Equal("{1}", _app.Send(Post, "/web/owner/delete?OrgId=" + a, token).Content.ReadAsStringAsync().Result);
            Assert.Equal(System.DBNull.Value, AppFixture.Query("select K_UserId from OrgDoc where ORGID='" + a + "'").Rows[0][0]);
            // Without a token the call is refused and redirected to the login page.
            Assert.Equal("/web/user/login", _app.Refused(Post, "/web/owner/setOrgKContact", null, new { Id = "1", OrgId = b }));
        }
    }
}
