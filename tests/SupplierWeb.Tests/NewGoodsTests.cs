/*
 * Tests the supplier's new-goods offer pages and the purchaser pages over them. The static Offers
 * helper seeds shared rows: a role holding every path in Pages, optionally with a JSON row rule on
 * one page, plus accounts and businesses. It also seeds contacts linking an account to a business,
 * active ERP goods with attribute rows, and K_ContactSp quotes. It supplies the paging and filter
 * shapes that list endpoints accept. Each test uses fresh ids from AppFixture.NewId, posts with a
 * seeded account's token, then checks the JSON answer and the rows in sup_NewGood and K_ContactSp.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>Rows the offer, upload, demand and quote tests stand on.</summary>
    internal static class Offers
    {
        /// <summary>
        /// Enterprise id written into every business, contact, goods and quote row these helpers
        /// make.
        /// </summary>
        public const string Ent = "E1WB67UEYPG";
        /// <summary>
        /// Paths given to every role made by Role, each prefixed with /web/ when stored.
        /// </summary>
        public static readonly string[] Pages =
        {
            "newgoods/getData", "newgoods/add", "newgoods/getNewGoodsList", "newgoods/edit", "newgoods/editgoods",
            "newgoods/getPurNewGoodsList", "newgoods/updateprice", "upload/getdata", "upload/getalldata",
            "supdemand/getdata", "supdemand/add", "supdemand/edit", "supdemand/delete", "supdemand/getlatestdata",
            "kcontact/index", "kcontact/setpushflag", "kcontact/delete"
        };

        /// <summary>A role holding the pages of these jobs; a rule may be set on one page.</summary>
        public static int Role(string rulePage = null, string rule = null)
        {
            string name = "R" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_Role (RoleName, RoleRemark, IsDelete) values (@n, @n, 0)", "n", name);
            int role = (int)AppFixture.Query("select Id from sup_Role where RoleName='" + name + "'").Rows[0][0];
            foreach (string page in Pages)
            {
                // Each permission is named with the role name plus the page, so the lookup just
                // below finds exactly one row.
                AppFixture.Exec("insert into sup_Permission (PermissionName, PermissionUrl, AuthType, IsDelete, Sort) values (@n, @u, 'O', 0, 1)", "n", name + page, "u", "/web/" + page);
                int perm = (int)AppFixture.Query("select Id from sup_Permission where PermissionName='" + name + page + "'").Rows[0][0];
                // Only the relation row for rulePage gets the rule, with type J; every other page
                // gets null. With no rulePage, no row matches and none gets a rule.
                AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete, PermissionRule, PermissionRuleType) values (@r, @p, 0, @rule, 'J')",
                    "r", role, "p", perm, "rule", page == rulePage ? (object)rule : DBNull.Value);
            }
            return role;
        }

        public static int Account(int role, string realName)
        {
            string name = "A" + AppFixture.NewId();
            // realName is the name later expected back in sup_NewGood.UserName and LastModifyUser.
            AppFixture.Exec("insert into sup_Account (AccountName, AccountRealName, RoleId, IsDelete) values (@n, @r, @role, 0)", "n", name, "r", realName, "role", role);
            return (int)AppFixture.Query("select Id from sup_Account where AccountName='" + name + "'").Rows[0][0];
        }

        public static string Business(string name)
        {
            string id = "B" + AppFixture.NewId();
            AppFixture.Exec("insert into BusinessDoc (EntId, BusinessId, BusinessName) values (@e, @b, @n)", "e", Ent, "b", id, "n", name);
            return id;
        }

        public static string Contact(int account, string business)
        {
            string id = "C" + AppFixture.NewId();
            // UserId holds the account id as text; this is how a contact belongs to an account.
            AppFixture.Exec("insert into ContactDoc (ContactId, EntId, BusinessId, Contact, UserId) values (@c, @e, @b, @n, @u)", "c", id, "e", Ent, "b", business, "n", "联系" + id, "u", account.ToString());
            return id;
        }

        /// <summary>An active ERP goods with its attribute row; returns GoodsId, the code is the number.</summary>
        public static string Goods(int code, string name, decimal purP)
        {
            // Goods(42, ...) gives GoodsId G42, GoodsCode "42", approval number 准字42 and Beactive
            // Y. Tests that need an unseeded goods build a G-prefixed id themselves.
            string id = "G" + code;
            AppFixture.Exec("insert into GoodsDoc (EntId, GoodsId, GoodsCode, GoodsName, GoodsSpec, Manufacturer, Beactive) values (@e, @g, @c, @n, '10g', '厂', 'Y')", "e", Ent, "g", id, "c", code.ToString(), "n", name);
            // purP is the ERP purchase price the purchaser list later reports as lastPrice.
            AppFixture.Exec("insert into GoodsAttr (GoodsId, EntId, ApprovalNo, StdCode, PurP) values (@g, @e, @a, 'STD', @p)", "g", id, "e", Ent, "a", "准字" + code, "p", purP);
            return id;
        }

        public static void Quote(string contact, string goods, string business, decimal price, string saleMan, string dates, string pushFlag = "N")
        {
            // K_Price and PurP both take price. PushFlag defaults to N, and OnTime is fixed.
            AppFixture.Exec("insert into K_ContactSp (EntId, ContactId, GoodsId, SuppliersId, PushFlag, K_Price, PurP, SaleManId, Dates, OnTime) values (@e, @c, @g, @b, @f, @p, @p, @s, @d, '08:00:00')",
                "e", Ent, "c", contact, "g", goods, "b", business, "f", pushFlag, "p", price, "s", saleMan, "d", dates);
        }

        /// <summary>
        /// Body of the paged list endpoints; the filters are objects from Filter, and sumFields is
        /// always empty here.
        /// </summary>
        public static object Page(int pageIndex, int pageSize, string sortField, int sortDirection, params object[] filters) => new
        {
            filters, pageIndex, pageSize, sortField, sortDirection, sumFields = new string[0]
        };

        /// <summary>
        /// One filter item, sent inside Page's filters array as an object rather than escaped into
        /// a query string.
        /// </summary>
        public static object Filter(string field, string operate, string value) => new { field, operate, value };

        /// <summary>
        /// Single throws unless exactly one row comes back, so every lookup through Row is also an
        /// assertion.
        /// </summary>
        public static DataRow Row(string sql) => AppFixture.Query(sql).Rows.Cast<DataRow>().Single();
    }

    [Collection("app")]
    public class NewGoodsTests
    {
        private readonly AppFixture _app;
        public NewGoodsTests(AppFixture app) { _app = app; }

        [Fact]
        public void SupplierSearchesTheActiveErpGoods()
        {
            int n = AppFixture.NewId();
            // Two active goods share the name stem, and a third with that stem is switched to
            // inactive. The contains search is expected to return only the two active ones, newest
            // first.
            string a = Offers.Goods(n, "查询品" + n + "甲", 1), b = Offers.Goods(AppFixture.NewId(), "查询品" + n + "乙", 1);
            AppFixture.Exec("update GoodsDoc set Beactive='N' where GoodsId=@g", "g", Offers.Goods(AppFixture.NewId(), "查询品" + n + "停", 1));
            var r = _app.Json(HttpMethod.Post, "/web/newgoods/getData", _app.TokenFor(Offers.Account(Offers.Role(), "甲")),
                Offers.Page(1, 10, "", 0, Offers.Filter("goodsName", "contains", "查询品" + n)));
            Assert.Equal(2, (int)r["totalCount"]);
            Assert.Equal(new[] { b, a }, r["data"].Select(x => (string)x["goodsId"]));
            Assert.Equal("准字" + n, (string)r["data"][1]["approvalNo"]);
            // The response shows this text instead of the numeric code for goods that have one.
            Assert.Equal("有编码", (string)r["data"][1]["goodsCode"]);
        }

        [Fact]
        public void SupplierOffersOneNewGoodsAndItsQuoteIsKept()
        {
            int n = AppFixture.NewId();
            int acc = Offers.Account(Offers.Role(), "供货人" + n);
            string biz = Offers.Business("公司" + n), contact = Offers.Contact(acc, biz), goods = Offers.Goods(n, "报价品" + n, 2);
            // A quote from this contact for an unseeded goods id carries the sales person; the new
            // quote is expected to take the same SaleManId.
            Offers.Quote(contact, "G" + (n + 9), biz, 1, "S" + n, "2020-01-01");
            string token = _app.TokenFor(acc);
            var offer = new { goodsId = goods, goodsName = "报价品" + n, approvalNo = "准字" + n, stockNum = 30, Price = 4.5m, ActPrice = 0m, SuppliersId = biz, Comment4sup = "新" };

            var r = _app.Json(HttpMethod.Post, "/web/newgoods/add", token, offer);
            Assert.Equal(1, (int)r["retr"]);
            // The offer row keeps the numeric GoodsCode, the account's real name and the stock
            // number.
            var row = Offers.Row("select * from sup_NewGood where UserId=" + acc);
            Assert.Equal(n, (int)row["GoodsCode"]);
            Assert.Equal("供货人" + n, (string)row["UserName"]);
            Assert.Equal(30, (int)row["Cnum"]);
            var quote = Offers.Row("select * from K_ContactSp where ContactId='" + contact + "' and GoodsId='" + goods + "'");
            Assert.Equal("S" + n, (string)quote["SaleManId"]);
            // The new quote for the offered goods is expected with PurP equal to the offered price
            // of 4.5.
            Assert.Equal(4.5m, (decimal)quote["PurP"]);

            // A second identical offer is refused; an offer without SuppliersId gets its own
            // message, and a request with no token is redirected to login.
            Assert.Equal("已提交过该商品,修改价格请到《我的已提交新品》", (string)_app.Json(HttpMethod.Post, "/web/newgoods/add", token, offer)["message"]);
            Assert.Equal("请选择供应商", (string)_app.Json(HttpMethod.Post, "/web/newgoods/add", token, new { goodsId = goods })["message"]);
            var none = _app.Send(HttpMethod.Post, "/web/newgoods/add", null, offer);
            Assert.Equal("/web/user/login", none.Headers.Location.ToString());
        }

        [Fact]
        public void SupplierOffersABatchUpdatingWhatIsAlreadyOffered()
        {
            int n = AppFixture.NewId();
            int acc = Offers.Account(Offers.Role(), "批量" + n);
            string biz = Offers.Business("公司" + n), contact = Offers.Contact(acc, biz), goods = Offers.Goods(n, "批量品" + n, 2);
            Offers.Quote(contact, goods, biz, 1, "S" + n, "2020-01-01");
            string token = _app.TokenFor(acc);
            // Builds one batch row in the shape the endpoint expects, with every field wrapped as
            // { value }. The approval number is padded with spaces.
            Func<string, string, decimal, int, object> cell = (gid, name, price, cnum) => new
            {
                purPrice = new { value = 0m }, price = new { value = price }, businessId = new { value = biz }, approvalNo = new { value = " 准" + name + " " },
                goodsName = new { value = name }, goodsSpec = new { value = "s" }, manufacturer = new { value = "m" }, cnum = new { value = cnum },
                goodsCode = new { value = (string)null }, goodsId = new { value = gid }, comment = new { value = "备" + cnum }
            };
            var first = _app.Json(HttpMethod.Post, "/web/newgoods/insertNewGoods?count=2", token, new[] { cell(goods, "批量品", 3m, 10), cell(null, "无码品" + n, 8m, 5) });
            // svNNum counts newly inserted offers: both rows are new on the first batch.
            Assert.Equal(2, (int)first["svNNum"]);
            var again = _app.Json(HttpMethod.Post, "/web/newgoods/insertNewGoods?count=1", token, new[] { cell(goods, "批量品", 3.3m, 12) });
            // svCNum counts updated offers: the same goods again updates the existing row instead
            // of adding one.
            Assert.Equal(1, (int)again["svCNum"]);

            var rows = AppFixture.Query("select * from sup_NewGood where UserId=" + acc + " order by Id").Rows;
            Assert.Equal(2, rows.Count);
            // The update changes Cnum to 12 but keeps the remark from the first batch.
            Assert.Equal(12, (int)rows[0]["Cnum"]);
            Assert.Equal("备10", (string)rows[0]["Comment4sup"]);
            // The padding is expected to be trimmed, and a row without goodsId gets GoodsCode 0.
            Assert.Equal("准无码品" + n, (string)rows[1]["ApprovalNo"]);
            Assert.Equal(0, (int)rows[1]["GoodsCode"]);
            // The quote took the first batch's price of 3, and the second batch's 3.3 is expected
            // to leave it unchanged.
            Assert.Equal(3m, (decimal)Offers.Row("select K_Price from K_ContactSp where ContactId='" + contact + "'")[0]);
            // Without a token this endpoint answers with a JSON message rather than a redirect.
            Assert.Equal("没有登陆", (string)_app.Json(HttpMethod.Post, "/web/newgoods/insertNewGoods?count=0", null, new object[0])["message"]);
        }

        [Fact]
        public void BatchOfferWithoutApprovalNumberIsSaved()
        {
            int n = AppFixture.NewId();
            int acc = Offers.Account(Offers.Role(), "无号" + n);
            string biz = Offers.Business("公司" + n);
            var cell = new
            {
                purPrice = new { value = 0m }, price = new { value = 2m }, businessId = new { value = biz }, approvalNo = new { value = (string)null },
                goodsName = new { value = "无号品" + n }, goodsSpec = new { value = "s" }, manufacturer = new { value = "m" }, cnum = new { value = 1 },
                goodsCode = new { value = (string)null }, goodsId = new { value = (string)null }, comment = new { value = "" }
            };
            var r = _app.Json(HttpMethod.Post, "/web/newgoods/insertNewGoods?count=1", _app.TokenFor(acc), new[] { cell });
            Assert.Equal(1, (int)r["svNNum"]);
            // A null approval number is stored as a database null rather than as text.
            Assert.Equal(DBNull.Value, Offers.Row("select ApprovalNo from sup_NewGood where UserId=" + acc)[0]);
        }

        [Fact]
        public void SupplierListsOwnOffersPagedWithSupplierNames()
        {
            int n = AppFixture.NewId();
            int acc = Offers.Account(Offers.Role(), "列表" + n);
            string b1 = Offers.Business("甲" + n), b2 = Offers.Business("乙" + n);
            // Three State 1 offers, the first with GoodsCode 0 and the third under the second
            // business, plus one State 0 offer. Only the three State 1 offers are expected to
            // count.
            for (int i = 0; i < 3; i++)
                AppFixture.Exec("insert into sup_NewGood (GoodsCode, GoodsName, Cnum, Price, UserId, State, SuppliersId) values (@c, @n, 1, 1, @u, 1, @b)",
                    "c", i == 0 ? 0 : n + i, "n", "品" + i, "u", acc, "b", i == 2 ? b2 : b1);
            AppFixture.Exec("insert into sup_NewGood (GoodsName, UserId, State, SuppliersId) values ('撤', @u, 0, @b)", "u", acc, "b", b1);
            string token = _app.TokenFor(acc);

            // Page 1 of size 2 with no sort field is expected to start from the newest rows, with
            // supplier names resolved from BusinessDoc.
            var page = _app.Json(HttpMethod.Post, "/web/newgoods/getNewGoodsList", token, Offers.Page(1, 2, "", 1));
            Assert.Equal(3, (int)page["totalCount"]);
            Assert.Equal(new[] { "品2", "品1" }, page["data"].Select(x => (string)x["goodsName"]));
            Assert.Equal("乙" + n, (string)page["data"][0]["Suppliers"]);
            var mine = _app.Json(HttpMethod.Post, "/web/newgoods/getNewGoodsList", token, Offers.Page(1, 10, "Id", 0, Offers.Filter("Suppliers", "equal", "甲" + n)));
            // Sorted by Id: the code-0 offer shows "0" and the coded one shows the placeholder
            // text.
            Assert.Equal(new[] { "0", "有编码" }, mine["data"].Select(x => (string)x["goodsCode1"]));
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/newgoods/getNewGoodsList", null, Offers.Page(1, 2, "", 1)));
        }

        [Fact]
        public void SupplierEditsOwnOfferAndItsQuote()
        {
            int n = AppFixture.NewId();
            int acc = Offers.Account(Offers.Role(), "改" + n), other = Offers.Account(Offers.Role(), "他" + n);
            string biz = Offers.Business("公司" + n), contact = Offers.Contact(acc, biz), goods = Offers.Goods(n, "改品" + n, 2);
            Offers.Quote(contact, goods, biz, 1, "S" + n, "2020-01-01");
            AppFixture.Exec("insert into sup_NewGood (GoodsCode, GoodsName, GoodsId, Cnum, Price, UserId, State, SuppliersId) values (@c, 'x', @g, 1, 1, @u, 1, @b)", "c", n, "g", goods, "u", acc, "b", biz);
            AppFixture.Exec("insert into sup_NewGood (GoodsCode, GoodsName, Cnum, Price, UserId, State) values (0, 'y', 1, 1, @u, 1)", "u", other);
            int mine = (int)Offers.Row("select Id from sup_NewGood where UserId=" + acc)[0], theirs = (int)Offers.Row("select Id from sup_NewGood where UserId=" + other)[0];
            string token = _app.TokenFor(acc);

            // The account may edit its own offer; the same request for another account's offer is
            // accepted, but that row is expected unchanged.
            Assert.True((bool)_app.Json(HttpMethod.Post, "/web/newgoods/edit", token, new { Id = mine, Cnum = 40, Price = 5.5m })["res"]);
            _app.Json(HttpMethod.Post, "/web/newgoods/edit", token, new { Id = theirs, Cnum = 40, Price = 5.5m });
            Assert.Equal(40, (int)Offers.Row("select Cnum from sup_NewGood where Id=" + mine)[0]);
            Assert.Equal(1, (int)Offers.Row("select Cnum from sup_NewGood where Id=" + theirs)[0]);

            // With goodsCode "0" the editable fields, including the name, are saved.
            _app.Json(HttpMethod.Post, "/web/newgoods/editgoods", token, new { Id = mine, goodsCode = "0", goodsName = "新名", approvalNo = "Z", goodsSpec = "1", manufacturer = "m", Cnum = 2, Price = 2m, SuppliersId = biz });
            Assert.Equal("新名", (string)Offers.Row("select GoodsName from sup_NewGood where Id=" + mine)[0]);
            // With a real code, the name is expected to stay as before. ActPrice is stored and
            // also written to the contact's quote as PurP.
            var r = _app.Json(HttpMethod.Post, "/web/newgoods/editgoods", token, new { Id = mine, goodsCode = n.ToString(), goodsId = goods, goodsName = "不改", Cnum = 50, Price = 6m, ActPrice = 5.8m, SuppliersId = biz });
            Assert.True((bool)r["success"]);
            var row = Offers.Row("select * from sup_NewGood where Id=" + mine);
            Assert.Equal("新名", (string)row["GoodsName"]);
            Assert.Equal(5.8m, (decimal)row["ActPrice"]);
            Assert.Equal(5.8m, (decimal)Offers.Row("select PurP from K_ContactSp where ContactId='" + contact + "'")[0]);
            // A request without SuppliersId is answered with the message under msg.
            Assert.Equal("请选择供应商", (string)_app.Json(HttpMethod.Post, "/web/newgoods/editgoods", token, new { Id = mine, goodsCode = "1", goodsId = goods })["msg"]);
        }

        [Fact]
        public void PurchaserListsOffersWithTheLastPriceAndPricesOne()
        {
            int n = AppFixture.NewId();
            int sup = Offers.Account(Offers.Role(), "供" + n), pur = Offers.Account(Offers.Role(), "采购员" + n);
            string biz = Offers.Business("公司" + n), goods = Offers.Goods(n, "采品" + n, 3.25m);
            for (int i = 0; i < 2; i++)
                AppFixture.Exec("insert into sup_NewGood (GoodsCode, GoodsName, GoodsId, Price, UserId, State, SuppliersId) values (@c, @n, @g, 4, @u, 1, @b)", "c", n, "n", "采品" + n + "-" + i, "g", goods, "u", sup, "b", biz);
            int first = (int)AppFixture.Query("select min(Id) from sup_NewGood where UserId=" + sup).Rows[0][0];
            string token = _app.TokenFor(pur);

            // A purchaser prices the first of two offers for the same ERP goods. The row is
            // expected to record the purchaser's real name and the price, while an unknown id
            // fails.
            var r = _app.Json(HttpMethod.Post, "/web/newgoods/updateprice", token, new { id = first, purPrice = "3.9", comment4pur = "可", suppliersId = biz });
            Assert.True((bool)r["success"]);
            var row = Offers.Row("select * from sup_NewGood where Id=" + first);
            Assert.Equal("采购员" + n, (string)row["LastModifyUser"]);
            Assert.Equal(3.9m, (decimal)row["PurPrice"]);
            Assert.False((bool)_app.Json(HttpMethod.Post, "/web/newgoods/updateprice", token, new { id = -1, purPrice = "1", suppliersId = biz })["success"]);

            var list = _app.Json(HttpMethod.Post, "/web/newgoods/getPurNewGoodsList", token, Offers.Page(1, 10, "", 0, Offers.Filter("GoodsName", "startswith", "采品" + n)));
            Assert.Equal(2, (int)list["total"]);
            // The two listed offers are expected to report lastPrice 3.25, the ERP PurP, and 3.9,
            // the price just set, in that order.
            Assert.Equal(new[] { 3.25m, 3.9m }, list["rows"].Select(x => (decimal)x["lastPrice"]));
            Assert.Equal("公司" + n, (string)list["rows"][0]["suppliers"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/newgoods/updateprice", null, new { id = first }));
        }

        [Fact]
        public void RoleRuleLimitsThePurchaserListsToItsRows()
        {
            int n = AppFixture.NewId();
            string biz = Offers.Business("规则" + n), other = Offers.Business("别家" + n);
            int sup = Offers.Account(Offers.Role(), "供" + n);
            foreach (string b in new[] { biz, other })
                AppFixture.Exec("insert into sup_NewGood (GoodsName, Price, UserId, State, SuppliersId) values (@n, 1, @u, 1, @b)", "n", "规则品" + n, "u", sup, "b", b);
            Offers.Quote("C" + n, "G" + n, biz, 1, "S" + n, "2020-01-01");
            Offers.Quote("C" + n, "G" + n, other, 1, "S" + n, "2020-01-01");
            // Builds the row rule: rule("B.SuppliersId") gives an and-group with one equal rule on
            // B.SuppliersId against biz. The field's prefix differs per page.
            string rule(string f) => "{\"op\":\"and\",\"rules\":[{\"field\":\"" + f + "\",\"op\":\"equal\",\"value\":\"" + biz + "\"}]}";
            // Each call makes a new role whose rule sits on just the page being queried, plus an
            // account and its token.
            string Token(string page, string field) => _app.TokenFor(Offers.Account(Offers.Role(page, rule(field)), "采" + n));

            // Each list is given offers or quotes under two businesses, and each is expected to
            // return only the row under biz.
            var pur = _app.Json(HttpMethod.Post, "/web/newgoods/getPurNewGoodsList", Token("newgoods/getPurNewGoodsList", "B.SuppliersId"), Offers.Page(1, 10, "", 0, Offers.Filter("GoodsName", "equal", "规则品" + n)));
            Assert.Equal(1, (int)pur["total"]);
            Assert.Equal(biz, (string)pur["rows"].Single()["suppliersId"]);
            var files = _app.Json(HttpMethod.Post, "/web/upload/getalldata", Token("upload/getalldata", "A0.SuppliersId"), Offers.Page(1, 10, "", 0, Offers.Filter("GoodsName", "equal", "规则品" + n)));
            Assert.Equal(1, (int)files["total"]);
            Assert.Single(files["rows"]);
            var quotes = _app.Json(HttpMethod.Post, "/web/kcontact/index", Token("kcontact/index", "A.SuppliersId"), Offers.Page(1, 10, "", 0, Offers.Filter("GoodsId", "equal", "G" + n)));
            Assert.Equal(biz, (string)quotes["rows"].Single()["SuppliersId"]);
        }
    }
}
