/*
 * These tests drive the purchase-plan pages over HTTP with the shared app fixture and check the
 * JSON or HTML that comes back. Trade.Make seeds the data and supplies the buyer's token, a
 * numeric suffix N, two plan numbers and a role. The list calls pass Trade.List arguments that
 * read as a sort field, a sort direction and then field, operator and value triples. The sort
 * order and filter effects the assertions expect are shown on each call. The dropdown test writes
 * its own organisation and department rows under a fresh id so it finds them among shared data.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace SupplierWeb.Tests
{
    [Collection("app")]
    public class PlanTests
    {
        /// <summary>
        /// Shared by every test in the "app" collection, so rows seeded here stay in a database
        /// that other tests also read.
        /// </summary>
        private readonly AppFixture _app;
        public PlanTests(AppFixture app) { _app = app; }

        [Fact]
        public void PurchasePlansAndTheirLinesListed()
        {
            var t = Trade.Make(_app, true, "/web/purchaseplan/index", "/web/purchaseplan/dt");
            // Every plan of this run shares the remark "plan"+N, so the remark filter isolates
            // them. Sorting BillNo with direction 1 is expected to return Plan2 before Plan1.
            var plans = _app.Json(HttpMethod.Post, "/web/purchaseplan/index", t.BuyerToken, Trade.List("BillNo", 1, "Remark", "equal", "plan" + t.N));
            Assert.Equal(new[] { t.Plan2, t.Plan1 }, Trade.Ints(plans["rows"], "BillNo"));
            Assert.Equal(2, (int)plans["total"]);
            // Index 1 is Plan1, because of the descending BillNo order. Plan1 is the prepaid plan,
            // and its buyer, purchaser and supplier names are joined in from other tables.
            var prepaid = plans["rows"][1];
            Assert.Equal(1, (int)prepaid["IsPrepayI"]);
            Assert.Equal("采购" + t.N, (string)prepaid["AccountRealName"]);
            Assert.Equal("采购" + t.N, (string)prepaid["PurRealName"]);
            Assert.Equal("供应商" + t.N, (string)prepaid["BusinessName"]);
            // A second filter triple is ANDed with the remark filter, so only the prepaid Plan1 is
            // left.
            var onlyPrepaid = _app.Json(HttpMethod.Post, "/web/purchaseplan/index", t.BuyerToken, Trade.List("BillNo", 1, "Remark", "equal", "plan" + t.N, "IsPrepayI", "equal", "1"));
            Assert.Equal(new[] { t.Plan1 }, Trade.Ints(onlyPrepaid["rows"], "BillNo"));
            // Sorting on IsPrepayI with direction 1 puts the prepaid Plan1 (value 1) ahead of
            // Plan2.
            Assert.Equal(new[] { t.Plan1, t.Plan2 }, Trade.Ints(_app.Json(HttpMethod.Post, "/web/purchaseplan/index", t.BuyerToken, Trade.List("IsPrepayI", 1, "Remark", "equal", "plan" + t.N))["rows"], "BillNo"));
            // Sorting on the joined PurRealName column must still return both plans rather than
            // fail.
            Assert.Equal(2, (int)_app.Json(HttpMethod.Post, "/web/purchaseplan/index", t.BuyerToken, Trade.List("PurRealName", 1, "Remark", "equal", "plan" + t.N))["rows"].Count());

            // lines of the plan in state 1 whose goods name matches, with the plan's state
            var lines = _app.Json(HttpMethod.Post, "/web/purchaseplan/dt", t.BuyerToken, Trade.List("UniKey", 0, "BillState", "equal", "1", "GoodsName", "contains", "品" + t.N));
            // UniKey is the plan number followed by the line number as text. For example, plan 57
            // gives "571" and "572".
            Assert.Equal(new[] { t.Plan1 + "1", t.Plan1 + "2" }, lines["rows"].Select(r => (string)r["UniKey"]));
            Assert.All(lines["rows"], r => Assert.Equal(1, (int)r["BillState"]));
            Assert.Equal("药品" + t.N, (string)lines["rows"][0]["GoodsName"]);
            // The same filter sorted by GoodsName with direction 0 still yields both lines.
            Assert.Equal(2, _app.Json(HttpMethod.Post, "/web/purchaseplan/dt", t.BuyerToken, Trade.List("GoodsName", 0, "BillState", "equal", "1", "GoodsName", "contains", "品" + t.N))["rows"].Count());
        }

        [Fact]
        public void NewGoodsPagesRenderForARoleHoldingThem()
        {
            // The false flag and the empty path list leave the role without these pages until the
            // loop below grants them.
            var t = Trade.Make(_app, false);
            foreach (string url in new[] { "/web/purchaseplan/newcategorydoc", "/web/purchaseplan/newcategory" })
            {
                AppFixture.Exec("insert into sup_Permission (PermissionName, PermissionUrl, AuthType, IsDelete) values ('p', @u, 'O', 0)", "u", url);
                // max(Id) picks the permission inserted just above, so these two statements must
                // run in this order, one pair per URL.
                AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete) select @r, max(Id), 0 from sup_Permission", "r", t.RoleId);
            }
            // The token is issued only after the grants, for the buyer who holds the role.
            string token = _app.TokenFor(t.BuyerId);
            foreach (var (url, title) in new[] { ("/web/purchaseplan/newcategorydoc", "新建商品申请单"), ("/web/purchaseplan/newcategory", "新建商品档案") })
            {
                var page = _app.Send(HttpMethod.Get, url, token);
                Assert.Equal(HttpStatusCode.OK, page.StatusCode);
                Assert.Contains(title, page.Content.ReadAsStringAsync().Result);
                // The same URL without a token must redirect to the login page instead of
                // rendering.
                Assert.Equal("/web/user/login", _app.Send(HttpMethod.Get, url).Headers.Location.ToString());
            }
        }

        [Fact]
        public void PlanFormDropdowns()
        {
            // A fresh suffix keeps these organisation and department values unique in the shared
            // database.
            string n = AppFixture.NewId().ToString();
            // BEACTIVE 'N' is expected to surface as disabled true in the organisation dropdown.
            AppFixture.Exec("insert into OrgDoc (ORGID, ENTID, ORGNAME, BEACTIVE) values (@o, 'E1WB67UEYPG', @n, 'N')", "o", "O" + n, "n", "停用店" + n);
            // BEACTIVE 'Y' gives disabled false, as asserted below.
            AppFixture.Exec("insert into DeptDoc (DEPTID, ORGID, DEPARTMENT, BEACTIVE) values (@d, @o, @n, 'Y')", "d", "D" + n, "o", "O" + n, "n", "采购部" + n);
            // The dropdown endpoints are called without a token.
            var org = _app.Json(HttpMethod.Get, "/web/purchaseplan/orgs").Single(o => (string)o["value"] == "O" + n);
            Assert.Equal("停用店" + n, (string)org["label"]);
            Assert.True((bool)org["disabled"]);
            var dept = _app.Json(HttpMethod.Get, "/web/purchaseplan/depts").Single(o => (string)o["value"] == "D" + n);
            Assert.False((bool)dept["disabled"]);
            Assert.Equal(new[] { "自提", "配送", "托运" }, _app.Json(HttpMethod.Get, "/web/purchaseplan/receiptmds").Select(o => (string)o["label"]));
            // Only the entry with value "4" is checked here, out of the full list of payment
            // methods.
            Assert.Equal("银行承兑", (string)_app.Json(HttpMethod.Get, "/web/purchaseplan/centpaymds").Single(o => (string)o["value"] == "4")["label"]);
            Assert.Equal("其他", (string)_app.Json(HttpMethod.Get, "/web/purchaseplan/jsfsmds").Single(o => (string)o["value"] == "7")["label"]);
        }
    }
}
