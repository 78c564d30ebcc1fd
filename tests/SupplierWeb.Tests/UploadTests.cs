/*
 * Tests the upload routes end to end through the shared app fixture. Files are posted as multipart
 * forms, then checked on disk under the site's wwwroot, in the sup_UploadFiles table, through the
 * offer listing routes and by download. Upload and OnDisk are internal static helpers that other
 * test classes in the assembly can call. Each test deletes its uploads in a finally block, because
 * the files land in the real web folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>
    /// Joins the xUnit collection named app, so these tests do not run in parallel with the other
    /// classes in that collection.
    /// </summary>
    [Collection("app")]
    public class UploadTests
    {
        private readonly AppFixture _app;
        public UploadTests(AppFixture app) { _app = app; }

        /// <summary>The front end's multipart post of one file; returns the relative path.</summary>
        internal static string Upload(AppFixture app, string name, string text)
        {
            // One form part named file carries the UTF-8 bytes of text under the given file name.
            var form = new MultipartFormDataContent { { new ByteArrayContent(Encoding.UTF8.GetBytes(text)), "file", name } };
            // Blocks on Result and posts through a fresh client with no token, so a plain upload
            // works without signing in.
            var json = JObject.Parse(app.CreateClient().PostAsync("/web/upload/uploadprofile", form).Result.Content.ReadAsStringAsync().Result);
            Assert.True((bool)json["success"]);
            // fileName is the web path the server chose, for example /UploadFiles/ followed by a
            // GUID and the extension, as the first test checks.
            return (string)json["fileName"];
        }

        /// <summary>
        /// Plain concatenation rather than Path.Combine keeps the path's leading slash as the
        /// separator, so /UploadFiles/x.txt ends up as wwwroot, then a separator, then UploadFiles
        /// and x.txt.
        /// </summary>
        internal static string OnDisk(string path) => Path.Combine(AppFixture.Root, "002_SupplierWeb", "wwwroot") + path.Replace('/', Path.DirectorySeparatorChar);

        [Fact]
        public void FileIsSavedUnderUploadFilesAndRecorded()
        {
            // The NewId suffix makes the content unique to this run.
            string path = Upload(_app, "报价单.txt", "内容" + AppFixture.NewId());
            try
            {
                // The server drops the original name and keeps only a 36-character GUID plus the
                // extension.
                Assert.Matches("^/UploadFiles/[0-9a-f-]{36}\\.txt$", path);
                Assert.StartsWith("内容", File.ReadAllText(OnDisk(path)));
                // The table row is keyed by the returned path; FileType holds the extension
                // without its dot.
                var row = Offers.Row("select * from sup_UploadFiles where Path='" + path + "'");
                Assert.Equal("txt", (string)row["FileType"]);
                Assert.True((bool)row["InUse"]);
                // A form with no part named file is answered with success false.
                var none = _app.CreateClient().PostAsync("/web/upload/uploadprofile", new MultipartFormDataContent { { new StringContent("1"), "x" } }).Result;
                Assert.False((bool)JObject.Parse(none.Content.ReadAsStringAsync().Result)["success"]);
                // A name without an extension yields a bare GUID path; it is deleted right away
                // because the finally block removes only the first upload.
                string bare = Upload(_app, "报价单", "无扩展名");
                File.Delete(OnDisk(bare));
                Assert.Matches("^/UploadFiles/[0-9a-f-]{36}$", bare);
                // a page is not stored where the site would serve it
                var page = new MultipartFormDataContent { { new ByteArrayContent(Encoding.UTF8.GetBytes("<p>x</p>")), "file", "报价单.html" } };
                // An .html file is refused outright.
                Assert.False((bool)JObject.Parse(_app.CreateClient().PostAsync("/web/upload/uploadprofile", page).Result.Content.ReadAsStringAsync().Result)["success"]);
            }
            finally { File.Delete(OnDisk(path)); }
        }

        [Fact]
        public void OfferFilesAreAttachedListedAndReplaced()
        {
            // All names carry n, so the lookups below find only this run's rows.
            int n = AppFixture.NewId();
            int acc = Offers.Account(Offers.Role(), "附件" + n);
            AppFixture.Exec("insert into sup_NewGood (GoodsName, UserId, State) values (@n, @u, 1)", "n", "附件品" + n, "u", acc);
            // The second goods of the same account has no files and shows up in getdata as an
            // empty field_file.
            AppFixture.Exec("insert into sup_NewGood (GoodsName, UserId, State) values ('无附件', @u, 1)", "u", acc);
            int id = (int)Offers.Row("select Id from sup_NewGood where GoodsName='附件品" + n + "'")[0];
            string token = _app.TokenFor(acc);
            // Both uploads happen before the try, so the finally can delete both paths.
            string a = Upload(_app, "a.txt", "A"), b = Upload(_app, "b.png", "B");
            try
            {
                // field_file is a comma-joined list of upload paths; data true means it was
                // stored.
                Assert.True((bool)_app.Json(HttpMethod.Post, "/web/upload/update", token, new { id, field_file = a + "," + b })["data"]);
                var mine = _app.Json(HttpMethod.Post, "/web/upload/getdata", token, Offers.Page(1, 10, "", 0));
                Assert.Equal(2, (int)mine["total"]);
                // The check relies on getdata returning the attached goods before the one with no
                // files.
                Assert.Equal(new[] { a + "," + b, "" }, mine["rows"].Select(x => (string)x["field_file"]));
                // getalldata spans all accounts, so the GoodsName filter narrows it to this goods.
                var all = _app.Json(HttpMethod.Post, "/web/upload/getalldata", token, Offers.Page(1, 10, "", 0, Offers.Filter("GoodsName", "equal", "附件品" + n)));
                Assert.Equal(1, (int)all["total"]);
                Assert.Equal(a + "," + b, (string)all["rows"].Single()["field_file"]);

                // Replacing the list with b alone removes a's file from disk and keeps b's.
                Assert.True((bool)_app.Json(HttpMethod.Post, "/web/upload/update", token, new { id, field_file = b })["data"]);
                Assert.False(File.Exists(OnDisk(a)));
                Assert.True(File.Exists(OnDisk(b)));
                // A list naming a file that does not exist answers errorNumber false, and the next
                // check shows the stored list stays b.
                var missing = _app.Json(HttpMethod.Post, "/web/upload/update", token, new { id, field_file = b + ",/UploadFiles/none.txt" });
                Assert.False((bool)missing["errorNumber"]);
                Assert.Equal(b, (string)_app.Json(HttpMethod.Post, "/web/upload/getdata", token, Offers.Page(1, 1, "", 0))["rows"][0]["field_file"]);
                // With no token the route answers with its not-signed-in message in data.
                Assert.Equal("没有登陆", (string)_app.Json(HttpMethod.Post, "/web/upload/update", null, new { id })["data"]);
                // another account cannot take off or replace the offer's files
                string stranger = _app.TokenFor(Offers.Account(Offers.Role(), "他人" + n));
                // The stranger's reply is ignored; the test checks only that the file and the
                // stored list are unchanged.
                _app.Json(HttpMethod.Post, "/web/upload/update", stranger, new { id, field_file = "" });
                Assert.True(File.Exists(OnDisk(b)));
                Assert.Equal(b, (string)_app.Json(HttpMethod.Post, "/web/upload/getdata", token, Offers.Page(1, 1, "", 0))["rows"][0]["field_file"]);
            }
            finally { File.Delete(OnDisk(a)); File.Delete(OnDisk(b)); }
        }

        [Fact]
        public void UploadedFileIsDownloadedBack()
        {
            string text = "下载" + AppFixture.NewId();
            string path = Upload(_app, "d.txt", text);
            try
            {
                // The path is escaped because it is sent as a query value.
                var response = _app.Send(HttpMethod.Post, "/web/upload/download?filePath=" + Uri.EscapeDataString(path));
                Assert.Equal("application/octet-stream", response.Content.Headers.ContentType.MediaType);
                Assert.Equal(text, response.Content.ReadAsStringAsync().Result);
            }
            finally { File.Delete(OnDisk(path)); }
            // Runs after the finally: an empty filePath still answers 200, with no body.
            var empty = _app.Send(HttpMethod.Post, "/web/upload/download?filePath=");
            Assert.Equal(System.Net.HttpStatusCode.OK, empty.StatusCode);
            Assert.Empty(empty.Content.ReadAsByteArrayAsync().Result);
            // a file beside the web folder is not handed out
            Assert.Empty(_app.Send(HttpMethod.Post, "/web/upload/download?filePath=../appsettings.json").Content.ReadAsByteArrayAsync().Result);
        }
    }
}
