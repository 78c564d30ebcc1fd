/*
 * These tests exercise the supplier push workflow end to end over HTTP. PushWorld seeds a
 * purchaser, two WeChat-bound supplier accounts with their companies and contacts, three low-stock
 * goods and the price links, then grants the routes a test needs. A push (PushNow) creates one
 * record per supplier account with a line per carried goods. Suppliers submit feedback, the
 * purchaser saves it to a plan, and the supplier confirms it into an order or sends it back.
 * Cancel, delete and listing endpoints work on the same records. Results are read back through
 * direct SQL, the WeChat client's log file and the in-process Quartz scheduler.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Threading;
using Quartz;
using Quartz.Impl;
using System.IO;
using System.Linq;
using System.Net.Http;
using JCSoft.WX.Framework.Api;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>
    /// A purchaser, two supplier accounts (contacts C1/C2 of companies B1/B2, bound to WeChat) and three low-stock goods:
    /// C1 carries G1, G2; C2 carries G3 and (dearer) G1. The purchaser's role may push (PushNow) and call the given paths,
    /// the suppliers' role the given /web/supply… paths.
    /// </summary>
    public class PushWorld
    {
        /// <summary>
        /// Every seeded row uses this enterprise id, and the billcode query below filters on the
        /// same literal.
        /// </summary>
        public const string Ent = "E1WB67UEYPG";
        /// <summary>
        /// Account ids: Buyer has role 1; Sup1 and Sup2 have role 3.
        /// </summary>
        public int Buyer, Sup1, Sup2;
        /// <summary>
        /// Staff, B1, C1, O1 and O2 share the suffix n, so tests recover n with Staff.Substring(1)
        /// to rebuild seeded names such as "供1"+n.
        /// </summary>
        public string Staff, B1, B2, C1, C2, O1, O2;
        /// <summary>
        /// Goods ids; G[0] is carried by both contacts, G[1] only by C1 and G[2] only by C2.
        /// </summary>
        public string[] G;
        /// <summary>
        /// Login tokens for the purchaser, Sup1 and Sup2.
        /// </summary>
        public string TBuyer, T1, T2;

        /// <summary>
        /// Inserts run in dependency order: accounts, staff and companies first, then the low-stock
        /// goods, then Carry, which copies each goods row from sup_PushStorLimit.
        /// </summary>
        public PushWorld(AppFixture app, params string[] paths)
        {
            int n = AppFixture.NewId();
            // B2 and C2 take fresh ids, unlike B1 and C1, so their names carry a different number
            // than n.
            Staff = "S" + n; B1 = "B" + n; B2 = "B" + AppFixture.NewId(); C1 = "C" + n; C2 = "C" + AppFixture.NewId();
            // These open ids are stored on the supplier accounts and on the contacts' FocusMicNo;
            // tests search for them in the WeChat log.
            O1 = "o1-" + n; O2 = "o2-" + n;
            G = new[] { "G" + AppFixture.NewId(), "G" + AppFixture.NewId(), "G" + AppFixture.NewId() };
            Buyer = Account("采购" + n, 1, null, Staff);
            Sup1 = Account("供1" + n, 3, O1, null);
            Sup2 = Account("供2" + n, 3, O2, null);
            AppFixture.Exec("insert into StaffDoc (STAFFID, ENTID, STAFFNAME) values (@s, @e, @n)", "s", Staff, "e", Ent, "n", "采购员" + n);
            Company(B1, C1, Sup1, O1);
            Company(B2, C2, Sup2, O2);
            for (int i = 0; i < 3; i++)
            {
                // The gap and the purchase total are both 10·(i+1), so G[0], G[1] and G[2] get 10,
                // 20 and 30.
                AppFixture.Exec("insert into sup_PushStorLimit (GoodsId, EntId, GoodsCode, GoodsName, StoreGapNum, PurchaseTotalNum) values (@g, @e, @c, @n, @gap, @gap)",
                    "g", G[i], "e", Ent, "c", "code" + i, "n", "药" + i + "-" + n, "gap", 10m * (i + 1));
                // The pack id is "P" plus the goods id's digits, with unit 盒 as the base pack;
                // plans and supplier lists read it back.
                AppFixture.Exec("insert into PGPrice (PackId, EntId, GoodsId, unit, Meas, IsBase) values (@p, @e, @g, '盒', 1, 'Y')", "p", "P" + G[i].Substring(1), "e", Ent, "g", G[i]);
            }
            // Price goes to LastPrice and K_Price, and price+1 goes to PurPrice. So C1 has G[0] at
            // 5/6 and G[1] at 8/9, and C2 has G[2] at 3/4 and G[0] at 7/8.
            Carry(G[0], C1, B1, Sup1, 5m);
            Carry(G[1], C1, B1, Sup1, 8m);
            Carry(G[2], C2, B2, Sup2, 3m);
            Carry(G[0], C2, B2, Sup2, 7m);
            // Role 1 always receives saveandpush, so PushNow works even when no paths are passed.
            AppFixture.Grant(1, paths.Where(p => !p.StartsWith("/web/supply")).Append("/web/pushall/saveandpush").ToArray());
            // Only paths starting with /web/supply go to the supplier role; this array may be
            // empty.
            AppFixture.Grant(3, paths.Where(p => p.StartsWith("/web/supply")).ToArray());
            TBuyer = app.TokenFor(Buyer); T1 = app.TokenFor(Sup1); T2 = app.TokenFor(Sup2);
        }

        private int Account(string name, int role, string openid, string staff)
        {
            AppFixture.Exec("insert into sup_Account (AccountName, AccountPassWord, AccountRealName, RoleId, WxOpenId, PurStaffId, IsDelete) values (@n, '1', @n, @r, @o, @s, 0)",
                "n", name, "r", role, "o", openid, "s", staff);
            // The account id is read back by its name, which the suffix n makes unique.
            return (int)AppFixture.Query("select Id from sup_Account where AccountName='" + name + "'").Rows[0][0];
        }

        private void Company(string b, string c, int user, string openid)
        {
            AppFixture.Exec("insert into BusinessDoc (EntId, BusinessId, BusinessCode, BusinessName, Is_Supp) values (@e, @b, @b, @n, 'Y')", "e", Ent, "b", b, "n", "公司" + b);
            // UserId holds the supplier account id as text, tying the contact to its login
            // account.
            AppFixture.Exec("insert into ContactDoc (ContactId, EntId, BusinessId, ContactCode, Contact, isyw, IsSaleDelegate, Beactive, FocusMicNo, UserId) values (@c, @e, @b, @c, @n, 'Y', 'N', 'Y', @o, @u)",
                "c", c, "e", Ent, "b", b, "n", "联系人" + c, "o", openid, "u", user.ToString());
        }

        private void Carry(string g, string c, string b, int user, decimal price)
        {
            // The select copies the goods name and enterprise from the low-stock row, so the goods
            // must already be in sup_PushStorLimit. SaleManId is the purchaser's staff id.
            AppFixture.Exec("insert into sup_PushContactWithGoods (GoodsId, ContactId, LastPrice, BusinessId, Contact, ContactCode, UserId, EntId, BusinessCode, BusinessName, SuppliersId, GoodsName, PurPrice, SaleManId, SysDates1) " +
                "select GoodsId, @c, @p, @b, @c, @c, @u, EntId, @b, @b, @b, GoodsName, @p + 1, @s, '2024-01-01' from sup_PushStorLimit where GoodsId=@g",
                "g", g, "c", c, "b", b, "u", user.ToString(), "p", price, "s", Staff);
            // PushFlag starts at 'N'; the tests expect a push to set it to 'Y' and a cancel or
            // delete to reset it.
            AppFixture.Exec("insert into K_ContactSp (EntId, ContactId, GoodsId, SuppliersId, PushFlag, K_Price, SaleManId) values (@e, @c, @g, @b, 'N', @p, @s)",
                "e", Ent, "c", c, "g", g, "b", b, "p", price, "s", Staff);
        }

        /// <summary>
        /// A paging request body with a single GoodsId-equals filter on goods i.
        /// </summary>
        public object GoodsFilter(int i) => new { filters = new[] { new { field = "GoodsId", operate = "equal", value = G[i] } }, pageIndex = 1, pageSize = 10, sortField = "Id", sortDirection = 1, sumFields = new string[0] };

        /// <summary>Push the three goods now, as the purchaser; the records of Sup1 and Sup2.</summary>
        public (string R1, string R2) PushNow(AppFixture app)
        {
            // Pushes all three goods with no explicit contacts and checkAll false, as the
            // purchaser.
            var res = app.Json(HttpMethod.Post, "/web/pushall/saveandpush", TBuyer, new { goodsIds = G, contactws = new object[0], checkAll = false });
            Assert.True((bool)res["row"], res.ToString());
            // Record reads the first row only, so this assumes one record per supplier account;
            // the salesman test reads the records itself.
            return (Record(Sup1), Record(Sup2));
        }

        public string Record(int sup) => AppFixture.Query("select Id from sup_PushRecord where PushAccountId=" + sup).Rows[0][0].ToString();

        /// <summary>
        /// Ordered by GoodsId so tests can index lines with Rows[0] and Rows[1]; the plan
        /// assertions expect G[0]'s line first.
        /// </summary>
        public DataTable Lines(string record) => AppFixture.Query("select * from sup_PushFeedback where PushRecordId='" + record + "' order by GoodsId");

        public string Flag(string g, string c) => (string)AppFixture.Query("select PushFlag from K_ContactSp where GoodsId='" + g + "' and ContactId='" + c + "'").Rows[0][0];
    }

    [Collection("app")]
    public class PushTests
    {
        private readonly AppFixture _app;
        public PushTests(AppFixture app) { _app = app; }

        /// <summary>
        /// Builds a scheduler factory with the default scheduler name. The job and trigger
        /// assertions rely on this returning the scheduler that holds the app's jobs.
        /// </summary>
        private static IScheduler Scheduler() => new StdSchedulerFactory(new NameValueCollection { { "quartz.serializer.type", "binary" } }).GetScheduler().Result;

        /// <summary>
        /// Casts to the concrete ApiClient to reach its LogPath. Tests split the log text on
        /// newlines and match one sent message per line.
        /// </summary>
        private string WxLog() => File.ReadAllText(((ApiClient)_app.Services.GetRequiredService<IApiClient>()).LogPath);

        [Fact]
        public void PendingContactsListTheSuppliersOfALowStockGoods()
        {
            var w = new PushWorld(_app, "/web/pushall/pendingcontacts", "/web/user/pendingcontacts");
            // G[0] is carried by both contacts, so two pending rows come back, each with G[0]'s
            // gap of 10.
            var res = _app.Json(HttpMethod.Post, "/web/pushall/pendingcontacts", w.TBuyer, w.GoodsFilter(0));
            Assert.True(2 == (int)res["total"], res.ToString());
            var rows = res["rows"].OrderBy(r => (string)r["ContactId"]).ToList();
            Assert.Equal(new[] { w.C1, w.C2 }, rows.Select(r => (string)r["ContactId"]));
            Assert.All(rows, r => Assert.Equal(10m, (decimal)r["StoreGapNum"]));

            // This endpoint returns the same contacts under "list" rather than "rows".
            var user = _app.Json(HttpMethod.Post, "/web/user/pendingcontacts", w.TBuyer, w.GoodsFilter(0));
            Assert.Equal(new[] { w.C1, w.C2 }, user["list"].Select(r => (string)r["ContactId"]).OrderBy(c => c));
            Assert.Equal(2, (int)user["total"]);

            // Refused returns the redirect target for a request sent without a token.
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/pushall/pendingcontacts", null, w.GoodsFilter(0)));
        }

        [Fact]
        public void SaveAndPushMakesRecordsLinesFlagsNoticesAndTheTwelveHourCancel()
        {
            // No extra paths: only saveandpush is granted.
            var w = new PushWorld(_app);
            var (r1, r2) = w.PushNow(_app);
            var l1 = w.Lines(r1);
            // Sup1's record has lines for G[0] and G[1], and Sup2's for G[2] and G[0].
            Assert.Equal(2, l1.Rows.Count);
            Assert.Equal(2, w.Lines(r2).Rows.Count);
            Assert.Equal(0, (int)l1.Rows[0]["State"]);
            // New lines start with a zero quantity; the supplier fills it in when submitting
            // feedback.
            Assert.Equal(new[] { 0m, 0m }, l1.Rows.Cast<DataRow>().Select(r => (decimal)r["StoreGapNum"]));
            Assert.Equal("Y", w.Flag(w.G[0], w.C1));
            Assert.Equal("Y", w.Flag(w.G[2], w.C2));
            Assert.Contains(WxLog().Split('\n'), x => x.Contains("listdata?RecordId=" + r1) && x.Contains(w.O1));
            Assert.Contains(WxLog().Split('\n'), x => x.Contains("listdata?RecordId=" + r2) && x.Contains(w.O2));
            // Four confirm rows, one per line across the two records.
            Assert.Equal(4, AppFixture.Query("select * from sup_PushConfirmRecord where PushRecordId in ('" + r1 + "','" + r2 + "')").Rows.Count);
            var sched = Scheduler();
            ITrigger cancel = null;
            // Polls for up to 50×100 ms, because the cancel trigger appears some time after the
            // push returns.
            for (int i = 0; i < 50 && cancel == null; i++, Thread.Sleep(100))
                cancel = sched.GetTriggersOfJob(new JobKey("job_" + r2, "CancelRecord")).Result.SingleOrDefault();
            // The cancel fires about twelve hours after the push; the 11.9 h lower bound leaves
            // six minutes of slack.
            Assert.InRange(cancel.GetNextFireTimeUtc().Value - DateTimeOffset.UtcNow, TimeSpan.FromHours(11.9), TimeSpan.FromHours(12));
            var daily = sched.GetJobDetail(new JobKey("job_AllPush", "adminPushGroup")).Result;
            // The daily job may not exist, hence the null fallback; if it does exist, its filter
            // must not list the pushed goods.
            Assert.DoesNotContain(w.G[0], daily?.JobDataMap.GetString("FilterLimit") ?? "");

            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/pushall/saveandpush", null, new { goodsIds = w.G, contactws = new object[0] }));
        }

        [Fact]
        public void EachSalesmansRecordIsNoticedWithItsOwnGoods()
        {
            var w = new PushWorld(_app);
            // Giving G[1]/C1 a different salesman id splits Sup1's goods across two salesmen.
            AppFixture.Exec("update sup_PushContactWithGoods set SaleManId=@s where GoodsId=@g and ContactId=@c", "s", "T" + w.Staff.Substring(1), "g", w.G[1], "c", w.C1);
            w.PushNow(_app);
            var records = AppFixture.Query("select Id from sup_PushRecord where PushAccountId=" + w.Sup1).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
            // Sup1 now has one record per salesman, each holding a single line.
            Assert.Equal(2, records.Count);
            foreach (string r in records)
            {
                string goods = (string)w.Lines(r).Rows.Cast<DataRow>().Single()["GoodsName"];
                // Exactly one notice per record, and its keyword1 must carry that record's own
                // goods name.
                Assert.Contains("\"keyword1\":{\"value\":\"" + goods + "\"}", WxLog().Split('\n').Single(x => x.Contains("listdata?RecordId=" + r)));
            }
        }

        [Fact]
        public void FeedbackPlanAndOrderFollowTheWholePath()
        {
            var w = new PushWorld(_app, "/web/supplypush/editfeedback", "/web/pushall/savetoplan", "/web/supplypush/confirmfeedback");
            var (r1, _) = w.PushNow(_app);
            var lines = w.Lines(r1);
            // l0 and l1 are the line ids of G[0] and G[1], in GoodsId order.
            string l0 = lines.Rows[0]["Id"].ToString(), l1 = lines.Rows[1]["Id"].ToString();
            // The supplier offers all 10 of l0 but only 5 of l1's 20.
            var sub = _app.Json(HttpMethod.Post, "/web/supplypush/editfeedback", w.T1, new
            {
                Id = r1,
                pfbs = new[]
                {
                    new { Id = l0, StoreGapNum = 10, PurchaseTotalNum = 10, Feedback = "有货", SuppliersId = w.B1, BusinessId = w.B1, BusinessCode = w.B1, BusinessName = "x", ContactId = w.C1, PushAccountId = w.Sup1 },
                    new { Id = l1, StoreGapNum = 5, PurchaseTotalNum = 20, Feedback = "只有5", SuppliersId = w.B1, BusinessId = w.B1, BusinessCode = w.B1, BusinessName = "x", ContactId = w.C1, PushAccountId = w.Sup1 }
                }
            });
            Assert.True((bool)sub["result"], sub.ToString());
            lines = w.Lines(r1);
            // The full line is expected in state 1 and the short one in state 2, with the record
            // itself in state 1.
            Assert.Equal(new[] { 1, 2 }, lines.Rows.Cast<DataRow>().Select(r => (int)r["State"]));
            Assert.Equal(1, (int)AppFixture.Query("select State from sup_PushRecord where Id='" + r1 + "'").Rows[0][0]);

            // OrgId is "O" plus B1's digits; the same id gets an OrgDoc row further down for the
            // order code.
            var plan = _app.Json(HttpMethod.Post, "/web/pushall/savetoplan", w.TBuyer, new
            {
                Id = r1, LoginAccountId = w.Buyer.ToString(), OrgId = "O" + w.B1.Substring(1), DeptId = "D1",
                pfbs = new[]
                {
                    new { Id = l0, CentPayMd = 2, ReceiptMd = 2, RequestDate = "2030-01-02", Remark = "急", StoreGapNum = 10, PrepayAmt = 0, IsPrepayI = 0, OppContId = w.C1 },
                    new { Id = l1, CentPayMd = 2, ReceiptMd = 2, RequestDate = "2030-01-02", Remark = "急", StoreGapNum = 5, PrepayAmt = 0, IsPrepayI = 0, OppContId = w.C1 }
                }
            });
            Assert.Equal(1, (int)plan["row"]);
            var mt = AppFixture.Query("select * from PurPlanMT where PushRecordId='" + r1 + "'");
            Assert.Single(mt.Rows);
            Assert.Equal(w.B1, mt.Rows[0]["SuppliersId"]);
            // PurObj holds the supplier's account id, not the contact.
            Assert.Equal(w.Sup1, (int)mt.Rows[0]["PurObj"]);
            Assert.Equal("2030-01-02", mt.Rows[0]["EndDate"]);
            int planNo = (int)mt.Rows[0]["BillNo"];
            var dt = AppFixture.Query("select * from PurPlanDT where BillNo=" + planNo + " order by GoodsId");
            // Quantities come from the planned StoreGapNum of each line.
            Assert.Equal(new[] { 10m, 5m }, dt.Rows.Cast<DataRow>().Select(r => (decimal)r["Num"]));
            // Prices are the seeded LastPrice/K_Price values 5 and 8, not the PurPrice values 6
            // and 9.
            Assert.Equal(new[] { 5m, 8m }, dt.Rows.Cast<DataRow>().Select(r => (decimal)r["Price"]));
            Assert.Equal("P" + w.G[0].Substring(1), dt.Rows[0]["PackId"]);
            Assert.Equal(new[] { 3, 3 }, w.Lines(r1).Rows.Cast<DataRow>().Select(r => (int)r["State"]));
            Assert.Equal(3, (int)AppFixture.Query("select State from sup_PushRecord where Id='" + r1 + "'").Rows[0][0]);
            Assert.Contains(WxLog().Split('\n'), x => x.Contains("confirmorder?RecordId=" + r1) && x.Contains(w.O1));
            // A second save of the same record must not create another plan.
            var again = _app.Json(HttpMethod.Post, "/web/pushall/savetoplan", w.TBuyer, new { Id = r1, LoginAccountId = w.Buyer.ToString() });
            Assert.Equal(0, (int)again["row"]);

            // ORGNO '07' becomes the middle part of the order's bill code.
            AppFixture.Exec("insert into OrgDoc (ORGID, ENTID, ORGNO, BEACTIVE) values (@o, @e, '07', 'Y')", "o", "O" + w.B1.Substring(1), "e", PushWorld.Ent);
            // The counters are read before the order is made, so the assertions below can expect
            // each to advance by one.
            int recNo = (int)AppFixture.Query("select RecNum from SysCode where Prefix='F'").Rows[0][0];
            int codeNo = (int)AppFixture.Query("select RecNum from billcode where ruleid='5x80rrxrb24q2ktt' and EntId='E1WB67UEYPG'").Rows[0][0];
            // The route carries the supplier's token and the target stage, 4.
            var order = _app.Json(HttpMethod.Post, "/web/supplypush/confirmfeedback/" + w.T1 + "/4", w.T1, new
            {
                Id = r1, pfbs = new[] { new { Id = l0, ReceiptMd = 1, RequestDate = "2030-02-03" }, new { Id = l1, ReceiptMd = 1, RequestDate = "2030-02-03" } }
            });
            Assert.True((bool)order["staffResult"], order.ToString());
            var omt = AppFixture.Query("select * from PurOrderMT where ReBillNo=" + planNo);
            Assert.Single(omt.Rows);
            // The order's BillNo is the SysCode 'F' counter plus one, and that new value is stored
            // back.
            Assert.Equal(recNo + 1, (int)omt.Rows[0]["BillNo"]);
            // The code is "PDD", then ORGNO, then the billcode counter plus one padded to eight
            // digits. For example, counter 41 gives "PDD0700000042".
            Assert.Equal("PDD" + "07" + (codeNo + 1).ToString("D8"), omt.Rows[0]["BillCode"]);
            Assert.Equal(recNo + 1, (int)AppFixture.Query("select RecNum from SysCode where Prefix='F'").Rows[0][0]);
            Assert.Single(AppFixture.Query("select * from formreview where BillNo=" + (recNo + 1)).Rows);
            Assert.Equal(w.B1, omt.Rows[0]["SuppliersId"]);
            var odt = AppFixture.Query("select * from PurOrderDT where BillNo=" + omt.Rows[0]["BillNo"] + " order by BillSn");
            Assert.Equal(2, odt.Rows.Count);
            // Once ordered, both lines and the record move to state 4, and the record is flagged
            // HasOrder.
            Assert.Equal(new[] { 4, 4 }, w.Lines(r1).Rows.Cast<DataRow>().Select(r => (int)r["State"]));
            var rec = AppFixture.Query("select State, HasOrder from sup_PushRecord where Id='" + r1 + "'").Rows[0];
            Assert.Equal(4, (int)rec["State"]);
            Assert.Equal(1, (int)rec["HasOrder"]);
        }

        /// <summary>
        /// A paging body with at most one equals filter, 20 rows, and sort direction 0.
        /// </summary>
        private static object Page(string field = null, string value = null, string sort = "GoodsId") => new
        {
            filters = field == null ? new object[0] : new object[] { new { field, operate = "equal", value } },
            pageIndex = 1, pageSize = 20, sortField = sort, sortDirection = 0, sumFields = new string[0]
        };

        /// <summary>
        /// Rebuilds a feedback line from its database row for submission, replacing only the
        /// quantity and the feedback text.
        /// </summary>
        private static object Line(DataRow l, int gap, string feedback = "") => new
        {
            Id = l["Id"].ToString(), PushRecordId = l["PushRecordId"].ToString(), StoreGapNum = gap, PurchaseTotalNum = l["PurchaseTotalNum"], Feedback = feedback,
            SuppliersId = l["SuppliersId"], BusinessId = l["BusinessId"], BusinessCode = l["BusinessCode"], BusinessName = l["BusinessName"],
            ContactId = l["ContactId"], GoodsId = l["GoodsId"], PushAccountId = l["PushAccountId"]
        };

        private JToken Submit(string token, string record, params object[] lines) =>
            _app.Json(HttpMethod.Post, "/web/supplypush/editfeedback", token, new { Id = record, pfbs = lines });

        [Fact]
        public void DailyPushIsScheduledAndRemembered()
        {
            var w = new PushWorld(_app, "/web/pushall/push");
            // Only the time of day in start is used for the schedule.
            var res = _app.Json(HttpMethod.Post, "/web/pushall/push", w.TBuyer, new { start = "2030-01-01 03:04:05", goodsIds = w.G, contactws = new object[0], checkAll = false });
            Assert.True((int)res["row"] >= 1, res.ToString());
            var task = AppFixture.Query("select * from sup_TimeTask where JobKey='AllPush' and Type='PushSupRecord'");
            Assert.Single(task.Rows);
            Assert.Contains(w.G[1], (string)task.Rows[0]["Extentsion"]);
            // The hour is stored as text, and the extension column carries the goods list.
            Assert.Equal("3", task.Rows[0]["Hour"]);
            var sched = Scheduler();
            var trigger = (ICronTrigger)sched.GetTriggersOfJob(new JobKey("job_AllPush", "adminPushGroup")).Result.Single();
            // Quartz cron fields start with seconds, so 03:04:05 becomes "5 4 3 * * ?" and the job
            // runs daily.
            Assert.Equal("5 4 3 * * ?", trigger.CronExpressionString);
            Assert.Contains(w.G[1], sched.GetJobDetail(new JobKey("job_AllPush", "adminPushGroup")).Result.JobDataMap.GetString("FilterLimit"));
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/pushall/push", null, new { start = "2030-01-01 03:04:05" }));
        }

        [Fact]
        public void CancelRecordCancelsAndRestoresARecordWithItsLinesAndFlags()
        {
            var w = new PushWorld(_app, "/web/pushall/cancelrecord");
            var (r1, _) = w.PushNow(_app);
            // IsCancel "1" cancels the record and its lines and resets the goods flag to 'N'.
            var res = _app.Json(HttpMethod.Post, "/web/pushall/cancelrecord", w.TBuyer, new { Id = r1, PushAccountId = w.Sup1.ToString(), IsCancel = "1" });
            Assert.True((bool)res["row"], res.ToString());
            Assert.Equal(1, (int)AppFixture.Query("select IsCancel from sup_PushRecord where Id='" + r1 + "'").Rows[0][0]);
            Assert.All(w.Lines(r1).Rows.Cast<DataRow>(), l => Assert.Equal(1, (int)l["IsCancel"]));
            Assert.Equal("N", w.Flag(w.G[1], w.C1));
            // IsCancel "0" reverses it, restoring both the cancel marks and the 'Y' flag.
            _app.Json(HttpMethod.Post, "/web/pushall/cancelrecord", w.TBuyer, new { Id = r1, PushAccountId = w.Sup1.ToString(), IsCancel = "0" });
            Assert.Equal(0, (int)AppFixture.Query("select IsCancel from sup_PushRecord where Id='" + r1 + "'").Rows[0][0]);
            Assert.All(w.Lines(r1).Rows.Cast<DataRow>(), l => Assert.Equal(0, (int)l["IsCancel"]));
            Assert.Equal("Y", w.Flag(w.G[1], w.C1));
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/pushall/cancelrecord", null, new { Id = r1 }));
        }

        [Fact]
        public void CancelPushWithdrawsTheFlagsOfARecordsGoods()
        {
            var w = new PushWorld(_app, "/web/pushall/cancelPush");
            var (_, r2) = w.PushNow(_app);
            // Cancelling Sup2's record resets only C2's flags; C1's flag for the shared G[0] stays
            // 'Y'.
            var res = _app.Json(HttpMethod.Post, "/web/pushall/cancelPush", w.TBuyer, new { Id = r2, PushAccountId = w.Sup2.ToString(), IsCancel = "1" });
            Assert.True((bool)res["row"], res.ToString());
            Assert.Equal("N", w.Flag(w.G[2], w.C2));
            Assert.Equal("N", w.Flag(w.G[0], w.C2));
            Assert.Equal("Y", w.Flag(w.G[0], w.C1));
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/pushall/cancelPush", null, new { Id = r2 }));
        }

        [Fact]
        public void DeleteRemovesRecordsAndLinesAndClearsFlags()
        {
            var w = new PushWorld(_app, "/web/pushall/delete");
            var (r1, r2) = w.PushNow(_app);
            // Several record ids can be passed as a comma-separated list.
            var res = _app.Json(HttpMethod.Post, "/web/pushall/delete", w.TBuyer, new { Id = r1 + "," + r2 });
            Assert.True((bool)res["row"], res.ToString());
            Assert.Equal(0, AppFixture.Query("select * from sup_PushRecord where Id in ('" + r1 + "','" + r2 + "')").Rows.Count);
            Assert.Equal(0, w.Lines(r1).Rows.Count + w.Lines(r2).Rows.Count);
            Assert.Equal("N", w.Flag(w.G[0], w.C1));
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/pushall/delete", null, new { Id = r1 }));
        }

        [Fact]
        public void DeleteAbandonRemovesUnplannedLinesOnlyAfterThePlan()
        {
            var w = new PushWorld(_app, "/web/pushall/deleteabandon", "/web/supplypush/editfeedback", "/web/pushall/savetoplan");
            var (r1, _) = w.PushNow(_app);
            var l = w.Lines(r1);
            // keep is G[0]'s line and drop is G[1]'s.
            string keep = l.Rows[0]["Id"].ToString(), drop = l.Rows[1]["Id"].ToString();
            // Before a plan exists, the endpoint returns a message rather than deleting.
            var early = _app.Json(HttpMethod.Post, "/web/pushall/deleteabandon", w.TBuyer, new { Id = drop });
            Assert.Equal("请选择上次生成计划不要的品种删除", (string)early["message"]);
            // The supplier offers none of the dropped goods; the plan then takes only the kept
            // line.
            Submit(w.T1, r1, Line(l.Rows[0], 10), Line(l.Rows[1], 0, "无货"));
            _app.Json(HttpMethod.Post, "/web/pushall/savetoplan", w.TBuyer, new { Id = r1, LoginAccountId = w.Buyer.ToString(), pfbs = new[] { new { Id = keep, StoreGapNum = 10, RequestDate = "2030-01-02" } } });
            var res = _app.Json(HttpMethod.Post, "/web/pushall/deleteabandon", w.TBuyer, new { Id = drop });
            Assert.True((bool)res["row"], res.ToString());
            // After the plan only the unplanned line is removed, and its flag returns to 'N'.
            Assert.Equal(new[] { keep }, w.Lines(r1).Rows.Cast<DataRow>().Select(r => r["Id"].ToString()));
            Assert.Equal("N", w.Flag(w.G[1], w.C1));
        }

        [Fact]
        public void PriceHintsShowPastPushesQuotesAndOrders()
        {
            var w = new PushWorld(_app, "/web/pushall/getLastPushPrice", "/web/pushall/getAltPrice", "/web/pushall/getLastOrderPrice");
            w.PushNow(_app);
            // Both suppliers were pushed G[0], so their prices of 5 and 7 come back.
            var push = _app.Json(HttpMethod.Post, "/web/pushall/getLastPushPrice?GoodsId=" + w.G[0], w.TBuyer);
            Assert.Equal(2, (int)push["total"]);
            Assert.Equal(new[] { 5m, 7m }, push["rows"].Select(r => (decimal)r["PurPrice"]).OrderBy(p => p));
            // With a page of one row, C1's line is returned; C1's 5 is below C2's 7.
            var alt = _app.Json(HttpMethod.Post, "/web/pushall/getAltPrice?GoodsId=" + w.G[0], w.TBuyer, new { pageIndex = 1, pageSize = 1, sortDirection = 0 });
            Assert.Equal(1, (int)alt["total"]);
            Assert.Equal(w.C1, (string)alt["rows"][0]["ContactId"]);
            int[] bills = { AppFixture.NewId(), AppFixture.NewId() };
            // Two orders for G[0] on consecutive days.
            foreach (var (bill, day, price) in new[] { (bills[0], "2024-05-06", 4.5m), (bills[1], "2024-05-07", 4.8m) })
            {
                AppFixture.Exec("insert into PurOrderMT (BillNo, EntId, BillCode, Dates) values (@b, @e, @c, @d)", "b", bill, "e", PushWorld.Ent, "c", "PDD" + bill, "d", day);
                AppFixture.Exec("insert into PurOrderDT (BillNo, BillSn, EntId, GoodsId, Price) values (@b, 1, @e, @g, @p)", "b", bill, "e", PushWorld.Ent, "g", w.G[0], "p", price);
            }
            var order = _app.Json(HttpMethod.Post, "/web/pushall/getLastOrderPrice?GoodsId=" + w.G[0], w.TBuyer);
            // The newest order comes first.
            Assert.Equal(new[] { "PDD" + bills[1], "PDD" + bills[0] }, order["rows"].Select(r => (string)r["BillCode"]));
            Assert.Equal(new[] { 4.8m, 4.5m }, order["rows"].Select(r => (decimal)r["PurPrice"]));
            // An empty goods id yields an empty result.
            Assert.Empty(_app.Json(HttpMethod.Post, "/web/pushall/getLastPushPrice?GoodsId=", w.TBuyer));
        }

        [Fact]
        public void DropdownsListStatesAndOpposingContacts()
        {
            var w = new PushWorld(_app, "/web/pushall/permissionRole");
            var states = _app.Json(HttpMethod.Get, "/web/pushall/getstates");
            // The state dropdown lists values 0 to 4.
            Assert.Equal(new[] { "0", "1", "2", "3", "4" }, states.Select(s => (string)s["value"]));
            // A trailing comma in the business list still yields both contacts.
            var opp = _app.Json(HttpMethod.Get, "/web/pushall/getOppContact?BusinessId=" + w.B1 + "," + w.B2 + ",");
            Assert.Equal(new[] { w.C1, w.C2 }, opp.Select(o => (string)o["value"]).OrderBy(v => v));
            Assert.Empty(_app.Json(HttpMethod.Get, "/web/pushall/getOppContact"));
            string url = "/web/p" + AppFixture.NewId();
            // Two roles are given the same fresh URL, one through Staff.Allow, which returns the
            // permission id, and one through Grant.
            int ra = Staff.Role(), rb = Staff.Role(), perm = Staff.Allow(ra, url);
            AppFixture.Grant(rb, url);
            var roles = _app.Json(HttpMethod.Post, "/web/pushall/permissionRole", w.TBuyer, new { filters = new[] { new { field = "Id", operate = "equal", value = perm.ToString() } }, temp = perm + "," });
            Assert.Equal(perm, (int)roles["rows"].Single()["Id"]);
            // errors is expected to carry the ids of both roles that hold the URL,
            // comma-separated.
            Assert.Equal(new[] { ra, rb }, ((string)roles["errors"]).Split(',').Select(int.Parse).OrderBy(r => r));
        }

        [Fact]
        public void PushRecordsListWithNamesAndFlags()
        {
            var w = new PushWorld(_app, "/web/push/pushrecord");
            var (r1, r2) = w.PushNow(_app);
            // The trailing /x segment is part of the route. The salesman filter matches both
            // records of this push.
            var res = _app.Json(HttpMethod.Post, "/web/push/pushrecord/x", w.TBuyer, Page("SaleManId", w.Staff, "PushTime"));
            Assert.Equal(2, (int)res["total"]);
            var row = res["rows"].Single(r => (string)r["Id"] == r1);
            Assert.Equal("供1" + w.Staff.Substring(1), (string)row["AccountRealName"]);
            Assert.Equal("采购员" + w.Staff.Substring(1), (string)row["StaffName"]);
            // Backdating r2 by 13 hours puts it past the 12-hour limit, so the timeout query lists
            // only r2.
            AppFixture.Exec("update sup_PushRecord set CreationTime = @t where Id=@id", "t", DateTime.Now.AddHours(-13), "id", Guid.Parse(r2));
            var late = _app.Json(HttpMethod.Post, "/web/push/pushrecord/x?timeout=true", w.TBuyer, Page("SaleManId", w.Staff, "PushTime"));
            Assert.Equal(new[] { r2 }, late["rows"].Select(r => (string)r["Id"]));
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/push/pushrecord/x", null, Page()));
        }

        [Fact]
        public void PushFeedbackListsLinesByStateWithPriceHints()
        {
            var w = new PushWorld(_app, "/web/push/pushfeedback", "/web/supplypush/editfeedback");
            var (r1, r2) = w.PushNow(_app);
            // r2's G[0] line belongs to C2 at price 7.
            var old = AppFixture.Query("select * from sup_PushFeedback where PushRecordId='" + r2 + "' and GoodsId='" + w.G[0] + "'").Rows[0];
            // Two older Sup2/C2 lines at 4.5 on unrelated records. G[0]'s line has state 4, so the
            // 0,5 list excludes it, but it still serves as the last supplier price.
            foreach (var (g, state) in new[] { (w.G[0], (object)4), (w.G[1], null) })
                AppFixture.Exec("insert into sup_PushFeedback (Id, PushRecordId, PushAccountId, ContactId, GoodsId, EntId, ActPrice, PurPrice, State, CreationTime) values (@id, @r, @a, @c, @g, @e, 4.5, 4.5, @s, @t)",
                    "id", Guid.NewGuid(), "r", Guid.NewGuid(), "a", w.Sup2, "c", w.C2, "g", g, "e", PushWorld.Ent, "s", state, "t", DateTime.Now.AddDays(-1));
            // The 0,5 route segment selects by line state. G[0]'s open lines here are those of r1
            // and r2.
            var open = _app.Json(HttpMethod.Post, "/web/push/pushfeedback/0,5/x", w.TBuyer, Page("GoodsId", w.G[0]));
            Assert.Equal(2, (int)open["total"]);
            var dear = open["rows"].Single(r => (string)r["Id"] == old["Id"].ToString());
            // C2 last quoted 4.5 and now quotes 7, so the line is marked expensive; C1's line has
            // no earlier price and is not.
            Assert.True((bool)dear["IsExpensive"]);
            Assert.Equal(4.5m, (decimal)dear["LastSupPrice"]);
            // The contact is returned as contact, business and account ids joined by underscores.
            Assert.Equal(w.C2 + "_" + w.B2 + "_" + w.Sup2, (string)dear["ContactId"]);
            Assert.False((bool)open["rows"].Single(r => (string)r["Id"] != old["Id"].ToString())["IsExpensive"]);
            Submit(w.T1, r1, Line(w.Lines(r1).Rows[0], 10), Line(w.Lines(r1).Rows[1], 5));
            var filled = _app.Json(HttpMethod.Post, "/web/push/pushfeedback/1,2/x", w.TBuyer, Page("PushRecordId", r1));
            Assert.Equal(2, (int)filled["total"]);
            // Backdating r2's lines by 12.5 hours makes their DiffHour at least 12.
            AppFixture.Exec("update sup_PushFeedback set CreationTime = @t where PushRecordId=@r", "t", DateTime.Now.AddHours(-12.5), "r", Guid.Parse(r2));
            var late = _app.Json(HttpMethod.Post, "/web/push/pushfeedback/999/x", w.TBuyer, Page("PushRecordId", r2));
            Assert.Equal(2, (int)late["total"]);
            Assert.All(late["rows"], r => Assert.True((decimal)r["DiffHour"] >= 12));
            // The filter operator string is used exactly as the endpoint expects it.
            var lateOfSup2 = _app.Json(HttpMethod.Post, "/web/push/pushfeedback/999/x", w.TBuyer, new
            {
                filters = new[] { new { field = "AccountRealName", operate = "equal", value = "供2" + w.Staff.Substring(1) }, new { field = "DiffHour", operate = "greateroreeuqal", value = "12" } },
                pageIndex = 1, pageSize = 20, sortField = "GoodsId", sortDirection = 0, sumFields = new string[0]
            });
            Assert.Equal(2, (int)lateOfSup2["total"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/push/pushfeedback/1/x", null, Page()));
        }

        [Fact]
        public void StorLimitListsTheLowStockGoods()
        {
            var w = new PushWorld(_app, "/web/push/storlimit");
            // G[2]'s gap is 10·3 = 30.
            var res = _app.Json(HttpMethod.Post, "/web/push/storlimit", w.TBuyer, Page("GoodsId", w.G[2]));
            Assert.Equal(1, (int)res["total"]);
            Assert.Equal(30m, (decimal)res["rows"][0]["StoreGapNum"]);
        }

        [Fact]
        public void PrepayAmountSumsTheSuppliersLines()
        {
            var w = new PushWorld(_app, "/web/supplypush/editfeedback", "/web/push/PrepayAmt");
            var (r1, _) = w.PushNow(_app);
            Submit(w.T1, r1, Line(w.Lines(r1).Rows[0], 10), Line(w.Lines(r1).Rows[1], 5));
            var res = _app.Json(HttpMethod.Get, "/web/push/PrepayAmt?PushRecordId=" + r1 + "&BusinessId=" + w.B1, w.TBuyer);
            // Each PurPrice is multiplied by the submitted quantity: 6·10 for G[0] plus 9·5 for
            // G[1], giving 105.
            Assert.Equal(6m * 10 + 9m * 5, (decimal)res["data"]);
            // An unknown business yields a null amount.
            Assert.Null((decimal?)_app.Json(HttpMethod.Get, "/web/push/PrepayAmt?PushRecordId=" + r1 + "&BusinessId=none", w.TBuyer)["data"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Get, "/web/push/PrepayAmt?PushRecordId=" + r1 + "&BusinessId=" + w.B1));
        }

        [Fact]
        public void SupplierSeesOwnRecordsAndOpenLines()
        {
            var w = new PushWorld(_app, "/web/supply/pushrecord", "/web/supply/pushfeedback", "/web/supplypush/editfeedback");
            var (r1, r2) = w.PushNow(_app);
            // Sup2's token lists only Sup2's record.
            var recs = _app.Json(HttpMethod.Post, "/web/supply/pushrecord/" + w.T2, w.T2, Page(null, null, "PushTime"));
            Assert.Equal(new[] { r2 }, recs["items"].Select(r => (string)r["Id"]));
            Assert.Equal("供2" + w.Staff.Substring(1), (string)recs["items"][0]["AccountRealName"]);
            var open = _app.Json(HttpMethod.Post, "/web/supply/pushfeedback/" + w.T1, w.T1, Page());
            Assert.Equal(2, (int)open["total"]);
            // The unit comes from the seeded base pack.
            Assert.Equal("盒", (string)open["items"][0]["Unit"]);
            Submit(w.T1, r1, Line(w.Lines(r1).Rows[0], 10), Line(w.Lines(r1).Rows[1], 5));
            // Once submitted, the lines leave the open list, and all=true brings them back.
            Assert.Equal(0, (int)_app.Json(HttpMethod.Post, "/web/supply/pushfeedback/" + w.T1, w.T1, Page())["total"]);
            Assert.Equal(2, (int)_app.Json(HttpMethod.Post, "/web/supply/pushfeedback/" + w.T1 + "?all=true", w.T1, Page())["total"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/supply/pushrecord/none", null, Page()));
        }

        [Fact]
        public void SupplierEditsOneLineAndListsByStage()
        {
            var w = new PushWorld(_app, "/web/supply/editfeedback", "/web/supply/feedbackorder");
            var (r1, _) = w.PushNow(_app);
            var l = w.Lines(r1).Rows[0];
            var body = new
            {
                Id = l["Id"].ToString(), StoreGapNum = 7, Feedback = "七件", BusinessId = w.B1, BusinessCode = w.B1, BusinessName = "x", SuppliersId = w.B1, PushRecordId = r1, ContactId = w.C1, PushCode = l["PushCode"]
            };
            // Sup2 posting Sup1's line changes nothing, so both totals are 0.
            var other = _app.Json(HttpMethod.Post, "/web/supply/editfeedback/" + w.T2, w.T2, body);
            Assert.Equal(0, (int)other["total"]);
            Assert.Equal(0, (int)other["total1"]);
            var res = _app.Json(HttpMethod.Post, "/web/supply/editfeedback/" + w.T1, w.T1, body);
            Assert.Equal(1, (int)res["total"]);
            Assert.Equal(1, (int)res["total1"]);
            var line = AppFixture.Query("select * from sup_PushFeedback where Id='" + l["Id"] + "'").Rows[0];
            Assert.Equal(7m, (decimal)line["StoreGapNum"]);
            Assert.Equal(1, (int)line["State"]);
            // SubmitPerson records the account whose token made the edit.
            Assert.Equal(w.Sup1, (int)line["SubmitPerson"]);
            var stage = _app.Json(HttpMethod.Post, "/web/supply/feedbackorder/" + w.T1 + "/1,2", w.T1, Page());
            Assert.Equal(1, (int)stage["total"]);
            Assert.Equal("七件", (string)stage["items"][0]["Feedback"]);
            // An unmatched stage such as 9 yields a total of -1.
            Assert.Equal(-1, (int)_app.Json(HttpMethod.Post, "/web/supply/feedbackorder/" + w.T1 + "/9", w.T1, Page())["total"]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/supply/editfeedback/none", null, new { Id = l["Id"].ToString() }));
        }

        [Fact]
        public void SupplierCompanyDropdowns()
        {
            // These dropdown routes are granted to the supplier role directly, since PushWorld
            // grants role 3 only paths under /web/supply.
            AppFixture.Grant(3, "/web/newgoods/getsup", "/web/newgoods/getallsup", "/web/finance/getsup");
            var w = new PushWorld(_app, "/web/supply/getsup", "/web/supply/getcontacts");
            // The supplier token is passed as the staffid query value here, but in the header for
            // /web/finance/getsup.
            var sup = JToken.Parse(_app.Send(HttpMethod.Get, "/web/supply/getsup?staffid=" + w.T1).Content.ReadAsStringAsync().Result);
            Assert.Equal(w.C1, (string)sup.Single()["value"]);
            Assert.Equal("公司" + w.B1, (string)sup.Single()["label"]);
            var fin = JToken.Parse(_app.Send(HttpMethod.Get, "/web/finance/getsup", w.T1).Content.ReadAsStringAsync().Result);
            Assert.Equal(w.C1, (string)fin.Single()["value"]);
            // The new-goods dropdown returns the business id, whereas /web/supply/getsup returns
            // the contact.
            var ng = JToken.Parse(_app.Send(HttpMethod.Get, "/web/newgoods/getsup?staffid=" + w.T1).Content.ReadAsStringAsync().Result);
            Assert.Equal(w.B1, (string)ng.Single()["value"]);
            var all = JToken.Parse(_app.Send(HttpMethod.Get, "/web/newgoods/getallsup?staffid=" + w.T1).Content.ReadAsStringAsync().Result);
            Assert.Contains(all, t => (string)t["value"] == w.B1);
            // G[0] is linked to B1, and B1 is registered as an active supplier, before asking for
            // G[0]'s suppliers.
            AppFixture.Exec("insert into GSRELAT (GoodsId, SuppliersId, EntId, IsFreeze, Beactive) values (@g, @b, @e, 'N', 'Y')", "g", w.G[0], "b", w.B1, "e", PushWorld.Ent);
            AppFixture.Exec("insert into SupplyDoc (SuppliersId, EntId, Beactive) values (@b, @e, 'Y')", "b", w.B1, "e", PushWorld.Ent);
            var cont = _app.Json(HttpMethod.Get, "/web/supply/getcontacts?GoodsId=" + w.G[0] + "&staffId=" + w.T1);
            Assert.Equal(w.B1, (string)cont.Single()["value"]);
            Assert.Equal("公司" + w.B1, (string)cont.Single()["label"]);
            // An unknown id in the comma-separated goods list does not stop B1 from being found.
            cont = _app.Json(HttpMethod.Get, "/web/supply/getcontacts?GoodsId=none," + w.G[0] + "&staffId=" + w.T1);
            Assert.Equal(w.B1, (string)cont.Single()["value"]);
            // Without a goods id, a single empty string comes back.
            Assert.Equal(new[] { "" }, _app.Json(HttpMethod.Get, "/web/supply/getcontacts?staffId=" + w.T1).Select(t => (string)t));
        }

        [Fact]
        public void SupplierSendsThePlanBackForChanges()
        {
            var w = new PushWorld(_app, "/web/supplypush/editfeedback", "/web/pushall/savetoplan", "/web/supplypush/confirmfeedback");
            var (r1, _) = w.PushNow(_app);
            var l = w.Lines(r1);
            Submit(w.T1, r1, Line(l.Rows[0], 10), Line(l.Rows[1], 20));
            _app.Json(HttpMethod.Post, "/web/pushall/savetoplan", w.TBuyer, new { Id = r1, LoginAccountId = w.Buyer.ToString(), pfbs = new[] { new { Id = l.Rows[0]["Id"].ToString(), StoreGapNum = 10, RequestDate = "2030-01-02" }, new { Id = l.Rows[1]["Id"].ToString(), StoreGapNum = 20, RequestDate = "2030-01-02" } } });
            l = w.Lines(r1);
            // Stage 5 sends back only the first line, changed to 6.
            var res = _app.Json(HttpMethod.Post, "/web/supplypush/confirmfeedback/" + w.T1 + "/5", w.T1, new { Id = r1, pfbs = new[] { Line(l.Rows[0], 6, "改为6") } });
            Assert.True((bool)res["staffResult"], res.ToString());
            // The plan stays at BillState 1; the changed line goes to state 2 and the untouched
            // one to 3, and the record moves to 5.
            Assert.Equal(1, (int)AppFixture.Query("select BillState from PurPlanMT where PushRecordId='" + r1 + "'").Rows[0][0]);
            l = w.Lines(r1);
            Assert.Equal(new[] { 2, 3 }, l.Rows.Cast<DataRow>().Select(r => (int)r["State"]));
            Assert.Equal(6m, (decimal)l.Rows[0]["StoreGapNum"]);
            Assert.Equal(5, (int)AppFixture.Query("select State from sup_PushRecord where Id='" + r1 + "'").Rows[0][0]);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/supplypush/confirmfeedback/x/4", null, new { Id = r1 }));
        }

        [Fact]
        public void OrderCodeOfEightDigitsAndStockMinimumsOfTheEnterpriseOnly()
        {
            var w = new PushWorld(_app, "/web/supplypush/editfeedback", "/web/pushall/savetoplan", "/web/supplypush/confirmfeedback");
            var (r1, _) = w.PushNow(_app);
            var l = w.Lines(r1);
            Submit(w.T1, r1, Line(l.Rows[0], 10), Line(l.Rows[1], 20));
            string org = "O" + w.B1.Substring(1), ent = "X" + AppFixture.NewId();
            _app.Json(HttpMethod.Post, "/web/pushall/savetoplan", w.TBuyer, new { Id = r1, LoginAccountId = w.Buyer.ToString(), OrgId = org, pfbs = new[] { new { Id = l.Rows[0]["Id"].ToString(), StoreGapNum = 10, RequestDate = "2030-01-02" }, new { Id = l.Rows[1]["Id"].ToString(), StoreGapNum = 20, RequestDate = "2030-01-02" } } });
            // the lines' enterprise is at order code 9999999; another enterprise keeps a stock minimum of G[0]
            AppFixture.Exec("update sup_PushFeedback set EntId=@e where PushRecordId=@r", "e", ent, "r", Guid.Parse(r1));
            AppFixture.Exec("insert into billcode (ruleid, EntId, RecNum) values ('5x80rrxrb24q2ktt', @e, 9999999)", "e", ent);
            AppFixture.Exec("insert into OrgDoc (ORGID, ENTID, ORGNO, BEACTIVE) values (@o, @e, '07', 'Y')", "o", org, "e", ent);
            AppFixture.Exec("insert into GORELAT (EntId, GoodsId, OrgId, StorMin) values (@e, @g, '', 1000)", "e", ent, "g", w.G[0]);
            var order = _app.Json(HttpMethod.Post, "/web/supplypush/confirmfeedback/" + w.T1 + "/4", w.T1, new
            {
                Id = r1, pfbs = new[] { new { Id = l.Rows[0]["Id"].ToString(), ReceiptMd = 1, RequestDate = "2030-02-03" }, new { Id = l.Rows[1]["Id"].ToString(), ReceiptMd = 1, RequestDate = "2030-02-03" } }
            });
            Assert.True((bool)order["staffResult"], order.ToString());
            // The counter 9999999 plus one is 10000000, which already has eight digits, giving
            // "PDD07" + "10000000".
            Assert.Equal("PDD0710000000", AppFixture.Query("select BillCode from PurOrderMT where EntId='" + ent + "'").Rows[0][0]);
            Assert.Equal("N", w.Flag(w.G[0], w.C2));   // no stock minimum of this enterprise holds the other supplier's push
        }

        [Fact]
        public void StatesOnlyMoveForwardFromWhereTheCodeAllows()
        {
            var w = new PushWorld(_app, "/web/supplypush/editfeedback", "/web/pushall/cancelrecord", "/web/pushall/savetoplan", "/web/supplypush/confirmfeedback");
            var (r1, r2) = w.PushNow(_app);
            var l = w.Lines(r1);
            Assert.True((bool)Submit(w.T1, r1, Line(l.Rows[0], 10), Line(l.Rows[1], 20))["result"]);
            // A record already submitted rejects a second submission.
            Assert.Equal("已经提交过!", (string)Submit(w.T1, r1, Line(l.Rows[0], 1))["resultmsg"]);
            _app.Json(HttpMethod.Post, "/web/pushall/cancelrecord", w.TBuyer, new { Id = r1, PushAccountId = w.Sup1.ToString(), IsCancel = "1" });
            // Cancelling after feedback leaves IsCancel at 0.
            Assert.Equal(0, (int)AppFixture.Query("select IsCancel from sup_PushRecord where Id='" + r1 + "'").Rows[0][0]);
            _app.Json(HttpMethod.Post, "/web/pushall/savetoplan", w.TBuyer, new { Id = r1, LoginAccountId = w.Buyer.ToString(), pfbs = new[] { new { Id = l.Rows[0]["Id"].ToString(), StoreGapNum = 10, RequestDate = "2030-01-02" }, new { Id = l.Rows[1]["Id"].ToString(), StoreGapNum = 20, RequestDate = "2030-01-02" } } });
            _app.Json(HttpMethod.Post, "/web/supplypush/confirmfeedback/" + w.T1 + "/5", w.T1, new { Id = r1, pfbs = new[] { Line(w.Lines(r1).Rows[0], 6) } });
            // After the send-back, a stage-4 confirm is refused with the closed-plan message.
            var closed = _app.Json(HttpMethod.Post, "/web/supplypush/confirmfeedback/" + w.T1 + "/4", w.T1, new { Id = r1 });
            Assert.StartsWith("采购计划意外关闭，请联系管理员!", (string)closed["resultmsg"]);
            AppFixture.Exec("update sup_PushRecord set HasOrder = 1 where Id=@id", "id", Guid.Parse(r1));
            // With HasOrder set, the already-ordered message is returned instead.
            Assert.Equal("已经全部生成采购订单!", (string)_app.Json(HttpMethod.Post, "/web/supplypush/confirmfeedback/" + w.T1 + "/4", w.T1, new { Id = r1 })["resultmsg"]);
            _app.Json(HttpMethod.Post, "/web/pushall/cancelrecord", w.TBuyer, new { Id = r2, PushAccountId = w.Sup2.ToString(), IsCancel = "1" });
            // Once r2 is cancelled, its supplier's submission gets the 12-hour message.
            Assert.Equal("已经超过12小时订单已取消，请联系采购员!", (string)Submit(w.T2, r2, Line(w.Lines(r2).Rows[0], 1))["resultmsg"]);
        }

        [Fact]
        public void TwelveHoursAfterThePushTheRecordIsCancelled()
        {
            var w = new PushWorld(_app, "/web/supplypush/editfeedback", "/web/supply/pushrecord");
            var (r1, r2) = w.PushNow(_app);
            var job = new JobKey("job_" + r1, "CancelRecord");
            // Waits up to 5 s for the push to schedule the cancel job, then fires it at once
            // instead of waiting twelve hours.
            for (int i = 0; i < 50 && !Scheduler().CheckExists(job).Result; i++) Thread.Sleep(100);
            Scheduler().TriggerJob(job).Wait();
            // The job runs asynchronously, so IsCancel is polled for up to 5 s.
            for (int i = 0; i < 50 && (int)AppFixture.Query("select IsCancel from sup_PushRecord where Id='" + r1 + "'").Rows[0][0] == 0; i++) Thread.Sleep(100);
            Assert.All(w.Lines(r1).Rows.Cast<DataRow>(), l => Assert.Equal(1, (int)l["IsCancel"]));
            Assert.Equal("N", w.Flag(w.G[1], w.C1));
            Assert.StartsWith("已经超过12", (string)Submit(w.T1, r1, Line(w.Lines(r1).Rows[0], 1))["resultmsg"]);

            // hour is the current time truncated to the whole hour.
            DateTime hour = DateTime.Now.Date.AddHours(DateTime.Now.Hour);
            AppFixture.Exec("update sup_PushRecord set CreationTime = @t where Id=@id", "t", hour.AddHours(-12).AddMinutes(59), "id", Guid.Parse(r2));
            var late = _app.Json(HttpMethod.Post, "/web/supply/pushrecord/" + w.T2 + "?timeout=true", w.T2, Page(null, null, "PushTime"));
            Assert.Equal(new[] { r2 }, late["items"].Select(r => (string)r["Id"]));
            AppFixture.Exec("update sup_PushRecord set CreationTime = @t where Id=@id", "t", hour.AddHours(-11), "id", Guid.Parse(r2));
            Assert.Empty(_app.Json(HttpMethod.Post, "/web/supply/pushrecord/" + w.T2 + "?timeout=true", w.T2, Page(null, null, "PushTime"))["items"]);
        }

        [Fact]
        public void DataScopeRulesLimitWhatAPurchaserSees()
        {
            var w = new PushWorld(_app);
            var (r1, r2) = w.PushNow(_app);
            string role = "范围" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_Role (RoleName, RoleRemark, IsDelete) values (@n, @n, 0)", "n", role);
            int roleId = (int)AppFixture.Query("select Id from sup_Role where RoleName='" + role + "'").Rows[0][0];
            // The pushrecord rule is an SQL fragment (type S) and the pushfeedback rule is a JSON
            // rule (type J); both compare the salesman with {CurrentEmployeeID}.
            foreach (var (url, rule, type) in new[] { ("/web/push/pushrecord", "B.SaleManId = '{CurrentEmployeeID}'", "S"), ("/web/push/pushfeedback", "{\"op\":\"and\",\"rules\":[{\"field\":\"B.SaleManId\",\"op\":\"equal\",\"value\":\"{CurrentEmployeeID}\"}]}", "J") })
            {
                AppFixture.Exec("insert into sup_Permission (PermissionName, PermissionUrl, AuthType, IsDelete) values (@n, @u, 'O', 0)", "n", role, "u", url);
                AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete, PermissionRule, PermissionRuleType) select @r, max(Id), 0, @rule, @t from sup_Permission", "r", roleId, "rule", rule, "t", type);
            }
            int mine = AppFixture.NewId(), other = AppFixture.NewId();
            // Only mine's account has the purchaser's staff id; other gets an unrelated one.
            foreach (var (n, staff) in new[] { (mine, w.Staff), (other, "S" + other) })
                AppFixture.Exec("insert into sup_Account (AccountName, AccountRealName, RoleId, PurStaffId) values (@n, @n, @r, @s)", "n", "范围" + n, "r", roleId, "s", staff);
            string tMine = _app.TokenFor((int)AppFixture.Query("select Id from sup_Account where AccountName='范围" + mine + "'").Rows[0][0]);
            string tOther = _app.TokenFor((int)AppFixture.Query("select Id from sup_Account where AccountName='范围" + other + "'").Rows[0][0]);
            // Both records of one push share the push code, so the matching account sees 2 and the
            // other account sees none.
            Assert.Equal(2, (int)_app.Json(HttpMethod.Post, "/web/push/pushrecord/x", tMine, Page("PushCode", w.Lines(r1).Rows[0]["PushCode"].ToString(), "PushTime"))["total"]);
            Assert.Equal(0, (int)_app.Json(HttpMethod.Post, "/web/push/pushrecord/x", tOther, Page("PushCode", w.Lines(r1).Rows[0]["PushCode"].ToString(), "PushTime"))["total"]);
            // With r2's line states cleared, the 0,5,6 list still returns all four lines for the
            // matching account.
            AppFixture.Exec("update sup_PushFeedback set State = null where PushRecordId=@r", "r", Guid.Parse(r2));
            Assert.Equal(4, (int)_app.Json(HttpMethod.Post, "/web/push/pushfeedback/0,5,6/x", tMine, Page("PushCode", w.Lines(r1).Rows[0]["PushCode"].ToString()))["total"]);
            Assert.Equal(0, (int)_app.Json(HttpMethod.Post, "/web/push/pushfeedback/0,5,6/x", tOther, Page("PushCode", w.Lines(r1).Rows[0]["PushCode"].ToString()))["total"]);
        }
    }
}
