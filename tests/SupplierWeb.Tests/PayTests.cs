/*
 * Tests the payables listing and the payment-plan endpoints. Covered are listing payables and
 * their lines, creating a plan from chosen payables, the rejections for repeated, settled and
 * empty selections, rollback when a write fails, per-enterprise code counters, two concurrent plan
 * requests, and the plan lists. Trade.Make builds a scenario with payable bills In1 and In2, a
 * staff member, contact, supplier and org, plus a buyer token. The Add helper posts a plan for the
 * bills it is given. Plan numbers come from the SysCode row with prefix 'F' and plan codes from a
 * billcode counter. Tests read these counters before and after a call to predict and confirm the
 * values.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TelnoNia.PublicLibrary;
using Xunit;

namespace SupplierWeb.Tests
{
    [Collection("app")]
    public class PayTests
    {
        private readonly AppFixture _app;
        public PayTests(AppFixture app) { _app = app; }

        /// <summary>
        /// The header sends PTaxAmount 0, while each line carries 100 for In1 and 200 for any other
        /// bill. A plan for In1 and In2 is therefore expected to total 300, which shows the server
        /// sums the lines.
        /// </summary>
        private JToken Add(Trade t, params int[] bills) => _app.Json(HttpMethod.Post, "/web/payplan/add", t.BuyerToken, new
        {
            ContactId = t.Contact, K_ContactId = t.Contact, SuppliersId = t.Business, PTaxAmount = 0, Remark = "pay" + t.N, PayType = "月结公账",
            apgoodsmt = bills.Select(b => new { BillNo = b, EntId = Trade.Ent, SaleManId = t.Staff, TaxAmount = b == t.In1 ? 100 : 200, OrgId = t.Org, DeptId = "D1", Remark = "ap" }).ToArray()
        });

        private static int RecNum(string sql) => (int)AppFixture.Query(sql).Rows[0][0];

        [Fact]
        public void PayablesAndTheirLinesListed()
        {
            var t = Trade.Make(_app, true, "/web/pay/getapplygoods", "/web/pay/getapplygoodsdt");
            var other = Trade.Make(_app, false);
            AppFixture.Exec("update PurOrderMT set IsPrepay='Y' where BillNo=@o", "o", other.Order2);   // a prepaid order's payable is not applied for
            // Filtering on Remark "ap"+N picks out only this trade's payables among all the rows
            // in the shared database.
            var bills = _app.Json(HttpMethod.Post, "/web/pay/getapplygoods", t.BuyerToken, Trade.List("BillNo", 0, "Remark", "equal", "ap" + t.N));
            Assert.Equal(new[] { t.In1, t.In2 }, Trade.Ints(bills["rows"], "BillNo"));
            Assert.Equal(2, (int)bills["all"]);
            var first = bills["rows"][0];
            Assert.Equal("员工" + t.N, (string)first["StaffName"]);
            Assert.Equal("联系人" + t.N, (string)first["Contact"]);
            Assert.Equal("供应商" + t.N, (string)first["BusinessName"]);
            Assert.Equal("PO" + t.Order1, (string)first["K_BillCode"]);
            // The other trade's list must hold only In1, because the payable of the order marked
            // prepaid above is left out.
            Assert.Equal(new[] { other.In1 }, Trade.Ints(_app.Json(HttpMethod.Post, "/web/pay/getapplygoods", t.BuyerToken, Trade.List("BillNo", 0, "Remark", "equal", "ap" + other.N))["rows"], "BillNo"));
            var byPrepay = _app.Json(HttpMethod.Post, "/web/pay/getapplygoods", t.BuyerToken, Trade.List("IsPrepay", 0, "Remark", "equal", "ap" + t.N));
            // The order of this sort is not under test, so the bill numbers are sorted before
            // comparing.
            Assert.Equal(new[] { t.In1, t.In2 }, Trade.Ints(byPrepay["rows"], "BillNo").OrderBy(b => b));

            var lines = _app.Json(HttpMethod.Post, "/web/pay/getapplygoodsdt", t.BuyerToken, Trade.List("PK", 1, "BillNo", "equal", t.In1.ToString()));
            // Line keys are built as BillNo_sequence, for example 501_1 and 501_2 for bill 501.
            Assert.Equal(new[] { t.In1 + "_1", t.In1 + "_2" }, lines["rows"].Select(r => (string)r["PK"]));
            Assert.Equal("药品" + t.N, (string)lines["rows"][0]["GoodsName"]);
        }

        [Fact]
        public void PaymentPlanMadeFromPayablesOnceOnly()
        {
            var t = Trade.Make(_app, true, "/web/payplan/add");
            // Both counters are read before the call. The plan should get number recNo+1 and code
            // "PJH07" followed by codeNo+1 padded to eight digits, so codeNo 41 gives
            // PJH0700000042.
            int recNo = RecNum("select RecNum from SysCode where Prefix='F'");
            int codeNo = RecNum("select RecNum from billcode where ruleid='6wfq837d3f6vfdxd'");
            var made = Add(t, t.In1, t.In2);
            Assert.True((bool)made["result"], made.ToString());
            int bill = recNo + 1;
            var plan = AppFixture.Query("select * from PlanMT where BillNo=" + bill).Rows.Cast<DataRow>().Single();
            Assert.Equal("PJH07" + (codeNo + 1).ToString("00000000"), plan["BillCode"]);
            Assert.Equal(300m, plan["PTaxAmount"]);
            Assert.Equal(t.Org, plan["PayOrgId"]);                     // the caller's branch
            Assert.Equal("pay" + t.N, plan["Remark"]);
            Assert.Equal(new[] { t.In1, t.In2 }, AppFixture.Query("select RfBillNo from PlanBillDT where BillNo=" + bill + " order by BillSn").Rows.Cast<DataRow>().Select(r => (int)r[0]));
            Assert.Equal(3, AppFixture.Query("select * from PlanGoodsDT where BillNo=" + bill).Rows.Count);
            // Creating a plan also writes exactly one formreview row for it.
            Assert.Equal(1, AppFixture.Query("select * from formreview where BillNo=" + bill).Rows.Count);
            // Both payables are flagged K_IsApplyP='Y', which is what makes the repeated request
            // below fail.
            Assert.Equal(2, AppFixture.Query("select * from APGoodsMT where K_IsApplyP='Y' and BillNo in (" + t.In1 + "," + t.In2 + ")").Rows.Count);
            // The number counter moved by exactly one.
            Assert.Equal(bill, RecNum("select RecNum from SysCode where Prefix='F'"));

            // a bill already in a plan, a settled bill, no bill: the action's own answers, no new plan
            var again = Add(t, t.In1);
            // A rejection sets result false and carries its text in "planid".
            Assert.False((bool)again["result"]);
            Assert.Equal("已经申请付款的不能重复申请付款", (string)again["planid"]);
            var other = Trade.Make(_app, false);
            // The other trade borrows this buyer's token, so its request is made by the same
            // caller.
            other.BuyerToken = t.BuyerToken;
            AppFixture.Exec("update APGoodsMT set IsSettle='Y' where BillNo=@b", "b", other.In1);
            Assert.Equal("已经申请付款的不能重复申请付款", (string)Add(other, other.In1)["planid"]);
            // With no bills at all, the text comes back in "msg" instead of "planid".
            Assert.Equal("没有选择应付单据", (string)Add(t)["msg"]);
            // None of the rejected attempts took a plan number.
            Assert.Equal(bill, RecNum("select RecNum from SysCode where Prefix='F'"));
        }

        [Fact]
        public void PaymentPlanOfBillsWithoutOrOfSeveralSalesmen()
        {
            // a bill without its salesman: the plan takes the receipt's salesman
            var t = Trade.Make(_app, true, "/web/payplan/add");
            // Local helpers let this test set SaleManId per bill, including null, instead of using
            // Add's fixed staff.
            object Bill(int b, string staff) => new { BillNo = b, EntId = Trade.Ent, SaleManId = staff, TaxAmount = 100, OrgId = t.Org, DeptId = "D1" };
            JToken Plan(params object[] bills) => _app.Json(HttpMethod.Post, "/web/payplan/add", t.BuyerToken, new { ContactId = t.Contact, K_ContactId = t.Contact, SuppliersId = t.Business, PTaxAmount = 0, Remark = "pay" + t.N, PayType = "月结公账", apgoodsmt = bills });
            Assert.True((bool)Plan(Bill(t.In1, null))["result"]);
            Assert.Equal(t.Staff, AppFixture.Query("select M.SaleManId from PlanMT M join PlanBillDT D on D.BillNo=M.BillNo where D.RfBillNo=" + t.In1).Rows[0][0]);

            // two salesmen, the first one's bill already settled: the failure is answered
            AppFixture.Exec("update APGoodsMT set IsSettle='Y' where BillNo=@b", "b", t.In2);
            var t2 = Trade.Make(_app, false);
            // The first bill is settled, so the whole two-bill request fails, even though the
            // second bill is still open.
            var failed = Plan(Bill(t.In2, t.Staff), Bill(t2.In1, t2.Staff));
            Assert.False((bool)failed["result"]);
            Assert.Equal("已经申请付款的不能重复申请付款", (string)failed["planid"]);
        }

        [Fact]
        public void PaymentPlanRowsWrittenInOneTransaction()
        {
            var t = Trade.Make(_app, true, "/web/payplan/add");
            // This is the number the next plan would take, read from the counter.
            int bill = RecNum("select RecNum from SysCode where Prefix='F'") + 1;
            AppFixture.Exec("insert into PlanMT (BillNo, EntId, Remark) values (@b, @e, 'taken')", "b", bill, "e", Trade.Ent);   // the number the plan will get is taken
            var failed = Add(t, t.In1);
            Assert.False((bool)failed["result"]);
            // On failure "planid" carries a non-empty error text instead of an id.
            Assert.NotEqual("", (string)failed["planid"]);
            // The review row, the bill lines and the payable's applied flag are all absent
            // afterwards. Nothing written before the failure survives.
            Assert.Equal(0, AppFixture.Query("select * from formreview where BillNo=" + bill).Rows.Count);
            Assert.Equal(0, AppFixture.Query("select * from PlanBillDT where BillNo=" + bill).Rows.Count);
            Assert.Equal(0, AppFixture.Query("select * from APGoodsMT where K_IsApplyP='Y' and BillNo=" + t.In1).Rows.Count);
        }

        [Fact]
        public void PaymentPlanCodeCountsOnTheEnterprisesOwnCounter()
        {
            var t = Trade.Make(_app, true, "/web/payplan/add");
            string other = "F" + t.N;   // another enterprise's counter of the same rule
            AppFixture.Exec("insert into billcode (ruleid, EntId, RecNum) values ('6wfq837d3f6vfdxd', @e, 500)", "e", other);
            int codeNo = RecNum("select RecNum from billcode where ruleid='6wfq837d3f6vfdxd' and EntId='" + Trade.Ent + "'");
            Assert.True((bool)Add(t, t.In1)["result"]);
            // The value is read and the extra counter deleted before asserting, so a failed
            // assertion does not leave the row behind.
            int otherNo = RecNum("select RecNum from billcode where EntId='" + other + "'");
            AppFixture.Exec("delete from billcode where EntId=@e", "e", other);
            Assert.Equal(500, otherNo);
            // Incrementing the other enterprise's counter would have left it above 500. Instead
            // the code follows this enterprise's own counter.
            Assert.Equal("PJH07" + (codeNo + 1).ToString("00000000"), AppFixture.Query("select BillCode from PlanMT where Remark='pay" + t.N + "'").Rows[0][0]);
        }

        [Fact]
        public void TwoPaymentPlansAtOnceGetTwoNumbers()
        {
            var t1 = Trade.Make(_app, true, "/web/payplan/add");
            var t2 = Trade.Make(_app, false);
            t2.BuyerToken = t1.BuyerToken;
            using (var conn = new SqlConnection(DataAccess.ConnectionString))
            {
                conn.Open();
                // The no-op update takes a row lock on the 'F' counter and holds it until the
                // commit, so both plan requests block on it.
                var tran = conn.BeginTransaction();   // the number counter is busy while both requests start
                new SqlCommand("update SysCode set RecNum = RecNum where Prefix='F'", conn, tran).ExecuteNonQuery();
                var both = new[] { t1, t2 }.Select(t => Task.Run(() => Add(t, t.In1))).ToArray();
                // The loop polls for two lock-waiting transactions on SysCode, for at most 100 ×
                // 200 ms = 20 s, and then releases the lock.
                for (int i = 0; i < 100 && RecNum("select count(*) from information_schema.innodb_trx where trx_state='LOCK WAIT' and trx_query like '%SysCode%'") < 2; i++)
                    Thread.Sleep(200);   // until both wait for the counter (the database stand-in runs on MariaDB)
                tran.Commit();
                // Both requests must succeed once the lock is gone.
                Assert.All(both, b => Assert.True((bool)b.Result["result"], b.Result.ToString()));
            }
            var bills = AppFixture.Query("select BillNo from PlanMT where Remark in ('pay" + t1.N + "', 'pay" + t2.N + "')").Rows.Cast<DataRow>().Select(r => (int)r[0]);
            // Two plans made at the same time must still receive different numbers.
            Assert.Equal(2, bills.Distinct().Count());
        }

        [Fact]
        public void PaymentPlansBillLinesAndGoodsLinesListed()
        {
            int bill = AppFixture.NewId();
            AppFixture.Exec("insert into PlanMT (BillNo, EntId, BillCode, Remark) values (@b, @e, @c, @r)", "b", bill, "e", Trade.Ent, "c", "PJH" + bill, "r", "plan" + bill);
            foreach (int sn in new[] { 1, 2 })
            {
                // Bill lines use RfBillNo bill+sn and TaxAmount 100×sn, giving 100 and 200.
                AppFixture.Exec("insert into PlanBillDT (BillNo, BillSn, EntId, RfBillNo, TaxAmount) values (@b, @s, @e, @r, @a)", "b", bill, "s", sn, "e", Trade.Ent, "r", bill + sn, "a", 100 * sn);
                // Both goods lines point at bill+1, and the @s value is reused for both BillSn and
                // RfBillSn.
                AppFixture.Exec("insert into PlanGoodsDT (BillNo, BillSn, EntId, RfBillNo, RfBillSn, TaxAmount) values (@b, @s, @e, @r, @s, @a)", "b", bill, "s", sn, "e", Trade.Ent, "r", bill + 1, "a", 10 * sn);
            }
            // These list routes are called without a token, and their responses use camelCase
            // property names.
            var plans = _app.Json(HttpMethod.Post, "/web/payplan/getData", null, Trade.List("BillNo", 0, "Remark", "equal", "plan" + bill));
            Assert.Equal("PJH" + bill, (string)plans["rows"].Single()["billCode"]);
            var bills = _app.Json(HttpMethod.Post, "/web/payplan/getDataBill", null, Trade.List("BillSn", 0, "BillNo", "equal", bill.ToString()));
            Assert.Equal(new[] { 2, 1 }, Trade.Ints(bills["rows"], "billSn"));   // sortDirection 0 is descending here
            // The first row is BillSn 2, so its amount is 200.
            Assert.Equal(200m, (decimal)bills["rows"][0]["taxAmount"]);
            var goods = _app.Json(HttpMethod.Post, "/web/payplan/getDataDT", null, Trade.List("BillSn", 1, "BillNo", "equal", bill.ToString()));
            Assert.Equal(new[] { 1, 2 }, Trade.Ints(goods["rows"], "rfBillSn"));
            Assert.Equal(2, (int)goods["total"]);
        }
    }
}
