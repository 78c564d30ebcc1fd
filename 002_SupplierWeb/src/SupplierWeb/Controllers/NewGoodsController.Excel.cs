/*
 * Lets suppliers import and export new-goods rows as .xls workbooks, and defines the data shapes
 * that carry them. ExcelSave takes a workbook path relative to the web root and reads its rows
 * through Npoi.Mapper. For every row that has all four key fields, it looks up the goods that
 * share its approval number. It then deletes the file and returns the rows with those lookups.
 * exportExcelv2 runs a filtered query, writes the result to a temporary .xls under the web root,
 * reads it back into memory, deletes it and sends the bytes as a download. Both actions map the
 * same nine Chinese headers to the same ExportNewGoodsExcel properties, so an exported file has
 * the layout the import expects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreEntity.Entity;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using PublicLibrary;
using PublicLibrary.Model;
using TelnoNia;
using System.Data;
using System.Linq.Expressions;
using Common;
using Npoi.Mapper;
using System.Diagnostics;
using System.Net.Http;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Primitives;
using System.Data.SqlClient;




namespace SupplierWeb.Controllers
{
    public partial class NewGoodsController : BaseController
    {
        #region excel保存
        [HttpPost("excelsave")]
        public JsonResult ExcelSave([FromServices] IHostingEnvironment env, string files, string staffId)
        {
            string err = null; 
            // The staff id is resolved to a user id, and an empty result stops the request as not
            // logged in.
            string userId = getStaffUserid(staffId);
            if (String.IsNullOrEmpty(userId))
                return Json(new { state = false, msg = "没有登陆" });
            // The segment after the first dot must be exactly "xls": "upload/a.xls" passes, while
            // "a.b.xls" yields "b" and "a.XLS" fails the case-sensitive comparison.
            if (files != null && files.Split('.').Length >= 2)
            {
                string extension = files.Split('.')[1];
                if (extension != "xls")
                {
                    return Json(new { state = false, msg = "格式错误" });
                }
            }
            else
            {
                return Json(new { state = false, msg = "格式错误" });
            }

            string webRootPath = env.WebRootPath;
            // Forward slashes in the client path become the platform separator before the path is
            // joined to the web root.
            webRootPath = webRootPath + Path.DirectorySeparatorChar + files.Replace('/', Path.DirectorySeparatorChar);
            // The root gets one trailing separator so that a sibling folder such as "wwwroot2"
            // cannot pass the prefix test meant for "wwwroot".
            string rootFullPath = Path.GetFullPath(env.WebRootPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments before the check, so "../x.xls" becomes a path
            // outside the root and is rejected.
            webRootPath = Path.GetFullPath(webRootPath);
            if (!webRootPath.StartsWith(rootFullPath, StringComparison.Ordinal))
            {
                return Json(new { state = false, msg = "格式错误" });
            }

            Debug.WriteLine(webRootPath);
            // The mapper opens the workbook at the checked absolute path, and rows are then read
            // from the sheet named "newSheet".
            var importer = new Mapper(webRootPath);

            
            
            var items = importer.Map<ExportNewGoodsExcel>()
                                 .WithColumn("商品名称", o => o.GoodsName)
                                 .WithColumn("批准文号", o => o.ApprovalNo)
                                 .WithColumn("商品规格", o => o.GoodsSpec)
                                 .WithColumn("生产厂家", o => o.Manufacturer)
                                 .WithColumn("供应商", o => o.BusinessName)
                                 .WithColumn("票面价格", o => o.purPrice)
                                 .WithColumn("实际进价", o => o.Price)
                                 .WithColumn("库存数量", o => o.Cnum)
                                 .WithColumn("备注", o => o.Comment)
                                 .Take<ExportNewGoodsExcel>("newSheet",10);
            List<ExportNewGoodsExcel> validRows = new List<ExportNewGoodsExcel>(); 
            List<List<Object>> parameters = new List<List<Object>>();
            var dic1 = new Dictionary<string, object>();
            string s = "";


            // Each RowInfo wraps one mapped row; rows that fail the field test below are still
            // returned in items.
            foreach (RowInfo<ExportNewGoodsExcel> row in items)
            {
                // Only rows with approval number, goods name, supplier and manufacturer all
                // present trigger a goods lookup.
                if (row.Value.ApprovalNo != null && row.Value.GoodsName != null && row.Value.BusinessName != null && row.Value.Manufacturer != null)
                {
                    DataTable dt1 = new DataTable();
                    validRows.Add(row.Value);
                    // The approval number is trimmed and its single quotes are doubled, so a value
                    // like O'K stays one SQL string literal inside the concatenated query.
                    string sql = " SELECT DISTINCT g.GoodsSpec AS GoodsSpecYJ,g.GoodsCode,g.GoodsId FROM "+
                                     " GOODSDOC g " +
                                    " LEFT JOIN GOODSATTR r ON r.GoodsId = g.GoodsId AND r.EntId = g.EntId " +
                                    " WHERE " +
                                      " r.ApprovalNo='" + row.Value.ApprovalNo.Trim().Replace("'", "''") + "'";
                    bool r = TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref dt1, TelnoNia.PublicLibrary.DataAccess.ToParameters(parameters).ToArray(), ref err);
                    // Only the first table for each approval number is kept; a repeated number
                    // still runs the query, but its result is discarded. The key is the untrimmed
                    // value, so " X" and "X" become separate entries.
                    if (!dic1.ContainsKey(row.Value.ApprovalNo))
                    {
                        Debug.WriteLine(s);
                        dic1.Add(row.Value.ApprovalNo, dt1);
                    }
                    // The running string of approval numbers is read only by the debug output
                    // above.
                    s = s + row.Value.ApprovalNo;
                }
            }
            // The uploaded file is removed once it has been read, so the same path cannot be
            // imported twice.
            System.IO.File.Delete(webRootPath);
            // item carries every mapped row, and item1 maps each approval number to its DataTable
            // of GoodsSpecYJ, GoodsCode and GoodsId.
            return Json(new { item = items, item1 = dic1 });
        }
        #endregion
        #region excel导出
        [HttpPost("exportexcelv2")]
        public ActionResult exportExcelv2([FromServices] IHostingEnvironment env, string staffId, string filter)
        {
            string err = "";
            string userId = getStaffUserid(staffId);
            if (String.IsNullOrEmpty(userId))
                return Json(new { state = false, msg = "没有登陆" });
            DataTable dt = new DataTable();
            string sortOrder = " desc ";
            sortOrder = " asc";
            string whereSql = "";
            // The filter argument is a JSON array of QueryFilter objects. getFilterSqlParam turns
            // it into a WHERE fragment whose columns are prefixed "A." and puts the values in sp
            // as SqlParameters.
            QueryFilter[] queryFilters = JsonConvert.DeserializeObject<QueryFilter[]>(filter); 
            List<SqlParameter> sp;
            whereSql = QueryFilter.getFilterSqlParam(queryFilters, out sp, new NewGood(), "A.");
            // The filter model assumes every column is on alias A. Supplier, unit and EntId live
            // on the joined tables, so for example "A.Suppliers" is rewritten to "B.BusinessName".
            whereSql = whereSql.Replace("A.Suppliers", "B.BusinessName");
            whereSql = whereSql.Replace("A.unit", "C.unit");
            whereSql = whereSql.Replace("A.EntId", "C.EntId");
            // ActPrice and Comment4sup are aliased as purPrice and Comment so the column names
            // match ExportNewGoodsExcel's properties for the model conversion. "where 1=1" lets
            // the filter fragment be appended as is, and rows come out ascending by supplier id.
            string sql = "select A.GoodsName,A.ApprovalNo,A.GoodsSpec,A.Manufacturer,B.BusinessName,A.ActPrice as purPrice,A.Price,A.Cnum,A.Comment4sup as Comment from sup_NewGood A  left join BusinessDoc B on A.SuppliersId = B.BusinessId  left join GoodsDoc C on CONVERT(varchar(50), A.GoodsCode) = C.GoodsCode  where 1=1 " + whereSql + " order by A.SuppliersId " + sortOrder;
            TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref dt, sp.ToArray(), ref err);

            var items = Common.Model.ModelConvertHelper<ExportNewGoodsExcel>.ConvertToModel(dt, false);

            var mapper = new Mapper();
            // The disk name is "_" plus a 14-digit timestamp to the second under "excel". Two
            // exports in the same second share the path, and overwrite is true.
            string filename = Path.Combine("excel", "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls");
            // The final false asks Npoi.Mapper for the older .xls format, to match the file
            // extension.
            mapper.Map<ExportNewGoodsExcel>()
                                 .WithColumn("商品名称", o => o.GoodsName)
                                 .WithColumn("批准文号", o => o.ApprovalNo)
                                 .WithColumn("商品规格", o => o.GoodsSpec)
                                 .WithColumn("生产厂家", o => o.Manufacturer)
                                 .WithColumn("供应商", o => o.BusinessName)
                                 .WithColumn("票面价格", o => o.purPrice)
                                 .WithColumn("实际进价", o => o.Price)
                                 .WithColumn("库存数量", o => o.Cnum)
                                 .WithColumn("备注", o => o.Comment)
                                 .Save<ExportNewGoodsExcel>(Path.Combine(env.WebRootPath, filename),items,"newSheet",true,false);
            // The whole workbook is held in memory so the file on disk can be deleted before the
            // response is sent.
            byte[] bytes = System.IO.File.ReadAllBytes(Path.Combine(env.WebRootPath, filename));//创建Excel文件的二进制数组 
            System.IO.File.Delete(Path.Combine(env.WebRootPath, filename));
            System.IO.File.Delete(env.WebRootPath + Path.DirectorySeparatorChar + filename);

            // The download name uses its own month-to-second timestamp and is independent of the
            // temporary disk name.
            return File(bytes, "application/ms-excel", (DateTime.Now.ToString("MMddHHmmss") + ".xls"));
        }
        #endregion
        #region 供应商下拉
        /// <summary>
        /// Shape of one supplier choice, with text, value, code and a disabled flag. label only
        /// returns lab, so setting lab fills both when the object is serialized.
        /// </summary>
        public class SupplierOption
        {
            public string lab { get; set; }
            public string label { get { return this.lab; } }
            public string value { get; set; }
            public string BusinessCode { get; set; }
            public bool disabled { get; set; }
        }
        #endregion
        #region 新品
        /// <summary>
        /// Plain data holder for a new-goods record, with goods identity, prices, stock, supplier,
        /// comments and audit fields. Its code appears as both an int (goodsCode) and a string
        /// (goodsCode1).
        /// </summary>
        public class NewGood2
        {
            public int Id { get; set; }
            public int goodsCode { get; set; }
            public string goodsCode1 { get; set; }
            public string goodsId { get; set; }
            public string approvalNo { get; set; }
            public string goodsName { get; set; }
            public string goodsSpec { get; set; }
            public string manufacturer { get; set; }
            public string stdCode { get; set; }
            public decimal SaleP { get; set; }
            public int stockNum { get; set; }
            public string FirstSupp { get; set; }
            public decimal Price { get; set; }
            public int Cnum { get; set; }
            public decimal PurPrice { get; set; }
            public DateTime LastModifyDate { get; set; }
            public string LastModifyUser { get; set; }
            public DateTime CreateDate { get; set; }
            public string UserName { get; set; }
            public string Comment4sup { get; set; }
            public string Comment4pur { get; set; }
            public string SuppliersId { get; set; }
            public string Suppliers { get; set; }
            public decimal LastPrice { get; set; }
            public string C_EntId { get; set; }
        }
        #endregion
        #region 新品excel模型
        /// <summary>
        /// Excel row shape for new goods, with contact, unit, purchase and actual price, supplier
        /// and creation date. Each property simply reads and writes its backing field.
        /// </summary>
        public class NewGoodsExcel
        {
            private string _Contact;
            private string _GoodsCode;
            private string _GoodsName;
            private string _GoodsSpec;
            private string _Unit;
            private decimal _PurPrice;
            private decimal _ActPrice;
            private string _manufacturer;
            private string _ApprovalNo;
            private string _suppliers;
            private DateTime _createDate;

            public string contact
            {
                get { return _Contact; }
                set { _Contact = value; }
            }
            public string goodsCode
            {
                get { return _GoodsCode; }
                set { _GoodsCode = value; }
            }
            public string goodsName
            {
                get { return _GoodsName; }
                set { _GoodsName = value; }
            }
            public string goodsSpec
            {
                get { return _GoodsSpec; }
                set { _GoodsSpec = value; }
            }
            public string unit
            {
                get { return _Unit; }
                set { _Unit = value; }
            }
            public decimal purPrice
            {
                get { return _PurPrice; }
                set { _PurPrice = value; }
            }
            public decimal actPrice
            {
                get { return _ActPrice; }
                set { _ActPrice = value; }
            }
            public string manufacturer
            {
                get { return _manufacturer; }
                set { _manufacturer = value; }
            }
            public string ApprovalNo
            {
                get { return _ApprovalNo; }
                set { _ApprovalNo = value; }
            }
            public string Suppliers
            {
                get { return _suppliers; }
                set { _suppliers = value; }
            }
            public DateTime createDate
            {
                get { return _createDate; }
                set { _createDate = value; }
            }
        }
        /// <summary>
        /// Row shape shared by import and export. Property names match the SQL aliases in
        /// exportExcelv2 and the header mappings in both actions, so renaming one means changing
        /// the others.
        /// </summary>
        public class ExportNewGoodsExcel
        {
            private string _GoodsName;
            private string _GoodsSpec;
            private string _Manufacturer;
            private string _ApprovalNo;
            private decimal _Price;
            private string _BusinessName;
            private decimal _PurPrice;
            /// <summary>
            /// Stock quantity is kept as text rather than a number, so it holds whatever the cell
            /// or query column gives.
            /// </summary>
            private string _Cnum;
            private string _Comment;
            public string GoodsName
            {
                get { return _GoodsName; }
                set { _GoodsName = value; }
            }
            public string GoodsSpec
            {
                get { return _GoodsSpec; }
                set { _GoodsSpec = value; }
            }
            public string Manufacturer
            {
                get { return _Manufacturer; }
                set { _Manufacturer = value; }
            }
            public string ApprovalNo
            {
                get { return _ApprovalNo; }
                set { _ApprovalNo = value; }
            }
            public decimal Price
            {
                get { return _Price; }
                set { _Price = value; }
            }
            public decimal purPrice
            {
                get { return _PurPrice; }
                set { _PurPrice = value; }
            }
            public string BusinessName
            {
                get { return _BusinessName; }
                set { _BusinessName = value; }
            }
            public string Cnum
            {
                get { return _Cnum; }
                set { _Cnum = value; }
            }
            public string Comment
            {
                get { return _Comment; }
                set { _Comment = value; }
            }
        }
        #endregion

    }
}
