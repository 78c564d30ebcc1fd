/*
 * Checks the branch stock listing and the dashboard counts of feedback lines by state. Stock rows
 * are put into OgBalance for two Trade setups, and only the caller's org must show. The dashboard
 * is read before and after the inserts, so rows left by other tests don't change the result.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace SupplierWeb.Tests
{
    [Collection("app")]
    public class StockTests
    {
        private readonly AppFixture _app;
        public StockTests(AppFixture app) { _app = app; }

        [Fact]
        public void StockOfTheCallersBranch()
        {
            // Only the first setup is granted the stock route; the second only supplies a second
            // goods and org.
            var t = Trade.Make(_app, true, "/web/stock/getData");
            var other = Trade.Make(_app, false);
            // Two balances are in the caller's org. The 99 belongs to the other org and must not
            // be listed.
            foreach (var (goods, org, num) in new[] { (t.Goods, t.Org, 12), (other.Goods, t.Org, 5), (t.Goods, other.Org, 99) })
                AppFixture.Exec("insert into OgBalance (GoodsId, EntId, OwnerId, StorNum) values (@g, @e, @o, @n)", "g", goods, "e", Trade.Ent, "o", org, "n", num);
            // Sorting on StorNum with direction 1 gives 12 before 5.
            var stock = _app.Json(HttpMethod.Post, "/web/stock/getData", t.BuyerToken, Trade.List("StorNum", 1));
            Assert.Equal(new[] { "药品" + t.N, "药品" + other.N }, stock["rows"].Select(r => (string)r["GoodsName"]));
            Assert.Equal(new[] { 12m, 5m }, stock["rows"].Select(r => (decimal)r["StorNum"]));
            var found = _app.Json(HttpMethod.Post, "/web/stock/getData", t.BuyerToken, Trade.List("StorNum", 1, "GoodsName", "contains", "品" + other.N));
            Assert.Equal(other.Goods, (string)found["rows"].Single()["GoodsId"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/stock/getData", null, Trade.List("StorNum", 1)));
        }

        [Fact]
        public void DashboardCountsFeedbackLinesByState()
        {
            // Called without a token; the first data item holds the counters.
            var before = _app.Json(HttpMethod.Get, "/api/home")["data"][0];
            foreach (int state in new[] { 0, 1, 1, 2, 3, 4, 4, 4 })
                AppFixture.Exec("insert into sup_PushFeedback (Id, State) values (@i, @s)", "i", System.Guid.NewGuid(), "s", state);
            var after = _app.Json(HttpMethod.Get, "/api/home")["data"][0];
            // State 0 counts as unfill, 1 as fill, 2 as lessthan, 3 as genpro and 4 as genord, so
            // the eight inserts add 1, 2, 1, 1 and 3.
            foreach (var (key, added) in new[] { ("unfill", 1), ("fill", 2), ("lessthan", 1), ("genpro", 1), ("genord", 3) })
                Assert.Equal((int)before[key] + added, (int)after[key]);
        }
    }
}
