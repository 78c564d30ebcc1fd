/*
 * Integration tests for the back office's account pages, run over HTTP against the app that
 * AppFixture hosts, with results checked against the database rows behind those pages. The Staff
 * helpers seed the rows the tests need: a role, its permission rows, accounts, and a token for a
 * new account of that role once the role is granted the paths under test. They also build the
 * paged-list request body that the grid endpoints read. Each test gives its names a fresh
 * AppFixture.NewId suffix and filters on that prefix, so only its own rows are counted.
 */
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
        /// <summary>
        /// Reads the first column of the first result row as an int; this is how each seeding
        /// helper gets back the key of the row it just inserted.
        /// </summary>
        public static int Id(string sql) => Convert.ToInt32(AppFixture.Query(sql).Rows[0][0]);

        public static int Role()
        {
            // The generated name is used for RoleName, RoleCode and RoleRemark alike, and the
            // lookup after the insert finds the new Id by that name.
            string name = "R" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_Role (RoleName, RoleCode, RoleRemark, IsDelete) values (@n, @n, @n, 0)", "n", name);
            return Id("select Id from sup_Role where RoleName='" + name + "'");
        }

        /// <summary>A sup_Permission row linked to the role.</summary>
        public static int Allow(int roleId, string url, string authType = "O", int sort = 0)
        {
            // Inserts a top-level permission (ParentId 0) and links it to the role through
            // sup_RoleRelatePermission, which is where the delete test later sets a data rule.
            string name = "P" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_Permission (PermissionName, PermissionUrl, AuthType, ParentId, IsDelete, Sort) values (@n, @u, @t, 0, 0, @s)", "n", name, "u", url, "t", authType, "s", sort);
            int id = Id("select Id from sup_Permission where PermissionName='" + name + "'");
            AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete) values (@r, @p, 0)", "r", roleId, "p", id);
            return id;
        }

        /// <summary>
        /// The password is stored as given, and the read-back tests compare it as plain text.
        /// </summary>
        public static int Account(int roleId, string name = null, string password = "pw", int creator = 0)
        {
            name = name ?? "A" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_Account (AccountName, AccountPassWord, AccountRealName, RoleId, IsDelete, CreationPerson) values (@n, @p, @n, @r, 0, @c)", "n", name, "p", password, "r", roleId, "c", creator);
            // Takes max(Id) because callers may pass a name already in use; the newest row with
            // that name is the one just inserted.
            return Id("select max(Id) from sup_Account where AccountName='" + name + "'");
        }

        /// <summary>A token for a new account of the role, the role allowed the given operation paths.</summary>
        public static string Token(AppFixture app, int roleId, out int accountId, params string[] paths)
        {
            // The account is created before the grant, and the token is issued for the account
            // last, after its role holds the paths.
            accountId = Account(roleId);
            AppFixture.Grant(roleId, paths);
            return app.TokenFor(accountId);
        }

        /// <summary>
        /// Builds the grid request: filters as field/operate/value objects, always page 1, and no
        /// sum fields; sortDirection 0 gives ascending order and 1 descending, e.g. b,a,c come back
        /// as a,b in the first test and as c,b in the salesman test.
        /// </summary>
        public static object List(int pageSize, string sortField, int sortDirection, params (string field, string operate, string value)[] filters) => new
        {
            filters = filters.Select(f => new { f.field, f.operate, f.value }),
            pageIndex = 1, pageSize, sortField, sortDirection, sumFields = new string[0]
        };
    }

    /// <summary>
    /// Tests in the xUnit collection "app" share one AppFixture instance, passed in through the
    /// constructor.
    /// </summary>
    [Collection("app")]
    public class AccountTests
    {
        private readonly AppFixture _app;
        public AccountTests(AppFixture app) { _app = app; }

        private static readonly HttpMethod Post = HttpMethod.Post;

        [Fact]
        public void LoginAndNoAuthPagesAnswer()
        {
            // The login route answers GET with JSON whose code is 1; no token is sent for this
            // request or for the no-permission page.
            var login = _app.Json(HttpMethod.Get, "/web/user/login");
            Assert.Equal(1, (int)login["code"]);
            var page = _app.Send(HttpMethod.Get, "/web/user/noauth");
            Assert.Equal(HttpStatusCode.OK, page.StatusCode);
            Assert.Contains("没有权限", page.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void AccountListPagesFiltersSortsAndAdminSeesAll()
        {
            // Role 1 is the role this test treats as the administrator, and the token grants it
            // only the account list path.
            string token = Staff.Token(_app, 1, out _, "/web/user/index");
            string p = "L" + AppFixture.NewId();
            foreach (string n in new[] { "b", "a", "c" }) Staff.Account(2, p + n);
            Staff.Account(3, p + "s");
            var body = Staff.List(2, "AccountName", 0, ("AccountName", "startswith", p));
            // Of the four accounts with prefix p, the role-3 one is left out, so total is 3; page
            // size 2 with ascending AccountName returns a then b.
            var r = _app.Json(Post, "/web/user/index/2/" + token, token, body);
            Assert.Equal(3, (int)r["total"]);
            Assert.Equal(new[] { p + "a", p + "b" }, r["rows"].Select(x => (string)x["AccountName"]));

            // The same route called with a role-2 account's token and no filters returns only that
            // caller's own account.
            string own = Staff.Token(_app, 2, out int ownId, "/web/user/index");
            r = _app.Json(Post, "/web/user/index/2/" + own, own, Staff.List(10, null, 1));
            Assert.Equal(ownId, (int)r["rows"].Single()["Id"]);

            // A token that belongs to no account is refused with a redirect to the login page.
            Assert.Equal("/web/user/login", _app.Refused(Post, "/web/user/index/2/" + Guid.NewGuid(), null, body));
        }

        [Fact]
        public void SalesmanListShowsSupplierAccountsWithCreatorAndOrg()
        {
            // Accounts below are created with this caller as CreationPerson, so the list's Creater
            // column can be checked against the caller's name.
            string token = Staff.Token(_app, Staff.Role(), out int me, "/web/user/salesman");
            string p = "S" + AppFixture.NewId();
            foreach (string n in new[] { "a", "b", "c" }) Staff.Account(3, p + n, creator: me);
            Staff.Account(2, p + "d", creator: me);
            // Only the three role-3 accounts are counted; the role-2 account with the same prefix
            // is left out, and descending AccountName gives c then b.
            var r = _app.Json(Post, "/web/user/salesman", token, Staff.List(2, "AccountName", 1, ("AccountName", "startswith", p)));
            Assert.Equal(3, (int)r["total"]);
            Assert.Equal(new[] { p + "c", p + "b" }, r["rows"].Select(x => (string)x["AccountName"]));
            string myName = (string)AppFixture.Query("select AccountName from sup_Account where Id=" + me).Rows[0][0];
            Assert.All(r["rows"], x => Assert.Equal(myName, (string)x["Creater"]));

            // Sorting by the joined Creater column is accepted, and filtering on it with a value
            // no account matches returns total 0.
            Assert.Equal(3, _app.Json(Post, "/web/user/salesman", token, Staff.List(5, "Creater", 0, ("AccountName", "startswith", p)))["rows"].Count());
            r = _app.Json(Post, "/web/user/salesman", token, Staff.List(5, "AccountName", 0, ("AccountName", "startswith", p), ("Creater", "equal", "nobody")));
            Assert.Equal(0, (int)r["total"]);
            // With no sort field, direction 1 still gives c, b, a, the reverse of the order they
            // were inserted.
            r = _app.Json(Post, "/web/user/salesman", token, Staff.List(5, null, 1, ("AccountName", "startswith", p)));
            Assert.Equal(new[] { p + "c", p + "b", p + "a" }, r["rows"].Select(x => (string)x["AccountName"]));
            Assert.Equal("/web/user/login", _app.Refused(Post, "/web/user/salesman", null, Staff.List(5, "AccountName", 0)));
        }

        /// <summary>
        /// Serialises the query's table to a JSON array of row objects; Single makes the test fail
        /// unless exactly one row matches.
        /// </summary>
        private static JToken Row(string sql) => JArray.FromObject(AppFixture.Query(sql)).Single();

        [Fact]
        public void AddInsertsTheAccount()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/user/add");
            string name = "N" + AppFixture.NewId();
            // The posted password and real name are checked in the table exactly as sent, and
            // RoleId 3 is kept.
            var r = _app.Json(Post, "/web/user/add", token, new { AccountName = name, AccountPassWord = "p1", AccountRealName = "张三", AccountPhone = "139", RoleId = 3 });
            Assert.Equal(1, (int)r["result"]);
            var row = Row("select AccountPassWord, AccountRealName, RoleId, IsDelete from sup_Account where AccountName='" + name + "'");
            Assert.Equal("p1", (string)row["AccountPassWord"]);
            Assert.Equal("张三", (string)row["AccountRealName"]);
            Assert.Equal(3, (int)row["RoleId"]);
        }

        [Fact]
        public void AddInternalStaffAccountRefusesDuplicates()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/user/addIntenel");
            // The staff id is cut to at most nine digits by the modulo, and the mobile becomes the
            // new account's AccountName.
            string staff = "F" + AppFixture.NewId() % 1000000000, mobile = "M" + AppFixture.NewId();
            var r = _app.Json(Post, "/web/user/addIntenel", token, new { MOBILE = mobile, AccountPassWord = "abcde", STAFFNAME = "李四", STAFFID = staff });
            Assert.Equal(1, (int)r["code"]);
            var row = Row("select AccountName, AccountPhone, AccountRealName, RoleId from sup_Account where PurStaffId='" + staff + "'");
            Assert.Equal(mobile, (string)row["AccountName"]);
            Assert.Equal("李四", (string)row["AccountRealName"]);
            // The endpoint gives the new account RoleId 2, though the request sends no role.
            Assert.Equal(2, (int)row["RoleId"]);

            // A second request with the same mobile is refused even with a different staff id, and
            // one with the same staff id is refused even with a new mobile, each with its own
            // message.
            r = _app.Json(Post, "/web/user/addIntenel", token, new { MOBILE = mobile, STAFFID = "other" });
            Assert.Equal("手机号已存在", (string)r["msg"]);
            r = _app.Json(Post, "/web/user/addIntenel", token, new { MOBILE = mobile + "x", STAFFID = staff });
            Assert.Equal("账户已绑定", (string)r["msg"]);
        }

        [Fact]
        public void AddContactLinksAnExistingAccountOrCreatesOne()
        {
            string token = Staff.Token(_app, Staff.Role(), out int me, "/web/user/addContact");
            string m1 = "M" + AppFixture.NewId() % 100000000, m2 = "M" + AppFixture.NewId() % 100000000;
            // An account named after the contact's mobile already exists and has a WxOpenId, so
            // adding this contact should link to that account rather than create one.
            int existing = Staff.Account(3, m1);
            AppFixture.Exec("update sup_Account set WxOpenId='wx" + m1 + "' where Id=" + existing);
            foreach (string m in new[] { m1, m2 })
                AppFixture.Exec("insert into ContactDoc (ContactId, EntId, Contact, Mobile, Telephone) values (@m, 'E1WB67UEYPG', @m, @m, '')", "m", m);

            var r = _app.Json(Post, "/web/user/addContact", token, new { ContactId = m1, Contact = m1, Mobile = m1, AccountPassword = "x" });
            Assert.Equal("添加关联成功", (string)r["msg"]);
            // Linking writes the account Id into ContactDoc.UserId and copies its WxOpenId into
            // FocusMicNo.
            var contact = Row("select UserId, FocusMicNo from ContactDoc where ContactId='" + m1 + "'");
            Assert.Equal(existing.ToString(), (string)contact["UserId"]);
            Assert.Equal("wx" + m1, (string)contact["FocusMicNo"]);

            r = _app.Json(Post, "/web/user/addContact", token, new { ContactId = m2, Contact = m2, Mobile = m2, Telephone = "", AccountPassword = "y" });
            Assert.Equal(1, (int)r["row"]);
            // With no account named m2, a new one is created with RoleId 3, the caller as
            // CreationPerson, and the posted password.
            var created = Row("select Id, RoleId, CreationPerson, AccountPassWord from sup_Account where AccountName='" + m2 + "'");
            Assert.Equal(3, (int)created["RoleId"]);
            Assert.Equal(me, (int)created["CreationPerson"]);
            Assert.Equal((string)created["Id"], (string)Row("select UserId from ContactDoc where ContactId='" + m2 + "'")["UserId"]);
            string m3 = "M" + AppFixture.NewId() % 100000000;
            // The fields may come in the query string with a JSON null body; the password z given
            // there is the one stored.
            r = _app.Json(Post, "/web/user/addContact?Contact=" + m3 + "&Mobile=" + m3 + "&AccountPassword=z", token, JValue.CreateNull());
            Assert.Equal(1, (int)r["row"]);
            Assert.Equal("z", (string)Row("select AccountPassWord from sup_Account where AccountName='" + m3 + "'")["AccountPassWord"]);

            Assert.Equal("/web/user/login", _app.Refused(Post, "/web/user/addContact", null, new { Mobile = m2 }));
        }

        [Fact]
        public void ContactsAddedTogetherLinkTheirOwnAccounts()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/user/addContact");
            var ms = Enumerable.Range(0, 8).Select(_ => "M" + AppFixture.NewId() % 100000000).ToArray();
            foreach (string m in ms) AppFixture.Exec("insert into ContactDoc (ContactId, EntId, Contact, Mobile, Telephone) values (@m, 'E1WB67UEYPG', @m, @m, '')", "m", m);
            // Eight contacts are added concurrently; afterwards each ContactDoc row must point at
            // the account named after its own mobile, not at one created by another request.
            System.Threading.Tasks.Parallel.ForEach(ms, m => _app.Json(Post, "/web/user/addContact", token, new { Contact = m, Mobile = m, Telephone = "", AccountPassword = "p" }));
            foreach (string m in ms)
                Assert.Equal((string)Row("select Id from sup_Account where AccountName='" + m + "'")["Id"], (string)Row("select UserId from ContactDoc where ContactId='" + m + "'")["UserId"]);
        }

        [Fact]
        public void EditChangesTheAccountAndRelinksTheContact()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/user/edit");
            int id = Staff.Account(3);
            string taken = "T" + AppFixture.NewId(), name = "E" + AppFixture.NewId(), phone = "P" + AppFixture.NewId() % 100000000;
            Staff.Account(3, taken);
            AppFixture.Exec("insert into ContactDoc (ContactId, EntId, Mobile) values (@m, 'E1WB67UEYPG', @m)", "m", phone);
            // AccountPhone matches the mobile of the ContactDoc row inserted above, which is the
            // row the edit should relink to this account.
            var edit = new { Id = id, AccountName = name, AccountPassWord = "n", AccountRealName = "王五", AccountPhone = phone, RoleId = 2, IsDelete = 0, WxOpenId = "wx" + phone };
            var r = _app.Json(Post, "/web/user/edit", token, edit);
            Assert.True((bool)r["success"], (string)r["msg"]);
            var row = Row("select AccountName, AccountRealName, RoleId, WxOpenId from sup_Account where Id=" + id);
            Assert.Equal(name, (string)row["AccountName"]);
            Assert.Equal(2, (int)row["RoleId"]);
            Assert.Equal("wx" + phone, (string)row["WxOpenId"]);
            Assert.Equal(id.ToString(), (string)Row("select UserId from ContactDoc where ContactId='" + phone + "'")["UserId"]);
            // A second edit sends only the name and RoleId 0; password, real name and role 2 must
            // stay as the first edit left them.
            r = _app.Json(Post, "/web/user/edit", token, new { Id = id, AccountName = name + "x", RoleId = 0 });
            Assert.True((bool)r["success"], (string)r["msg"]);
            row = Row("select AccountName, AccountPassWord, AccountRealName, RoleId from sup_Account where Id=" + id);
            Assert.Equal(new object[] { name + "x", "n", "王五", 2 }, new object[] { (string)row["AccountName"], (string)row["AccountPassWord"], (string)row["AccountRealName"], (int)row["RoleId"] });

            // Renaming to a name another account already holds is refused, and so is an edit with
            // no AccountName.
            r = _app.Json(Post, "/web/user/edit", token, new { Id = id, AccountName = taken, RoleId = 2 });
            Assert.Equal("手机号已存在", (string)r["msg"]);
            r = _app.Json(Post, "/web/user/edit", token, new { Id = id, RoleId = 2 });
            Assert.Equal("请填账户名", (string)r["msg"]);
        }

        [Fact]
        public void DeleteRemovesTheAccountAndUnlinksContacts()
        {
            int role = Staff.Role();
            string token = Staff.Token(_app, role, out int me, "/web/user/delete");
            int id = Staff.Account(3), other = Staff.Account(3);
            string c = "C" + AppFixture.NewId() % 100000000;
            AppFixture.Exec("insert into ContactDoc (ContactId, EntId, UserId, FocusMicNo) values (@c, 'E1WB67UEYPG', @u, 'wx')", "c", c, "u", id);
            // Deleting removes only the given account and clears UserId to an empty string on
            // contacts linked to it.
            var r = _app.Json(Post, "/web/user/delete?Id=" + id, token);
            Assert.True((bool)r["success"]);
            Assert.Equal(0, AppFixture.Query("select * from sup_Account where Id=" + id).Rows.Count);
            Assert.Equal(1, AppFixture.Query("select * from sup_Account where Id=" + other).Rows.Count);
            Assert.Equal("", (string)Row("select UserId from ContactDoc where ContactId='" + c + "'")["UserId"]);

            // the role's data rule (only accounts it created) holds for the delete as for the list
            AppFixture.Exec("update sup_RoleRelatePermission set PermissionRule='A.CreationPerson = {userid}', PermissionRuleType='S' where RoleId=@r", "r", role);
            int mine = Staff.Account(3, creator: me);
            AppFixture.Exec("insert into ContactDoc (ContactId, EntId, UserId, FocusMicNo) values (@c, 'E1WB67UEYPG', @u, 'wx')", "c", c + "o", "u", other);
            _app.Json(Post, "/web/user/delete?Id=" + other, token);
            _app.Json(Post, "/web/user/delete?Id=" + mine, token);
            Assert.Equal(1, AppFixture.Query("select * from sup_Account where Id=" + other).Rows.Count);
            Assert.Equal(other.ToString(), (string)Row("select UserId from ContactDoc where ContactId='" + c + "o'")["UserId"]);
            Assert.Equal(0, AppFixture.Query("select * from sup_Account where Id=" + mine).Rows.Count);
        }

        [Fact]
        public void ModifyPasswordNeedsTheOldOne()
        {
            int role = Staff.Role(), id = Staff.Account(role, password: "old");
            AppFixture.Grant(role, "/web/user/modifypwd");
            string token = _app.TokenFor(id);
            // The token may come as the staffid query parameter with no header token; the request
            // gets as far as the old-password check, whose message is asserted.
            var r = _app.Json(Post, "/web/user/modifypwd?staffid=" + token, null, new { OldPass = "wrong", NewPass = "new", ConfirmPass = "new" });
            Assert.Equal("原密码不正确", (string)r["msg"]);
            r = _app.Json(Post, "/web/user/modifypwd", token, new { OldPass = "old", NewPass = "new", ConfirmPass = "new" });
            Assert.True((bool)r["state"]);
            Assert.Equal("new", (string)Row("select AccountPassWord from sup_Account where Id=" + id)["AccountPassWord"]);
            // With no token at all the request is redirected to login instead of changing the
            // password.
            Assert.Equal("/web/user/login", _app.Refused(Post, "/web/user/modifypwd", null, new { OldPass = "new", NewPass = "x" }));
        }

        [Fact]
        public void RoleDropdownAnswersJsonp()
        {
            int role = Staff.Role(), gone = Staff.Role();
            AppFixture.Exec("update sup_Role set IsDelete = 1 where Id = @i", "i", gone);
            // The role dropdown answers without a token and wraps the JSON in the callback name.
            var text = _app.Send(HttpMethod.Get, "/web/user/role/0?callback=cb").Content.ReadAsStringAsync().Result;
            Assert.StartsWith("/**/cb(", text);
            var options = JArray.Parse(text.Substring(7, text.Length - 8));
            Assert.Contains(options, o => (string)o["value"] == role.ToString() && ((string)o["label"]).StartsWith("R") && !(bool)o["disabled"]);
            // A role with IsDelete 1 is still listed but marked disabled.
            Assert.True((bool)options.Single(o => (string)o["value"] == gone.ToString())["disabled"]);
            // A callback that is not a plain name, such as one with parentheses, gets 400.
            Assert.Equal(HttpStatusCode.BadRequest, _app.Send(HttpMethod.Get, "/web/user/role/0?callback=alert(1)").StatusCode);
        }

        [Fact]
        public void PushContactsListsFilteredContactsWithTheirSupplier()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/user/pushcontacts");
            string b = "B" + AppFixture.NewId() % 100000000;
            AppFixture.Exec("insert into BusinessDoc (EntId, BusinessId, BusinessName) values ('E1WB67UEYPG', @b, @b)", "b", b);
            foreach (string n in new[] { "1", "2", "3" })
                AppFixture.Exec("insert into ContactDoc (ContactId, EntId, BusinessId, Contact) values (@c, 'E1WB67UEYPG', @b, @c)", "c", b + n, "b", b);
            // The filter on BusinessName, a field joined from BusinessDoc, finds the three
            // contacts; the total is in code_val, and descending ContactId gives 3 then 2.
            var r = _app.Json(Post, "/web/user/pushcontacts", token, Staff.List(2, "ContactId", 1, ("BusinessName", "equal", b)));
            Assert.Equal(3, (int)r["code_val"]);
            Assert.Equal(new[] { b + "3", b + "2" }, r["rows"].Select(x => (string)x["ContactId"]));
            Assert.Equal(b, (string)r["rows"][0]["BusinessName"]);
            // With no filter the rows come back empty.
            r = _app.Json(Post, "/web/user/pushcontacts", token, Staff.List(2, "ContactId", 1));
            Assert.Empty(r["rows"]);
            Assert.Equal("/web/user/login", _app.Refused(Post, "/web/user/pushcontacts", null, Staff.List(2, "ContactId", 1)));
        }

        [Fact]
        public void PushStaffsListsStaffWithASuggestedPassword()
        {
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/user/pushstaffs");
            string p = "S" + AppFixture.NewId() % 100000000;
            foreach (string n in new[] { "1", "2", "3" })
                AppFixture.Exec("insert into StaffDoc (STAFFID, ENTID, STAFFNAME, MOBILE) values (@s, 'E1WB67UEYPG', @s, '1')", "s", p + n);
            var r = _app.Json(Post, "/web/user/pushstaffs", token, Staff.List(2, null, 0, ("STAFFNAME", "startswith", p)));
            Assert.Equal(3, (int)r["total"]);
            Assert.Equal(new[] { p + "1", p + "2" }, r["rows"].Select(x => (string)x["STAFFID"]));
            // Each staff row carries a suggested AccountPassWord of exactly five characters.
            Assert.All(r["rows"], x => Assert.Equal(5, ((string)x["AccountPassWord"]).Length));
        }

        [Fact]
        public void CmUsersAddListEditDeleteAndDropdown()
        {
            // The role is granted the CM_User list, add, edit and delete paths before
            // RoleTests.Crud runs its checks with these records, the edit builder and the names
            // page, total and CM_User.
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/CM_User/index", "/web/CM_User/add", "/web/CM_User/edit", "/web/CM_User/delete");
            string p = "U" + AppFixture.NewId();
            RoleTests.Crud(_app, "CM_User", token, "UserId", "UserName",
                new object[] { new { OrgId = "o", LoginName = "a", UserName = p + "a", IsActive = "Y" }, new { UserName = p + "b" }, new { UserName = p + "c" } },
                id => new { UserId = id, OrgId = "o2", LoginName = "e", UserName = p + "ae", IsActive = "N" },
                "page", "total", "CM_User");
            // The Users dropdown values must equal the first 100 UserIds in descending order, as
            // read from the table.
            Assert.Equal(RoleTests.Column("select top 100 UserId from CM_User order by UserId desc"), _app.Json(HttpMethod.Get, "/web/CM_User/Users").Select(o => (string)o["value"]));
        }
    }
}
