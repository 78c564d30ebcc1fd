using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>Accounts, roles and permission rows as the back office keeps them.</summary>
    internal static class Staff
    {
        public static int Id(string sql) => Convert.ToInt32(AppFixture.Query(sql).Rows[0][0]);

        public static int Role()
        {
            string name = "R" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_Role (RoleName, RoleCode, RoleRemark, IsDelete) values (@n, @n, @n, 0)", "n", name);
            return Id("select Id from sup_Role where RoleName='" + name + "'");
        }

        /// <summary>A sup_Permission row linked to the role.</summary>
        public static int Allow(int roleId, string url, string authType = "O", int sort = 0)
        {
            string name = "P" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_Permission (PermissionName, PermissionUrl, AuthType, ParentId, IsDelete, Sort) values (@n, @u, @t, 0, 0, @s)", "n", name, "u", url, "t", authType, "s", sort);
            int id = Id("select Id from sup_Permission where PermissionName='" + name + "'");
            AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete) values (@r, @p, 0)", "r", roleId, "p", id);
            return id;
        }

        public static int Account(int roleId, string name = null, string password = "pw", int creator = 0)
        {
            name = name ?? "A" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_Account (AccountName, AccountPassWord, AccountRealName, RoleId, IsDelete, CreationPerson) values (@n, @p, @n, @r, 0, @c)", "n", name, "p", password, "r", roleId, "c", creator);
            return Id("select max(Id) from sup_Account where AccountName='" + name + "'");
        }

        /// <summary>A token for a new account of the role, the role allowed the given operation paths.</summary>
        public static string Token(AppFixture app, int roleId, out int accountId, params string[] paths)
        {
            accountId = Account(roleId);
            foreach (string path in paths) Allow(roleId, path);
            return app.TokenFor(accountId);
        }

        public static object List(int pageSize, string sortField, int sortDirection, params (string field, string operate, string value)[] filters) => new
        {
            filters = filters.Select(f => new { f.field, f.operate, f.value }),
            pageIndex = 1, pageSize, sortField, sortDirection, sumFields = new string[0]
        };
    }

    [Collection("app")]
    public class AccountTests
    {
        private readonly AppFixture _app;
        public AccountTests(AppFixture app) { _app = app; }

        private static readonly HttpMethod Post = HttpMethod.Post;

        [Fact]
        public void LoginAndNoAuthPagesAnswer() // J1
        {
            var login = _app.Json(HttpMethod.Get, "/web/user/login");
            Assert.Equal(1, (int)login["code"]);
            var page = _app.Send(HttpMethod.Get, "/web/user/noauth");
            Assert.Equal(HttpStatusCode.OK, page.StatusCode);
            Assert.Contains("没有权限", page.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void AccountListPagesFiltersSortsAndAdminSeesAll() // J2
        {
            string token = Staff.Token(_app, 1, out _, "/web/user/index");
            string p = "L" + AppFixture.NewId();
            foreach (string n in new[] { "b", "a", "c" }) Staff.Account(2, p + n);
            Staff.Account(3, p + "s");
            var body = Staff.List(2, "AccountName", 0, ("AccountName", "startswith", p));
            var r = _app.Json(Post, "/web/user/index/2/" + token, token, body);
            Assert.Equal(3, (int)r["total"]);
            Assert.Equal(new[] { p + "a", p + "b" }, r["rows"].Select(x => (string)x["AccountName"]));

            string own = Staff.Token(_app, 2, out int ownId, "/web/user/index");
            r = _app.Json(Post, "/web/user/index/2/" + own, own, Staff.List(10, null, 1));
            Assert.Equal(ownId, (int)r["rows"].Single()["Id"]);

            r = _app.Json(Post, "/web/user/index/2/" + Guid.NewGuid(), null, body);
            Assert.Equal("没有登陆", (string)r["msg"]);
        }

        [Fact]
        public void SalesmanListShowsSupplierAccountsWithCreatorAndOrg() // J3
        {
            string token = Staff.Token(_app, Staff.Role(), out int me, "/web/user/salesman");
            string p = "S" + AppFixture.NewId();
            foreach (string n in new[] { "a", "b", "c" }) Staff.Account(3, p + n, creator: me);
            Staff.Account(2, p + "d", creator: me);
            var r = _app.Json(Post, "/web/user/salesman", token, Staff.List(2, "AccountName", 1, ("AccountName", "startswith", p)));
            Assert.Equal(3, (int)r["total"]);
            Assert.Equal(new[] { p + "c", p + "b" }, r["rows"].Select(x => (string)x["AccountName"]));
            string myName = (string)AppFixture.Query("select AccountName from sup_Account where Id=" + me).Rows[0][0];
            Assert.All(r["rows"], x => Assert.Equal(myName, (string)x["Creater"]));

            r = _app.Json(Post, "/web/user/salesman", token, Staff.List(5, "AccountName", 0, ("AccountName", "startswith", p), ("Creater", "equal", "nobody")));
            Assert.Equal(0, (int)r["total"]);
            r = _app.Json(Post, "/web/user/salesman", null, Staff.List(5, "AccountName", 0));
            Assert.Equal("没有登陆", (string)r["msg"]);
        }
    }
}
