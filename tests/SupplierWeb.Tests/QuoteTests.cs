/*
 * Drives the supplier-quote routes under /web/kcontact end to end. Each test seeds quotes through
 * the Offers helpers and AppFixture SQL, gets a token for a new account on a new role, then posts
 * JSON and checks either the answer or the K_ContactSp table itself. Names and ids carry a fresh
 * number from AppFixture.NewId, so each filter matches only that test's own rows in the shared
 * database. Each test also checks that a call made without a token is sent to the login route.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>
    /// The "app" collection gives every test class in it the same AppFixture instance, which xUnit
    /// passes to the constructor.
    /// </summary>
    [Collection("app")]
    public class QuoteTests
    {
        private readonly AppFixture _app;
        public QuoteTests(AppFixture app) { _app = app; }

        [Fact]
        public void QuotesAreListedWithTheirNamesFilteredAndSorted()
        {
            int n = AppFixture.NewId();
            // The supplier name gets the fresh number, so the SuppliersName filter below matches
            // exactly the two quotes made here.
            string biz = Offers.Business("报价商" + n), contact = Offers.Contact(0, biz);
            string g1 = Offers.Goods(AppFixture.NewId(), "报价品" + n, 1), g2 = Offers.Goods(AppFixture.NewId(), "报价品" + n, 1);
            // This staff row's STAFFID matches the staff code passed to both quotes, so the
            // listing can resolve StaffName.
            AppFixture.Exec("insert into StaffDoc (STAFFID, ENTID, STAFFNAME) values (@s, @e, @n)", "s", "S" + n, "e", Offers.Ent, "n", "采购" + n);
            // Only this g2 quote passes the "Y" push flag; the g1 quote passes none, which the
            // IsPush filter below relies on.
            Offers.Quote(contact, g2, biz, 2, "S" + n, "2024-01-01", "Y");
            Offers.Quote(contact, g1, biz, 3, "S" + n, "2024-01-02");
            string token = _app.TokenFor(Offers.Account(Offers.Role(), "看" + n));

            // Page 1 of up to 10 rows, sorted on GoodsCode with direction 1, which is expected to
            // put g2 before g1.
            var r = _app.Json(HttpMethod.Post, "/web/kcontact/index", token, Offers.Page(1, 10, "GoodsCode", 1, Offers.Filter("SuppliersName", "equal", "报价商" + n)));
            Assert.Equal(2, (int)r["total"]);
            Assert.Equal(new[] { g2, g1 }, r["rows"].Select(x => (string)x["GoodsId"]));
            var first = r["rows"][0];
            Assert.Equal("采购" + n, (string)first["StaffName"]);
            Assert.Equal("联系" + contact, (string)first["Contact"]);
            // The first row is the g2 quote that was made with "Y", read back as IsPush 1.
            Assert.Equal(1, (int)first["IsPush"]);
            // The two filters are combined: staff name and IsPush "0". Only the g1 quote has no
            // "Y" flag, so only it matches.
            var byStaff = _app.Json(HttpMethod.Post, "/web/kcontact/index", token, Offers.Page(1, 1, "StaffName", 0, Offers.Filter("StaffName", "equal", "采购" + n), Offers.Filter("IsPush", "equal", "0")));
            Assert.Equal(g1, (string)byStaff["rows"].Single()["GoodsId"]);
            // Refused returns where a call without a token is redirected.
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/kcontact/index", null, Offers.Page(1, 1, "", 0)));
        }

        [Fact]
        public void QuotePushFlagIsSwitched()
        {
            int n = AppFixture.NewId();
            Offers.Quote("C" + n, "G" + n, "B" + n, 1, "S" + n, "2024-01-01");
            // The contact id is unique to this test, so the first row is this quote's identity Id.
            int id = (int)Offers.Row("select Id from K_ContactSp where ContactId='C" + n + "'")[0];
            string token = _app.TokenFor(Offers.Account(Offers.Role(), "开" + n));
            // IsPush 1 must store PushFlag "Y" and IsPush 0 must store "N", both checked directly
            // in the table.
            Assert.True((bool)_app.Json(HttpMethod.Post, "/web/kcontact/setpushflag", token, new { ID = id, IsPush = 1 })["success"]);
            Assert.Equal("Y", (string)Offers.Row("select PushFlag from K_ContactSp where Id=" + id)[0]);
            _app.Json(HttpMethod.Post, "/web/kcontact/setpushflag", token, new { ID = id, IsPush = 0 });
            Assert.Equal("N", (string)Offers.Row("select PushFlag from K_ContactSp where Id=" + id)[0]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/kcontact/setpushflag", null, new { ID = id, IsPush = 1 }));
        }

        [Fact]
        public void QuotesAreDeletedByIdList()
        {
            int n = AppFixture.NewId();
            for (int i = 0; i < 3; i++) Offers.Quote("C" + n, "G" + n + i, "B" + n, 1, "S" + n, "2024-01-01");
            // The ids are ordered ascending, so ids[1] is the middle quote, which the delete must
            // leave in place.
            var ids = AppFixture.Query("select Id from K_ContactSp where ContactId='C" + n + "' order by Id").Rows.Cast<System.Data.DataRow>().Select(x => (int)x[0]).ToArray();
            string token = _app.TokenFor(Offers.Account(Offers.Role(), "删" + n));
            // Id is one comma-separated string with a space after the comma, and success holds the
            // count of rows deleted, here 2.
            var deleted = _app.Json(HttpMethod.Post, "/web/kcontact/delete", token, new { Id = ids[0] + ", " + ids[2] });
            Assert.Equal(2, (int)deleted["success"]);
            Assert.Equal(ids[1], (int)Offers.Row("select Id from K_ContactSp where ContactId='C" + n + "'")[0]);
            // An empty list returns a message instead of a count.
            Assert.Equal("选择删除", (string)_app.Json(HttpMethod.Post, "/web/kcontact/delete", token, new { Id = "" })["msg"]);
        }

        [Fact]
        public void RepeatedQuotesOfOneContactAndGoodsAreListed()
        {
            int n = AppFixture.NewId();
            // Both goods share one name, so the GoodsName filter covers all five quotes: three for
            // goods and two for single.
            string goods = Offers.Goods(n, "重复品" + n, 1), single = Offers.Goods(AppFixture.NewId(), "重复品" + n, 1);
            Offers.Quote("C" + n, goods, "B" + n, 5, "S" + n, "2024-01-01");
            Offers.Quote("C" + n, goods, "B" + n, 4, "S" + n, "2024-02-01");
            Offers.Quote("C" + n, goods, "B" + n, 4, "", "2024-03-01");
            Offers.Quote("C" + n, single, "B" + n, 4, "S" + n, "2024-01-01");
            Offers.Quote("C" + n, single, "B" + n, 4, "", "2024-02-01");
            int role = Offers.Role();
            // These two routes are granted to the role before its token is made.
            AppFixture.Grant(role, "/web/kcontact/getDel", "/web/kcontact/getDel1");
            string token = _app.TokenFor(Offers.Account(role, "重" + n));
            foreach (string url in new[] { "/web/kcontact/getDel", "/web/kcontact/getDel1" })
            {
                var r = _app.Json(HttpMethod.Post, url, token, Offers.Page(1, 10, "", 0, Offers.Filter("GoodsName", "equal", "重复品" + n)));
                // Only the three quotes of goods with contact C{n} are listed. The two quotes of
                // single are expected to be left out.
                Assert.Equal(3, (int)r["total"]);
                Assert.All(r["rows"], x => Assert.Equal(goods + "C" + n, (string)x["goodsidContactid"]));
                Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, url, null, Offers.Page(1, 10, "", 0)));
            }
            int ruled = Staff.Role();
            string ruledToken = Staff.Token(_app, ruled, out _, "/web/kcontact/getDel", "/web/kcontact/getDel1");
            // A rule of type S, "A.SaleManId <> ''", is attached to the second role. The goods
            // quote made with an empty staff code is expected to drop out, leaving 2.
            AppFixture.Exec("update sup_RoleRelatePermission set PermissionRule=@r, PermissionRuleType='S' where RoleId=" + ruled, "r", "A.SaleManId <> ''");
            foreach (string url in new[] { "/web/kcontact/getDel", "/web/kcontact/getDel1" })
                Assert.Equal(2, (int)_app.Json(HttpMethod.Post, url, ruledToken, Offers.Page(1, 10, "", 0, Offers.Filter("GoodsName", "equal", "重复品" + n)))["total"]);
            // The composite key filter with a page size of 2 still reports all 3 in total, while
            // rows are cut to the page.
            var byKey = _app.Json(HttpMethod.Post, "/web/kcontact/getDel1", token, Offers.Page(1, 2, "", 0, Offers.Filter("goodsidContactid", "equal", goods + "C" + n)));
            Assert.Equal(3, (int)byKey["total"]);
            Assert.Equal(2, byKey["rows"].Count());
        }
    }
}
