using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SupplierWeb.Tests
{
    [Collection("app")]
    public class PermissionTests
    {
        private readonly AppFixture _app;
        public PermissionTests(AppFixture app) { _app = app; }

        private static readonly HttpMethod Get = HttpMethod.Get, Post = HttpMethod.Post;
        private static string Text(HttpResponseMessage r) => r.Content.ReadAsStringAsync().Result;
        private static string Name(int permissionId) => (string)AppFixture.Query("select PermissionName from sup_Permission where Id=" + permissionId).Rows[0][0];
        private static int Links(int permissionId, int roleId) => Staff.Id("select count(*) from sup_RoleRelatePermission where IsDelete=0 and PermissionId=" + permissionId + " and RoleId=" + roleId);

        [Fact]
        public void PermissionListPagesWithTheRolesOfEachRow() // J14
        {
            int r1 = Staff.Role(), r2 = Staff.Role();
            string token = Staff.Token(_app, r1, out _, "/web/auth/index");
            int a = Staff.Allow(r1, "/x/a", "U"), b = Staff.Allow(r1, "/x/b", "U");
            AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete) values (@r, @p, 0)", "r", r2, "p", a);
            AppFixture.Exec("update sup_Permission set PermissionName=concat('Q', Id) where Id in (" + a + "," + b + ")");
            var r = _app.Json(Post, "/web/auth/index", token, Staff.List(1, "PermissionName", 0, ("PermissionName", "equal", "Q" + a)));
            Assert.Equal(1, (int)r["count"]);
            Assert.Equal(r2 + "," + r1, (string)r["data"].Single()["Roleids"]);
        }

        [Fact]
        public void AddEditDeletePermissionWithItsRoles() // J15
        {
            int r1 = Staff.Role(), r2 = Staff.Role();
            string token = Staff.Token(_app, r1, out _, "/web/auth/add", "/web/auth/edit", "/web/auth/delete");
            string name = "N" + AppFixture.NewId();
            var r = _app.Json(Post, "/web/auth/add", token, new { PermissionName = name, PermissionUrl = "/web/n", AuthType = "U", ActionType = 2, Icon = "i", ParentId = "0", Roleids = r1 + "," + r2 });
            Assert.Equal(1, (int)r["success"]);
            int id = Staff.Id("select Id from sup_Permission where PermissionName='" + name + "'");
            Assert.Equal(2, Staff.Id("select ActionType from sup_Permission where Id=" + id));
            Assert.Equal(new[] { 1, 1 }, new[] { Links(id, r1), Links(id, r2) });

            r = _app.Json(Post, "/web/auth/edit", token, new { Id = id, PermissionName = name + "e", PermissionUrl = "/web/e", AuthType = "O", Icon = "j", ParentId = "0", Roleids = r2.ToString() });
            Assert.Equal(1, (int)r["success"]);
            Assert.Equal(name + "e", Name(id));
            Assert.Equal(0, Links(id, r1));
            Assert.Equal(1, Links(id, r2));

            Assert.Equal("{success:1}", Text(_app.Send(Post, "/web/auth/delete?Id=" + id, token)));
            Assert.Equal(0, AppFixture.Query("select * from sup_Permission where Id=" + id).Rows.Count);
            Assert.Equal("cb({0})", Text(_app.Send(Get, "/web/auth/delete/0?Id=" + id + "&callback=cb", token)));
        }

        [Fact]
        public void EveryMenusRouteFollowsTheRoleOfTheToken() // J16
        {
            int role = Staff.Role();
            int second = Staff.Allow(role, "/m/2", "U", 2), first = Staff.Allow(role, "/m/1", "U", 1), op = Staff.Allow(role, "/m/o", "O", 0);
            int gone = Staff.Allow(role, "/m/g", "U", 0);
            AppFixture.Exec("update sup_RoleRelatePermission set IsDelete=1 where PermissionId=" + gone);
            Staff.Allow(Staff.Role(), "/m/other", "U");
            string token = _app.TokenFor(Staff.Account(role));
            foreach (string prefix in new[] { "auth", "Role", "CM_Role", "OrgRole", "org" })
            {
                var menus = JArray.Parse(Text(_app.Send(Get, "/web/" + prefix + "/menus?staffid=" + token)));
                Assert.Equal(new[] { first.ToString(), second.ToString() }, menus.Select(m => (string)m["id"]));
                Assert.Equal("/m/1", (string)menus[0]["url"]);
                Assert.Equal("", Text(_app.Send(Get, "/web/" + prefix + "/menus?staffid=" + Guid.NewGuid())));
            }
        }

        [Fact]
        public void EveryPermissionsRouteMapsTheOperationsOfTheRole() // J17
        {
            int role = Staff.Role();
            Staff.Allow(role, "/o/a", "O");
            Staff.Allow(role, "/o/u", "U");
            string token = _app.TokenFor(Staff.Account(role));
            foreach (string prefix in new[] { "auth", "Role", "CM_Role", "OrgRole", "org" })
            {
                var map = (JObject)_app.Json(Get, "/web/" + prefix + "/permissions", token);
                Assert.Equal(new[] { "/o/a" }, map.Properties().Select(p => p.Name));
                Assert.Contains("没有登陆", _app.Json(Get, "/web/" + prefix + "/permissions").ToString());
            }
        }

        [Fact]
        public void FormDropdownsListTypesParentsRolesAndTheRoleTree() // J18
        {
            foreach (string prefix in new[] { "auth", "Role", "CM_Role", "OrgRole", "org" })
                Assert.Equal("U,O,A", string.Join(",", _app.Json(Get, "/web/" + prefix + "/authtype").Select(o => (string)o["value"])));
            int role = Staff.Role();
            int top = Staff.Allow(role, "/t", "U", 1), child = Staff.Allow(role, "/c", "O", 0);
            AppFixture.Exec("update sup_Permission set ParentId=" + top + " where Id=" + child);
            foreach (string url in new[] { "/web/auth/parents", "/web/org/parents", "/web/OrgRole/parents" })
            {
                var parents = _app.Json(Get, url);
                Assert.Contains(parents, o => (string)o["value"] == top.ToString());
                Assert.DoesNotContain(parents, o => (string)o["value"] == child.ToString());
            }
            Assert.StartsWith("cb([", Text(_app.Send(Get, "/web/auth/parents/0?callback=cb")));

            string token = Staff.Token(_app, role, out _, "/web/auth/getruletype");
            Assert.Equal("S,J", string.Join(",", _app.Json(Get, "/web/auth/getruletype", token).Select(o => (string)o["value"])));
            var tree = _app.Json(Get, "/web/auth/getrole")["data"];
            Assert.Contains(tree, n => (int)n["value"] == role + 1 && ((string)n["label"]).StartsWith("(R") && (string)n["parentValue"] == "1");
            Assert.Contains(tree, n => (int)n["value"] == 1 && (string)n["parentValue"] == "0");
            var menuTree = _app.Json(Get, "/web/auth/menusTree?type=U,O", token)["data"];
            Assert.Equal(new[] { child, top }, menuTree.Select(n => (int)n["value"]).Where(v => v == top || v == child));
            Assert.Equal(Name(top), (string)menuTree.Single(n => (int)n["value"] == top)["label"]);
        }

        [Fact]
        public void RolePermissionMatrixSetsLinksAndRules() // J19
        {
            int role = Staff.Role();
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/auth/table", "/web/auth/setrole", "/web/auth/editroleperm");
            int a = Staff.Allow(Staff.Role(), "/x", "U"), b = Staff.Allow(Staff.Role(), "/y", "U"), c = Staff.Allow(Staff.Role(), "/z", "U");
            string p = "Q" + AppFixture.NewId();
            AppFixture.Exec("update sup_Permission set PermissionName=concat(@p, Id) where Id in (" + a + "," + b + "," + c + ")", "p", p);
            Assert.True((bool)_app.Json(Post, "/web/auth/setrole", token, new { roleId = role, data = new[] { a, b } })["data"]);
            var rows = _app.Json(Post, "/web/auth/table", token, new { filters = new[] { new { field = "roleId", value = (role + 1).ToString(), operate = "equal" }, new { field = "permissionName", value = p, operate = "startswith" } } })["data"];
            Assert.Equal(new[] { a, b, 0 }, rows.OrderBy(x => (int)x["id"]).Select(x => (int)x["checkedValue"]));

            int relate = (int)rows.Single(x => (int)x["id"] == a)["relateId"];
            var r = _app.Json(Post, "/web/auth/editroleperm", token, new { relateId = relate, permissionRule = "1=1", permissionRuleType = "S" });
            Assert.True((bool)r["success"], (string)r["msg"]);
            Assert.Equal("S", (string)AppFixture.Query("select PermissionRuleType from sup_RoleRelatePermission where Id=" + relate).Rows[0][0]);

            _app.Json(Post, "/web/auth/setrole", token, new { roleId = role, data = new[] { b, c } });
            Assert.Equal(new[] { 0, 1, 1 }, new[] { a, b, c }.Select(x => Links(x, role)));
            Assert.Equal(3, Staff.Id("select count(*) from sup_RoleRelatePermission where RoleId=" + role));
        }

        [Fact]
        public void SetSortReordersMenuItems() // J20
        {
            int role = Staff.Role();
            string token = Staff.Token(_app, role, out _, "/web/auth/setSort");
            int a = Staff.Allow(role, "/s/a", "U", 1), b = Staff.Allow(role, "/s/b", "U", 2);
            var r = _app.Json(Post, "/web/auth/setSort", token, new { data = new[] { new { code = a.ToString(), sort = 7 }, new { code = b.ToString(), sort = 3 } } });
            Assert.True((bool)r["success"]);
            Assert.Equal(new[] { 7, 3 }, new[] { a, b }.Select(x => Staff.Id("select Sort from sup_Permission where Id=" + x)));
        }
    }
}
