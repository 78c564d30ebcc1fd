/*
 * Drives the WeChat side of the app: the mobile sign-in and binding page, the mobile order and
 * record pages, the signed callback, and the timed Quartz programs that send template messages.
 * Helpers insert accounts, contacts, push records and orders straight into the database, keyed by
 * a fresh NewId so tests do not see each other's rows. Page sends each request through a new
 * client without redirects, so every call starts with no session and redirects can be inspected.
 * FireTimed starts a second host whose settings schedule one timed program a few seconds ahead,
 * polls the database until its work shows, then returns the WeChat message log written by that
 * host. Push tests instead use the shared app and its own log or scheduler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Quartz;
using Quartz.Impl;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>WeChat sign-in, the mobile pages, the WeChat callback, template messages and the timed programs.</summary>
    [Collection("app")]
    public class WeChatTests
    {
        /// <summary>
        /// The EntId the tests put on contact, record, order, settlement and goods rows.
        /// </summary>
        private const string Ent = "E1WB67UEYPG";
        private readonly AppFixture _app;
        public WeChatTests(AppFixture app) { _app = app; }

        /// <summary>
        /// N is the NewId that every other field of the account is built from.
        /// </summary>
        private class Acc { public int Id, N; public string OpenId, ContactId, Name, Password, Phone; }

        /// <summary>An account and its active contact; bound: the openid already stands on both.</summary>
        private static Acc Account(bool bound, int roleId = 3)
        {
            int n = AppFixture.NewId();
            // For example n = 57 gives openid o57, contact C57, name sup57, password pw57 and
            // phone 157.
            var a = new Acc { N = n, OpenId = "o" + n, ContactId = "C" + n, Name = "sup" + n, Password = "pw" + n, Phone = "1" + n };
            // An unbound account gets a null WxOpenId, which is what bindphone later fills in.
            AppFixture.Exec("insert into sup_Account (AccountName, AccountPassWord, AccountPhone, AccountRealName, RoleId, WxOpenId, PurStaffId) values (@n, @p, @ph, @rn, @r, @w, @s)",
                "n", a.Name, "p", a.Password, "ph", a.Phone, "rn", "供应商" + n, "r", roleId, "w", bound ? a.OpenId : null, "s", "S" + n);
            // The account name is unique per run, so its Id can be read back by name.
            a.Id = (int)AppFixture.Query("select Id from sup_Account where AccountName='" + a.Name + "'").Rows[0][0];
            // The contact points to the account through UserId as a string; BusinessId B plus n is
            // the supplier id that Order and PushSetup use as SuppliersId.
            AppFixture.Exec("insert into ContactDoc (ContactId, EntId, UserId, Beactive, FocusMicNo, BusinessId) values (@c, @e, @u, 'Y', @f, @b)",
                "c", a.ContactId, "e", Ent, "u", a.Id.ToString(), "f", bound ? a.OpenId : null, "b", "B" + n);
            return a;
        }

        /// <summary>A push record of the account with one feedback line.</summary>
        private static string Record(Acc a, int hoursAgo = 0, int isCancel = 0)
        {
            string id = Guid.NewGuid().ToString();
            // hoursAgo moves PushTime into the past; the cancel program test uses 13.
            AppFixture.Exec("insert into sup_PushRecord (Id, PushCode, PushTime, PushAccountId, ContactId, IsCancel, State) values (@id, @c, @t, @a, @ct, @x, 0)",
                "id", Guid.Parse(id), "c", "P" + a.N, "t", DateTime.Now.AddHours(-hoursAgo), "a", a.Id, "ct", a.ContactId, "x", isCancel);
            // The fixed name and the PurchaseTotalNum of 12 are what the page and mt tests look
            // for.
            AppFixture.Exec("insert into sup_PushFeedback (Id, PushRecordId, PushAccountId, ContactId, GoodsId, GoodsName, GoodsSpec, StoreGapNum, PurchaseTotalNum, EntId, IsCancel, State) values (@id, @r, @a, @c, @g, '阿莫西林/胶囊', '0.25g/24粒', 5, 12, @e, 0, 0)",
                "id", Guid.NewGuid(), "r", Guid.Parse(id), "a", a.Id, "c", a.ContactId, "g", "G" + a.N, "e", Ent);
            return id;
        }

        /// <summary>A purchase order of the contact, one open and one closed line.</summary>
        private static int Order(Acc a, string isEnd = "Y", string source = null)
        {
            // isEnd and source set the header fields the order timed programs select on.
            int bill = AppFixture.NewId();
            AppFixture.Exec("insert into PurOrderMT (BillNo, EntId, BillCode, Dates, SuppliersId, K_ContactId, IsEnd, IsDone, BillState, source) values (@b, @e, @c, '2026-01-05', @s, @k, @ie, 'N', 0, @src)",
                "b", bill, "e", Ent, "c", "PO" + bill, "s", "B" + a.N, "k", a.ContactId, "ie", isEnd, "src", source);
            AppFixture.Exec("insert into PurOrderDT (BillNo, BillSn, EntId, GoodsId, Num, TaxAmount, K_IsBillClose) values (@b, 1, @e, @g, 10, 100, 'N'), (@b, 2, @e, @g2, 3, 30, 'Y')",
                "b", bill, "e", Ent, "g", "G" + a.N, "g2", "H" + a.N);
            // Goods names let the pages show each line; the closed line is the one named 头孢.
            AppFixture.Exec("insert into GoodsDoc (EntId, GoodsId, GoodsName, GoodsSpec) values (@e, @g, '阿莫西林', '0.25g'), (@e, @g2, '头孢', '10mg')", "e", Ent, "g", "G" + a.N, "g2", "H" + a.N);
            return bill;
        }

        /// <summary>A page as the WeChat browser opens it: a new client (new session) each time.</summary>
        private (HttpStatusCode code, string html, string location) Page(HttpMethod method, string url, Dictionary<string, string> form = null, HttpContent body = null)
        {
            // A form dictionary becomes a URL-encoded body; otherwise the raw body, which may be
            // null, is sent.
            var request = new HttpRequestMessage(method, url) { Content = form != null ? new FormUrlEncodedContent(form) : body };
            // Redirects are not followed so tests can read the 302 and its Location, and a new
            // client carries no cookie from earlier calls.
            var response = _app.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false }).SendAsync(request).GetAwaiter().GetResult();
            // HTML entities are decoded so Chinese text and quotes can be matched literally.
            string html = WebUtility.HtmlDecode(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            return (response.StatusCode, html, response.Headers.Location?.ToString());
        }

        /// <summary>
        /// Reads the hidden staffId input; when there is no match, Groups[1].Value is an empty
        /// string, so Guid.TryParse fails.
        /// </summary>
        private static string StaffId(string html) => Regex.Match(html, "id=\"staffId\" value=\"([^\"]*)\"").Groups[1].Value;

        private static void Permit(int roleId, string url)
        {
            // The permission's name and URL are the same route path.
            AppFixture.Exec("insert into sup_Permission (PermissionName, PermissionUrl, AuthType, IsDelete) values (@u, @u, 'O', 0)", "u", url);
            // max(Id) picks the newest permission for that URL when earlier runs left others.
            AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete) select @r, max(Id), 0 from sup_Permission where PermissionUrl=@u", "r", roleId, "u", url);
        }

        private static bool Wait(Func<bool> done, int seconds = 25)
        {
            // Polls four times a second, so the default of 25 seconds means 100 tries, then one
            // last check after the final sleep.
            for (int i = 0; i < seconds * 4; i++) { if (done()) return true; Thread.Sleep(250); }
            return done();
        }

        private static int Count(string sql) => Convert.ToInt32(AppFixture.Query(sql).Rows[0][0]);

        /// <summary>
        /// The app's IApiClient is cast to ApiClient to reach LogPath; no file means no messages
        /// yet.
        /// </summary>
        private string FixtureLog() => File.Exists(((ApiClient)_app.Services.GetRequiredService<IApiClient>()).LogPath)
            ? File.ReadAllText(((ApiClient)_app.Services.GetRequiredService<IApiClient>()).LogPath) : "";

        /// <summary>Starts the program with the job's time set a few seconds ahead, waits until done() holds; returns the WeChat log of that run.</summary>
        private string FireTimed(string job, Func<bool> done)
        {
            // A new log file per call keeps each run's messages apart.
            string log = Path.Combine(Path.GetTempPath(), "wx-" + job + AppFixture.NewId() + ".log");
            // Four seconds ahead leaves time for the host to start before the trigger time;
            // second, minute and hour are all taken from the same instant, so crossing a minute
            // still works.
            DateTime at = DateTime.Now.AddSeconds(4);
            var settings = new Dictionary<string, string>
            {
                ["WeChat:MessageLog"] = log,
                ["TimedTasks:" + job + ":Second"] = at.Second.ToString(),
                ["TimedTasks:" + job + ":Minute"] = at.Minute.ToString(),
                ["TimedTasks:" + job + ":Hour"] = at.Hour.ToString()
            };
            // The derived factory layers these settings over the app's configuration, and
            // disposing it stops that host once the wait is over.
            using (var run = _app.WithWebHostBuilder(b => b.ConfigureAppConfiguration((c, cfg) => cfg.AddInMemoryCollection(settings))))
            {
                // Creating a client is what builds and starts the derived host, and with it the
                // timed programs.
                run.CreateClient();
                Assert.True(Wait(done), job + " did not do its work");
            }
            // Read after the host is disposed, so the run's messages are all written.
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        [Fact]
        public void BindPhone_BindsTheSupplierAccountToTheOpenId()
        {
            // The tests pass the openid itself as the WeChat code; the checks rely on the app
            // resolving the code to that same openid.
            var a = Account(false);
            var page = Page(HttpMethod.Get, "/web/supplymobile/bindphone?code=" + a.OpenId);
            Assert.Equal(HttpStatusCode.OK, page.code);
            Assert.Contains("name=\"AccountPassword\"", page.html);

            var form = new Dictionary<string, string> { ["AccountPhone"] = a.Phone, ["AccountName"] = a.Name, ["AccountPassword"] = "wrong" };
            // A wrong password leaves both sup_Account and ContactDoc untouched.
            page = Page(HttpMethod.Post, "/web/supplymobile/bindphone?code=" + a.OpenId, form);
            Assert.Contains("账户名或密码错误", page.html);
            Assert.Equal(0, Count("select count(*) from sup_Account where WxOpenId='" + a.OpenId + "'"));

            form["AccountPassword"] = a.Password;
            page = Page(HttpMethod.Post, "/web/supplymobile/bindphone?code=" + a.OpenId, form);
            // Success writes the openid to the account and to its active contact.
            Assert.Contains("微信已绑定", page.html);
            Assert.Equal(1, Count("select count(*) from sup_Account where Id=" + a.Id + " and WxOpenId='" + a.OpenId + "'"));
            Assert.Equal(1, Count("select count(*) from ContactDoc where ContactId='" + a.ContactId + "' and FocusMicNo='" + a.OpenId + "'"));

            // Once bound, the page shows the bound account instead of the form.
            page = Page(HttpMethod.Get, "/web/supplymobile/bindphone?code=" + a.OpenId);
            Assert.Contains("<span id=\"WxOpenId\">" + a.OpenId + "</span>", page.html);
            Assert.Contains("id=\"Id\" value=\"" + a.Id + "\"", page.html);
        }

        [Fact]
        public void BindPhone_RulesOfSignInAndBinding()
        {
            // no openid in the session and no code: off to WeChat's authorize page, coming back to the same page
            var page = Page(HttpMethod.Get, "/web/supplymobile/bindphone");
            // With no code and no session, the page redirects to WeChat's OAuth page with its own
            // path in the escaped return URL.
            Assert.Equal(HttpStatusCode.Redirect, page.code);
            Assert.StartsWith("https://open.weixin.qq.com/connect/oauth2/authorize?appid=", page.location);
            Assert.Contains(Uri.EscapeDataString("/web/supplymobile/bindphone"), page.location);

            // only supplier accounts (role 3) are bound
            var staff = Account(false, 2);
            // Role 2 has valid credentials but is refused because it is not a supplier account.
            var form = new Dictionary<string, string> { ["AccountPhone"] = staff.Phone, ["AccountName"] = staff.Name, ["AccountPassword"] = staff.Password };
            page = Page(HttpMethod.Post, "/web/supplymobile/bindphone?code=" + staff.OpenId, form);
            Assert.Contains("供应商账户才能绑定", page.html);
            Assert.Equal(0, Count("select count(*) from sup_Account where WxOpenId='" + staff.OpenId + "'"));

            // a WeChat already bound is not bound again
            var bound = Account(true);
            var other = Account(false);
            form = new Dictionary<string, string> { ["AccountPhone"] = other.Phone, ["AccountName"] = other.Name, ["AccountPassword"] = other.Password };
            // The openid already belongs to bound, so the page shows that account and other stays
            // unbound.
            page = Page(HttpMethod.Post, "/web/supplymobile/bindphone?code=" + bound.OpenId, form);
            Assert.Contains("<span id=\"AccountName\">" + bound.Name + "</span>", page.html);
            Assert.Equal(0, Count("select count(*) from sup_Account where Id=" + other.Id + " and WxOpenId is not null"));

            // signed in as one account, the phone of another binds neither
            var me = Account(false);
            // Name and password are me's but the phone is other's, so the mismatch blocks binding.
            form = new Dictionary<string, string> { ["AccountPhone"] = other.Phone, ["AccountName"] = me.Name, ["AccountPassword"] = me.Password };
            Page(HttpMethod.Post, "/web/supplymobile/bindphone?code=" + me.OpenId, form);
            Assert.Equal(0, Count("select count(*) from sup_Account where WxOpenId='" + me.OpenId + "'"));
            Assert.Equal(0, Count("select count(*) from ContactDoc where FocusMicNo='" + me.OpenId + "'"));
        }

        [Fact]
        public void ListData_ShowsTheRecordLinesAndIssuesAToken()
        {
            var a = Account(true);
            string rec = Record(a);
            // Signing in through the code opens the record's feedback lines for a bound account.
            var page = Page(HttpMethod.Get, "/web/supplymobile/listdata?RecordId=" + rec + "&code=" + a.OpenId);
            Assert.Equal(HttpStatusCode.OK, page.code);
            Assert.Contains("阿莫西林/胶囊", page.html);
            Assert.Contains("<td>12</td>", page.html);
            Assert.DoesNotContain("订单已超时关闭", page.html);
            // The page hands out a GUID token in the staffId input.
            Assert.True(Guid.TryParse(StaffId(page.html), out _));

            string cancelled = Record(a, 0, 1);
            // A record with IsCancel 1 shows the timed-out notice.
            Assert.Contains("订单已超时关闭", Page(HttpMethod.Get, "/web/supplymobile/listdata?RecordId=" + cancelled + "&code=" + a.OpenId).html);

            var unbound = Page(HttpMethod.Get, "/web/supplymobile/listdata?RecordId=" + rec + "&code=o" + AppFixture.NewId());
            // An openid bound to no account is sent to the binding page.
            Assert.Equal(HttpStatusCode.Redirect, unbound.code);
            Assert.Equal("/web/supplymobile/bindphone", unbound.location);
        }

        [Fact]
        public void Token_FromTheSignInWorksOnAWebRoute()
        {
            var a = Account(true);
            string rec = Record(a);
            // Grants the route to role 3, the supplier role Account uses by default.
            Permit(3, "/web/supply/pushrecord");
            string token = StaffId(Page(HttpMethod.Get, "/web/supplymobile/listdata?RecordId=" + rec + "&code=" + a.OpenId).html);
            var body = new { filters = new object[0], pageIndex = 1, pageSize = 10, sortField = "PushCode", sortDirection = 1, sumFields = new string[0] };
            // The token is sent both in the route path and as the request token.
            var result = _app.Json(HttpMethod.Post, "/web/supply/pushrecord/" + token, token, body);
            // A new account owns exactly one record, so total is 1.
            Assert.Equal(1, (int)result["total"]);
            Assert.Equal(rec, (string)result["items"][0]["Id"]);
        }

        [Fact]
        public void ConfirmOrder_ShowsTheRecordWithItsLinesAndPlanPrepay()
        {
            var a = Account(true);
            string rec = Record(a);
            // A plan row tied to the record through PushRecordId carries the prepay flag and
            // amount the page shows.
            AppFixture.Exec("insert into PurPlanMT (EntId, BillState, PushRecordId, IsPrepay, PrepayAmt) values (@e, 0, @r, 'Y', 88.5)", "e", Ent, "r", rec);
            var page = Page(HttpMethod.Get, "/web/supplymobile/confirmorder?RecordId=" + rec + "&code=" + a.OpenId);
            Assert.Equal(HttpStatusCode.OK, page.code);
            Assert.Contains("<span id=\"RecordId\">" + rec + "</span>", page.html);
            // The page shows the goods name with its slash replaced by an underscore.
            Assert.Contains("阿莫西林_胶囊", page.html);
            // IsPrepay 'Y' is shown as 是.
            Assert.Contains("<td>是</td>", page.html);
            Assert.Contains("88.5", page.html);
            Assert.True(Guid.TryParse(StaffId(page.html), out _));
        }

        [Fact]
        public void Mt_ReturnsTheRecordAndLinesForTheTokenAccount()
        {
            var a = Account(true);
            string rec = Record(a);
            var result = _app.Json(HttpMethod.Post, "/web/supplymobile/mt?RecordId=" + rec, _app.TokenFor(a.Id));
            Assert.Equal(rec, (string)result["Id"]);
            // pfbs holds the record's feedback lines.
            Assert.Equal(12, (int)result["pfbs"][0]["PurchaseTotalNum"]);

            // With no token the reply's data starts with FAIL.
            Assert.Equal("FAIL", (string)_app.Json(HttpMethod.Post, "/web/supplymobile/mt?RecordId=" + rec)["data"][0]);
            var other = Account(true);
            // Another account's token gets an empty object, not the record.
            Assert.Empty((JObject)_app.Json(HttpMethod.Post, "/web/supplymobile/mt?RecordId=" + rec, _app.TokenFor(other.Id)));
        }

        [Fact]
        public void ListOrder_ShowsTheOrderItsClosedLinesOrThePaymentNotice()
        {
            var a = Account(true);
            int bill = Order(a);
            // Without Closed, both the open and the closed line are listed.
            var page = Page(HttpMethod.Get, "/web/supplymobile/listorder?OrderBillNo=" + bill + "&code=" + a.OpenId);
            Assert.Contains("<span class=\"BillNo\">" + bill + "</span>", page.html);
            Assert.Contains("阿莫西林", page.html);
            Assert.Contains("头孢", page.html);

            page = Page(HttpMethod.Get, "/web/supplymobile/listorder?OrderBillNo=" + bill + "&Closed=true&code=" + a.OpenId);
            Assert.DoesNotContain("阿莫西林", page.html);
            Assert.Contains("头孢", page.html);

            int settle = AppFixture.NewId();
            AppFixture.Exec("insert into settlemt (BillNo, EntId) values (@b, @e)", "b", settle, "e", Ent);
            AppFixture.Exec("insert into settledt (BillNo, BillSn, EntId, GoodsId, Num, TaxAmount) values (@b, 1, @e, @g, 7, 70)", "b", settle, "e", Ent, "g", "G" + a.N);
            // TypeId set to OPaidTypeId turns the page into the payment notice for a settlement
            // bill, with picUrl as the picture.
            string query = "?OrderBillNo=" + settle + "&TypeId=" + CoreEntity.BAL.PushBAL.OPaidTypeId + "&picUrl=" + Uri.EscapeDataString("http://127.0.0.1/p.jpg");
            page = Page(HttpMethod.Get, "/web/supplymobile/listorder" + query + "&code=" + a.OpenId);
            Assert.Contains("付款通知", page.html);
            Assert.Contains("src=\"http://127.0.0.1/p.jpg\"", page.html);
            Assert.Contains("<td>" + settle + "</td>", page.html);

            // the WeChat sign-in round trip comes back with the whole query
            page = Page(HttpMethod.Get, "/web/supplymobile/listorder" + query);
            // Without a code, the OAuth redirect's return URL carries the whole path and query, so
            // the notice reopens after sign-in.
            Assert.Equal(HttpStatusCode.Redirect, page.code);
            Assert.Contains(Uri.EscapeDataString("/web/supplymobile/listorder" + query), page.location);
        }

        [Fact]
        public void PurchaseOrder_ShowsThePage()
        {
            // This page answers even without a code or session.
            var page = Page(HttpMethod.Get, "/web/supplymobile/purchaseorder");
            Assert.Equal(HttpStatusCode.OK, page.code);
            Assert.Contains("采购订单", page.html);
        }

        [Fact]
        public void WXValid_EchoesTheCheckAndAnswersMessages()
        {
            // A wrong signature gets error for both the GET check and a POST message.
            Assert.Equal("error", Page(HttpMethod.Get, "/api/WXValid?echostr=e42&signature=s&timestamp=1&nonce=2").html);
            Assert.Equal("error", Page(HttpMethod.Post, "/api/WXValid?signature=s&timestamp=1&nonce=2", null, new StringContent("<xml><MsgType>event</MsgType><Event>subscribe</Event></xml>", Encoding.UTF8, "text/xml")).html);
            // WeChat signs with the hex SHA-1 of the token, timestamp and nonce sorted and joined;
            // 1, 2 and Token sort to 12Token, so the test relies on the app's token being Token.
            string signed = "signature=" + Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes("12Token"))).ToLower() + "&timestamp=1&nonce=2";
            // A signed GET check echoes echostr back.
            Assert.Equal("e42", Page(HttpMethod.Get, "/api/WXValid?echostr=e42&" + signed).html);

            string text = "<xml><ToUserName><![CDATA[gh_app]]></ToUserName><FromUserName><![CDATA[o1]]></FromUserName><CreateTime>1</CreateTime><MsgType><![CDATA[text]]></MsgType><Content><![CDATA[你好]]></Content></xml>";
            string reply = Page(HttpMethod.Post, "/api/WXValid?" + signed, null, new StringContent(text, Encoding.UTF8, "text/xml")).html;
            var xml = System.Xml.Linq.XElement.Parse(reply);
            // The reply swaps sender and receiver and answers with a text message.
            Assert.Equal("o1", (string)xml.Element("ToUserName"));
            Assert.Equal("gh_app", (string)xml.Element("FromUserName"));
            Assert.Equal("text", (string)xml.Element("MsgType"));
            Assert.Contains("你好", (string)xml.Element("Content"));

            string subscribe = "<xml><ToUserName>gh_app</ToUserName><FromUserName>o1</FromUserName><MsgType>event</MsgType><Event>subscribe</Event></xml>";
            reply = Page(HttpMethod.Post, "/api/WXValid?" + signed, null, new StringContent(subscribe, Encoding.UTF8, "text/xml")).html;
            // A subscribe event gets a welcome reply.
            Assert.Contains("欢迎关注", reply);
            string image = "<xml><ToUserName>gh_app</ToUserName><FromUserName>o1</FromUserName><MsgType>image</MsgType></xml>";
            // Message types with no handler, here an image, are answered with success.
            Assert.Equal("success", Page(HttpMethod.Post, "/api/WXValid?" + signed, null, new StringContent(image, Encoding.UTF8, "text/xml")).html);
        }

        [Fact]
        public void OrderConfirmProgram_FiresAndNotifiesTheSupplier()
        {
            var a = Account(true);
            // An order with IsEnd N from erp is what OrderConfirm picks up; the wait ends when its
            // header row appears.
            int bill = Order(a, "N", "erp");
            string log = FireTimed("OrderConfirm", () => Count("select count(*) from sup_PushOrderMT where BillNo=" + bill) == 1);
            // Both order lines are pushed to this account.
            Assert.Equal(2, Count("select count(*) from sup_PushOrderDT where BillNo=" + bill + " and PushAccountId=" + a.Id));
            // Takes the single log line, from an opening brace to the end of the line, that is
            // addressed to this openid.
            var line = Regex.Match(log, "\\{[^\\n]*\"touser\":\"" + a.OpenId + "\"[^\\n]*").Value;
            Assert.Contains("\"template_id\":\"ConfirmOrder\"", line);
            Assert.Contains("listorder?OrderBillNo=" + bill, line);
        }

        [Fact]
        public void ClosedOrderProgram_FiresAndNotifiesTheClosedLines()
        {
            var a = Account(true);
            // The default IsEnd Y order is what ClosedOrder picks up.
            int bill = Order(a);
            string log = FireTimed("ClosedOrder", () => Count("select count(*) from sup_PushOrderMT_Closed where BillNo=" + bill) == 1);
            Assert.Equal(1, Count("select count(*) from sup_PushOrderDT_Closed where BillNo=" + bill + " and BillSn=2"));
            var line = Regex.Match(log, "\\{[^\\n]*\"touser\":\"" + a.OpenId + "\"[^\\n]*").Value;
            Assert.Contains("\"template_id\":\"ClosedOrder\"", line);
            Assert.Contains("OrderBillNo=" + bill + "&Closed=true", line);
        }

        [Fact]
        public void PaidBackMsgProgram_FiresAndSendsThePaymentNotice()
        {
            var a = Account(true);
            // A settlement bill of one line, 7 units for 70, which the notice links to.
            int settle = AppFixture.NewId();
            AppFixture.Exec("insert into settlemt (BillNo, EntId) values (@b, @e)", "b", settle, "e", Ent);
            AppFixture.Exec("insert into settledt (BillNo, BillSn, EntId, GoodsId, Num, TaxAmount) values (@b, 1, @e, 'G1', 7, 70)", "b", settle, "e", Ent);
            // The row's picture type is OPaidTypeId, one of the types that gets a notice.
            AppFixture.Exec("insert into sup_PushPaidBackMsg (REFID, ATTACHID, PICTYPEID, PICNAME, ENTID, K_ContactId, JieSJE, ReBillNo) values ('R1', @att, @t, 'pay.jpg', @e, @c, 70.5, @b)",
                "att", "ATT" + a.N, "t", CoreEntity.BAL.PushBAL.OPaidTypeId, "e", Ent, "c", a.ContactId, "b", settle);
            int other = AppFixture.NewId();   // a row of neither picture type: no notice, and the run goes on
            AppFixture.Exec("insert into sup_PushPaidBackMsg (REFID, ATTACHID, PICTYPEID, PICNAME, ENTID, K_ContactId, JieSJE, ReBillNo) values ('R0', '', '', '', @e, @c, 1, @b)", "e", Ent, "c", a.ContactId, "b", other);
            string log;
            // The finally removes the row of no picture type so it does not stay for later runs.
            try { log = FireTimed("PaidBackMsg", () => Count("select count(*) from sup_PaidBackMsg where ReBillNo=" + settle + " and PushAccountId=" + a.Id) == 1); }
            finally { AppFixture.Exec("delete from sup_PushPaidBackMsg where ReBillNo=@b", "b", other); }
            Assert.Equal(0, Count("select count(*) from sup_PaidBackMsg where ReBillNo=" + other));
            var line = Regex.Match(log, "\\{[^\\n]*\"touser\":\"" + a.OpenId + "\"[^\\n]*").Value;
            Assert.Contains("\"template_id\":\"PaidBackMsg\"", line);
            // The JieSJE of 70.5 appears in the message with two decimals.
            Assert.Contains("\"70.50\"", line);
            Assert.Contains("listorder?TypeId=" + CoreEntity.BAL.PushBAL.OPaidTypeId + "&OrderBillNo=" + settle + "&picUrl=", line);
        }

        [Fact]
        public void CancelPushRcRepeatProgram_FiresAndCancelsStaleRecords()
        {
            var a = Account(true);
            // The stale record is 13 hours old and the fresh one new; the test relies on only the
            // stale one being old enough to cancel.
            string stale = Record(a, 13), fresh = Record(a);
            FireTimed("CancelPushRcRepeat", () => Count("select count(*) from sup_PushFeedback where IsCancel=1 and PushRecordId='" + stale + "'") == 1);
            // The record itself is cancelled along with its feedback line, and the fresh one is
            // left alone.
            Assert.Equal(1, Count("select count(*) from sup_PushRecord where IsCancel=1 and Id='" + stale + "'"));
            Assert.Equal(0, Count("select count(*) from sup_PushRecord where IsCancel=1 and Id='" + fresh + "'"));
        }

        /// <summary>A purchaser allowed to push, and one goods short in stock that the bound supplier a supplies.</summary>
        private (string token, string goods) PushSetup(Acc a, string path)
        {
            // A new role id means the permission below reaches only this buyer.
            int role = AppFixture.NewId();
            var buyer = Account(true, role);
            Permit(role, path);
            string goods = "G" + a.N;
            // A stock gap of 8 for the goods makes it a push candidate.
            AppFixture.Exec("insert into sup_PushStorLimit (GoodsId, EntId, GoodsName, StoreGapNum, PurchaseTotalNum) values (@g, @e, '头孢', 8, 8)", "g", goods, "e", Ent);
            // This row links the goods to a's contact and openid, so the push reaches a.
            AppFixture.Exec("insert into sup_PushContactWithGoods (GoodsId, ContactId, LastPrice, UserId, EntId, SuppliersId, GoodsName, SaleManId, FocusMicNo, K_JsType, SysDates1) values (@g, @c, 2.5, @u, @e, @s, '头孢', 'SM1', @o, 1, '2026-01-01')",
                "g", goods, "c", a.ContactId, "u", a.Id.ToString(), "e", Ent, "s", "B" + a.N, "o", a.OpenId);
            // The token is the buyer's, since pushing is the purchaser's action.
            return (_app.TokenFor(buyer.Id), goods);
        }

        [Fact]
        public void DailyPushProgram_ScheduledByPushFiresAndNotifies()
        {
            var a = Account(true);
            var (token, goods) = PushSetup(a, "/web/pushall/push");
            var start = DateTime.Now.AddSeconds(3);
            // start is three seconds ahead, so the shared app's scheduler runs the daily push soon
            // after.
            _app.Json(HttpMethod.Post, "/web/pushall/push", token, new { start = start.ToString("yyyy-MM-ddTHH:mm:ss"), goodsIds = new[] { goods }, contactws = new object[0], checkAll = false });
            // The push shows up as one feedback line for a on that goods.
            Assert.True(Wait(() => Count("select count(*) from sup_PushFeedback where PushAccountId=" + a.Id + " and GoodsId='" + goods + "'") == 1), "the daily push did not run");
            string rec = AppFixture.Query("select Id from sup_PushRecord where PushAccountId=" + a.Id).Rows[0][0].ToString();
            // The message link names the record created by the push.
            Assert.True(Wait(() => FixtureLog().Contains("listdata?RecordId=" + rec), 5));
        }

        [Fact]
        public void CancelJob_ScheduledByPushCancelsTheRecordWhenItFires()
        {
            var a = Account(true);
            var (token, goods) = PushSetup(a, "/web/pushall/saveandpush");
            _app.Json(HttpMethod.Post, "/web/pushall/saveandpush", token, new { goodsIds = new[] { goods }, contactws = new object[0], checkAll = false });
            string rec = AppFixture.Query("select Id from sup_PushRecord where PushAccountId=" + a.Id).Rows[0][0].ToString();
            // The test relies on Quartz's factory returning, by its default name, the scheduler
            // the app already started in this process.
            var scheduler = new StdSchedulerFactory(new NameValueCollection { { "quartz.serializer.type", "binary" } }).GetScheduler().GetAwaiter().GetResult();
            // The cancel job is keyed by the record id in the CancelRecord group.
            var key = new JobKey("job_" + rec, "CancelRecord");
            Assert.True(scheduler.CheckExists(key).GetAwaiter().GetResult());
            // Triggers the job now instead of waiting for its scheduled time.
            scheduler.TriggerJob(key).GetAwaiter().GetResult();
            Assert.True(Wait(() => Count("select count(*) from sup_PushFeedback where IsCancel=1 and PushRecordId='" + rec + "'") == 1));
            Assert.Equal(1, Count("select count(*) from sup_PushRecord where IsCancel=1 and Id='" + rec + "'"));
        }
    }
}
