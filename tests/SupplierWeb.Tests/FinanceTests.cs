/*
 * Covers the supplier site's finance pages: invoice lists, invoice courier records, courier
 * tracking, invoice registration bills and order invoice shipments. Most tests build a scenario
 * with Trade.Make, passing the paths the buyer's role should hold. They call the endpoints with
 * the buyer token and compare rows by bill number or key. They then repeat a call without a token,
 * expecting Refused to give the login path. The tracking test points the courier lookup at a local
 * stub and restores the setting afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Xunit;

namespace SupplierWeb.Tests
{
    [Collection("app")]
    public class FinanceTests
    {
        private readonly AppFixture _app;
        public FinanceTests(AppFixture app) { _app = app; }

        [Fact]
        public void InvoicePageAndInvoiceList()
        {
            var t = Trade.Make(_app, true, "/web/finance/getInvoiceData");
            Assert.Contains("开票管理", _app.Send(HttpMethod.Get, "/web/finance/orderinvoice").Content.ReadAsStringAsync().Result);
            // Filtered by the scenario's remark and staff name, the list is expected to hold
            // exactly the two invoices, Inv2 before Inv1.
            var list = _app.Json(HttpMethod.Post, "/web/finance/getInvoiceData", t.BuyerToken, Trade.List("BillNo", 1, "Remark", "equal", "inv" + t.N, "StaffName", "equal", "员工" + t.N));
            Assert.Equal(new[] { t.Inv2, t.Inv1 }, Trade.Ints(list["rows"], "BillNo"));
            Assert.Equal("联系人" + t.N, (string)list["rows"][0]["Contact"]);
            Assert.Equal("INV" + t.Inv2, (string)list["rows"][0]["InvoiceCode"]);
            Assert.Equal(2, (int)list["total"]);
            // Without a token the same request is expected to be turned away to the login path.
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/finance/getInvoiceData", null, Trade.List("BillNo", 1)));
        }

        [Fact]
        public void InvoiceLogisticsAddedEditedAndListed()
        {
            var t = Trade.Make(_app, true, "/web/finance/invoiceship", "/web/finance/addkdcode", "/web/finance/editkdcode");
            string code = "INV" + t.Inv1;
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/finance/addkdcode", null, new { k_kdcode = "YT" + t.N, InvoiceCode = code }));
            // Adds a courier record for invoice Inv1 under the scenario's contact; state 1 reports
            // success.
            var added = _app.Json(HttpMethod.Post, "/web/finance/addkdcode", t.BuyerToken, new { k_kdcode = "YT" + t.N, k_kddates = "2024-05-11 10:00:00", InvoiceCode = code, InvoiceRail = "R1", TaxAmount = 113, Amount = 100, InvoiceDate = "2024-05-09", K_ContactId = t.Contact });
            Assert.Equal(1, (int)added["state"]);
            // Single also asserts that exactly one logistics row is listed for the invoice code.
            var row = _app.Json(HttpMethod.Post, "/web/finance/invoiceship", t.BuyerToken, Trade.List("Id", 1, "InvoiceCode", "equal", code))["rows"].Single();
            Assert.Equal("YT" + t.N, (string)row["k_kdcode"]);
            Assert.Equal(1, (int)row["haskdcode"]);
            Assert.Equal(t.Contact, (string)row["k_ContactId"]);

            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/finance/editkdcode", null, new { Id = (string)row["id"], k_kdcode = "XT" + t.N }));
            // Edits the row by the Id the list returned; here success comes back as a boolean
            // state rather than 1.
            var edited = _app.Json(HttpMethod.Post, "/web/finance/editkdcode", t.BuyerToken, new { Id = (string)row["id"], k_kdcode = "ZT" + t.N, k_kddates = "2024-05-12 09:00:00", InvoiceCode = code, InvoiceRail = "R1", TaxAmount = 113, Amount = 100, InvoiceDate = "2024-05-09", K_ContactId = t.Contact });
            Assert.True((bool)edited["state"]);
            var after = AppFixture.Query("select k_kdcode, k_kddates from sup_PurInvoiceLogistics where InvoiceCode='" + code + "'").Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal("ZT" + t.N, after["k_kdcode"]);
            // Compared with a string, so the stored dates are expected as text exactly as sent.
            Assert.Equal("2024-05-12 09:00:00", after["k_kddates"]);
        }

        [Fact]
        public void CourierTrackingAnsweredByTheTrackingService()
        {
            // The stub answers from this JSON file, keyed by tracking number, with two events
            // listed newest first.
            string number = "YT" + AppFixture.NewId(), file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"" + number + "\":{\"com\":\"yuantong\",\"state\":\"3\",\"data\":[{\"time\":\"2024-05-13 15:20:00\",\"context\":\"已签收\"},{\"time\":\"2024-05-12 18:30:00\",\"context\":\"已揽收\"}]}}");
            // Port 0 lets the OS pick a free port; the listener is stopped so the stub can bind
            // that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var service = KuaiDi100Stub.Program.Start("http://127.0.0.1:" + port + "/", file);
            // The lookup URL is a static setting, so it is saved here and restored in finally even
            // if an assertion fails.
            string url = PublicLibrary.KuaiDi100.Url;
            PublicLibrary.KuaiDi100.Url = "http://127.0.0.1:" + port + "/query";
            try
            {
                var found = _app.Json(HttpMethod.Get, "/web/finance/querykd?kdcode=" + number);
                Assert.True((bool)found["state"]);
                Assert.Equal(number, (string)found["result"]["nu"]);
                Assert.Equal("3", (string)found["result"]["state"]);
                // Events are expected in the same order as in the stub's file.
                Assert.Equal(new[] { "已签收", "已揽收" }, found["result"]["data"].Select(d => (string)d["context"]));
                // A number missing from the file is expected to come back with state false.
                Assert.False((bool)_app.Json(HttpMethod.Get, "/web/finance/querykd?kdcode=NO" + number)["state"]);
            }
            finally
            {
                PublicLibrary.KuaiDi100.Url = url;
                service.Stop();
                File.Delete(file);
            }
        }

        [Fact]
        public void InvoiceRegistrationBillsAndTheirLines()
        {
            var t = Trade.Make(_app, true, "/web/invoicesp/bill", "/web/invoicesp/index");
            // Sorted by Pk so the check does not depend on row order. One bill per order is
            // expected, with Pk being the invoice number followed by 1 or 2.
            var bills = _app.Json(HttpMethod.Post, "/web/invoicesp/bill", t.BuyerToken, Trade.List("Pk", 0, "BillNo", "equal", t.Inv1.ToString()))["rows"].OrderBy(r => (string)r["Pk"]).ToList();
            Assert.Equal(new[] { t.Inv1 + "1", t.Inv1 + "2" }, bills.Select(r => (string)r["Pk"]));
            Assert.Equal(new[] { "PO" + t.Order1, "PO" + t.Order2 }, bills.Select(r => (string)r["K_BillCode"]));
            Assert.Equal("联系人" + t.N, (string)bills[0]["Contact"]);
            Assert.Equal("员工" + t.N, (string)bills[0]["StaffName"]);
            var lines = _app.Json(HttpMethod.Post, "/web/invoicesp/index", t.BuyerToken, Trade.List("Pk", 0, "BillNo", "equal", t.Inv1.ToString()));
            // Line keys join the invoice number and the line number with an underscore.
            Assert.Equal(new[] { t.Inv1 + "_1", t.Inv1 + "_2" }, lines["rows"].Select(r => (string)r["Pk"]).OrderBy(p => p));
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/invoicesp/bill", null, Trade.List("Pk", 0)));
        }

        [Fact]
        public void InvoiceShipmentOfAnOrderRecorded()
        {
            int bill = AppFixture.NewId();
            // Gets a staff token whose role holds the shipment path.
            string token = Staff.Token(_app, Staff.Role(), out _, "/web/invoice/addinvoiceshipment");
            Assert.Contains("订单发票", _app.Send(HttpMethod.Post, "/web/invoice/orderinvoice").Content.ReadAsStringAsync().Result);
            Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/invoice/addinvoiceshipment", null, new { BillNo = bill.ToString(), k_kdcode = "EMX" + bill }));
            var saved = _app.Json(HttpMethod.Post, "/web/invoice/addinvoiceshipment", token, new { BillNo = bill.ToString(), k_kdcode = "EMS" + bill, k_qrdates = "2024-05-12" });
            Assert.Equal(1, (int)saved["result"]);
            // Second shipment for the same bill without k_qrdates, expected to be stored with the
            // current day.
            _app.Json(HttpMethod.Post, "/web/invoice/addinvoiceshipment", token, new { BillNo = bill.ToString(), k_kdcode = "EMT" + bill });
            // Ordering by k_kdcode puts EMS before EMT, so row 0 has the given date and row 1 has
            // today.
            var rows = AppFixture.Query("select k_kdcode, k_qrdates from sup_PurOrderInvoice where BillNo=" + bill + " order by k_kdcode").Rows;
            Assert.Equal(new DateTime(2024, 5, 12), rows[0]["k_qrdates"]);
            Assert.Equal(DateTime.Today, rows[1]["k_qrdates"]);
        }
    }
}
