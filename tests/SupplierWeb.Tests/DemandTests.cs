/*
 * Exercises the /web/supdemand endpoints through the running app, each test with a token for a
 * newly created account. The tests cover publishing and drafting demands with uploaded files,
 * listing with filters, editing, and deleting. They also check which demand a file is linked to
 * when another insert lands first, how listing filters treat each operator, and the latest five
 * published demands. Uploaded files are removed from disk in finally blocks.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TelnoNia.PublicLibrary;
using Xunit;

namespace SupplierWeb.Tests
{
    [Collection("app")]
    public class DemandTests
    {
        private readonly AppFixture _app;
        public DemandTests(AppFixture app) { _app = app; }

        [Fact]
        public void DemandsArePublishedEditedAndDeletedWithTheirFiles()
        {
            int n = AppFixture.NewId();
            string token = _app.TokenFor(Offers.Account(Offers.Role(), "需求人" + n));
            string a = UploadTests.Upload(_app, "a.txt", "A"), b = UploadTests.Upload(_app, "b.pdf", "B");
            try
            {
                // files is a comma-joined list of upload paths.
                Assert.True((bool)_app.Json(HttpMethod.Post, "/web/supdemand/add", token, new { title = "求购" + n, content = "一千盒", state = true, files = a + "," + b })["state"]);
                _app.Json(HttpMethod.Post, "/web/supdemand/add", token, new { title = "草稿" + n, content = "x", state = false });
                var list = _app.Json(HttpMethod.Post, "/web/supdemand/getdata", token, Offers.Page(1, 10, "", 0, Offers.Filter("Title", "endswith", n.ToString())));
                Assert.Equal(2, (int)list["total"]);
                var rows = list["rows"].ToArray();
                Assert.Equal(new[] { "草稿" + n, "求购" + n }, rows.Select(x => (string)x["title"]));
                // A demand added without files lists them as an empty string.
                Assert.Equal("", (string)rows[0]["files"]);
                Assert.Equal(a + "," + b, (string)rows[1]["files"]);
                Assert.Equal("需求人" + n, (string)rows[1]["creatorName"]);
                Assert.True((bool)rows[1]["state"]);
                int published = (int)rows[1]["id"], draft = (int)rows[0]["id"];

                // Turns the draft into a published demand holding only a.
                _app.Json(HttpMethod.Post, "/web/supdemand/edit", token, new { id = draft, title = "求购二" + n, content = "y", comment = "改", state = true, files = a });
                var edited = _app.Json(HttpMethod.Post, "/web/supdemand/getdata", token, Offers.Page(1, 10, "", 0, Offers.Filter("ID", "equal", draft.ToString())))["rows"].Single();
                Assert.Equal(a, (string)edited["files"]);
                Assert.Equal("改", (string)edited["comment"]);

                Assert.True((bool)_app.Json(HttpMethod.Post, "/web/supdemand/delete?id=" + published, token)["state"]);
                Assert.Empty(AppFixture.Query("select * from sup_PurchaseDemand where ID=" + published).Rows);
                // b belonged only to the deleted demand, so its upload record and disk file go; a,
                // which the edit attached to the other demand, stays.
                Assert.Empty(AppFixture.Query("select * from sup_UploadFiles where Path='" + b + "'").Rows);
                Assert.False(File.Exists(UploadTests.OnDisk(b)));
                Assert.True(File.Exists(UploadTests.OnDisk(a)));
                // Without a token the add is refused with a redirect to the login page.
                Assert.Equal("/web/user/login", _app.Refused(HttpMethod.Post, "/web/supdemand/add", null, new { title = "t" }));
            }
            finally { File.Delete(UploadTests.OnDisk(a)); File.Delete(UploadTests.OnDisk(b)); }
        }

        [Fact]
        public void DemandAddedAlongsideAnotherKeepsItsOwnFiles()
        {
            int n = AppFixture.NewId();
            string token = _app.TokenFor(Offers.Account(Offers.Role(), "同时" + n));
            string a = UploadTests.Upload(_app, "c.txt", "C");
            try
            {
                // another user's demand is added while this one's insert waits: it takes the next number first
                using (var other = new SqlConnection(DataAccess.ConnectionString))
                {
                    other.Open();
                    var tran = other.BeginTransaction(IsolationLevel.Serializable);
                    new SqlCommand("select count(*) from sup_PurchaseDemand where ID > 2000000000", other, tran).ExecuteScalar();
                    // Runs on another thread so this connection can still act while the endpoint's
                    // insert waits.
                    var add = Task.Run(() => _app.Json(HttpMethod.Post, "/web/supdemand/add", token, new { title = "同时" + n, content = "c", state = true, files = a }));
                    // Polls up to 50 times at 100 ms, about 5 s, until the endpoint's insert shows
                    // as waiting for a lock. This connection then inserts and commits its own row
                    // first.
                    for (int i = 0; i < 50 && Convert.ToInt32(AppFixture.Query("select count(*) from information_schema.innodb_trx where trx_state='LOCK WAIT' and trx_query like '%sup_PurchaseDemand%Content, CreatorID%'").Rows[0][0]) == 0; i++) Thread.Sleep(100);
                    new SqlCommand("insert into sup_PurchaseDemand (Title, State) values ('另" + n + "', 1)", other, tran).ExecuteNonQuery();
                    tran.Commit();
                    add.Wait();
                }
                // The file must point at this test's demand, not at the row the other transaction
                // inserted just before it.
                Assert.Equal(Offers.Row("select ID from sup_PurchaseDemand where Title='同时" + n + "'")[0], Offers.Row("select RelativeId from sup_UploadFiles where Path='" + a + "'")[0]);
            }
            finally { File.Delete(UploadTests.OnDisk(a)); }
        }

        [Fact]
        public void DemandFiltersUseTheirOperators()
        {
            int n = AppFixture.NewId();
            string token = _app.TokenFor(Offers.Account(Offers.Role(), "滤" + n));
            for (int i = 1; i <= 3; i++)
                AppFixture.Exec("insert into sup_PurchaseDemand (Title, Number, State) values (@t, @n, 1)", "t", "滤" + n + "-" + i, "n", i);
            // Counts the rows matching both the title prefix and the extra filter f; the three
            // rows hold Number 1, 2 and 3.
            Func<object, int> count = f => (int)_app.Json(HttpMethod.Post, "/web/supdemand/getdata", token,
                Offers.Page(1, 10, "", 0, Offers.Filter("Title", "startswith", "滤" + n + "-"), f))["total"];
            // Number 2 and 3 pass here, 1 passes "less", and 1 and 3 pass "notequal".
            Assert.Equal(2, count(Offers.Filter("Number", "greateroreeuqal", "2")));
            Assert.Equal(1, count(Offers.Filter("Number", "less", "2")));
            Assert.Equal(2, count(Offers.Filter("Number", "notequal", "2")));
            // Between with a single value, and a field name carrying a semicolon, both leave the
            // total at 3, so neither narrows the rows.
            Assert.Equal(3, count(Offers.Filter("Number", "between", "2")));
            Assert.Equal(3, count(Offers.Filter("Number;", "equal", "2")));
        }

        [Fact]
        public void LatestFivePublishedDemandsComeFirst()
        {
            int n = AppFixture.NewId();
            // Dated fifty years ahead so these rows are newer than any other demand, each 10 ms
            // after the previous one.
            DateTime late = DateTime.Now.AddYears(50);
            // Row 6 is saved with State false, so the newest published rows are 5 down to 1, and
            // row 0, the sixth, is left out.
            for (int i = 0; i < 7; i++)
                AppFixture.Exec("insert into sup_PurchaseDemand (Title, State, LastModifyDate) values (@t, @s, @d)", "t", "新" + n + "-" + i, "s", i != 6, "d", late.AddMilliseconds(10 * i));
            // The rows are deleted afterwards because their future dates would otherwise top every
            // later latest list.
            try
            {
                var r = _app.Json(HttpMethod.Get, "/web/supdemand/getlatestdata", _app.TokenFor(Offers.Account(Offers.Role(), "看" + n)));
                Assert.True((bool)r["success"]);
                Assert.Equal(Enumerable.Range(1, 5).Reverse().Select(i => "新" + n + "-" + i), r["result"].Select(x => (string)x["title"]));
            }
            finally { AppFixture.Exec("delete from sup_PurchaseDemand where Title like @t", "t", "新" + n + "-%"); }
        }
    }
}
