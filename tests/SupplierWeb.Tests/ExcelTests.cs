/*
 * Exercises the supplier site's Excel export and import endpoints end to end through the shared
 * app fixture. Each test first seeds rows with AppFixture.Exec. It then gets a token for a new
 * account whose role lists only the paths the test calls. Download posts to an export URL and
 * opens the body with NPOI's WorkbookFactory at the sheet named newSheet. Upload sends a workbook
 * as multipart form data and returns the stored path, which the import tests then hand to the save
 * endpoints. Tests then check headers, row counts, cell values, table state, and that processed
 * uploads are gone from wwwroot.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>Excel export and import jobs.</summary>
    [Collection("app")]
    public class ExcelTests
    {
        /// <summary>
        /// Injected by xUnit as the fixture of the "app" collection, so every test class in that
        /// collection shares one app and database.
        /// </summary>
        private readonly AppFixture _app;
        public ExcelTests(AppFixture app) { _app = app; }

        /// <summary>A supplier account whose role may call the given paths, and its token.</summary>
        private (int id, string token) Account(params string[] paths)
        {
            // A fresh id makes the role, its permissions and the account findable again by name;
            // for example, NewId giving 42 yields X42 as the role name, permission name and
            // account name.
            string n = "X" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_Role (RoleName, RoleRemark, IsDelete) values (@n, @n, 0)", "n", n);
            // Reads the new role's Id back by name, which relies on no other role carrying that
            // generated name.
            int role = (int)AppFixture.Query("select Id from sup_Role where RoleName='" + n + "'").Rows[0][0];
            foreach (var p in paths)
            {
                // One permission row per path, all sharing the role's name, so the next statement
                // can find each one by name and URL together.
                AppFixture.Exec("insert into sup_Permission (PermissionName, PermissionUrl, AuthType, IsDelete, Sort) values (@n, @u, 'O', 0, 1)", "n", n, "u", p);
                // The insert-select matches both name and URL, so each path links only its own
                // permission row to the role even though all rows share the name.
                AppFixture.Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete) select @r, Id, 0 from sup_Permission where PermissionName=@n and PermissionUrl=@u", "r", role, "n", n, "u", p);
            }
            AppFixture.Exec("insert into sup_Account (AccountName, AccountRealName, RoleId, IsDelete) values (@n, @n, @r, 0)", "n", n, "r", role);
            int id = (int)AppFixture.Query("select Id from sup_Account where AccountName='" + n + "'").Rows[0][0];
            // Requests sent with this token act as the new account, whose role holds only the
            // listed paths.
            return (id, _app.TokenFor(id));
        }

        /// <summary>
        /// Seeds one sup_PushFeedback line and returns its new Id. Contact and supplier codes
        /// derive from the account: account 7 gives C7 and S7, matching the K_ContactSp rows tests
        /// insert with the same prefixes. The goods value also serves as GoodsCode and, prefixed,
        /// as the name. PurchaseTotalNum takes total, StoreGapNum starts at 0, PurPrice and
        /// ActPrice are fixed at 9.5 and 10, and a null remark is written as DBNull.
        /// </summary>
        private static Guid Feedback(Guid record, int account, int state, string goods, decimal total, string remark = null)
        {
            var id = Guid.NewGuid();
            AppFixture.Exec("insert into sup_PushFeedback (Id, PushRecordId, PushAccountId, ContactId, GoodsId, GoodsCode, GoodsName, EntId, SuppliersId, State, IsCancel, StoreGapNum, PurchaseTotalNum, PurPrice, ActPrice, PushCode, Remark, CreationTime) " +
                "values (@id, @r, @a, @c, @g, @g, @n, 'E1', @s, @st, 0, 0, @t, 9.5, 10, 'PC1', @rm, getdate())",
                "id", id, "r", record, "a", account, "c", "C" + account, "g", goods, "n", "品" + goods, "s", "S" + account, "st", state, "t", total, "rm", (object)remark ?? DBNull.Value);
            return id;
        }

        /// <summary>
        /// Requires an OK status and a Content-Disposition file name ending in contentName, then
        /// lets WorkbookFactory choose HSSF or XSSF from the bytes. It returns the sheet named
        /// newSheet, or null if there is none.
        /// </summary>
        private ISheet Download(string url, string token, string contentName)
        {
            var response = _app.Send(HttpMethod.Post, url, token);
            Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
            // The parsed file name can keep its surrounding quotes, so they are trimmed before the
            // extension check.
            Assert.EndsWith(contentName, response.Content.Headers.ContentDisposition.FileName.Trim('"'));
            var bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            return WorkbookFactory.Create(new MemoryStream(bytes)).GetSheet("newSheet");
        }

        /// <summary>
        /// Lists only cells that exist in row 0, so a gap shortens the array. StringCellValue
        /// throws on a numeric cell, which also makes this a check that the header row is text.
        /// </summary>
        private static string[] Header(ISheet sheet) => sheet.GetRow(0).Cells.Select(c => c.StringCellValue).ToArray();

        /// <summary>
        /// Builds the query-string filter the export URLs take: a one-item JSON array, URL-escaped.
        /// For example, ("GoodsCode", "equal", "G5") serializes to
        /// [{"field":"GoodsCode","operate":"equal","value":"G5"}] before escaping.
        /// </summary>
        private static string Filter(string field, string op, string value) =>
            Uri.EscapeDataString(JsonConvert.SerializeObject(new[] { new { field, operate = op, value } }));

        /// <summary>Uploads a workbook the way the front end does and answers its path under wwwroot.</summary>
        private string Upload(IWorkbook workbook, string name)
        {
            // Whatever the workbook's real format, the extension the server sees comes from the
            // name passed below. This lets tests send XLSX bytes named .xls and HSSF bytes named
            // .xlsx.
            var ms = new MemoryStream();
            workbook.Write(ms);
            var content = new MultipartFormDataContent();
            var file = new ByteArrayContent(ms.ToArray());
            file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            content.Add(file, "file", name);
            // Sent from a fresh client with no token, yet the upload is expected to succeed.
            var response = _app.CreateClient().PostAsync("/web/upload/uploadprofile", content).GetAwaiter().GetResult();
            var json = JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            // The server's JSON is the failure message, so a refused upload shows its reason.
            Assert.True((bool)json["success"], json.ToString());
            // The stored path relative to wwwroot, later passed to the save endpoints and to
            // WebFile.
            return (string)json["fileName"];
        }

        /// <summary>
        /// Trims the leading slash because Path.Combine treats a rooted segment such as
        /// /excel/a.xlsx as absolute and would discard the preceding folders.
        /// </summary>
        private static string WebFile(string path) => Path.Combine(AppFixture.Root, "002_SupplierWeb", "wwwroot", path.TrimStart('/'));

        /// <summary>
        /// Two feedback lines share one goods code, one in State 2 and one in State 1. The export
        /// is expected as an HSSF .xls sheet with exactly one data row for that goods, whose column
        /// 6 holds the total of 8.
        /// </summary>
        [Fact]
        public void PushExportListsBelowGapFeedbackAsXls()
        {
            var (me, token) = Account("/web/push/exportexcel");
            var record = Guid.NewGuid();
            string goods = "G" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_PushRecord (Id, PushCode, PushAccountId, State) values (@id, 'PC1', @a, 0)", "id", record, "a", me);
            Feedback(record, me, 2, goods, 8);
            Feedback(record, me, 1, goods, 8);
            // Gives the goods a PGPrice row under EntId E1, the same value Feedback writes.
            AppFixture.Exec("insert into PGPrice (PackId, EntId, GoodsId, unit) values (@g, 'E1', @g, '盒')", "g", goods);

            var sheet = Download("/web/push/exportexcel?size=10&index=1&filter=" + Filter("GoodsCode", "equal", goods), token, ".xls");
            Assert.IsType<HSSFSheet>(sheet);
            Assert.Equal(new[] { "推送时间", "业务员", "商品编码", "商品名称", "业务员备注", "订货数量", "库存缺口总数", "标准进价", "实际进价", "供应商编码", "品牌名称", "商品规格", "生产厂家", "备注" }, Header(sheet));
            // LastRowNum is zero-based, so 1 means the header plus one data row.
            Assert.Equal(1, sheet.LastRowNum);
            Assert.Equal(goods, sheet.GetRow(1).GetCell(2).StringCellValue);
            Assert.Equal(8, sheet.GetRow(1).GetCell(6).NumericCellValue);
        }

        /// <summary>
        /// Two open lines (State 0, goods g1 and g2) and a State 3 line for g2 sit under one
        /// record. The export must hold just the two open lines. The filled workbook, saved back,
        /// must update them, close the record, flip only this account's quote, and remove the
        /// upload.
        /// </summary>
        [Fact]
        public void SupplierExportsOpenLinesAndImportsTheFilledWorkbook()
        {
            var (me, token) = Account("/web/supply/exportexcel", "/web/supply/excelsave");
            var record = Guid.NewGuid();
            string g1 = "G" + AppFixture.NewId(), g2 = "G" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_PushRecord (Id, PushCode, PushAccountId, State) values (@id, 'PC1', @a, 0)", "id", record, "a", me);
            Feedback(record, me, 0, g1, 4);
            var some = Feedback(record, me, 0, g2, 5);
            Feedback(record, me, 3, g2, 5);
            // This account's quote for g1 starts with PushFlag Y; after a successful save it is
            // expected to read N.
            AppFixture.Exec("insert into K_ContactSp (ContactId, GoodsId, SuppliersId, PushFlag) values (@c, @g, @s, 'Y')", "c", "C" + me, "g", g1, "s", "S" + me);
            // a line of another account, with its quote still pushed
            int other = AppFixture.NewId();
            // Belongs to another account and another record, and that account's quote must keep Y
            // after the save.
            var otherLine = Feedback(Guid.NewGuid(), other, 0, g1, 4);
            AppFixture.Exec("insert into K_ContactSp (ContactId, GoodsId, SuppliersId, PushFlag) values (@c, @g, @s, 'Y')", "c", "C" + other, "g", g1, "s", "S" + other);

            // a record id with a folder in it still exports into the excel folder itself
            string folder = "d" + AppFixture.NewId();
            // A RecordId carrying a folder prefix must still export, and must not create
            // excel/<folder> under wwwroot.
            Download("/web/supply/exportexcel?RecordId=" + folder + "/" + record, token, ".xlsx");
            Assert.False(Directory.Exists(WebFile("excel/" + folder)));

            var sheet = Download("/web/supply/exportexcel?RecordId=" + record, token, ".xlsx");
            Assert.Equal(new[] { "Id", "推送汇总Id", "推送编码", "品名", "产品编码", "产品规格", "厂家", "国药准字号", "供应商名", "产品实际价格", "产品标准价格", "供应数量", "总需求数量", "备注" }, Header(sheet));
            // Two data rows: the State 3 line for g2 is left out.
            Assert.Equal(2, sheet.LastRowNum);

            // the supplier fills in the numbers and a remark, then uploads the workbook
            for (int r = 1; r <= 2; r++)
            {
                // Column 11 is the supply quantity and column 13 the remark. The line for g2 gets
                // 5 and the other gets 0, so not every supply is zero.
                var row = sheet.GetRow(r);
                bool isSome = row.GetCell(0).StringCellValue == some.ToString();
                row.GetCell(11).SetCellValue(isSome ? 5 : 0);
                row.CreateCell(13).SetCellValue(isSome ? "可供" : "缺货");
            }
            // A third row pairs the other account's line Id with this record's Id. The later
            // assertion that the other quote stays Y shows this row is expected to have no effect
            // on it.
            var foreign = sheet.CreateRow(3);
            foreign.CreateCell(0).SetCellValue(otherLine.ToString());
            foreign.CreateCell(1).SetCellValue(record.ToString());
            foreign.CreateCell(11).SetCellValue(0);
            string path = Upload(sheet.Workbook, "fill.xlsx");
            // The upload is registered once in sup_UPLOADFILES; after the save, both this row and
            // the file are expected to be gone.
            Assert.Equal(1, AppFixture.Query("select count(*) from sup_UPLOADFILES where Path='" + path + "'").Rows[0][0]);

            var answer = _app.Json(HttpMethod.Post, "/web/supply/excelsave", token, new { files = path });
            Assert.True((bool)answer["success"], answer.ToString());
            // Ordering by StoreGapNum puts the zero-supply line first. It should get StoreGapNum
            // 0, its remark as Feedback and State 2, while the supplied line gets 5, its remark
            // and State 1. The State 3 line is excluded by the filter.
            var rows = AppFixture.Query("select Id, StoreGapNum, Feedback, State from sup_PushFeedback where PushRecordId='" + record + "' and State <> 3 order by StoreGapNum");
            Assert.Equal(new object[] { 0m, "缺货", 2 }, new[] { rows.Rows[0][1], rows.Rows[0][2], rows.Rows[0][3] });
            Assert.Equal(new object[] { 5m, "可供", 1 }, new[] { rows.Rows[1][1], rows.Rows[1][2], rows.Rows[1][3] });
            // The record is expected in State 1 with SubmitPerson set to the submitting account.
            var rec = AppFixture.Query("select State, SubmitPerson from sup_PushRecord where Id='" + record + "'").Rows[0];
            Assert.Equal(new object[] { 1, me }, new[] { rec[0], rec[1] });
            Assert.Equal("N", AppFixture.Query("select PushFlag from K_ContactSp where GoodsId='" + g1 + "' and ContactId='C" + me + "'").Rows[0][0]);
            Assert.Equal("Y", AppFixture.Query("select PushFlag from K_ContactSp where GoodsId='" + g1 + "' and ContactId='C" + other + "'").Rows[0][0]);
            Assert.Equal(0, AppFixture.Query("select count(*) from sup_UPLOADFILES where Path='" + path + "'").Rows[0][0]);
            Assert.False(File.Exists(WebFile(path)));
        }

        /// <summary>
        /// One open line and a pushed quote, then three save attempts. First, XLSX bytes under an
        /// .xls name are refused. Second, a path reaching outside wwwroot is refused and leaves the
        /// file in place. Third, a well-named file whose only supply cell holds text fails with the
        /// all-zero message and changes nothing, though the upload is still deleted.
        /// </summary>
        [Fact]
        public void SupplierImportReportsWrongFilesAndCells()
        {
            var (me, token) = Account("/web/supply/excelsave");
            var record = Guid.NewGuid();
            string goods = "G" + AppFixture.NewId();
            AppFixture.Exec("insert into sup_PushRecord (Id, PushCode, PushAccountId, State) values (@id, 'PC1', @a, 0)", "id", record, "a", me);
            var id = Feedback(record, me, 0, goods, 4);
            AppFixture.Exec("insert into K_ContactSp (ContactId, GoodsId, SuppliersId, PushFlag) values (@c, @g, @s, 'Y')", "c", "C" + me, "g", goods, "s", "S" + me);

            // A hand-built sheet with only five headers; the supply cell in column 2 holds text
            // instead of a number.
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("newSheet");
            var head = new[] { "Id", "推送汇总Id", "供应数量", "总需求数量", "备注" };
            var header = sheet.CreateRow(0);
            for (int c = 0; c < head.Length; c++) header.CreateCell(c).SetCellValue(head[c]);
            var row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue(id.ToString());
            row.CreateCell(1).SetCellValue(record.ToString());
            row.CreateCell(2).SetCellValue("四");
            row.CreateCell(3).SetCellValue(4);

            // XLSX content saved under an .xls name is answered with the format message, and the
            // test deletes the stored file itself.
            string xls = Upload(workbook, "fill.xls");
            var wrongType = _app.Json(HttpMethod.Post, "/web/supply/excelsave", token, new { files = xls });
            Assert.Equal("格式错误", (string)wrongType["msg"]);
            File.Delete(WebFile(xls));

            // a workbook outside the web folder is neither read nor deleted
            string outside = Path.Combine(AppFixture.Root, "002_SupplierWeb", "o" + AppFixture.NewId() + ".xlsx");
            using (var fs = File.Create(outside)) workbook.Write(fs, true);
            try
            {
                var refused = _app.Json(HttpMethod.Post, "/web/supply/excelsave", token, new { files = "x.xlsx../../../" + Path.GetFileName(outside) });
                Assert.Equal("格式错误", (string)refused["msg"]);
                Assert.True(File.Exists(outside));
            }
            finally { File.Delete(outside); }

            // Same workbook with a matching name: the save now reads the rows but is expected to
            // fail. The feedback must stay State 0, the quote must keep Y, and the upload must
            // still be removed.
            string path = Upload(workbook, "fill.xlsx");
            var answer = _app.Json(HttpMethod.Post, "/web/supply/excelsave", token, new { files = path });
            Assert.False((bool)answer["success"]);
            Assert.Equal("全部品种供货都是0，请检查excel表", (string)answer["msg"]);
            Assert.Equal(0, AppFixture.Query("select State from sup_PushFeedback where Id='" + id + "'").Rows[0][0]);
            Assert.Equal("Y", AppFixture.Query("select PushFlag from K_ContactSp where GoodsId='" + goods + "'").Rows[0][0]);
            Assert.False(File.Exists(WebFile(path)));
        }

        /// <summary>
        /// Lines in State 3 are expected in the planned export and the State 2 line is not. None of
        /// them has a sup_PushRecord row.
        /// </summary>
        [Fact]
        public void SupplierExportsPlannedLines()
        {
            var (me, token) = Account("/web/supply/ExportExcelHasPlan");
            var record = Guid.NewGuid();
            string goods = "G" + AppFixture.NewId();
            Feedback(record, me, 3, goods, 6, "加急");
            Feedback(record, me, 3, goods, 7);
            Feedback(record, me, 2, goods, 8);

            var sheet = Download("/web/supply/ExportExcelHasPlan?filter=" + Filter("GoodsCode", "equal", goods), token, ".xlsx");
            Assert.Equal(new[] { "Id", "推送汇总Id", "推送时间", "品名", "产品编码", "产品规格", "厂家", "国药准字号", "供应商名", "产品实际价格", "产品标准价格", "供应数量", "总需求数量", "采购备注", "备注" }, Header(sheet));
            Assert.Equal(2, sheet.LastRowNum);
            // Column 12 is the total; the values are sorted because the row order is not fixed.
            Assert.Equal(new[] { 6.0, 7.0 }, new[] { 1, 2 }.Select(r => sheet.GetRow(r).GetCell(12).NumericCellValue).OrderBy(x => x));
            // GetCell returns null for a cell never written, hence ?. on the remark column of the
            // row without a remark.
            Assert.Contains(new[] { 1, 2 }, r => sheet.GetRow(r).GetCell(13)?.StringCellValue == "加急");
            // Eight concurrent downloads of the same export, each one still required to return OK
            // with an .xlsx file name.
            System.Threading.Tasks.Parallel.For(0, 8, _ => Download("/web/supply/ExportExcelHasPlan?filter=" + Filter("GoodsCode", "equal", goods), token, ".xlsx"));
        }

        /// <summary>
        /// The account's role grants no paths, yet both export versions are expected to succeed for
        /// two offers sharing one name. The supplier name is resolved from BusinessDoc through
        /// SuppliersId, and 12.5 is expected in column 5 of the first export and column 6 of the
        /// second.
        /// </summary>
        [Fact]
        public void NewGoodsOffersExportedAsXls()
        {
            var (me, token) = Account();
            string name = "新品" + AppFixture.NewId();
            string bus = "B" + AppFixture.NewId();
            AppFixture.Exec("insert into BusinessDoc (EntId, BusinessId, BusinessName) values ('E1', @b, '供应商甲')", "b", bus);
            for (int i = 0; i < 2; i++)
                AppFixture.Exec("insert into sup_NewGood (GoodsCode, GoodsName, GoodsSpec, Price, PurPrice, UserName, SuppliersId, ApprovalNo, CreateDate, State) values (@c, @n, '10g', 12.5, 11, '张三', @b, 'H1', getdate(), 1)",
                    "c", 100 + i, "n", name, "b", bus);

            var sheet = Download("/web/newgoods/exportexcel?filter=" + Filter("GoodsName", "equal", name), token, ".xls");
            Assert.IsType<HSSFSheet>(sheet);
            Assert.Equal(new[] { "联系人", "商品编号", "商品名称", "商品规格", "单位", "标准进价", "实际进价", "生产厂家", "批准文号", "供应商", "创建时间" }, Header(sheet));
            Assert.Equal(2, sheet.LastRowNum);
            Assert.Equal("供应商甲", sheet.GetRow(1).GetCell(9).StringCellValue);
            Assert.Equal(12.5, sheet.GetRow(1).GetCell(5).NumericCellValue);

            var v2 = Download("/web/newgoods/exportexcelv2?filter=" + Filter("GoodsName", "equal", name), token, ".xls");
            Assert.Equal(new[] { "商品名称", "批准文号", "商品规格", "生产厂家", "供应商", "票面价格", "实际进价", "库存数量", "备注" }, Header(v2));
            Assert.Equal(2, v2.LastRowNum);
            Assert.Equal(name, v2.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal("供应商甲", v2.GetRow(1).GetCell(4).StringCellValue);
            Assert.Equal(12.5, v2.GetRow(1).GetCell(6).NumericCellValue);
        }

        /// <summary>
        /// Uploads an HSSF workbook with a header and two offer rows that match an ERP goods by
        /// approval number. The preview is expected to return both rows, with the error column
        /// marked only on the second, plus the ERP matches keyed by approval number. It then checks
        /// that an upload with a mismatched extension is refused.
        /// </summary>
        [Fact]
        public void NewGoodsImportPreviewsRowsWithTheirErpMatches()
        {
            var (me, token) = Account();
            string approval = "国药准字H" + AppFixture.NewId(), goodsId = "G" + AppFixture.NewId();
            // An ERP goods with an attribute row carrying the approval number the sheet rows use.
            AppFixture.Exec("insert into GOODSDOC (EntId, GoodsId, GoodsCode, GoodsName, GoodsSpec) values ('E1', @g, @g, '维C', '100片')", "g", goodsId);
            AppFixture.Exec("insert into GOODSATTR (EntId, GoodsId, ApprovalNo) values ('E1', @g, @a)", "g", goodsId, "a", approval);

            var workbook = new HSSFWorkbook();
            var sheet = workbook.CreateSheet("newSheet");
            string[][] cells =
            {
                new[] { "商品名称", "批准文号", "商品规格", "生产厂家", "供应商", "票面价格", "实际进价", "库存数量", "备注" },
                new[] { "维C", approval, "100片", "某药厂", "供应商甲", "12.5", "11", "30", "新到" },
                new[] { "维C", approval, "100片", "某药厂", "供应商甲", "12.5", "十一", "30", "" },
            };
            for (int r = 0; r < cells.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < cells[r].Length; c++)
                {
                    // Columns 5 and 6 of data rows become numeric cells when they parse. The last
                    // row's column 6 is not a number, so it stays a string cell, which the preview
                    // reports as errorColumnIndex 6.
                    if (r > 0 && (c == 5 || c == 6) && double.TryParse(cells[r][c], out var d)) row.CreateCell(c).SetCellValue(d);
                    else row.CreateCell(c).SetCellValue(cells[r][c]);
                }
            }
            string path = Upload(workbook, "offers.xls");

            // This endpoint takes the file path in the query string rather than in a JSON body.
            var answer = _app.Json(HttpMethod.Post, "/web/newgoods/excelsave?files=" + Uri.EscapeDataString(path), token);
            var items = (JArray)answer["item"];
            Assert.Equal(2, items.Count);
            Assert.Equal(11m, (decimal)items[0]["value"]["price"]);
            Assert.Equal("30", (string)items[0]["value"]["cnum"]);
            // -1 marks a row with no invalid cell; the price of 11 is read from column 6.
            Assert.Equal(-1, (int)items[0]["errorColumnIndex"]);
            Assert.Equal(6, (int)items[1]["errorColumnIndex"]);
            // item1 maps each approval number to the ERP goods found for it.
            Assert.Equal(goodsId, (string)answer["item1"][approval][0]["goodsCode"]);
            Assert.False(File.Exists(WebFile(path)));

            // The same HSSF bytes named .xlsx are refused, and the test removes that upload
            // itself.
            string xlsx = Upload(workbook, "offers.xlsx");
            var wrongType = _app.Json(HttpMethod.Post, "/web/newgoods/excelsave?files=" + Uri.EscapeDataString(xlsx), token);
            Assert.Equal("格式错误", (string)wrongType["msg"]);
            File.Delete(WebFile(xlsx));
        }

        /// <summary>
        /// Seeds a contact owned by the account, a portal purchase order for that contact, and a
        /// receipt whose K_BillCode points at the order. The receipt has two lines. The receipt
        /// export filtered by bill number is expected to list both lines, with the bill number as a
        /// numeric first cell.
        /// </summary>
        [Fact]
        public void ReceiptLinesOfOwnPortalOrdersExported()
        {
            var (me, token) = Account("/web/order/ExportExcelOrderIn");
            string contact = "C" + AppFixture.NewId(), goods = "G" + AppFixture.NewId(), order = "PO" + AppFixture.NewId();
            int bill = AppFixture.NewId();
            // UserId holds the account id as text, tying the order's contact to this account.
            AppFixture.Exec("insert into ContactDoc (ContactId, EntId, UserId) values (@c, 'E1WB67UEYPG', @u)", "c", contact, "u", me.ToString());
            AppFixture.Exec("insert into PURORDERMT (BillNo, EntId, BillCode, source, K_ContactId) values (@b, 'E1WB67UEYPG', @o, 'portal.example', @c)", "b", bill, "o", order, "c", contact);
            AppFixture.Exec("insert into PURINMT (BillNo, EntId, BillCode, Dates, K_BillCode) values (@b, 'E1WB67UEYPG', @i, '2024-05-01', @o)", "b", bill, "i", "IN" + bill, "o", order);
            AppFixture.Exec("insert into GOODSDOC (EntId, GoodsId, GoodsCode, GoodsName) values ('E1WB67UEYPG', @g, @g, '维C')", "g", goods);
            for (int sn = 1; sn <= 2; sn++)
                AppFixture.Exec("insert into PURINDT (BillNo, BillSn, EntId, GoodsId, Num, Amount, IsInvoice) values (@b, @s, 'E1WB67UEYPG', @g, 3, 30, 'N')", "b", bill, "s", sn, "g", goods);

            var sheet = Download("/web/order/ExportExcelOrderIn?filter=" + Filter("BillNo", "equal", bill.ToString()), token, ".xlsx");
            Assert.Equal(new[] { "单据序号", "单据编号", "入库时间", "品名", "数量", "金额", "国药准字号", "产品编码", "产品规格", "厂家", "供应商", "发票完成", "备注" }, Header(sheet));
            Assert.Equal(2, sheet.LastRowNum);
            Assert.Equal(bill, sheet.GetRow(1).GetCell(0).NumericCellValue);
            Assert.Equal("维C", sheet.GetRow(2).GetCell(3).StringCellValue);
        }
    }
}
