/*
 * Tests the permission administration endpoints and the access checks around them. Covered are
 * paged permission lists with their roles, add/edit/delete with role links, the menu and operation
 * maps per token, dropdown sources, the role-permission matrix, data-scope rules, menu sorting, CM
 * module CRUD, the action filter, token renewal and list filter operators. Staff.Allow grants a
 * role a permission and returns the permission id. When given, its fourth argument becomes the
 * Sort. Results are checked in sup_Permission and sup_RoleRelatePermission, where a link counts
 * only while IsDelete is 0. Several routes are repeated under five controller prefixes to show
 * they answer the same way.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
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
        /// <summary>
        /// Blocks until the response body has been read as text.
        /// </summary>
        private static string Text(HttpResponseMessage r) => r.Content.ReadAsStringAsync().Result;
        private static string Name(int permissionId) => (string)AppFixture.Query("select PermissionName from sup_Permission where Id=" + permissionId).Rows[0][0];
        /// <summary>
        /// Counts only the live links of one permission to one role, leaving out soft-deleted rows.
        /// </summary>
        private static int Links(int permissionId, int roleId) => Staff.Id("select count(*) from sup_RoleRelatePermission where IsDelete=0 and PermissionId=" + permissionId + " and RoleId=" + roleId);

        [Fact]
        public void PermissionListPagesWithTheRolesOfEachRow()
        {
            int r1 = Staff.Role(), r2 = Staff.Role();
            string token = Staff.Token(_app, r1, out _, "/web/auth/index");
            int a = Staff.Allow(r1, "/x/a", "U"), b = Staff.Allow(r1, "/x/b", "U");
            // Also links a to r2, so a's row should list two roles.
            AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete) values (@r, @p, 0)", "r", r2, "p", a);
            // Renaming both rows to "Q"+Id lets an equality filter pick out a alone.
            AppFixture.Exec("update sup_Permission set PermissionName=concat('Q', Id) where Id in (" + a + "," + b + ")");
            var r = _app.Json(Post, "/web/auth/index", token, Staff.List(1, "PermissionName", 0, ("PermissionName", "equal", "Q" + a)));
            Assert.Equal(1, (int)r["count"]);
            // Roleids joins every role linked to the row, expected here as r2 then r1.
            Assert.Equal(r2 + "," + r1, (string)r["data"].Single()["Roleids"]);
        }

        [Fact]
        public void AddEditDeletePermissionWithItsRoles()
        {
            int r1 = Staff.Role(), r2 = Staff.Role();
            string token = Staff.Token(_app, r1, out _, "/web/auth/add", "/web/auth/edit", "/web/auth/delete");
            string name = "N" + AppFixture.NewId();
            // Roleids "r1,r2" must create one live link per listed role.
            var r = _app.Json(Post, "/web/auth/add", token, new { PermissionName = name, PermissionUrl = "/web/n", AuthType = "U", ActionType = 2, Icon = "i", ParentId = "0", Roleids = r1 + "," + r2 });
            Assert.Equal(1, (int)r["success"]);
            int id = Staff.Id("select Id from sup_Permission where PermissionName='" + name + "'");
            Assert.Equal(2, Staff.Id("select ActionType from sup_Permission where Id=" + id));
            Assert.Equal(new[] { 1, 1 }, new[] { Links(id, r1), Links(id, r2) });
            r = _app.Json(Post, "/web/auth/add", token, new { PermissionName = name + "n", PermissionUrl = "/web/n", AuthType = "U", ActionType = 2, Icon = "i", ParentId = "0" });
            Assert.Equal(1, (int)r["success"]);
            // An add without Roleids creates no links at all.
            Assert.Equal(0, Staff.Id("select count(*) from sup_RoleRelatePermission where IsDelete=0 and PermissionId=" + Staff.Id("select Id from sup_Permission where PermissionName='" + name + "n'")));

            // Editing with Roleids r2 drops r1's link and keeps r2's.
            r = _app.Json(Post, "/web/auth/edit", token, new { Id = id, PermissionName = name + "e", PermissionUrl = "/web/e", AuthType = "O", Icon = "j", ParentId = "0", Roleids = r2.ToString() });
            Assert.Equal(1, (int)r["success"]);
            Assert.Equal(name + "e", Name(id));
            Assert.Equal(0, Links(id, r1));
            Assert.Equal(1, Links(id, r2));
            // An empty Roleids removes the last link. PermissionUrl is left out of this edit.
            r = _app.Json(Post, "/web/auth/edit", token, new { Id = id, PermissionName = name + "e", AuthType = "O", Icon = "j", ParentId = "0", Roleids = "" });
            Assert.Equal(1, (int)r["success"]);
            Assert.Equal(0, Links(id, r2));

            Assert.Equal(1, RoleTests.Success(Text(_app.Send(Post, "/web/auth/delete?Id=" + id, token))));
            Assert.Equal(0, AppFixture.Query("select * from sup_Permission where Id=" + id).Rows.Count);
            // With a callback parameter the answer is wrapped as cb(...). The id is already
            // deleted, so the count is 0.
            Assert.Equal("cb({0})", Text(_app.Send(Get, "/web/auth/delete/0?Id=" + id + "&callback=cb", token)));
        }

        [Fact]
        public void EveryMenusRouteFollowsTheRoleOfTheToken()
        {
            int role = Staff.Role();
            // Sorts 2, 1 and 0 are set. The 'O' entry must stay out of the menus even though it
            // sorts first.
            int second = Staff.Allow(role, "/m/2", "U", 2), first = Staff.Allow(role, "/m/1", "U", 1), op = Staff.Allow(role, "/m/o", "O", 0);
            int gone = Staff.Allow(role, "/m/g", "U", 0);
            // Soft-deleting the link hides this menu even though the permission row remains.
            AppFixture.Exec("update sup_RoleRelatePermission set IsDelete=1 where PermissionId=" + gone);
            // A permission of another role must not leak into this role's menus.
            Staff.Allow(Staff.Role(), "/m/other", "U");
            string token = _app.TokenFor(Staff.Account(role));
            foreach (string prefix in new[] { "auth", "Role", "CM_Role", "OrgRole", "org" })
            {
                // The token travels in the staffid query string, and the menus come back ordered
                // by Sort: first, then second.
                var menus = JArray.Parse(Text(_app.Send(Get, "/web/" + prefix + "/menus?staffid=" + token)));
                Assert.Equal(new[] { first.ToString(), second.ToString() }, menus.Select(m => (string)m["id"]));
                Assert.Equal("/m/1", (string)menus[0]["url"]);
                // An unknown token gives an empty body instead of an error.
                Assert.Equal("", Text(_app.Send(Get, "/web/" + prefix + "/menus?staffid=" + Guid.NewGuid())));
            }
        }

        [Fact]
        public void EveryPermissionsRouteMapsTheOperationsOfTheRole()
        {
            int role = Staff.Role();
            Staff.Allow(role, "/o/a", "O");
            Staff.Allow(role, "/o/u", "U");
            string token = _app.TokenFor(Staff.Account(role));
            foreach (string prefix in new[] { "auth", "Role", "CM_Role", "OrgRole", "org" })
            {
                var map = (JObject)_app.Json(Get, "/web/" + prefix + "/permissions", token);
                // The operation map holds only the role's 'O' paths, keyed by URL. The 'U' entry
                // is left out.
                Assert.Equal(new[] { "/o/a" }, map.Properties().Select(p => p.Name));
                // Without a token the response carries the fixed text checked here.
                Assert.Contains("没有登陆", _app.Json(Get, "/web/" + prefix + "/permissions").ToString());
            }
        }

        [Fact]
        public void FormDropdownsListTypesParentsRolesAndTheRoleTree()
        {
            foreach (string prefix in new[] { "auth", "Role", "CM_Role", "OrgRole", "org" })
                Assert.Equal("U,O,A", string.Join(",", _app.Json(Get, "/web/" + prefix + "/authtype").Select(o => (string)o["value"])));
            int role = Staff.Role();
            int top = Staff.Allow(role, "/t", "U", 1), child = Staff.Allow(role, "/c", "O", 0);
            // Making child a sub-item of top is why child must be absent from every parents list.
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
            // The tree's node values are role id plus one. Each role sits under node 1, which
            // itself sits under "0".
            Assert.Contains(tree, n => (int)n["value"] == role + 1 && ((string)n["label"]).StartsWith("(R") && (string)n["parentValue"] == "1");
            Assert.Contains(tree, n => (int)n["value"] == 1 && (string)n["parentValue"] == "0");
            var menuTree = _app.Json(Get, "/web/auth/menusTree?type=U,O", token)["data"];
            // The menu tree puts child (Sort 0) before top (Sort 1), and its labels are the
            // permission names.
            Assert.Equal(new[] { child, top }, menuTree.Select(n => (int)n["value"]).Where(v => v == top || v == child));
            Assert.Equal(Name(top), (string)menuTree.Single(n => (int)n["value"] == top)["label"]);
        }

        [Fact]
        public void RolePermissionMatrixSetsLinksAndRules()
        {
            int role = Staff.Role();
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/auth/table", "/web/auth/setrole", "/web/auth/editroleperm");
            // The three permissions belong to throwaway roles, so at first nothing links them to
            // role.
            int a = Staff.Allow(Staff.Role(), "/x", "U"), b = Staff.Allow(Staff.Role(), "/y", "U"), c = Staff.Allow(Staff.Role(), "/z", "U");
            string p = "Q" + AppFixture.NewId();
            AppFixture.Exec("update sup_Permission set PermissionName=concat(@p, Id) where Id in (" + a + "," + b + "," + c + ")", "p", p);
            Assert.True((bool)_app.Json(Post, "/web/auth/setrole", token, new { roleId = role, data = new[] { a, b } })["data"]);
            // The matrix filter addresses the role as role+1, the same value the role tree uses.
            var rows = _app.Json(Post, "/web/auth/table", token, new { filters = new[] { new { field = "roleId", value = (role + 1).ToString(), operate = "equal" }, new { field = "permissionName", value = p, operate = "startswith" } } })["data"];
            // checkedValue is the permission id when the role holds it and 0 when it does not.
            // Sorted by id this gives a, b, 0.
            Assert.Equal(new[] { a, b, 0 }, rows.OrderBy(x => (int)x["id"]).Select(x => (int)x["checkedValue"]));

            // relateId is the link row's Id, which editroleperm uses to set a rule on that single
            // link.
            int relate = (int)rows.Single(x => (int)x["id"] == a)["relateId"];
            var r = _app.Json(Post, "/web/auth/editroleperm", token, new { relateId = relate, permissionRule = "1=1", permissionRuleType = "S" });
            Assert.True((bool)r["success"], (string)r["msg"]);
            Assert.Equal("S", (string)AppFixture.Query("select PermissionRuleType from sup_RoleRelatePermission where Id=" + relate).Rows[0][0]);

            _app.Json(Post, "/web/auth/setrole", token, new { roleId = role, data = new[] { b, c } });
            // Setting b and c soft-deletes a's link and adds c's.
            Assert.Equal(new[] { 0, 1, 1 }, new[] { a, b, c }.Select(x => Links(x, role)));
            // Three link rows remain in total, because a's is kept with IsDelete set rather than
            // removed.
            Assert.Equal(3, Staff.Id("select count(*) from sup_RoleRelatePermission where RoleId=" + role));
        }

        [Fact]
        public void SetSortReordersMenuItems()
        {
            int role = Staff.Role();
            string token = Staff.Token(_app, role, out _, "/web/auth/setSort");
            int a = Staff.Allow(role, "/s/a", "U", 1), b = Staff.Allow(role, "/s/b", "U", 2);
            // Each code/sort pair writes that Sort onto the permission with that id.
            var r = _app.Json(Post, "/web/auth/setSort", token, new { data = new[] { new { code = a.ToString(), sort = 7 }, new { code = b.ToString(), sort = 3 } } });
            Assert.True((bool)r["success"]);
            Assert.Equal(new[] { 7, 3 }, new[] { a, b }.Select(x => Staff.Id("select Sort from sup_Permission where Id=" + x)));
        }

        [Fact]
        public void CmModulePermissionsAddListEditDelete()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/CM_Permission/index", "/web/CM_Permission/add", "/web/CM_Permission/edit", "/web/CM_Permission/delete");
            string p = "M" + AppFixture.NewId();
            RoleTests.Crud(_app, "CM_Permission", token, "ModuleId", "ModuleCode",
                new object[] { new { ParentModuleId = "0", ModuleCode = p + "a" }, new { ModuleCode = p + "b" }, new { ModuleCode = p + "c" } },
                id => new { ModuleId = id, ParentModuleId = "1", ModuleCode = p + "ae" },
                "rows", "records", "CM_Permission");
        }

        [Fact]
        public void ActionFilterPassesOnlyOperationPathsOfTheTokensRole()
        {
            const string url = "/web/auth/setSort";
            string token = Staff.Token(_app, Staff.Role(), out _, url);
            int otherRole = Staff.Role(), uiRole = Staff.Role();
            string other = _app.TokenFor(Staff.Account(otherRole));
            // The grant comes after this token was issued, so the token does not carry the path.
            Staff.Allow(otherRole, url);
            Staff.Allow(uiRole, url, "U");
            string ui = _app.TokenFor(Staff.Account(uiRole));
            // A row with Sort 1; any call that gets through the filter changes it.
            int row = Staff.Allow(Staff.Role(), "/s/f", "U", 1);
            Func<int, object> sort = s => new { data = new[] { new { code = row.ToString(), sort = s } } };
            Func<int> sorted = () => Staff.Id("select Sort from sup_Permission where Id=" + row);
            // no token, an unknown token, a token issued before its role held the path, a 'U' permission: redirected, the row unchanged
            foreach (var (t, to) in new[] { (null, "login"), (Guid.NewGuid().ToString(), "login"), (other, "noauth"), (ui, "noauth") })
                Assert.Equal("/web/user/" + to, _app.Refused(Post, url, t, sort(5)));
            Assert.Equal(1, sorted());
            Assert.True((bool)_app.Json(Post, url, token, sort(5))["success"]);
            Assert.Equal(5, sorted());
            // The token is also accepted as the staffId query parameter when no header token is
            // sent.
            Assert.True((bool)_app.Json(Post, url + "?staffId=" + token, null, sort(6))["success"]);
            Assert.Equal(6, sorted());
            string admin = Staff.Token(_app, 1, out _, "/web/user/index");
            // Role 1 holds only "/web/user/index", yet a request with two extra route segments
            // still passes.
            Assert.Equal(HttpStatusCode.OK, _app.Send(Post, "/web/user/index/2/" + admin, admin, Staff.List(1, null, 0)).StatusCode);
        }

        [Fact]
        public void AnAuthorisedCallRenewsTheToken()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/auth/index");
            var cache = _app.Services.GetRequiredService<IMemoryCache>();
            // The cached token now expires 2 seconds from now.
            cache.Set(token, cache.Get<string>(token), DateTimeOffset.Now.AddSeconds(2));
            _app.Json(Post, "/web/auth/index", token, Staff.List(1, null, 0));
            System.Threading.Thread.Sleep(3000);
            // This call comes after those 2 seconds have passed, so it depends on the first call
            // having renewed the cache entry.
            _app.Json(Post, "/web/auth/index", token, Staff.List(1, null, 0));
        }

        [Fact]
        public void ListFiltersApplyEachOperatorAndSkipWhatTheyCannotUse()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/Role/index");
            string p = "F" + AppFixture.NewId();
            for (int i = 1; i <= 3; i++)
                AppFixture.Exec("insert into sup_Role (RoleName, RoleDepartmentId, IsDelete) values (@n, @d, 0)", "n", p + "abc"[i - 1] + "x", "d", i);
            // Expected counts are over those three rows. For example, less than 2 keeps one and
            // lessorequal 2 keeps two. The cases "like", an empty value and the non-column field
            // name are expected to leave all three, which means no filter was applied.
            var cases = new (string field, string op, string value, int count)[] {
                ("RoleName", "equal", p + "bx", 1), ("RoleName", "notequal", p + "bx", 2), ("RoleDepartmentId", "less", "2", 1),
                ("RoleDepartmentId", "lessorequal", "2", 2), ("RoleDepartmentId", "greater", "2", 1), ("RoleDepartmentId", "greateroreeuqal", "2", 2),
                ("RoleName", "contains", "bx", 1), ("RoleName", "endswith", "cx", 1), ("RoleName", "like", "zz", 3), ("RoleName", "equal", "", 3),
                ("RoleName=RoleName or 1", "equal", "1", 3) };
            foreach (var c in cases)
            {
                // The startswith filter on p keeps every case to this test's three rows.
                var r = _app.Json(Post, "/web/Role/index", token, Staff.List(10, null, 0, ("RoleName", "startswith", p), (c.field, c.op, c.value)));
                Assert.True(c.count == (int)r["rowCount"], c.op + " " + r);
                Assert.Equal(c.count, r["datas"].Count());
            }
        }

        /// <summary>
        /// Sets the rule text and its type on the role's link to the permission with the given URL.
        /// </summary>
        private static void Rule(int role, string url, string rule, string type) =>
            AppFixture.Exec("update sup_RoleRelatePermission set PermissionRule=@r, PermissionRuleType=@t where RoleId=@role and PermissionId in (select Id from sup_Permission where PermissionUrl=@u)",
                "r", rule, "t", type, "role", role, "u", url);

        [Fact]
        public void DataScopeRulesOfTheRoleNarrowTheLists()
        {
            int role = Staff.Role();
            string token = Staff.Token(_app, role, out int me, "/web/user/salesman", "/web/user/pushcontacts");
            string p = "D" + AppFixture.NewId() % 100000000;
            // Accounts a and b are created by me and c by me+1, so a creator rule keeps two of
            // them.
            foreach (var (n, by) in new[] { ("a", me), ("b", me), ("c", me + 1) }) Staff.Account(3, p + n, creator: by);
            var list = Staff.List(10, "AccountName", 0, ("AccountName", "startswith", p));
            Assert.Equal(3, (int)_app.Json(Post, "/web/user/salesman", token, list)["total"]);
            // Type 'S' takes a SQL condition in which {userid} stands for the caller's id.
            Rule(role, "/web/user/salesman", "A.CreationPerson = {userid}", "S");
            var r = _app.Json(Post, "/web/user/salesman", token, list);
            Assert.Equal(new[] { p + "a", p + "b" }, r["rows"].Select(x => (string)x["AccountName"]));
            // Type 'J' takes a JSON rule, and this one keeps only names ending in "b".
            Rule(role, "/web/user/salesman", "{\"rules\":[{\"field\":\"A.AccountName\",\"op\":\"endwith\",\"value\":\"b\"}]}", "J");
            Assert.Equal(p + "b", (string)_app.Json(Post, "/web/user/salesman", token, list)["rows"].Single()["AccountName"]);

            foreach (var (c, user) in new[] { ("1", me), ("2", 0), ("3", 0) })
                AppFixture.Exec("insert into ContactDoc (ContactId, EntId, UserId) values (@c, 'E1WB67UEYPG', @u)", "c", p + c, "u", user);
            // The outer "or" joins UserId = me with a group listing p+"2" and a quoted value that
            // matches nothing. Contacts 1 and 2 pass, and 3 is filtered out.
            Rule(role, "/web/user/pushcontacts", "{\"op\":\"or\",\"rules\":[{\"field\":\"A.UserId\",\"op\":\"equal\",\"value\":\"{userid}\"}]," +
                "\"groups\":[{\"rules\":[{\"field\":\"A.ContactId\",\"op\":\"in\",\"value\":\"" + p + "2,x'y\"}]}]}", "J");
            r = _app.Json(Post, "/web/user/pushcontacts", token, Staff.List(10, "ContactId", 0, ("ContactId", "startswith", p)));
            Assert.Equal(new[] { p + "1", p + "2" }, r["rows"].Select(x => (string)x["ContactId"]));
        }
    }
}
