/*
 * Seeds a full purchasing trade for one buyer and one supplier contact through direct SQL, then
 * checks the web list endpoints against it. Trade.Make inserts every row under names and remarks
 * built from one fresh number N, so each test filters on values such as "order"+N and sees only
 * its own trade even though the database is shared. Make must run before a test posts anything.
 * With tokens requested, it grants the role the paths the test will call and then issues buyer and
 * supplier tokens. The tests send requests shaped by Trade.List and read results with Trade.Ints.
 * The last test skips the grant and writes its own role permissions with data-scope rules.
 */
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>Rows of one buyer (salesman) and one supplier contact: plans, orders and lines, a shipment, receipts,
    /// a return, a refusal, invoices and payables, all under fresh ids.</summary>
    public class Trade
    {
        /// <summary>
        /// Every insert in Make that has an EntId or ENTID column gets this value, so trades are
        /// told apart by N, not by enterprise.
        /// </summary>
        public const string Ent = "E1WB67UEYPG";
        /// <summary>
        /// Order1 and Order3 have no shipment and Order2 has one. In1 receives Order1 and In2
        /// receives Order2. Plan1 is the prepaid plan with state 1 and Plan2 the other one.
        /// </summary>
        public int N, RoleId, BuyerId, SupplierId, Order1, Order2, Order3, In1, In2, Out1, NotAcp, Inv1, Inv2, Plan1, Plan2;
        /// <summary>
        /// Each name is a one- or two-letter prefix plus N, for example Staff "S57" and KdCode
        /// "SF57" when N is 57. This keeps the text keys of one trade unique.
        /// </summary>
        public string Staff, Contact, Business, Goods, Org, KdCode, BuyerToken, SupplierToken;

        /// <summary>
        /// Fresh numbers come from the fixture. The tests use them both as N and as explicit BillNo
        /// values for orders, receipts, returns, refusals and invoices.
        /// </summary>
        static int Id() => AppFixture.NewId();
        static void X(string sql, params object[] p) => AppFixture.Exec(sql, p);

        /// <summary>The rows; with tokens, the role (buyer's and supplier's) first granted the paths the test calls.</summary>
        public static Trade Make(AppFixture app, bool tokens = true, params string[] paths)
        {
            // N is drawn first because every name, remark and account name below is derived from
            // it.
            var t = new Trade { N = Id() };
            string n = t.N.ToString();
            t.Staff = "S" + n; t.Contact = "C" + n; t.Business = "B" + n; t.Goods = "G" + n; t.Org = "O" + n; t.KdCode = "SF" + n;
            // The role is found again by its unique name "r"+N. Both accounts share it, so a grant
            // to RoleId covers buyer and supplier alike.
            X("insert into sup_Role (RoleName, RoleRemark, IsDelete) values (@n, '采购', 0)", "n", "r" + n);
            t.RoleId = (int)AppFixture.Query("select Id from sup_Role where RoleName='r" + n + "'").Rows[0][0];
            // The buyer account carries PurStaffId = Staff, which ties it to the SaleManId of the
            // plans, orders and bills below. The supplier account has no staff id.
            X("insert into sup_Account (AccountName, AccountRealName, RoleId, PurStaffId, IsDelete) values (@a, @r, @role, @s, 0)", "a", "b" + n, "r", "采购" + n, "role", t.RoleId, "s", t.Staff);
            X("insert into sup_Account (AccountName, AccountRealName, RoleId, IsDelete) values (@a, @r, @role, 0)", "a", "s" + n, "r", "供应" + n, "role", t.RoleId);
            t.BuyerId = (int)AppFixture.Query("select Id from sup_Account where AccountName='b" + n + "'").Rows[0][0];
            t.SupplierId = (int)AppFixture.Query("select Id from sup_Account where AccountName='s" + n + "'").Rows[0][0];
            X("insert into StaffDoc (StaffId, EntId, StaffName) values (@s, @e, @n)", "s", t.Staff, "e", Ent, "n", "员工" + n);
            X("insert into BusinessDoc (BusinessId, EntId, BusinessName, Is_Supp) values (@b, @e, @n, 'Y')", "b", t.Business, "e", Ent, "n", "供应商" + n);
            X("insert into SupplyDoc (SuppliersId, EntId) values (@b, @e)", "b", t.Business, "e", Ent);
            X("insert into GoodsDoc (GoodsId, EntId, GoodsName, GoodsCode) values (@g, @e, @n, @g)", "g", t.Goods, "e", Ent, "n", "药品" + n);
            X("insert into GoodsAttr (GoodsId, EntId, ApprovalNo) values (@g, @e, @a)", "g", t.Goods, "e", Ent, "a", "H" + n);
            // The contact's UserId is the supplier account. That is what lets the supplier token
            // see these orders while the buyer token sees none of them in the supplier lists.
            X("insert into ContactDoc (ContactId, EntId, BusinessId, Contact, UserId, Beactive) values (@c, @e, @b, @n, @u, 'Y')", "c", t.Contact, "e", Ent, "b", t.Business, "n", "联系人" + n, "u", t.SupplierId);
            X("insert into K_ContactSp (EntId, ContactId, GoodsId, SuppliersId) values (@e, @c, @g, @b)", "e", Ent, "c", t.Contact, "g", t.Goods, "b", t.Business);
            // K_UserId is stored as text, so the buyer id is converted with ToString.
            X("insert into OrgDoc (ORGID, ENTID, ORGNO, ORGNAME, ORGCODE, OrgType, K_UserId, BEACTIVE) values (@o, @e, '07', @n, 'B07', 5, @u, 'Y')", "o", t.Org, "e", Ent, "n", "门店" + n, "u", t.BuyerId.ToString());
            // Two plans are made: "PPY"+N is prepaid with BillState 1, and "PPN"+N is not prepaid
            // with BillState 0.
            foreach (string y in new[] { "Y", "N" })
                X("insert into PurPlanMT (EntId, BillCode, SaleManId, PurObj, SuppliersId, IsPrepay, BillState, Remark) values (@e, @c, @s, @u, @b, @y, @st, @r)", "e", Ent, "c", "PP" + y + n, "s", t.Staff, "u", t.BuyerId, "b", t.Business, "y", y, "st", y == "Y" ? 1 : 0, "r", "plan" + n);
            // BillNo is not supplied for plans, so each plan's number is read back through its
            // unique BillCode.
            t.Plan1 = (int)AppFixture.Query("select BillNo from PurPlanMT where BillCode='PPY" + n + "'").Rows[0][0];
            t.Plan2 = (int)AppFixture.Query("select BillNo from PurPlanMT where BillCode='PPN" + n + "'").Rows[0][0];
            foreach (var (bill, sn) in new[] { (t.Plan1, 1), (t.Plan1, 2), (t.Plan2, 1) })
                X("insert into PurPlanDT (BillNo, BillSn, EntId, GoodsId, Num) values (@b, @s, @e, @g, 5)", "b", bill, "s", sn, "e", Ent, "g", t.Goods);

            t.Order1 = Id(); t.Order2 = Id(); t.Order3 = Id();
            // All three orders share the remark "order"+N and the same contact as K_ContactId and
            // OppContId. A test filtering on that remark therefore sees exactly these three.
            foreach (int o in new[] { t.Order1, t.Order2, t.Order3 })
                X("insert into PurOrderMT (BillNo, EntId, BillCode, Dates, SuppliersId, SaleManId, K_ContactId, OppContId, Remark, BillState, IsPrepay) values (@o, @e, @c, '2024-05-01', @b, @s, @k, @k, @r, 0, 'N')",
                    "o", o, "e", Ent, "c", "PO" + o, "b", t.Business, "s", t.Staff, "k", t.Contact, "r", "order" + n);
            // Quantity is 10 times the line number, so Order1 has lines of 10 and 20 and Orders 2
            // and 3 each have one line of 10.
            foreach (var (o, sn) in new[] { (t.Order1, 1), (t.Order1, 2), (t.Order2, 1), (t.Order3, 1) })
                X("insert into PurOrderDT (BillNo, BillSn, EntId, GoodsId, Num) values (@o, @s, @e, @g, @q)", "o", o, "s", sn, "e", Ent, "g", t.Goods, "q", 10 * sn);
            // Only Order2 is shipped, under KdCode. This is what splits the buyer and supplier
            // order lists into Order1 and Order3 without a shipment and Order2 with one.
            X("insert into sup_PurOrderShipment (PurOrderBillNo, k_kdcode) values (@o, @k)", "o", t.Order2, "k", t.KdCode);
            int ship = (int)AppFixture.Query("select Id from sup_PurOrderShipment where k_kdcode='" + t.KdCode + "'").Rows[0][0];
            X("insert into sup_PurShipmentOrderDT (ShipmentId, BillNo, BillSn) values (@i, @o, 1)", "i", ship, "o", t.Order2);
            X("insert into PurNotesDT (BillNo, BillSn, EntId) values (@o, 1, @e)", "o", t.Order2, "e", Ent);

            t.In1 = Id(); t.In2 = Id();
            // Each receipt points at its order through K_BillCode "PO"+order. It gets a matching
            // payable header under the same BillNo, with amount 100 for In1 and 200 for In2.
            foreach (var (i, o, amt) in new[] { (t.In1, t.Order1, 100), (t.In2, t.Order2, 200) })
            {
                X("insert into PurInMT (BillNo, EntId, BillCode, Dates, SaleManId, K_BillCode, Amount, Remark, SuppliersId, RuleId, IsPrepay, PayType, K_ContactId) values (@i, @e, @c, '2024-05-06', @s, @k, @a, @r, @b, '12ealvx84t7bl04x', 'N', '月结公账', @ct)",
                    "i", i, "e", Ent, "c", "RK" + i, "s", t.Staff, "k", "PO" + o, "a", amt, "r", "in" + n, "b", t.Business, "ct", t.Contact);
                X("insert into APGoodsMT (BillNo, EntId, BillCode, RfId, SaleManId, Amount, TaxAmount, PTaxAmount, IsSettle, Remark) values (@i, @e, @c, @b, @s, @a, @a, 0, 'N', @r)",
                    "i", i, "e", Ent, "c", "AP" + i, "b", t.Business, "s", t.Staff, "a", amt, "r", "ap" + n);
            }
            // Line amounts add up to the header amounts: In1 has 40 + 60 = 100 and In2 has 200.
            // The receipt-line test expects three lines under the remark "in"+N.
            foreach (var (i, sn, o, amt) in new[] { (t.In1, 1, t.Order1, 40), (t.In1, 2, t.Order1, 60), (t.In2, 1, t.Order2, 200) })
            {
                X("insert into PurInDT (BillNo, BillSn, EntId, GoodsId, Num, Amount, RfBillNo, RfBillSn, Remark) values (@i, @s, @e, @g, @s, @a, @o, @s, @r)", "i", i, "s", sn, "e", Ent, "g", t.Goods, "a", amt, "o", o, "r", "in" + n);
                X("insert into APGoodsDT (BillNo, BillSn, EntId, GoodsId, Amount, TaxAmount, PTaxAmount, IsSettle) values (@i, @s, @e, @g, @a, @a, 0, 'N')", "i", i, "s", sn, "e", Ent, "g", t.Goods, "a", amt);
            }

            // notes, notes2 and gspIn only link other rows, so they stay local. Out1 and NotAcp
            // are kept because tests look them up.
            int notes = Id(), notes2 = Id(), gspIn = Id();
            t.Out1 = Id(); t.NotAcp = Id();
            // The first notes header has an empty K_BillCode. The second names Order3, which ties
            // the refusal chain below to an order.
            X("insert into PurNotesMT (BillNo, EntId, BillCode, K_BillCode, OppContId, SaleManId) values (@b, @e, @c, @k, @o, @s)", "b", notes, "e", Ent, "c", "PN" + notes, "k", "", "o", t.Contact, "s", t.Staff);
            X("insert into PurNotesMT (BillNo, EntId, BillCode, K_BillCode, OppContId, SaleManId) values (@b, @e, @c, @k, @o, @s)", "b", notes2, "e", Ent, "c", "PN" + notes2, "k", "PO" + t.Order3, "o", t.Contact, "s", t.Staff);
            // Both return headers share the remark "out"+N and the notes link, and they differ in
            // RuleId. The refund test expects only Out1, so the listing must separate them by
            // RuleId.
            foreach (var (o, rule) in new[] { (t.Out1, "5tx65yncahy1l91x"), (Id(), "sale000000000000") })
                X("insert into GspOutMT (BillNo, EntId, BillCode, RuleId, SaleManId, K_BillCode, Remark) values (@o, @e, @c, @r, @s, @k, @m)", "o", o, "e", Ent, "c", "TH" + o, "r", rule, "s", t.Staff, "k", "PN" + notes, "m", "out" + n);
            foreach (int sn in new[] { 1, 2 })
            {
                X("insert into GspOutDT (BillNo, BillSn, EntId, GoodsId, Num, RfBillCode, Remark) values (@o, @s, @e, @g, @s, @k, @m)", "o", t.Out1, "s", sn, "e", Ent, "g", t.Goods, "k", "PN" + notes, "m", "out" + n);
                X("insert into GSPINDT (BillNo, BillSn, EntId, RfBillNo) values (@b, @s, @e, @r)", "b", gspIn, "s", sn, "e", Ent, "r", notes2);
                X("insert into GSPNOTACPDT (BillNo, BillSn, EntId, GoodsId, Num, Remark) values (@b, @s, @e, @g, @s, @r)", "b", t.NotAcp, "s", sn, "e", Ent, "g", t.Goods, "r", "acp" + n);
            }
            X("insert into GSPINMT (BillNo, EntId) values (@b, @e)", "b", gspIn, "e", Ent);
            // The refusal refers to gspIn, whose lines refer to notes2, whose K_BillCode names
            // Order3. This chain links the refusal back to an order and its contact.
            X("insert into GSPNOTACPMT (BillNo, EntId, BillCode, RfBillNo, Remark) values (@b, @e, @c, @r, @m)", "b", t.NotAcp, "e", Ent, "c", "JS" + t.NotAcp, "r", gspIn, "m", "acp" + n);

            t.Inv1 = Id(); t.Inv2 = Id();
            // Both invoices have Amount 100 and TaxAmount 113.
            foreach (int v in new[] { t.Inv1, t.Inv2 })
                X("insert into InvoiceMT (BillNo, EntId, BillCode, InvoiceCode, TaxAmount, Amount, Remark) values (@v, @e, @c, @i, 113, 100, @r)", "v", v, "e", Ent, "c", "FP" + v, "i", "INV" + v, "r", "inv" + n);
            foreach (var (v, sn, i) in new[] { (t.Inv1, 1, t.In1), (t.Inv1, 2, t.In2), (t.Inv2, 1, t.In2) })
            {
                X("insert into InvoiceBill (BillNo, BillSn, EntId, RfBillNo, RfBillCode, SaleManId) values (@v, @s, @e, @i, @c, @m)", "v", v, "s", sn, "e", Ent, "i", i, "c", "RK" + i, "m", t.Staff);
                X("insert into InvoiceDT (BillNo, EntId, BillSn, GoodsId, Amount, RfBillNo, RfBillSn) values (@v, @e, @s, @g, 50, @i, 1)", "v", v, "e", Ent, "s", sn, "g", t.Goods, "i", i);
            }
            // The DataScope test passes false so it can attach its own permission rules to the
            // role before any token exists.
            if (tokens)
            {
                // The grant comes before both tokens are issued.
                AppFixture.Grant(t.RoleId, paths);
                t.BuyerToken = app.TokenFor(t.BuyerId);
                t.SupplierToken = app.TokenFor(t.SupplierId);
            }
            return t;
        }

        /// <summary>A list request as the front end sends it; filters as field, operate, value triples.</summary>
        public static object List(string sortField, int sortDirection, params string[] f) => new
        {
            filters = Enumerable.Range(0, f.Length / 3).Select(i => new { field = f[3 * i], operate = f[3 * i + 1], value = f[3 * i + 2] }).ToArray(),
            pageIndex = 1, pageSize = 10, sortField, sortDirection, sumFields = new string[0]
        };

        /// <summary>
        /// The rows are read in the order the server returned them. Tests that compare with a fixed
        /// array therefore also check the sort.
        /// </summary>
        public static int[] Ints(JToken rows, string key) => rows.Select(r => (int)r[key]).ToArray();
    }

    /// <summary>
    /// Tests in this collection share one AppFixture, so each test builds its own Trade to keep its
    /// rows apart.
    /// </summary>
    [Collection("app")]
    public class OrderTests
    {
        private readonly AppFixture _app;
        public OrderTests(AppFixture app) { _app = app; }
        private JToken Post(string url, string token, object body) => _app.Json(HttpMethod.Post, url, token, body);

        [Fact]
        public void BuyerListsOrdersWithoutAndWithShipment()
        {
            // Only these two paths are granted to the role. Each later post needs its path among
            // the granted ones, except the unauthenticated call checked with Refused.
            var t = Trade.Make(_app, true, "/web/purchaseorder/purchaseorderlist", "/web/purchaseorder/ordershipmentlist");
            var open = Post("/web/purchaseorder/purchaseorderlist", t.BuyerToken, Trade.List("BillNo", 1, "Remark", "equal", "order" + t.N));
            // The open-order list excludes shipped Order2, and the test expects Order3 before
            // Order1 with sortDirection 1.
            Assert.Equal(new[] { t.Order3, t.Order1 }, Trade.Ints(open["items"], "BillNo"));
            Assert.Equal(2, (int)open["total"]);
            Assert.Equal("员工" + t.N, (string)open["items"][0]["StaffName"]);
            Assert.Equal("联系人" + t.N, (string)open["items"][0]["Contact"]);
            Assert.Equal("供应商" + t.N, (string)open["items"][0]["BusinessName"]);
            // This endpoint takes the token in the path as well as in the request. The second
            // filter triple also narrows by contact name.
            var shipped = Post("/web/purchaseorder/ordershipmentlist/" + t.BuyerToken, t.BuyerToken, Trade.List("BillNo", 1, "Remark", "equal", "order" + t.N, "Contact", "equal", "联系人" + t.N));
            Assert.Equal(new[] { t.Order2 }, Trade.Ints(shipped["items"], "BillNo"));
            // Without a token, Refused is expected to return the login path.
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/purchaseorder/purchaseorderlist", null, Trade.List("BillNo", 1)));
        }

        [Fact]
        public void BuyerListsOrderLinesAndShippedLines()
        {
            var t = Trade.Make(_app, true, "/web/purchaseorder/purchaseorderdtlist", "/web/purchaseorder/orderdtshipmentlist");
            var lines = Post("/web/purchaseorder/purchaseorderdtlist/" + t.BuyerToken, t.BuyerToken, Trade.List("BillSn", 0, "BillNo", "equal", t.Order1.ToString()));
            // Filtering by BillNo with sortDirection 0 is expected to return Order1's lines in the
            // order 1, 2.
            Assert.Equal(new[] { 1, 2 }, Trade.Ints(lines["items"], "BillSn"));
            Assert.Equal("药品" + t.N, (string)lines["items"][0]["GoodsName"]);
            var shipped = Post("/web/purchaseorder/orderdtshipmentlist/" + t.BuyerToken, t.BuyerToken, Trade.List("BillSn", 0, "BillNo", "equal", t.Order2.ToString()));
            Assert.Equal(t.KdCode, (string)shipped["items"].Single()["k_kdcode"]);
            // no filter: the actions' own empty answers
            Assert.Empty(Post("/web/purchaseorder/purchaseorderdtlist/" + t.BuyerToken, t.BuyerToken, Trade.List("BillSn", 0))["items"]);
            Assert.Empty(Post("/web/purchaseorder/orderdtshipmentlist/" + t.BuyerToken, t.BuyerToken, Trade.List("BillSn", 0))["items"]);
        }

        [Fact]
        public void BuyerListsReturnsToSupplierAndTheirLines()
        {
            var t = Trade.Make(_app, true, "/web/purchaseorder/refund", "/web/purchaseorder/refunddt");
            // Both return headers carry the remark "out"+N, but only Out1 is expected. The contact
            // and staff names are read from the trade's contact and staff rows.
            var bills = Post("/web/purchaseorder/refund", t.BuyerToken, Trade.List("BillNo", 1, "Remark", "equal", "out" + t.N));
            var bill = bills["items"].Single();
            Assert.Equal(t.Out1, (int)bill["BillNo"]);
            Assert.Equal("联系人" + t.N, (string)bill["OppContact"]);
            Assert.Equal("员工" + t.N, (string)bill["StaffName"]);
            var lines = Post("/web/purchaseorder/refunddt", t.BuyerToken, Trade.List("PK", 0, "BillNo", "equal", t.Out1.ToString()));
            // PK joins BillNo and BillSn with a dash, for example "57-1". ApprovalNo comes from
            // GoodsAttr, keyed by the goods on the line.
            Assert.Equal(new[] { t.Out1 + "-1", t.Out1 + "-2" }, lines["items"].Select(r => (string)r["PK"]));
            Assert.Equal("H" + t.N, (string)lines["items"][0]["ApprovalNo"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/purchaseorder/refund", null, Trade.List("BillNo", 1)));
        }

        [Fact]
        public void SupplierListsOwnOrdersWithoutAndWithShipment()
        {
            var t = Trade.Make(_app, true, "/web/supplyordership/purchaseorder", "/web/supplyordership/ordershipment");
            // Supplier lists answer under "data" instead of "items". The test expects Order1 then
            // Order3 with sortDirection 0.
            var open = Post("/web/supplyordership/purchaseorder/" + t.SupplierToken, t.SupplierToken, Trade.List("BillNo", 0, "Remark", "equal", "order" + t.N));
            Assert.Equal(new[] { t.Order1, t.Order3 }, Trade.Ints(open["data"], "BillNo"));
            var shipped = Post("/web/supplyordership/ordershipment/" + t.SupplierToken, t.SupplierToken, Trade.List("BillNo", 0, "Remark", "equal", "order" + t.N));
            Assert.Equal(new[] { t.Order2 }, Trade.Ints(shipped["data"], "BillNo"));
            // the buyer is not the contact's user: none of these orders are his as a supplier
            Assert.Equal(0, (int)Post("/web/supplyordership/purchaseorder/" + t.BuyerToken, t.BuyerToken, Trade.List("BillNo", 0, "Remark", "equal", "order" + t.N))["total"]);
            // The token sits in the URL for these routes, so the refused call uses a placeholder
            // path segment and no token.
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/supplyordership/purchaseorder/x", null, Trade.List("BillNo", 0)));
        }

        [Fact]
        public void SupplierListsOwnOrderLinesAndShippedLines()
        {
            var t = Trade.Make(_app, true, "/web/supplyordership/purchaseorderdt", "/web/supplyordership/orderdtshipment");
            var lines = Post("/web/supplyordership/purchaseorderdt/" + t.SupplierToken, t.SupplierToken, Trade.List("BillSn", 0, "BillNo", "equal", t.Order1.ToString()));
            Assert.Equal(new[] { 1, 2 }, Trade.Ints(lines["data"], "BillSn"));
            var shipped = Post("/web/supplyordership/orderdtshipment/" + t.SupplierToken, t.SupplierToken, Trade.List("BillSn", 0, "BillNo", "equal", t.Order2.ToString()));
            Assert.Equal(t.KdCode, (string)shipped["data"].Single()["k_kdcode"]);
            // A buyer token sees none of Order1's lines through the supplier route, for the same
            // contact-user reason as the order list.
            Assert.Equal(0, (int)Post("/web/supplyordership/purchaseorderdt/" + t.BuyerToken, t.BuyerToken, Trade.List("BillSn", 0, "BillNo", "equal", t.Order1.ToString()))["total"]);
        }

        [Fact]
        public void SalesmanListsOwnOrdersAndLines()
        {
            // This list is granted to the buyer token, and the buyer's staff id matches each
            // order's SaleManId.
            var t = Trade.Make(_app, true, "/web/order/getData", "/web/order/purchaseorderdt");
            var orders = Post("/web/order/getData", t.BuyerToken, Trade.List("BillNo", 0, "Remark", "equal", "order" + t.N));
            // All three orders appear here, shipped Order2 included, and with sortDirection 0 they
            // are expected in the order Order3, Order2, Order1. The keys are camel-cased.
            Assert.Equal(new[] { t.Order3, t.Order2, t.Order1 }, Trade.Ints(orders["data"], "billNo"));
            // accountRealName is the buyer account's real name, "采购"+N.
            Assert.Equal("采购" + t.N, (string)orders["data"][0]["accountRealName"]);
            Assert.Equal(3, (int)orders["countResult"]);
            var lines = Post("/web/order/purchaseorderdt/" + t.BuyerToken, t.BuyerToken, Trade.List("BillSn", 0, "BillNo", "equal", t.Order1.ToString()));
            Assert.Equal(2, lines["data"].Count());
            Assert.Equal("联系人" + t.N, (string)lines["data"][0]["Contact"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/order/getData", null, Trade.List("BillNo", 0)));
        }

        [Fact]
        public void GoodsReceiptsAndTheirLines()
        {
            var t = Trade.Make(_app, true, "/web/order/orderin", "/web/order/orderindt");
            // Both receipts match the remark and contact filters, and In2 is expected before In1.
            var bills = Post("/web/order/orderin", t.BuyerToken, Trade.List("BillNo", 0, "Remark", "equal", "in" + t.N, "OppContact", "equal", "联系人" + t.N));
            Assert.Equal(new[] { t.In2, t.In1 }, Trade.Ints(bills["data"], "billNo"));
            Assert.Equal("员工" + t.N, (string)bills["data"][0]["staffName"]);
            Assert.Equal("联系人" + t.N, (string)bills["data"][0]["contact"]);
            var lines = Post("/web/order/orderindt", t.BuyerToken, Trade.List("BillNo", 0, "Remark", "equal", "in" + t.N));
            // The three receipt lines are In1's two and In2's one. Only In2's line refers to
            // Order2, so only it can carry the shipment's KdCode.
            Assert.Equal(3, (int)lines["countResult"]);
            Assert.Equal(t.KdCode, (string)lines["data"].Single(r => (int)r["billNo"] == t.In2)["kdcode"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/order/orderin", null, Trade.List("BillNo", 0)));
        }

        [Fact]
        public void GoodsRefusedAtReceiptAndTheirLines()
        {
            var t = Trade.Make(_app, true, "/web/order/gsnotacp", "/web/order/gsnotacpdt");
            // The refusal is found by its remark "acp"+N. Its staff and contact names are expected
            // to match the trade's.
            var bill = Post("/web/order/gsnotacp", t.BuyerToken, Trade.List("BillNo", 0, "Remark", "equal", "acp" + t.N))["data"].Single();
            Assert.Equal(t.NotAcp, (int)bill["BillNo"]);
            Assert.Equal("员工" + t.N, (string)bill["StaffName"]);
            Assert.Equal("联系人" + t.N, (string)bill["OppContact"]);
            var lines = Post("/web/order/gsnotacpdt", t.BuyerToken, Trade.List("BillNo", 0, "Remark", "equal", "acp" + t.N));
            // The line numbers are sorted before comparing, so the server's line order is not part
            // of this check.
            Assert.Equal(new[] { 1, 2 }, Trade.Ints(lines["data"], "billSn").OrderBy(x => x));
            Assert.Equal("药品" + t.N, (string)lines["data"][0]["goodsName"]);
            Assert.Equal("", (string)lines["sql"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/order/gsnotacp", null, Trade.List("BillNo", 0)));
        }

        [Fact]
        public void DataScopeRuleOfTheRoleLimitsOrdersAndReturns()
        {
            // Both trades skip the grant, so t's role ends up with only the three permissions
            // inserted below.
            var t = Trade.Make(_app, false);
            var other = Trade.Make(_app, false);
            // the role sees only the orders and returns of the other trade's contact (JSON rule, and a SQL rule)
            foreach (var (url, type, rule) in new[] {
                ("/web/purchaseorder/purchaseorderlist", "J", "{\"op\":\"and\",\"rules\":[{\"field\":\"K.ContactId\",\"op\":\"equal\",\"value\":\"" + other.Contact + "\"}]}"),
                ("/web/purchaseorder/refund", "S", "A.SaleManId = '" + other.Staff + "'"),
                ("/web/purchaseorder/purchaseorderdtlist", "J", "{\"op\":\"and\",\"rules\":[{\"field\":\"K.ContactId\",\"op\":\"equal\",\"value\":\"" + other.Contact + "\"}]}") })
            {
                // Each path becomes a new permission row with AuthType 'O'. The next statement
                // links it to t's role with a rule and a rule type, J for a JSON rule or S for a
                // SQL condition.
                AppFixture.Exec("insert into sup_Permission (PermissionName, PermissionUrl, AuthType, IsDelete) values ('p', @u, 'O', 0)", "u", url);
                // max(Id) is taken to be the permission row inserted just before.
                AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, PermissionRule, PermissionRuleType, IsDelete) select @r, max(Id), @p, @t, 0 from sup_Permission", "r", t.RoleId, "p", rule, "t", type);
            }
            // The token is issued only after all rules are stored.
            string token = _app.TokenFor(t.BuyerId);
            // With the rules in place, t's own orders drop to zero, while the other trade's two
            // unshipped orders are visible. The same split is checked below for returns and order
            // lines.
            Assert.Equal(0, (int)Post("/web/purchaseorder/purchaseorderlist", token, Trade.List("BillNo", 1, "Remark", "equal", "order" + t.N))["total"]);
            Assert.Equal(2, (int)Post("/web/purchaseorder/purchaseorderlist", token, Trade.List("BillNo", 1, "Remark", "equal", "order" + other.N))["total"]);
            Assert.Equal(0, (int)Post("/web/purchaseorder/refund", token, Trade.List("BillNo", 1, "Remark", "equal", "out" + t.N))["total"]);
            // The SQL rule on SaleManId lets through the other trade's return. Only Out1 is
            // expected, as in the refund test.
            Assert.Equal(other.Out1, (int)Post("/web/purchaseorder/refund", token, Trade.List("BillNo", 1, "Remark", "equal", "out" + other.N))["items"].Single()["BillNo"]);
            Assert.Equal(0, (int)Post("/web/purchaseorder/purchaseorderdtlist/" + token, token, Trade.List("BillSn", 0, "BillNo", "equal", t.Order1.ToString()))["total"]);
            Assert.Equal(2, (int)Post("/web/purchaseorder/purchaseorderdtlist/" + token, token, Trade.List("BillSn", 0, "BillNo", "equal", other.Order1.ToString()))["total"]);
        }
    }
}
