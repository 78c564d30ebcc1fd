/*
 * Tests the two role admin areas, sup_Role under /web/Role and CM_Role under /web/CM_Role, plus
 * paging of the list. The Crud helper runs add, index, edit and delete for either area. It takes
 * the key column, the name field, the JSON names of rows and total, and the table, and checks each
 * step against the database through AppFixture.Query. Tokens come from Staff.Token and are granted
 * only the routes each test calls.
 */
using System.Data;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SupplierWeb.Tests
{
    [Collection("app")]
    public class RoleTests
    {
        private readonly AppFixture _app;
        public RoleTests(AppFixture app) { _app = app; }

        /// <summary>
        /// Shorthands for the HTTP methods used throughout.
        /// </summary>
        private static readonly HttpMethod Get = HttpMethod.Get, Post = HttpMethod.Post;

        /// <summary>The first column of a query, as the dropdowns give it.</summary>
        internal static string[] Column(string sql) => AppFixture.Query(sql).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();

        /// <summary>Adds three rows through the add route, lists the first page of two by key, then edits and deletes the first row.</summary>
        /// <summary>The success count of a delete answer, read as strict JSON.</summary>
        internal static int Success(string json) => System.Text.Json.JsonDocument.Parse(json).RootElement.GetProperty("success").GetInt32();

        /// <summary>
        /// The shared prefix is the first add's name minus its last character; for example, names
        /// Ga, Gb and Gc give prefix "G". Every add must therefore share that prefix, and edit must
        /// rename the first row to its name plus "e". The index call sorts on key with direction 0
        /// and is compared to the first two rows by key ascending.
        /// </summary>
        internal static void Crud(AppFixture app, string area, string token, string key, string nameField, object[] adds, System.Func<string, object> edit,
            string rows, string total, string table)
        {
            string p = (string)JObject.FromObject(adds[0])[nameField];
            // An add answer's first property value must be 1.
            foreach (object add in adds) Assert.Equal(1, (int)app.Json(Post, "/web/" + area + "/add", token, add).First.First);
            string like = " from " + table + " where " + nameField + " like '" + p.Substring(0, p.Length - 1) + "%' order by " + key;
            var r = app.Json(Post, "/web/" + area + "/index", token, Staff.List(2, key, 0, (nameField, "startswith", p.Substring(0, p.Length - 1))));
            Assert.Equal(3, (int)r[total]);
            Assert.Equal(Column("select top 2 " + key + like), r[rows].Select(x => x[key].ToString()));
            // The key of the first added row is read by its exact name; this row is then edited
            // and deleted.
            string id = AppFixture.Query("select " + key + " from " + table + " where " + nameField + "='" + p + "'").Rows[0][0].ToString();

            Assert.Equal(1, (int)app.Json(Post, "/web/" + area + "/edit", token, edit(id)).First.First);
            Assert.Equal(p + "e", (string)AppFixture.Query("select " + nameField + " from " + table + " where " + key + "='" + id + "'").Rows[0][0]);
            // Delete takes the id in the query string with no body, and its raw text is parsed
            // strictly by Success.
            string deleted = app.Send(Post, "/web/" + area + "/delete?id=" + id, token).Content.ReadAsStringAsync().Result;
            Assert.Equal(1, Success(deleted));
            Assert.Equal(0, AppFixture.Query("select * from " + table + " where " + key + "='" + id + "'").Rows.Count);
        }

        [Fact]
        public void SupplierRolesAddListEditDeleteAndDropdown()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/Role/index", "/web/Role/add", "/web/Role/edit", "/web/Role/delete");
            string p = "G" + AppFixture.NewId();
            Crud(_app, "Role", token, "Id", "RoleName",
                new object[] { new { RoleName = p + "a", RoleRemark = "甲" }, new { RoleName = p + "b" }, new { RoleName = p + "c" } },
                id => new { Id = id, RoleName = p + "ae", RoleDepartmentId = 9, RoleRemark = "乙", IsDelete = 0 },
                "datas", "rowCount", "sup_Role");
            // After the adds, the third role's RoleDepartmentId is expected to hold the Id of the
            // second role.
            Assert.Equal(Staff.Id("select Id from sup_Role where RoleName='" + p + "b'"), Staff.Id("select RoleDepartmentId from sup_Role where RoleName='" + p + "c'"));
            var roles = _app.Json(Get, "/web/Role/roles");
            // The dropdown gives at most 100 roles as value/label pairs, newest Id first.
            Assert.Equal(Column("select top 100 Id from sup_Role order by Id desc"), roles.Select(o => (string)o["value"]));
            Assert.Contains(roles, o => (string)o["label"] == p + "c");
        }

        [Fact]
        public void CmRolesAddListEditDeleteAndDropdown()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/CM_Role/index", "/web/CM_Role/add", "/web/CM_Role/edit", "/web/CM_Role/delete");
            string p = "C" + AppFixture.NewId();
            Crud(_app, "CM_Role", token, "RoleId", "RoleName",
                new object[] { new { RoleCode = "a", RoleName = p + "a" }, new { RoleCode = "b", RoleName = p + "b" }, new { RoleCode = "c", RoleName = p + "c" } },
                id => new { RoleId = id, RoleCode = "e", RoleName = p + "ae" },
                "rows", "total", "CM_Role");
            string role = (string)AppFixture.Query("select RoleId from CM_Role where RoleName='" + p + "b'").Rows[0][0];
            // Links role b to an org, so its delete must also remove the CM_OrgRole row.
            AppFixture.Exec("insert into CM_OrgRole (OrgRoleId, OrgId, RoleId) values (@o, 'org', @r)", "o", "x" + AppFixture.NewId(), "r", role);
            Assert.Equal(1, Success(_app.Send(Post, "/web/CM_Role/delete?id=" + role, token).Content.ReadAsStringAsync().Result));
            Assert.Equal(0, AppFixture.Query("select * from CM_OrgRole where RoleId='" + role + "'").Rows.Count);
            Assert.Equal(Column("select top 100 RoleId from CM_Role order by RoleId desc"), _app.Json(Get, "/web/CM_Role/roles").Select(o => (string)o["value"]));
        }

        [Fact]
        public void ListPagesEndAtTheLastRow()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/Role/index");
            string p = "H" + AppFixture.NewId();
            foreach (string n in new[] { "a", "b", "c" }) AppFixture.Exec("insert into sup_Role (RoleName, IsDelete) values (@n, 0)", "n", p + n);
            // Each case is page, size and the expected name suffixes. Page 1 gives a,b and page 2
            // gives c. Page 3 is past the end, and page 0 or size 0 give no rows, while rowCount
            // stays 3 in every case.
            foreach (var (page, size, names) in new[] { (1, 2, "a,b"), (2, 2, "c"), (3, 2, ""), (0, 2, ""), (1, 0, "") })
            {
                // Staff.List sets only the size, so pageIndex is overwritten on the built body.
                var body = JObject.FromObject(Staff.List(size, null, 0, ("RoleName", "startswith", p)));
                body["pageIndex"] = page;
                var r = _app.Json(Post, "/web/Role/index", token, body);
                Assert.Equal(3, (int)r["rowCount"]);
                // The fresh prefix is cut off so only the suffixes are compared.
                Assert.Equal(names, string.Join(",", r["datas"].Select(x => ((string)x["RoleName"]).Substring(p.Length))));
            }
        }
    }
}
