/*
 * Serves the supplier push pages with paged, filtered and sorted lists of push records, their
 * feedback rows and stock limits, plus an Excel export of feedback rows and a prepay sum. Each
 * list action takes its paging and filters either from query binding or from a posted JSON body
 * that overrides them. QueryFilter.getFilterSqlParam turns the filters into a parameterised WHERE
 * fragment, and most actions then append the role rule string from FilterTranslator.ruleSqlStr.
 * DataAccess runs a page query and a count query built from the same FROM/WHERE text and the same
 * parameters. Rows are mapped to models by ModelConvertHelper and returned as JSON with dates
 * formatted as yyyy-MM-dd HH:mm:ss, together with the total count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using CoreEntity.DAL;
using System.Data.SqlClient;
using CoreEntity.Entity;
using CoreEntity.TimedTask;
using Common.Model;
using Newtonsoft.Json;
using PublicLibrary.Model;
using JCSoft.WX.Framework.Api;
using Microsoft.Extensions.Caching.Memory;
using SupplierWeb.Codes.Mvc;
using LigerRM.Common;
using Npoi.Mapper;
using Microsoft.AspNetCore.Hosting;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Converters;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 供应商推送记录
    /// </summary>
    [Route("web/push")]
    public class PushRecordController : BaseController
    {
        /// <summary>
        /// Only passes the cache and API client to BaseController; the controller keeps no state of
        /// its own.
        /// </summary>
        public PushRecordController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }

         /// <summary>
        /// 推送记录查询
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("pushrecord/{staffId}")]
        public ActionResult PushRecord(QueryFilter[] filters, int pageIndex,
            int pageSize, string sortField, int sortDirection, string[] sumFields, string staffId, [FromBody]dynamic data, bool timeout = false, bool belowlimit = false, bool all = false)
        {
            // An empty userid returns an empty grid with total -1 and state 1 before any SQL is
            // built.
            var userid = getStaff("userid");
            var roleid = getStaff("roleid");
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { rows = new string[] { }, footer = new { }, total = -1, state = 1 });
            }
            // A posted JSON body replaces all bound paging, sorting and filter values, and it must
            // carry filters and sumFields because ToObject is called on them directly.
            if(data!=null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            // sortField is concatenated into ORDER BY, so every character other than letters,
            // digits and underscore is stripped, and null becomes empty; "CreationTime desc;--"
            // becomes "CreationTimedesc".
            sortField = Regex.Replace(sortField ?? "", "[^A-Za-z0-9_]", "");
            DataTable dt = new DataTable();
            string sqlFilter = "";
            List<SqlParameter> para_list = new List<SqlParameter>();
            // Builds the filter fragment against PushRecordExt fields with the "B." prefix and
            // fills para_list, which both the page query and the count query reuse.
            sqlFilter += QueryFilter.getFilterSqlParam(filters, out para_list, new PushRecordExt(), "B.");
            // AccountRealName is not a sup_PushRecord column, so the filter is pointed at the same
            // isnull expression the select list shows, so filtering matches what the grid
            // displays.
            sqlFilter = sqlFilter.Replace("B.AccountRealName", "isnull(C.AccountRealName,D.Contact)");
            // Keeps only records at least CancelPushRecordTimedJob.HoursToCancel hours old, as
            // counted by SQL Server datediff, which counts hour boundaries crossed.
            if (timeout)
                sqlFilter +=" and datediff( hour, B.CreationTime,  getdate() ) >= " + CancelPushRecordTimedJob.HoursToCancel;
            // Keeps records that have at least one feedback row in State 2.
            if (belowlimit)
                sqlFilter += " and exists (select A1.PushRecordId from sup_PushFeedback A1 where A1.PushRecordId = B.Id and A1.State=2)";
            
            if (all)
                sqlFilter = sqlFilter ?? "";

            var strwhere=StaffDocDAL.GetStaffId(userid);
            var role_str = LigerRM.Common.FilterTranslator.ruleSqlStr();

            // sortDirection 1 sorts descending; any other value sorts ascending.
            string orderDirection = " desc ";
            if (sortDirection != 1)
                orderDirection = " asc";
            // pageIndex is 1-based: pageIndex 3 with pageSize 20 gives OFFSET 40, so rows 41 to 60
            // are fetched.
            var firstRow = (pageIndex - 1) * pageSize;
            string sql_Page = "select * from " ;
            // The derived table AAA joins account, contact and staff names; "where 1=1" lets the
            // filter, timeout, belowlimit and role fragments, each starting with " and", be
            // appended.
            var sql_Page_List = "(select B.*,isnull(C.AccountRealName,D.Contact) as AccountRealName,E.StaffName  " +
            "from sup_PushRecord as B  " +
            "left join sup_Account C on B.PushAccountId = C.Id  "+
            "left join ContactDoc D on D.EntId = B.EntId and  D.ContactId = B.ContactId  " +
            "left join StaffDoc E on E.StaffId = B.SaleManId  and E.EntId = B.EntId  "+
            "where  1=1 "+ sqlFilter + role_str + ")AAA ";
            // OFFSET/FETCH requires an ORDER BY, so the sort column is always emitted against AAA,
            // where the computed AccountRealName is also sortable.
            var sql_Page_Rownum = " order by AAA." + sortField + " " + orderDirection + " OFFSET " + firstRow + "  rows FETCH NEXT " + pageSize + " rows only " ;

            string strSql = sql_Page + sql_Page_List+sql_Page_Rownum;
            string error = null;
            bool flag = DataAccess.GetValues(strSql, ref dt, para_list.ToArray(), ref error);

            IList<PushRecordExt> list = new List<PushRecordExt>();
            #region 格式化日期格式
            if (dt != null && dt.Rows.Count > 0)
            {
                // Mapping runs only when rows came back; otherwise list stays empty and serialises
                // as [].
                list = ModelConvertHelper<PushRecordExt>.ConvertToModel(dt, false);
            }
            // Serialising with this converter and parsing the result back makes the JSON response
            // carry dates as formatted strings.
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            var JsonList = JsonConvert.SerializeObject(list, timeConverter);
            #endregion

            // The count reuses the derived table without ORDER BY/OFFSET, so total is the full
            // match count, not the page length.
            string strCount = "select count(Id) from " + sql_Page_List;//计算记录数
            string error2 = null;
            long count = DataAccess.GetRowCountDefine(strCount, para_list.ToArray(), ref error2);
                return Json(new { rows = JsonConvert.DeserializeObject(JsonList), footer = new { }, total = count });
        }

        /// <summary>
        /// 供应商推送记录反馈
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("pushfeedback/{state}/{staffId}")]
        public ActionResult PushFeedback(QueryFilter[] filters, int pageIndex,
            int pageSize, string sortField, int sortDirection, string[] sumFields, string state, string staffId, [FromBody]dynamic data)
        {
            var userid = getStaff("userid");
            var roleid = getStaff("roleid");
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { rows = new string[] { }, footer = new { }, total = -1, state = 1 });
            }
            if(data!=null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            sortField = Regex.Replace(sortField ?? "", "[^A-Za-z0-9_]", "");
            DataTable dt = new DataTable();
            string error = string.Empty;
            string orderDirection = " desc ";
            if (sortDirection != 1)
                orderDirection = " asc";
            var firstRow = (pageIndex - 1) * pageSize;
            string stateFilter = string.Empty;
                                     
            // The state route segment chooses the State condition: null, empty and "0,5" also
            // count a NULL State as pending; "999" keeps states 0, 5 and 6 at least HoursToCancel
            // hours old; "all" adds nothing; any unlisted value is compared through
            // @PushStateValue.
            if(state==null||state=="")
                stateFilter = " and  (A.State IS NULL OR A.State in (0,5)) ";
            else if(state=="0,5")
                stateFilter=" and  (A.State IS NULL OR A.State in (0,5))";
            else if(state=="5,6")
                stateFilter=" and  A.State in (5,6)";
            else if(state=="0,5,6")
                stateFilter=" and  (A.State IS NULL OR A.State in (0,5,6))";
                
            else if(state=="999")
                stateFilter=" and  A.State in (0,5,6) and  datediff( hour, A.CreationTime,  getdate() ) >= " + CancelPushRecordTimedJob.HoursToCancel;
               
            else if(state =="1")
               stateFilter=" and  A.State = 1";
            else if(state =="1,2")
               stateFilter=" and  A.State in (1,2)";
            else if(state =="3")
               stateFilter=" and  A.State = 3";
            else if(state =="4")
               stateFilter=" and  A.State = 4";
            else if(state=="all")
               stateFilter="";
               
            else stateFilter = " and  A.State = @PushStateValue";

            var strwhere=StaffDocDAL.GetStaffId(userid);
            var role_str = LigerRM.Common.FilterTranslator.ruleSqlStr();

            List<SqlParameter> para_list = new List<SqlParameter>();
            string sqlFilter = QueryFilter.getFilterSqlParam(filters, out para_list, new PushFeedbackExt(), "A.");
            // The parameter is added only in the fallback branch, which is recognised by comparing
            // the exact fragment text, so both strings must stay identical.
            if (stateFilter == " and  A.State = @PushStateValue")
                para_list.Add(new SqlParameter("@PushStateValue", state));

            // Filter columns that are computed rather than stored on sup_PushFeedback are
            // rewritten to their source expressions: AccountRealName to the account or contact
            // name, DiffHour to the age in hours.
            if(sqlFilter.IndexOf("AccountRealName")>0){
                sqlFilter = sqlFilter.Replace("and A.AccountRealName", "and isnull(C.AccountRealName,D0.Contact)");
            }
            if(sqlFilter.IndexOf("DiffHour")>0){
                sqlFilter = sqlFilter.Replace("and A.DiffHour", "and CAST(datediff( hour, A.CreationTime,  getdate() ) as decimal)");
            }
            //D是采购订货单
            sqlFilter = sqlFilter.Replace("and A.CentPayMd", "and D.CentPayMd ");
            // These D columns exist only when PurPlanMT is joined, which happens for state 3 or 4.
            sqlFilter = sqlFilter.Replace("and A.ReceiptMd", "and D.ReceiptMd ");
            sqlFilter = sqlFilter.Replace("and A.RequestDate", "and  convert(date, D.EndDate) ");
            // From here stateFilter holds the state condition followed by the user filters, so the
            // IsPrepayI and PrepayAmt rewrites apply to both.
            stateFilter = stateFilter + sqlFilter;
            stateFilter = stateFilter.Replace("A.IsPrepayI", " Case D.IsPrepay When 'Y' Then 1 Else 0 End ");
            stateFilter = stateFilter.Replace("A.PrepayAmt", "D.PrepayAmt");
            var sql_Page = "select * from (";
            // For state 3 or 4 the select adds plan fields (pay mode, receipt mode, request date
            // with 0001-01-01 shown as null, prepay flag and amount), and state 4 also adds
            // BillCode; ApprovExpire is '有效' when ApprovalTo is blank or later than today as a
            // style-23 date string, otherwise '过期'.
            var sql_Page_Field = 
            "select A.*,'' as OrgId,'' as DepId,isnull(C.AccountRealName,D0.Contact) as AccountRealName,D1.Contact as OppContact, " +
            "CAST(datediff( hour, A.CreationTime,  getdate() ) as decimal) as DiffHour, "+
            (state!="3"&&state!="4"?"":"D.CentPayMd,D.ReceiptMd,CASE D.EndDate WHEN '0001-01-01' THEN  null ELSE   convert(date, D.EndDate) END as RequestDate,Case D.IsPrepay When 'Y' Then 1 Else 0 End IsPrepayI,D.PrepayAmt,"+
            (state=="4"?"G.BillCode,":"")) +
            " E.Unit, F.WmsMeas,F.ApprovalTo,(case when len(rtrim(ltrim(F.ApprovalTo)))=0 then '有效' else (case when F.ApprovalTo > CONVERT(varchar(100), GETDATE(), 23)  then '有效' else '过期' end)end ) as ApprovExpire, " +
            "D0.K_JsType, E1.StaffName ";
            // This FROM/WHERE text is shared with the count query. For state 3 or 4, PurPlanMT is
            // left joined on plan bills with BillState 0 and the WHERE also requires
            // D.BillState=0, so feedback rows without such a plan drop out; for state 4,
            // PurOrderMT adds open orders whose ReBillNo is the plan's BillNo.
            var sql_Page_List = 
            "  from sup_PushFeedback A " +
            " left join sup_PushRecord B on A.PushRecordId = B.Id and B.EntId = A.EntId "+
            " left join sup_Account C on C.Id = A.PushAccountId "+
            " left join ContactDoc D0 on D0.EntId='E1WB67UEYPG' and  D0.EntId = A.EntId and  D0.ContactId = A.ContactId and D0.BeActive='Y' "+
            " left join ContactDoc D1 on D1.EntId='E1WB67UEYPG' and  D1.EntId = A.EntId and  D1.ContactId = A.OppContId and D1.BeActive='Y' "+
            (state!="3"&&state!="4"?"":" left join PurPlanMT D on D.EntId = A.EntId and D.PushRecordId = A.PushRecordId" +
                    "                      and D.K_ContactId = A.ContactId  and D.BillState=0 "+
                             (state=="4"?" left join PurOrderMT G on G.EntId = 'E1WB67UEYPG' and G.K_IsBillClose='N' and  G.ReBillNo = D.BillNo and G.EntId=D.EntId ":"")) +
            " left join PGPrice E on E.EntId='E1WB67UEYPG' and  E.EntId = A.EntId  and E.GoodsId = A.GoodsId " +
            " left join GoodsAttr F on F.EntId='E1WB67UEYPG' and  F.EntId = A.EntId  and F.GoodsId = A.GoodsId "+
            " left join StaffDoc E1 on E1.StaffId = B.SaleManId and E1.EntId = B.EntId "+
            " where 1 = 1 "+(state!="3"&&state!="4"?"":"  and D.BillState=0 ")+ stateFilter + role_str ;
            // Wrapping the select as AAA lets ORDER BY use computed columns such as DiffHour or
            // AccountRealName.
            var sql_Page_End = ")AAA " + 
            " order by AAA." + sortField + " " + orderDirection +" OFFSET "+firstRow +"  rows FETCH NEXT "+pageSize+" rows only " ;
            var sql = sql_Page + sql_Page_Field + sql_Page_List + sql_Page_End;
            var flag = DataAccess.GetValues(sql, ref dt, para_list.ToArray(), ref error);
            #region 格式化日期格式
            IList<PushFeedbackExt> list = new List<PushFeedbackExt>();
            // ids and pids are built as quoted lists that the queries below wrap in "('" and "')":
            // goods G1, G2 and G3 give "G1','G2','G3".
            string ids = "";
            string pids = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                list = ModelConvertHelper<PushFeedbackExt>.ConvertToModel(dt, false);
                int i = 0;
                foreach (var item in list)
                {
                    // ContactId is replaced by a contact_supplier_account composite for the
                    // client, so the plain ContactId is no longer in the returned row.
                    item.ContactId = item.ContactId + "_" + item.SuppliersId + "_" + item.PushAccountId;
                    if (i == list.Count - 1)//最后一个
                        ids += item.GoodsId;
                    else ids += item.GoodsId + "','";//供应商对应商品id
                    if (i == list.Count - 1)//最后一个
                        pids += item.Id;
                    else pids += item.Id + "','";//本次推送查询出来的id
                    i++;
                }

            }
            DataTable dt1 = new DataTable();
            string err_msg1 = null;
            // Last supplier price per goods: the newest ActPrice by CreationTime among feedback
            // rows not on this page, with rn=1 leaving one row per goods.
            bool flag1 = DataAccess.GetValues("select * from (select ActPrice,GoodsId,ROW_NUMBER() over( partition by GoodsId order by CreationTime desc )rn" +
                                 " from sup_PushFeedback where GoodsId in('" + ids + "') " +
                                " and Id not in ('" + pids + "') " +//去掉本次查询出来的id
                                ")a where rn=1 ", ref dt1, null, ref err_msg1);
            DataTable dt2 = new DataTable();
            string err_msg2 = null;
            // Newest purchase order price per goods by order Dates, used only as a fallback below.
            bool flag2 = DataAccess.GetValues("select * from (select Price,GoodsId,ROW_NUMBER() over( partition by GoodsId order by Dates desc )rn" +
                                 " from PURORDERMT a left join PURORDERDT b on a.billno = b.billno " +
                                 " where GoodsId in('" + ids + "') " +
                                ")a where rn=1 ", ref dt2, null, ref err_msg2);
            DataTable price = new DataTable();
            string err_msg4 = null;
            // Lowest K_Price per goods from K_Contactsp, with rn=1 taking the cheapest row.
            bool flag4 = DataAccess.GetValues("select* from(" +
                                  " select K_Price, GoodsId, ROW_NUMBER() over(partition by GoodsId order by GoodsId, K_Price asc)rn" + 
                                  " from K_Contactsp where  GoodsId in ('" + ids + "')" +
                                  " )a where rn = 1 ", ref price, null, ref err_msg4);

            // The three lookups are matched to each row by GoodsId; the matching is done in
            // memory, so each result table is scanned once per row.
            foreach (var item in list)
            {
                foreach (DataRow dat in dt1.Rows)
                {
                    if (dat["GoodsId"].Equals(item.GoodsId))
                        item.LastSupPrice = (decimal)dat["ActPrice"];
                }
                foreach (DataRow dat in dt2.Rows)
                {
                    // The order price is used only while LastSupPrice is still 0, so a previous
                    // feedback price takes precedence.
                    if (dat["GoodsId"].Equals(item.GoodsId) && item.LastSupPrice.CompareTo(0) == 0)
                        item.LastSupPrice = (decimal)dat["Price"];
                }
                foreach (DataRow dat in price.Rows)
                {
                    // Zero prices are skipped to avoid dividing by zero; IsExpensive is set when
                    // PurPrice is at least 5% above the lowest price: K_Price 100 with PurPrice
                    // 105 gives 0.05 and is flagged, 104 gives 0.04 and is not.
                    if (dat["GoodsId"].Equals(item.GoodsId) && !((decimal)dat["K_Price"]).Equals(0)
                        && ((item.PurPrice - (decimal)dat["K_Price"]) / (decimal)dat["K_Price"])
                            .CompareTo(new decimal(0.05)) >= 0)
                        item.IsExpensive = true;
                }


            }


            //计算记录数
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            var JsonList = JsonConvert.SerializeObject(list, timeConverter);
            #endregion
            // The count runs over the same from/where text and parameters without the AAA wrapper
            // or paging.
            var strCount = "select count(*) "+sql_Page_List;
            string countError = null;
            long count = DataAccess.GetRowCountDefine(strCount, para_list.ToArray(), ref countError);
                return Json(new { rows = JsonConvert.DeserializeObject(JsonList), footer = new { }, total = count });
        }


        /// <summary>
        /// 推送按数据导出Excel
        /// </summary>
        /// <param name="env"></param>
        /// <param name="filter"></param>
        /// <param name="staffId"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("exportexcel")]
        public ActionResult exportExcel([FromServices]IHostingEnvironment env, string filter, string staffId, int size, int index)
        {
            var roleid = getStaff("roleid");
            // The user id is resolved from the staffId argument rather than from the current staff
            // values used by the other actions.
            var userid = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { success = false, msg = "没有登录" });
            }
            var roleStr = LigerRM.Common.FilterTranslator.ruleSqlStr();
            DataTable dt = new DataTable();
            // A row_number window selects the page: index 2 and size 50 give firstRow 50 and
            // lastRow 101, so rownum 51 to 100 are exported.
            var firstRow = (index - 1) * size;
            var lastRow = (index - 1) * size + 1 + size;
            string strSql = string.Empty;
            // filter arrives as a JSON string of QueryFilter entries, which are applied to
            // PushFeedback fields with no column prefix.
            var queryfilter = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryFilter[]>(filter);
            List<SqlParameter> para_list = new List<SqlParameter>();
            string sqlFilter = QueryFilter.getFilterSqlParam(queryfilter, out para_list, new PushFeedback(), "");

            string sql_Page = "select * from (";
            // Only feedback rows in State '2' are exported, numbered newest first by CreationTime.
            var sql_Page_List = "select A.*,'' as OrgId,'' as DepId, C.AccountRealName, E.Unit" +
                ",row_number() over (order by A.CreationTime desc )  as rownum  from sup_PushFeedback A    left join sup_PushRecord B  on A.PushRecordId = B.Id left join sup_Account C on A.PushAccountId = C.Id left join PGPrice E on E.EntId = A.EntId  and E.GoodsId = A.GoodsId " +
                "where 1 = 1 and A.state = '2' " + sqlFilter + roleStr + ")AAA ";
            var sql_Page_Rownum = " WHERE rownum > " + firstRow + "and rownum<" + lastRow;
            strSql = sql_Page + sql_Page_List + sql_Page_Rownum;
            string error = null;
            bool flag = DataAccess.GetValues(strSql, ref dt, para_list.ToArray(), ref error);

            IList<PushRecordExcel> list = new List<PushRecordExcel>();
            if (dt != null && dt.Rows.Count > 0)
            {
                //格式转换
                list = ModelConvertHelper<PushRecordExcel>.ConvertToModel(dt, false);
            }
            #region 导出Excel
            Mapper mapper = new Mapper();
            // A timestamp plus a Guid keep concurrent exports from sharing a file under the web
            // root's excel folder.
            String saveName = Path.Combine("excel", "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid() + ".xls");
            // Each Chinese header is mapped to a PushRecordExcel property; xlsx:false writes the
            // older .xls format to match the file name and MIME type.
            mapper.Map<PushRecordExcel>("推送时间", o => o.CreationTime).Map<PushRecordExcel>("业务员", o => o.AccountRealName).Map<PushRecordExcel>("商品编码", o => o.GoodsCode).Map<PushRecordExcel>("商品名称", o => o.GoodsName).Map<PushRecordExcel>("业务员备注", o => o.Feedback).Map<PushRecordExcel>("订货数量", o => o.StoreGapNum).Map<PushRecordExcel>("库存缺口总数", o => o.PurchaseTotalNum).Map<PushRecordExcel>("标准进价", o => o.ActPrice).Map<PushRecordExcel>("实际进价", o => o.PurPrice).Map<PushRecordExcel>("供应商编码", o => o.BusinessCode).Map<PushRecordExcel>("品牌名称", o => o.BrandName).Map<PushRecordExcel>("商品规格", o => o.GoodsSpec).Map<PushRecordExcel>("生产厂家", o => o.Manufacturer).Map<PushRecordExcel>("备注", o => o.Remark)
                .Save(Path.Combine(env.WebRootPath, saveName), list,"newSheet",overwrite:true, xlsx:false);

            // The file is read into memory and deleted before the response, so nothing stays on
            // disk; the download name uses an MMddHHmmss timestamp.
            var FileContents = System.IO.File.ReadAllBytes(System.IO.Path.Combine(env.WebRootPath, saveName));
            System.IO.File.Delete(env.WebRootPath + System.IO.Path.DirectorySeparatorChar +saveName);
            return File(FileContents, "application/ms-excel", DateTime.Now.ToString("MMddHHmmss") + ".xls");
            #endregion
        }

        /// <summary>
        /// 库存上限
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("storlimit")]
        public ActionResult StorLimit(QueryFilter[] filters, int pageIndex,
            int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {            
            if(data!=null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            sortField = Regex.Replace(sortField ?? "", "[^A-Za-z0-9_]", "");
            DataTable dt = new DataTable();
            string error = null;
            // This action passes the connection string explicitly to the DataAccess overloads
            // instead of using the default ones.
            string connectionString = DataAccess.ConnectionString;
            string orderDirection = " desc ";
            if (sortDirection != 1)
                orderDirection = " asc";
            var firstRow = (pageIndex - 1) * pageSize;
            var lastRow = (pageIndex - 1) * pageSize + 1 + pageSize;
            List<SqlParameter> para_list = new List<SqlParameter>();
            string sqlFilter = QueryFilter.getFilterSqlParam(filters, out para_list, new PushStorLimit(), "");

            var sql_Page = "select * from ";
          
            // Sorting happens inside row_number, so sortField must be a sup_PushStorLimit column,
            // and the outer query keeps a window of row numbers.
            var sql_Page_List =        "(select *, row_number() over(  order by " + sortField + orderDirection + " )  as rownum"+
                                    "  from sup_PushStorLimit  where 1=1 " + sqlFilter + ")AAA";
            // pageIndex 1 with pageSize 10 gives firstRow 0 and lastRow 11, selecting rownum 1 to
            // 10.
            var sql_Page_Rownum = " where AAA.rownum>"+firstRow + " and AAA.rownum<" + lastRow + " ";
            var strSql = sql_Page + sql_Page_List + sql_Page_Rownum;
            bool flag = DataAccess.GetValues(connectionString,strSql, ref dt, para_list.ToArray(), ref error);
            IList<PushStorLimit> list = new List<PushStorLimit>();
            //格式化日期格式
            #region 格式化日期格式
            if (dt != null && dt.Rows.Count > 0)
            {
                list = ModelConvertHelper<PushStorLimit>.ConvertToModel(dt, false);
            }
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            var JsonList = JsonConvert.SerializeObject(list, timeConverter);
            #endregion
           
            // The count wraps the same derived table, rownum column included, with the same
            // parameters.
            string strCount = "select count(*) from " + sql_Page_List;//计算记录数
            string error2 = null;
            long count = DataAccess.GetRowCountDefine(connectionString,strCount, para_list.ToArray(), ref error2);
                return Json(new { rows = JsonConvert.DeserializeObject(JsonList), footer = new { }, total = count });
        }    

        /// <summary>
        /// 查询上架所需金额
        /// </summary>
        [AuthPermission]
        [HttpGet]
        [Route("PrepayAmt")]
        public JsonResult PrepayAmt(string PushRecordId, string BusinessId)
        {
            // Sums ActPrice times StoreGapNum over the feedback rows of one push record and
            // business; the grouping is by those two fixed values, so at most one row comes back.
            string sql = "select sum(ActPrice*StoreGapNum) as PrepayAmt " +
            " from sup_PushFeedback where PushRecordId = @PushRecordId " +
            " and BusinessId = @BusinessId " +
            " group by PushRecordId,BusinessId";
            string errMsg = string.Empty;
            List<SqlParameter> SqlParameterList = new List<SqlParameter>(2);
            // SqlClient accepts parameter names without the @ prefix, so these bind to
            // @PushRecordId and @BusinessId.
            SqlParameterList.Add(new SqlParameter("PushRecordId", PushRecordId));
            SqlParameterList.Add(new SqlParameter("BusinessId", BusinessId));
            object prepayAmt;
            DataAccess.GetOneValue(sql, SqlParameterList, out prepayAmt, out errMsg);
            // state is always 1; errMsg carries whatever GetOneValue reported.
            return Json(new { state = 1, data = prepayAmt, msg = errMsg });
        }

    }
}
