/*
 * Serves the supplier side of a push-and-feedback workflow over SQL Server tables: paged lists of
 * push records and feedback lines, Excel export of feedback lines and re-import of an edited
 * sheet, single-line edits, state-based order lists and supplier option lists. Every action
 * resolves the staffId it gets to a user id through getStaffUserid from the base controller, and
 * returns an empty or failure reply when that fails. The paged lists let a JSON body replace the
 * bound arguments and reduce sortField to a plain identifier with SafeSortField. They build SQL
 * from QueryFilter plus fixed joins, run it and a matching count through DataAccess, and turn rows
 * into models with ModelConvertHelper. Export writes a workbook under the web root's excel folder,
 * reads it back and deletes it. ExcelSave reads a sheet in the same column layout, queues per-row
 * updates and runs them as one batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using PublicLibrary.Model;
using SupplierWeb.Codes.Mvc;
using System.Text.RegularExpressions;
using System.Data;
using Microsoft.AspNetCore.Hosting;
using System.IO;
using Npoi.Mapper;
using Common.Model;
using JCSoft.WX.Framework.Api;
using System.Data.SqlClient;
using TelnoNia.PublicLibrary;
using CoreEntity.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CoreEntity.DAL;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// Every action below sits under the web/supply prefix and narrows its reads and writes to rows
    /// belonging to the user id resolved from staffId.
    /// </summary>
    [Route("web/supply")]
    public class SupplyController : BaseController
    {
        public SupplyController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }

        /// <summary>
        /// The sort field is spliced into ORDER BY and row_number clauses as text, so only a plain
        /// identifier is let through. For example, "CreationTime" passes, while null, "" or "Id
        /// desc" fall back to "Id".
        /// </summary>
        private static string SafeSortField(string sortField)
        {
            if (sortField != null && Regex.IsMatch(sortField, "^[A-Za-z_][A-Za-z0-9_]*$"))
                return sortField;
            return "Id";
        }

        [AuthPermission]
        [HttpPost]
        [Route("pushrecord/{staffId}")]
        public ActionResult PushRecord(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields,string staffId, [FromBody] dynamic data, bool timeout=false, bool belowlimit=false, bool all=true)
        {
            // An unresolved staff id ends the request with an empty page and total -1, and no
            // query runs.
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { items = new string[] { }, extraParams = new { }, total = -1, success = 1 });
            }
            // A JSON body, when present, replaces every paging and filter argument bound from the
            // query string. The body must then carry filters and sumFields, because ToObject is
            // called on them directly.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            // Sanitised after the body override, so a sort field sent in the body is checked as
            // well.
            sortField = SafeSortField(sortField);
            var dt = new DataTable();
            var strWhere = "";
            var psts = new List<SqlParameter>();
            // Appends the filter clause built from filters, with columns qualified by the A.
            // alias, and fills psts with its parameters; the page query and the count query both
            // reuse psts.
            strWhere += QueryFilter.getFilterSqlParam(filters, out psts, new PushRecordExt(), "A.");
            // AccountRealName is not a sup_PushRecord column; it comes from the sup_Account join,
            // so a filter on it is redirected from alias A to B.
            if (strWhere.Contains("AccountRealName"))
            {
                strWhere=strWhere.Replace("and A.AccountRealName", "and B.AccountRealName");
            }

            // Keeps only records whose CreationTime is at least HoursToCancel hour boundaries
            // before now, as counted by SQL Server datediff.
            if (timeout)
                strWhere += " and datediff( hour, A.CreationTime,  getdate() ) >= " + CoreEntity.TimedTask.CancelPushRecordTimedJob.HoursToCancel;
            // Keeps only records with at least one feedback line in State 2, which is the state
            // ExcelSave gives a line whose supplied quantity is below its total demand.
            if (belowlimit)
                strWhere += " and exists (select A1.PushRecordId from sup_PushFeedback A1 where A1.PushRecordId = A.Id and A1.State=2)";

            if (all)
                strWhere = strWhere??"";
            // A sortDirection of 1 sorts descending; any other value, including 0, sorts
            // ascending.
            var s = " desc ";

            if (sortDirection != 1)
                s = " asc";
            // pageIndex is 1-based. For example, pageIndex 3 with pageSize 20 gives offset 40, so
            // OFFSET 40 FETCH NEXT 20 returns rows 41 to 60.
            var rowStart = (pageIndex - 1) * pageSize;
            var partSql = "select * from ";
            // The inner query is wrapped as AAA so the outer ORDER BY can sort on the joined
            // AccountRealName as well as record columns, and so the count query can reuse the same
            // text.
            string tableSql = "(select A.*,B.AccountRealName from sup_PushRecord as A   left join sup_Account B on B.Id = A.PushAccountId  where  1=1  and A.PushAccountId = '" + userId + "'" + strWhere + ")AAA ";
            string whereSql = " order by AAA." + sortField + " " + s + " OFFSET " + rowStart + "  rows FETCH NEXT " + pageSize + " rows only ";

            var strErr = "";
            DataAccess.GetValues(partSql + tableSql + whereSql, ref dt, psts.ToArray(), ref strErr);
            IList<PushRecordExt> rt = new List<PushRecordExt>();
            // When no rows come back the list stays empty and serialises to [].
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                rt = ModelConvertHelper<PushRecordExt>.ConvertToModel(dt, false);
            }
            // Rows are serialised with a fixed yyyy-MM-dd HH:mm:ss pattern, then parsed back into
            // a JSON token tree, so Json() sends the already formatted strings instead of applying
            // its own date handling.
            var converter = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var strRt = JsonConvert.SerializeObject(rt, converter);

            // The count runs over the same filtered subquery without ORDER BY or OFFSET, so total
            // is the full match count for the pager, not the size of the page.
            var strNum = $"select count(Id) from {tableSql}";
            string countErr = null;
            var total = DataAccess.GetRowCountDefine(strNum, psts.ToArray(), ref countErr);
            return Json(new { items = JsonConvert.DeserializeObject(strRt), extraParams = new { }, total = total });
        }

        /// <summary>
        /// 获取feedBackMT
        /// </summary>
        /// <returns>ActionResult.</returns>
        [AuthPermission]
        [HttpPost]
        [Route("pushfeedback/{staffId}")]
        public ActionResult PushFeedback(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffId, [FromBody] dynamic data, bool all=false)
        {
            // An unresolved staff id returns an empty page with total -1.
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { items = new string[] { }, extraParams = new { }, total = -1, success = 1 });
            }
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            sortField = SafeSortField(sortField);
            var dt = new DataTable();
            var s = " desc ";

            if (sortDirection != 1)
                s = " asc";
            var strWhere = " ";
            // With all=false, only lines whose State is 0, null, 5 or 6 and that are not cancelled
            // are listed; with all=true, strWhere stays a single space.
            if (all)
                strWhere = strWhere??"";
            else
                strWhere += " AND ((State = 0 OR State IS NULL) OR ( State in(5,6) )) AND IsCancel = 0 ";
            // The owner condition goes in after the state condition and before the caller's filter
            // text, which starts with its own connective.
            strWhere += " AND PushAccountId = "+userId;

            List<SqlParameter> sqlParams;
            strWhere += QueryFilter.getFilterSqlParam(filters, out sqlParams, new CoreEntity.Entity.PushFeedback(), "A.");
            var rowStart = (pageIndex - 1) * pageSize;
            var partSql = "select * from (";
            // Unit, WmsMeas and ApprovalTo come through left joins on goods and contact, so lines
            // with no matching row still appear with nulls. ApprovExpire is 有效 when ApprovalTo is
            // blank. Otherwise the ApprovalTo text is compared with today's date in style 23,
            // yyyy-mm-dd: a later value gives 有效, and an earlier, equal or null value gives 过期.
            string whereSql = ("select A.*, E.Unit, F.WmsMeas,F.ApprovalTo,(case when len(rtrim(ltrim(F.ApprovalTo)))=0 then '有效' else (case when F.ApprovalTo > CONVERT(varchar(100), GETDATE(), 23) " + " then '有效' else '过期' end)end ) as ApprovExpire,G.K_JsType  from sup_PushFeedback A " +
                    " left join PGPrice E on E.EntId='E1WB67UEYPG' and E.EntId = A.EntId " +
                    " and E.GoodsId = A.GoodsId " +
                    " left join GoodsAttr F on F.EntId='E1WB67UEYPG' and F.EntId = A.EntId " +
                    " and F.GoodsId = A.GoodsId " +
                    " left join ContactDoc G on G.EntId='E1WB67UEYPG' and G.EntId = A.EntId " +
                    " and G.ContactId = A.ContactId " +
                    " where 1=1 " + strWhere + ")AAA ");
            // Uses the same offset paging as PushRecord; the closing parenthesis and the AAA alias
            // come at the end of whereSql.
            string queryStr = partSql + whereSql + " order by AAA." + sortField + " " + s + " OFFSET " + rowStart + "  rows FETCH NEXT " + pageSize + " rows only ";
            var strErr = "";
            var success = DataAccess.GetValues(queryStr, ref dt, sqlParams.ToArray(), ref strErr);
            IList<PushFeedbackExt> finDetList = new List<PushFeedbackExt>();
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                finDetList = ModelConvertHelper<PushFeedbackExt>.ConvertToModel(dt, false);
            }
            var converter = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var strRt = JsonConvert.SerializeObject(finDetList, converter);
            // whereSql ends with the closing parenthesis and the alias, so prefixing "select
            // count(*) from (" gives a complete derived-table count.
            var strNum = $"select count(*) from ({whereSql}";
            string countErr = null;
            var total = DataAccess.GetRowCountDefine(strNum, sqlParams.ToArray(), ref countErr);
            return Json(new { items = JsonConvert.DeserializeObject(strRt), extraParams = new { }, total = total });
        }

        /// <summary>
        /// 导出推送反馈明细为excel文件
        /// </summary>
        /// <param name="env"></param>
        /// <param name="RecordId">推送汇总Id</param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("exportexcel")]
        public ActionResult exportExcel([FromServices] IHostingEnvironment env, string RecordId, string staffId)
        {
            // Without a user, the reply is JSON with success false instead of a file.
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { success = false, msg = "没有登陆" });
            }
            var dt = new DataTable();
            var s = " asc";
            // Selects the lines of one push record, with RecordId bound as a parameter, that
            // belong to this user, are not cancelled and have State 0, null, 5 or 6. This is the
            // same set PushFeedback lists with all=false.
            var strWhere = " ((State = 0 OR State IS NULL) OR ( State in(5,6))) AND PushAccountId = " + userId + " AND IsCancel = 0  AND PushRecordId = @RecordId ";
            var inPara = new List<List<object>>();
            inPara.Add(new List<object>() { "PushFbAccountId", Convert.ToInt32(userId) });
            inPara.Add(new List<object>() { "RecordId", RecordId });
            var sqlParams = DataAccess.ToParameters(inPara);
            var partSql = "select * from (";
            // Joins GoodsAttr for ApprovalNo and numbers the rows in rownum by SuppliersId
            // ascending.
            string whereSql = ("select A.*,B.ApprovalNo, row_number() over(  order by A.SuppliersId " + s + " )  as rownum from sup_PushFeedback A " +
                    " left join GoodsAttr B on A.GoodsId = B.GoodsId and B.EntId = A.EntId " +
                    " where  " + strWhere + ")AAA ");
            string queryStr = partSql + whereSql;
            var strErr = "";
            var success = DataAccess.GetValues(queryStr, ref dt, sqlParams.ToArray(), ref strErr);

            IList<PushFeedbackExcel> finDetList = new List<PushFeedbackExcel>();
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                finDetList = ModelConvertHelper<PushFeedbackExcel>.ConvertToModel(dt, false);
            }

            var excelMapper = new Mapper();
            // RecordId passes through Path.GetFileName, so only its last path segment reaches the
            // file name. A yyyyMMddHHmmss stamp is appended, and the file lands in the excel
            // folder under the web root.
            string filePath = Path.Combine("excel", $"{Path.GetFileName(RecordId)}_{DateTime.Now.ToString("yyyyMMddHHmmss")}.xlsx");
            // The column order here sets the sheet layout that ExcelSave reads back: Id at index
            // 0, 推送汇总Id at 1 and 备注 at 13, on a sheet named newSheet.
            excelMapper
                .Map<PushFeedbackExcel>("Id", o => o.Id)
                .Map<PushFeedbackExcel>("推送汇总Id", o => o.PushRecordId)
                .Map<PushFeedbackExcel>("推送编码", o => o.Pushcode)
                .Map<PushFeedbackExcel>("品名", o => o.GoodsName)
                .Map<PushFeedbackExcel>("产品编码", o => o.GoodsCode)
                .Map<PushFeedbackExcel>("产品规格", o => o.GoodsSpec)
                .Map<PushFeedbackExcel>("厂家", o => o.Manufacturer)
                .Map<PushFeedbackExcel>("国药准字号", o => o.ApprovalNo)
                .Map<PushFeedbackExcel>("供应商名", o => o.BusinessName)
                .Map<PushFeedbackExcel>("产品实际价格", o => o.PurPrice)
                .Map<PushFeedbackExcel>("产品标准价格", o => o.ActPrice)
                .Map<PushFeedbackExcel>("供应数量", o => o.StoreGapNum)
                .Map<PushFeedbackExcel>("总需求数量", o => o.PurchaseTotalNum)
                .Map<PushFeedbackExcel>("备注", o => o.Feedback)
                .Save(Path.Combine(env.WebRootPath, filePath), finDetList, "newSheet", true, true);
            // The workbook is read into memory and deleted from disk before the reply is sent, so
            // the export leaves no file behind. The download name is a fresh MMddHHmmss stamp.
            byte[] fileBytes = System.IO.File.ReadAllBytes(Path.Combine(env.WebRootPath, filePath));

            System.IO.File.Delete(env.WebRootPath + Path.DirectorySeparatorChar + filePath);
            var contentType = "application/ms-excel";
            return this.File(fileBytes, contentType, DateTime.Now.ToString("MMddHHmmss") + ".xlsx");
        }

        /// <summary>
        /// 处理excel文件并保存数据
        /// </summary>
        /// <param name="env"></param>
        /// <param name="files">excel文件名</param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("excelsave")]
        public ActionResult ExcelSave([FromServices] IHostingEnvironment env,string files, string staffId, [FromBody] dynamic data)
        {
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { success = false, msg = "没有登陆" });
            }
            // When a JSON body is present, its files value replaces the bound one.
            if (data != null)
            {
                files=data.files;
            }

            // files is a path relative to the web root, and the text between its first and second
            // dot must be exactly xlsx. For example, "up/a.xlsx" passes, while "a.b.xlsx" or
            // "a.XLSX" is rejected with 格式错误.
            if(files==null || files.Split('.').Length < 2)
            {
                return Json(new { success = false, msg = "格式错误" });
            }
            var fileType = files.Split('.')[1];
            if (fileType != "xlsx")
            {
                return Json(new { success = false, msg = "格式错误" });
            }
            // Forward slashes become the platform separator before the path is resolved. A result
            // outside the web root, such as one built with ../, gets the same 格式错误 reply.
            var filePath = Path.GetFullPath(env.WebRootPath + Path.DirectorySeparatorChar + files.Replace('/', Path.DirectorySeparatorChar));
            if (!filePath.StartsWith(Path.GetFullPath(env.WebRootPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                return Json(new { success = false, msg = "格式错误" });
            }
            var mapper = new Mapper(filePath);
            // Resolver for the two id columns: string cells at column index 0 and 1 are parsed as
            // Guids into Id and PushRecordId, and blank or non-string cells return false.
            // Guid.Parse throws on text that is not a Guid, which ends the import with an
            // exception.
            Func<IColumnInfo, object, bool> takeIds = (column, target) => {
                if (column.HeaderValue == null || column.CurrentValue == null) return false;
                if (!(column.CurrentValue is string)) return false;
                switch (column.Attribute.Index)
                {
                    case 0: ((PushFeedbackExcel)target).Id = Guid.Parse((string)column.CurrentValue); return true;
                    case 1: ((PushFeedbackExcel)target).PushRecordId = Guid.Parse((string)column.CurrentValue); return true;
                }
                return true;
            };
            // Header names must match the ones exportExcel writes, and rows are read from the
            // sheet named newSheet.
            var data1 = mapper
                .Map<PushFeedbackExcel>("Id", o => o.Id, takeIds)
                .Map<PushFeedbackExcel>("推送汇总Id", o => o.PushRecordId, takeIds)
                .Map<PushFeedbackExcel>("备注", o => o.Feedback, (column, target) => {
                    // A numeric cell in the remark column is turned into a DateTime with
                    // DateTime.FromOADate, since Excel stores dates as serial numbers. The cell's
                    // ToString at index 13 then becomes the Feedback text.
                    if (column.HeaderValue == null || column.CurrentValue == null) return false;
                    if (!(column.CurrentValue is string)) {
                        if (column.CurrentValue is double) column.CurrentValue = DateTime.FromOADate((double)column.CurrentValue);
                    }
                    switch (column.Attribute.Index)
                    {
                        case 13: ((PushFeedbackExcel)target).Feedback = column.CurrentValue.ToString(); return true;
                    }
                    return true;
                })
                .Map<PushFeedbackExcel>("推送编码", o => o.Pushcode)
                .Map<PushFeedbackExcel>("品名", o => o.GoodsName)
                .Map<PushFeedbackExcel>("产品编码", o => o.GoodsCode)
                .Map<PushFeedbackExcel>("产品规格", o => o.GoodsSpec)
                .Map<PushFeedbackExcel>("厂家", o => o.Manufacturer)
                .Map<PushFeedbackExcel>("国药准字号", o => o.ApprovalNo)
                .Map<PushFeedbackExcel>("供应商名", o => o.BusinessName)
                .Map<PushFeedbackExcel>("产品实际价格", o => o.PurPrice)
                .Map<PushFeedbackExcel>("产品标准价格", o => o.ActPrice)
                .Map<PushFeedbackExcel>("供应数量", o => o.StoreGapNum)
                .Map<PushFeedbackExcel>("总需求数量", o => o.PurchaseTotalNum)
                .Map<PushFeedbackExcel>("备注", o => o.Feedback)
                .Take<PushFeedbackExcel>("newSheet", 10);
            // commands collects every write so that all of them run as one batch at the end.
            // recordList only records which push record ids already have their submit update
            // queued.
            var commands = new List<DataAccessCommand>();
            var recordList = new Dictionary<string, object>();
            // allzero stays true unless some row supplies a positive quantity.
            bool allzero = true;
            foreach (var rowInfo in data1)
            {
                // A row that supplies nothing queues a contact state update to "N" for that goods,
                // contact and supplier. This happens only when the stored feedback line exists and
                // belongs to this user.
                if (rowInfo.Value.StoreGapNum.CompareTo(0) <= 0)
                {
                    var feedback = CoreEntity.DAL.PushFeedBackDAL.GetFeedback(rowInfo.Value.Id.ToString());
                    if (feedback?.PushAccountId.ToString() == userId)
                        CoreEntity.DAL.ContactDAL.UpdatePushContactState(feedback.GoodsId, feedback.ContactId, feedback.SuppliersId.Trim(), "N", commands, "");
                }
                else if (rowInfo.Value.StoreGapNum.CompareTo(0) > 0)
                {
                    allzero = false;
                }
                // Each row sets State 2 when the supplied quantity is below total demand and State
                // 1 otherwise. For example, 5 of 8 gives 2, 8 of 8 or 10 of 8 gives 1, and 0 of 8
                // gives 2. The State = 0 condition leaves lines that were already answered
                // untouched.
                var q1 = "UPDATE sup_PushFeedback " +
                    "SET  StoreGapNum = @StoreGapNum, " +
                    " Feedback = @Feedback, " +
                    (rowInfo.Value.StoreGapNum< rowInfo.Value.PurchaseTotalNum? " State = 2 " : " State = 1 ") +
                    " WHERE Id= @Id AND PushAccountId = "+ userId+" AND State = 0";
                var ptsql = new List<List<object>>();
                ptsql.Add(new List<object>() { "StoreGapNum", rowInfo.Value.StoreGapNum });
                ptsql.Add(new List<object>() { "Feedback", rowInfo.Value.Feedback });
                ptsql.Add(new List<object>() { "Id", rowInfo.Value.Id });
                var parameters = DataAccess.ToParameters(ptsql);
                commands.Add(new DataAccessCommand(q1, parameters, System.Data.CommandType.Text, true));

                // Each distinct push record is marked submitted once, with the current time and
                // the user id, and only while its State is still 0.
                if (!recordList.ContainsKey(rowInfo.Value.PushRecordId.ToString()))
                {
                    var q2 = "UPDATE sup_PushRecord " +
                        " SET SubmitTime = @SubmitTime, " +
                        " SubmitPerson = @SubmitPerson, " +
                        " State = 1 " +
                        " WHERE id= @PushRecordId AND PushAccountId = " + userId + " AND State = 0";
                    var srtsql = new List<List<object>>();
                    srtsql.Add(new List<object>() { "SubmitTime", DateTime.Now });
                    srtsql.Add(new List<object>() { "SubmitPerson", userId });
                    srtsql.Add(new List<object>() { "PushRecordId", rowInfo.Value.PushRecordId });
                    var srparameters = DataAccess.ToParameters(srtsql);
                    commands.Add(new DataAccessCommand(q2, srparameters, System.Data.CommandType.Text, true));
                    recordList.Add(rowInfo.Value.PushRecordId.ToString(), rowInfo.Value);
                }
            }
            // The uploaded file is deleted before the all-zero check, so a rejected upload is
            // removed as well.
            System.IO.File.Delete(filePath);

            // When every row supplies zero, none of the queued commands run, including the contact
            // updates.
            if(allzero)return Json(new { success = false, msg = "全部品种供货都是0，请检查excel表" });

            // The upload's row in sup_UPLOADFILES is deleted by its path in forward-slash form.
            // This runs as its own command before the batch and does not depend on the batch's
            // outcome.
            var uptSql1 = "DELETE FROM sup_UPLOADFILES WHERE Path = @Path";
            var paSql1 = new List<List<object>>();
            paSql1.Add(new List<object>() { "Path", files.Replace("\\", "/") });
            var strErrl1 = "";
            var pa1 = DataAccess.ToParameters(paSql1);
            var success1 = DataAccess.ExecuteCommand(uptSql1, pa1, out strErrl1);

            var success = DataAccess.ExecuteBatchCommands(commands, out string Err, null, null, true);

            // success and msg report the batch; total and other report the upload-row delete.
            return Json(new {success, msg= Err, total = success1, other  = strErrl1 });
        }

        [AuthPermission]
        [HttpPost]
        [Route("editfeedback/{staffId}")]
        public JsonResult EditFeedback(string Id, string PushCode, int StoreGapNum, string Feedback, string BusinessId, string BusinessCode, string BusinessName, string SuppliersId, string PushRecordId, int PushAccountId, string ContactId, string staffId, [FromBody] dynamic data)
        {
            // Without a user, the reply is just total 0.
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { total = 0 });
            }
            // The resolved user id overwrites any PushAccountId sent by the client.
            PushAccountId = Convert.ToInt32(userId);
            // A JSON body replaces the bound fields one by one, taking StoreGapNum from the body
            // as sent.
            if (data != null)
            {
                Id = data.Id;
                StoreGapNum = data.StoreGapNum;
                Feedback = data.Feedback;
                BusinessId = data.BusinessId;
                BusinessCode = data.BusinessCode;
                BusinessName = data.BusinessName;
                SuppliersId = data.SuppliersId;
                PushRecordId = data.PushRecordId;
                ContactId = data.ContactId;
                PushCode = data.PushCode;
            }


            // Unlike ExcelSave, this update has no State = 0 condition, so an answered line can be
            // edited again. It always sets State 1, whatever the quantity is compared with demand.
            var q1 = "UPDATE sup_PushFeedback " +
                "SET  StoreGapNum = @StoreGapNum, " +
                " Feedback = @Feedback, " +
                " BusinessId = @BusinessId, " +
                " BusinessCode = @BusinessCode, " +
                " BusinessName = @BusinessName, " +
                " SuppliersId = @SuppliersId, " +
                " ContactId = @ContactId, " +
                " State = 1 " +
                " WHERE id= @Id AND PushAccountId = " + userId;
            var strErrl = "";
            var ptsql = new List<List<object>>();
            ptsql.Add(new List<object>() { "StoreGapNum", StoreGapNum });
            ptsql.Add(new List<object>() { "Feedback", Feedback });
            ptsql.Add(new List<object>() { "BusinessId", BusinessId });
            ptsql.Add(new List<object>() { "BusinessCode", BusinessCode });
            ptsql.Add(new List<object>() { "BusinessName", BusinessName });
            ptsql.Add(new List<object>() { "SuppliersId", SuppliersId });
            ptsql.Add(new List<object>() { "ContactId", ContactId });
            ptsql.Add(new List<object>() { "Id", Id });
            var parameters = DataAccess.ToParameters(ptsql);
            var success = DataAccess.ExecuteCommand(q1, parameters, out strErrl);

            // PushRecordDAL.SubmitState is called with the user and the feedback id whatever the
            // line update returned, and both results are sent back.
            var success1 = CoreEntity.DAL.PushRecordDAL.SubmitState(userId, Id);
            return Json(new { total = success, total1 = success1 });
        }

        [AuthPermission]
        [HttpPost]
        [Route("feedbackorder/{staffId}/{state}")]
        public ActionResult feedbackOrder(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string state, string staffId, [FromBody] dynamic data)
        {
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                // An unresolved staff id returns an empty page with total -1.
                return Json(new { items = new string[] { }, extraParams = new { }, total = -1, success = 1 });
            }
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            sortField = SafeSortField(sortField);
            var dt = new DataTable();
            var strErrl = "";
            var s = " desc ";

            if (sortDirection != 1)
                s = " asc";
            // strWhere starts as " and A.", so most state cases only append their condition.
            var strWhere = " and A.";

            // state chooses the lines. "1,2" covers both states. "3" and "4" replace the prefix
            // completely and also include State 2 lines with zero supplied quantity. "5" adds
            // IsCancel = 0. Any other value returns an empty page with total -1.
            switch (state)
            {
                case "1": strWhere+= "State = 1 "; break;
                case "2": strWhere+= "State = 2 "; break;
                case "1,2": strWhere+= "State in (1,2) "; break;
                case "3": strWhere= " and (A.State = 3 or (A.State in(2) and A.StoreGapNum = 0 ))"; break;
                case "4": strWhere = " and (A.State = 4 or (A.State in(2) and A.StoreGapNum = 0 ))"; break;
                case "5": strWhere += "State = 5 "; strWhere += " AND A.IsCancel = 0 "; break;

                default:
                    return Json(new { items = new string[] { }, extraParams = new { }, total = -1 });
            }
            var psts = new List<SqlParameter>();
            // Filter columns that do not exist on sup_PushFeedback are rewritten to where they
            // come from: AccountRealName to the owner join B, PurName to the purchaser join C, and
            // plan fields to PurPlanMT, which is joined as D only for states 3 and 4.
            var strfilter = QueryFilter.getFilterSqlParam(filters, out psts, new PushFeedbackExt(), "A.");
            if (strfilter.IndexOf("AccountRealName") > 0)
            {
                strfilter = strfilter.Replace("and A.AccountRealName", "and B.AccountRealName");
            }
            if (strfilter.IndexOf("PurName") > 0)
            {
                strfilter = strfilter.Replace("and A.PurName", "and C.AccountRealName");
            }
            strfilter = strfilter.Replace("and A.ReceiptMd", "and D.ReceiptMd");
            strfilter = strfilter.Replace("and A.CentPayMd", "and D.CentPayMd");
            // RequestDate becomes the same expression the select computes from enddate: a datetime
            // when isdate accepts the text, otherwise null. IsPrepayI becomes 1 for IsPrepay 'Y'
            // and 0 otherwise.
            strfilter = strfilter.Replace("and A.RequestDate", "and case isdate(enddate)when 1 then convert(datetime,D.enddate, 20)else null end");
            strfilter = strfilter.Replace("A.IsPrepayI", " Case D.IsPrepay When 'Y' Then 1 Else 0 End ");
            strfilter = strfilter.Replace("A.PrepayAmt", "D.PrepayAmt");
            strWhere += strfilter;
            strWhere += " and PushAccountId = "+userId;
            // Paging uses a rownum window. For example, pageIndex 2 with pageSize 10 gives
            // rowStart 10 and rowEnd 21, and rownum > 10 and < 21 selects rows 11 to 20.
            var rowStart = (pageIndex - 1) * pageSize;
            var rowEnd = rowStart + 1 + pageSize;
            var partSql = "select * from ";

            // rownum follows the sanitised sort field and direction. For states 3 and 4, the plan
            // table is joined by push record and contact and kept only where billstate is 0 or
            // null, which adds receipt, payment, request date and prepayment columns. Here
            // ApprovExpire casts ApprovalTo to a date and gives 过期 when that date is earlier than
            // now; a null ApprovalTo gives 有效.
            string whereSql = "("+
                "select A.*,B.AccountRealName,C.AccountRealName as PurName,"+
                (state == "3"||state=="4"? "D.ReceiptMd,D.CentPayMd,case isdate(enddate)when 1 then convert(datetime,D.enddate, 20)else null end as RequestDate,Case D.IsPrepay When 'Y' Then 1 Else 0 End IsPrepayI,D.PrepayAmt,":"") +
                "E.Unit, F.WmsMeas,F.ApprovalTo,(case when cast(ApprovalTo as date) < GETDATE() then '过期' else '有效' end) as ApprovExpire,row_number() over(  order by A."+ sortField + " " + s+ " )  as rownum from sup_PushFeedback as A "+
                    "  left join sup_Account B on B.Id = A.PushAccountId "+
                    " left join sup_Account C on C.Id = A.ConfirmPuchaser "+
                    (state == "3" || state == "4" ? " left join PurPlanMT D on D.PushRecordId = A.PushRecordId " +
                        "           and D.K_ContactId = A.ContactId "+ 
                        "  and isnull(D.billstate,0) =0  "
                        : "") +
                    " left join PGPrice E on E.EntId = 'E1WB67UEYPG' " +
                    "and E.EntId = A.EntId "+
                    " and E.GoodsId = A.GoodsId "+
                    " left join GoodsAttr F on F.EntId = 'E1WB67UEYPG' " +
                    "and F.EntId = A.EntId "+
                    " and F.GoodsId = A.GoodsId "+
                    " where  1=1 "+(state == "3" || state == "4" ? " and isnull(D.billstate,0) =0 " : "")+
                    strWhere +")AAA ";
            string pageSql = $"{partSql}{whereSql} where AAA.rownum>{rowStart} and AAA.rownum<{rowEnd}";


            var success = DataAccess.GetValues(pageSql, ref dt, psts.ToArray(), ref strErrl);
            IList<PushFeedbackExt> finDetList = new List<PushFeedbackExt>();
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                finDetList = ModelConvertHelper<PushFeedbackExt>.ConvertToModel(dt, false);
                // For states 2, 3 and 4, a line with zero supplied quantity gets a remark telling
                // the supplier to contact the purchaser if stock becomes available.
                foreach (var item in finDetList)
                {
                    if ((state == "3"||state== "4"||state== "2") && item.StoreGapNum==0) {
                        item.Remark = "如有货请及时联系采购员";
                    }
                }
            }
            var converter = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var strRt = JsonConvert.SerializeObject(finDetList, converter);

            // Counts over the same derived table without the rownum window, so total covers every
            // matching line.
            var strNum = $"select count(*) from {whereSql}";
            string countErr = null;
            var total = DataAccess.GetRowCountDefine(strNum, psts.ToArray(), ref countErr);
            // otot carries the error text of the page query.
            return Json(new { items = JsonConvert.DeserializeObject(strRt), extraParams = new { }, total = total, otot = strErrl });
        }

        /// <summary>
        /// 供应商列表接口
        /// </summary>
        /// <returns>数据.</returns>
        [AuthPermission]
        [HttpGet]
        [Route("getcontacts")]
        public JsonResult GetContacts(string staffId, string GoodsId)
        {
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                // Without a user, the reply is an empty array.
                return Json(new string[] { });
            }
            IList<ContactDocExt> imdetList = new List<ContactDocExt>();
            DataTable imdtbl = new System.Data.DataTable();

            string strErr = null;
            // An empty or missing GoodsId returns a one-element array holding an empty string, not
            // an empty list.
            if (GoodsId == null || GoodsId == "")
            {
                return Json(new string[] {""});
            }
            // Each comma-separated id gets its own parameter. For example, "g1,g2" gives IN
            // (@GoodsId0,@GoodsId1) with the values g1 and g2.
            string[] goodsIds = GoodsId.Split(',');
            // Suppliers are those linked to the goods through active, unfrozen relations, an
            // active supply doc and a business doc flagged as a supplier, and whose contact
            // belongs to the user. There is no DISTINCT, so a supplier linked to several of the
            // listed goods appears once per match.
            var sql1 = "Select D.*,C.BusinessName From  GSRELAT A " +
                " join SupplyDOC B on A.SuppliersId = B.SuppliersId and A.EntId=B.EntId and B.Beactive = 'Y' join " +
                "BusinessDOC C on "+
                " C.BusinessId=B.SuppliersId and C.Is_Supp = 'Y' " +
                "  and A.EntId=C.EntId" +
                "  join ContactDoc D on C.BusinessId = D.BusinessId  and A.EntId=D.EntId " +
                " Where A.Beactive = 'Y' and A.IsFreeze = 'N' " +
                " and A.GoodsId in (" + string.Join(",", goodsIds.Select((g, i) => "@GoodsId" + i)) + ") " +
                " and D.UserId=@UserId";
            var pasql = new List<List<object>>();
            if (userId != null && userId != "")
            {
                pasql.Add(new List<object>() { "UserId", userId });
                for (int i = 0; i < goodsIds.Length; i++) pasql.Add(new List<object>() { "GoodsId" + i, goodsIds[i] });
                DataAccess.GetValues(sql1, ref imdtbl, DataAccess.ToParameters(pasql).ToArray(), ref strErr);
            }
            if (imdtbl != null && imdtbl.Rows.Count > 0)
            {
                imdetList = ModelConvertHelper<ContactDocExt>.ConvertToModel(imdtbl, false);
            }

            IList<Option> items = new List<Option>();
            foreach (ContactDocExt i in imdetList)
            {
                var op = new Option
                {
                    label = i.BusinessName,
                    value = i.BusinessId
                };
                // An option whose BusinessId is null or blank is still sent, but marked disabled.
                op.disabled = (i.BusinessId==null || i.BusinessId.Trim() == "");
                items.Add(op);
            }
            return Json(items);
        }

        /// <summary>
        /// 导出已下计划的推送反馈为excel文件
        /// </summary>
        /// <param name="env"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("ExportExcelHasPlan")]
        public ActionResult ExportExcelHasPlan([FromServices] IHostingEnvironment env, string staffId, string filter, string size, string index)
        {
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { success = false, msg = "没有登陆"});
            }
            // filter is a JSON array of QueryFilter whose columns are added with no alias prefix,
            // so each one must be unambiguous across sup_PushFeedback and GoodsAttr.
            var filters = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryFilter[]>(filter);


            var psts = new List<SqlParameter>();

            var strWhere = QueryFilter.getFilterSqlParam(filters, out psts, new PushFeedbackExcel(), "");

            var dt = new DataTable();
            var s = " asc";
            // Exports only lines in State 3 that are not cancelled and belong to the user,
            // narrowed further by the caller's filters.
            var strWhere1 = " ( A.State in(3) ) AND A.PushAccountId = " + userId+ " AND A.IsCancel = 0 "+strWhere;
            var inPara = new List<List<object>>();
            inPara.Add(new List<object>() { "PushFbAccountId", Convert.ToInt32(userId) });
            IEnumerable<SqlParameter> sqlParams = DataAccess.ToParameters(inPara);
            // The filter parameters are appended after the owner parameter, and the combined list
            // is passed to the query.
            sqlParams=sqlParams.Concat(psts);
            var partSql = "select * from (";
            string whereSql = ("select A.*,B.ApprovalNo, row_number() over(  order by A.SuppliersId " + s + " )  as rownum from sup_PushFeedback A " +
                    " left join GoodsAttr B on A.GoodsId = B.GoodsId and B.EntId = A.EntId " +
                    " where  " + strWhere1 + ")AAA ");
            string queryStr = partSql + whereSql;
            var strErr = "";
            var success = DataAccess.GetValues(queryStr, ref dt, sqlParams.ToArray(), ref strErr);

            IList<PushFeedbackExcel> finDetList = new List<PushFeedbackExcel>();
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                finDetList = ModelConvertHelper<PushFeedbackExcel>.ConvertToModel(dt, false);
            }

            var excelMapper = new Mapper();
            // A GUID in the name keeps two exports made in the same second from writing to the
            // same file.
            string filePath = Path.Combine("excel", $"hasplanRecord_{DateTime.Now.ToString("yyyyMMddHHmmss")}_{Guid.NewGuid()}.xlsx");

            // Compared with exportExcel, this layout adds a 采购备注 column for Remark before 备注 and
            // labels the Pushcode column 推送时间. As there, the file is read back and deleted before
            // the download is returned.
            excelMapper
                .Map<PushFeedbackExcel>("Id", o => o.Id)
                .Map<PushFeedbackExcel>("推送汇总Id", o => o.PushRecordId)
                .Map<PushFeedbackExcel>("推送时间", o => o.Pushcode)
                .Map<PushFeedbackExcel>("品名", o => o.GoodsName)
                .Map<PushFeedbackExcel>("产品编码", o => o.GoodsCode)
                .Map<PushFeedbackExcel>("产品规格", o => o.GoodsSpec)
                .Map<PushFeedbackExcel>("厂家", o => o.Manufacturer)
                .Map<PushFeedbackExcel>("国药准字号", o => o.ApprovalNo)
                .Map<PushFeedbackExcel>("供应商名", o => o.BusinessName)
                .Map<PushFeedbackExcel>("产品实际价格", o => o.PurPrice)
                .Map<PushFeedbackExcel>("产品标准价格", o => o.ActPrice)
                .Map<PushFeedbackExcel>("供应数量", o => o.StoreGapNum)
                .Map<PushFeedbackExcel>("总需求数量", o => o.PurchaseTotalNum)
                .Map<PushFeedbackExcel>("采购备注", o => o.Remark)
                .Map<PushFeedbackExcel>("备注", o => o.Feedback)
                .Save(Path.Combine(env.WebRootPath, filePath), finDetList, "newSheet", true, true);
            byte[] fileBytes = System.IO.File.ReadAllBytes(Path.Combine(env.WebRootPath, filePath));

            System.IO.File.Delete(env.WebRootPath + Path.DirectorySeparatorChar + filePath);
            var contentType = "application/ms-excel";
            return this.File(fileBytes, contentType, DateTime.Now.ToString("MMddHHmmss") + ".xlsx");
        }

        /// <summary>
        /// 用户名下供应商列表
        /// </summary>
        /// <param name="staffid">The staffid.</param>
        /// <returns>System.String.</returns>
        [AuthPermission]
        [HttpGet]
        [Route("getsup")]
        public string getsup(string staffid)
        {
            var userId = getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userId))
            {
                // Without a user, the reply is an empty string rather than JSON.
                return "";
            }
            // Columns are aliased to label and value so each row lines up with SupplierOption,
            // with ContactId as the value. Contacts without a matching business doc are dropped by
            // the not-null check.
            string qstmt = "select userid,b.BusinessName as label,A.ContactId as value,b.BusinessId,b.BusinessCode  from contactdoc A left join BUSINESSDOC B on a.BusinessId=b.BusinessId where B.BusinessId is not null and userid=@userid";

            var sqlParams = new List<SqlParameter>();
            DataTable ddtbl = new System.Data.DataTable();
            // int.Parse throws if the resolved user id is not numeric.
            var userIdInt = int.Parse(userId);
            sqlParams.Add(new SqlParameter(@"userid", userIdInt));
            string errtmp = null;
            var success = DataAccess.GetValues(qstmt, ref ddtbl, sqlParams.ToArray(), ref errtmp);
            IList<SupplierOption> items = new List<SupplierOption>();
            if (ddtbl != null && ddtbl.Rows.Count > 0)
            {
                items = ModelConvertHelper<SupplierOption>.ConvertToModel(ddtbl, false);
            }
            // Returns JSON text instead of a JsonResult; no rows gives [].
            return JsonConvert.SerializeObject(items);
        }

        /// <summary>
        /// Class SupplierOption.
        /// Implements the <see cref="Common.Model.Option" />
        /// </summary>
        /// <seealso cref="Common.Model.Option" />
        public class SupplierOption: Option
        { 
            /// <summary>
            /// Backing fields for the two extra properties, which carry the business id and code
            /// alongside the inherited label and value.
            /// </summary>
            private string _BusinessId;
            private string _BusinessCode;
            public string BusinessId
            {
                get { return _BusinessId; }
                set { _BusinessId = value; }
            }
            public string BusinessCode
            {
                get { return _BusinessCode; }
                set { _BusinessCode = value; }
            }
        }
    }
}
