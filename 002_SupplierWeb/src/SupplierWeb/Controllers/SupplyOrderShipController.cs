/*
 * Serves four paged grid queries over purchase orders (PurOrderMT) and their lines (PurOrderDT):
 * orders with no shipment record, orders with one, order lines, and order lines with a shipment
 * field. Each action resolves the route's staffId to a user id and lets a JSON body replace the
 * bound arguments. It then turns the filters into a parameterised WHERE fragment plus SqlParameter
 * list and appends a restriction to contacts of that user. The joined query is wrapped in a
 * row_number() window for one page, counted a second time without the window, and returned with
 * the total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using CoreEntity.Entity;
using JCSoft.WX.Framework.Api;
using PublicLibrary.Model;
using Common.Model;
using TelnoNia.PublicLibrary;
using SupplierWeb.Codes.Mvc;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// Every action sits under web/supplyordership/&lt;action&gt;/{staffId}, carries
    /// AuthPermission, and is a POST.
    /// </summary>
    [Route("web/supplyordership")]
    public class SupplyOrderShipController : BaseController
    {
        public SupplyOrderShipController(IMemoryCache cache, IApiClient client) : base(cache,client)
        {
        }

        /// <summary>
        /// 排序字段只保留字母、数字和下划线
        /// </summary>
        private static string safeSortField(string sortField)
        {
            // Keeps only ASCII letters, digits and underscores, because the result is pasted
            // straight into the ORDER BY text rather than passed as a parameter; for example "Bill
            // No;--" becomes "BillNo", and null becomes an empty string.
            return Regex.Replace(sortField ?? string.Empty, "[^A-Za-z0-9_]", "");
        }

        /// <summary>
        /// 查询采购单
        /// </summary>
        /// <param name="filters">查询参数{cond:1,value:'2017-06-01',display:'下单时间>=2017-06-01',field:'NewDateTime'}</param>
        /// <param name="pageIndex">页数</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="sortDirection">排序方式</param>
        /// <param name="sumFields">求合字段</param>
        [AuthPermission]
        [HttpPost, Route("purchaseorder/{staffId}")]
        public JsonResult purchaseorder(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffId, [FromBody] dynamic data)
        {
            // getStaffUserid maps the staffId path segment to a user id; an empty result is
            // treated as not logged in.
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                // This action and ordershipment answer a failed lookup with success = 0 and a
                // message, while the two detail actions return an empty grid shape instead.
                return Json(new { success = 0, message = "没有登陆" });
            }
            // Parsed to int before it is placed in the SQL text, so only digits reach the contact
            // subquery; a non-numeric id makes Convert.ToInt32 throw.
            int userIdInt = Convert.ToInt32(userId);

            // When a JSON body is posted, its filters, paging, sort and sum fields replace
            // whatever model binding put in the method arguments.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            // Must run after the body override, otherwise a sort field taken from the body would
            // reach the SQL unfiltered.
            sortField = safeSortField(sortField);

            //create parameter
            List<SqlParameter> sqlParameter = new List<SqlParameter>();
            // Filter conditions are built against alias A (PurOrderMT); values go into
            // sqlParameter, which both the page query and the count query reuse.
            string sqlParam = QueryFilter.getFilterSqlParam(filters, out sqlParameter, new PurOrderMTEx(), "A.");
   
            //contactid 
            sqlParam = sqlParam + $" and not exists (select PurOrderBillNo from sup_PurOrderShipment where PurOrderBillNo = A.BillNo)  and A.K_ContactId in (select ContactId from  ContactDoc where UserId = '{userIdInt}')";

            //替代字符
            sqlParam = sqlParam.Replace($"and A.StaffName", $"and C.StaffName");
            // StaffName, Contact and BusinessName are not PurOrderMT columns, so conditions
            // written as "and A.<field>" are moved to the joined aliases C, F and E that actually
            // hold them.
            sqlParam = sqlParam.Replace($"and A.Contact", $"and F.Contact");
            sqlParam = sqlParam.Replace($"and A.BusinessName", $"and E.BusinessName");

            //返回dt
            DataTable dtTable = new DataTable();
            string queryErr = string.Empty;
            // sortDirection 1 means descending; any other value, including 0, gives ascending.
            string sqlOrder = " desc ";
            if (sortDirection != 1)
            {
                sqlOrder = " asc";
            }

            //显示开始
            int rowIndexStart = (pageIndex - 1) * pageSize;
            // Page window is exclusive on both ends: pageIndex 2 with pageSize 20 gives start 20
            // and end 41, so rownum 21 through 40 are returned.
            int rowIndexEnd = rowIndexStart + 1 + pageSize;

            string sql = "select * from (";
            // row_number() is computed over the full filtered join in the chosen order, so paging
            // stays consistent with sorting; the inner query is kept in field so the count can
            // reuse it.
            string field = $@"select A.*,C.StaffName,E.BusinessName,F.Contact,row_number() over(  order by A.{sortField} {sqlOrder} )  as rownum 
from  PurOrderMT A  left join StaffDoc C on A.SaleManId=C.StaffId and C.EntId = A.EntId
left join BusinessDoc E on E.BusinessId=A.SuppliersId and E.Is_Supp = 'Y' and E.EntId = A.EntId
 left join ContactDoc F on F.ContactId=A.K_ContactId  and F.EntId = A.EntId
 where 1=1 {sqlParam})AAA";
            // Applied outside the derived table AAA, because rownum cannot be filtered in the same
            // SELECT that defines it.
            string filter = $" where AAA.rownum>" + rowIndexStart + " and AAA.rownum<" + rowIndexEnd;
            sql = sql + field + filter;
            // The page rows are loaded into dtTable with the same parameters; queryErr is passed
            // by reference and later returned as part of error.
            DataAccess.GetValues(sql, ref dtTable, sqlParameter.ToArray(), ref queryErr);
            IList<PurOrderMTEx> purList = new List<PurOrderMTEx>();
            // With no rows the empty list is kept, so the response carries an empty array rather
            // than null.
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                purList = ModelConvertHelper<PurOrderMTEx>.ConvertToModel(dtTable, false);
            }
            // Reuses field, which already ends with ")AAA", so this counts every matching row
            // without the page window; that count becomes total.
            string sql2 = "select count(*) from (" + field;
            string errMsg = string.Empty;
            long count = DataAccess.GetRowCountDefine(sql2, sqlParameter.ToArray(), ref errMsg);
            // Serialising with this converter writes DateTime values as "2017-06-01 08:30:00";
            // parsing the string back hands Json() a token tree whose dates are already formatted
            // text.
            var timeConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            string strPurList = Newtonsoft.Json.JsonConvert.SerializeObject(purList, timeConverter);
            // Only this action includes the concatenated query and count error text in the
            // response.
            return Json(new
            {
                data = JsonConvert.DeserializeObject(strPurList),
                totalFields = new { },
                total = count,
                error = queryErr + errMsg
            });
        }

        /// <summary>
        /// 查询发货单
        /// </summary>
        /// <param name="filters">查询参数{cond:1,value:'2017-06-01',display:'下单时间>=2017-06-01',field:'NewDateTime'}</param>
        /// <param name="pageIndex">页数</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="sortDirection">排序方式</param>
        /// <param name="sumFields">求合字段</param>
        [AuthPermission]
        [HttpPost, Route("ordershipment/{staffId}")]
        public JsonResult ordershipment(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffId, [FromBody] dynamic data)
        {
            // Same user lookup as purchaseorder; an unknown staffId stops the request before any
            // SQL is built.
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { success = 0, message = "没有登陆" });
            }
            int userIdInt = Convert.ToInt32(userId);
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            // Sanitised after the body override so the final sort field is the one filtered.
            sortField = safeSortField(sortField);

            //create parameter
            List<SqlParameter> sqlParameter = new List<SqlParameter>();
            // Filters are built against alias A, the order header table.
            string sqlParam = QueryFilter.getFilterSqlParam(filters, out sqlParameter, new PurOrderMTEx(), "A.");
   
            //contactid 
            sqlParam = sqlParam + $" and exists (select PurOrderBillNo from sup_PurOrderShipment where PurOrderBillNo = A.BillNo)  and A.K_ContactId in (select ContactId from  ContactDoc where UserId = '{userIdInt}')";

            //替代字符
            sqlParam = sqlParam.Replace($"and A.StaffName", $"and C.StaffName");
            // Conditions on these joined columns are moved from alias A to aliases C, F and E.
            sqlParam = sqlParam.Replace($"and A.Contact", $"and F.Contact");
            sqlParam = sqlParam.Replace($"and A.BusinessName", $"and E.BusinessName");
            DataTable dtTable = new DataTable();
            string queryErr = string.Empty;
            string sqlOrder = " desc ";
            // 1 sorts descending; every other value sorts ascending.
            if (sortDirection != 1)
            {
                sqlOrder = " asc";
            }

            //显示开始
            int rowIndexStart = (pageIndex - 1) * pageSize;
            // Same exclusive window: pageIndex 1 with pageSize 10 gives start 0 and end 11,
            // returning rownum 1 to 10.
            int rowIndexEnd = rowIndexStart + 1 + pageSize;

            string sql = "select * from (";
            // Adds AccountRealName from sup_Account; that join has no EntId condition, and
            // BusinessDoc is reached through supplyDoc rather than directly from A.SuppliersId.
            string field = $@"select A.*,B.AccountRealName,C.StaffName,E.BusinessName,F.Contact,row_number() over(  order by A.{sortField} {sqlOrder} )  as rownum 
from  PurOrderMT A  left join sup_Account B on A.SaleManId=B.PurStaffId
left join StaffDoc C on A.SaleManId=C.StaffId  and C.EntId = A.EntId
left join supplyDoc D on A.SuppliersId=D.SuppliersId  and D.EntId = A.EntId
left join BusinessDoc E on E.BusinessId=D.SuppliersId and E.Is_Supp = 'Y'  and E.EntId = D.EntId
 left join ContactDoc F on F.ContactId=A.K_ContactId  and F.EntId = A.EntId
 where 1=1 {sqlParam})AAA";
            string filter = $" where AAA.rownum>" + rowIndexStart + " and AAA.rownum<" + rowIndexEnd;
            sql = sql + field + filter;
            DataAccess.GetValues(sql, ref dtTable, sqlParameter.ToArray(), ref queryErr);
            IList<PurOrderMTEx> purList = new List<PurOrderMTEx>();
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                purList = ModelConvertHelper<PurOrderMTEx>.ConvertToModel(dtTable, false);
            }
            // Counts the same filtered inner query without the rownum window, giving the grid its
            // total.
            string sql2 = "select count(*) from (" + field;
            string errMsg = string.Empty;
            long count = DataAccess.GetRowCountDefine(sql2, sqlParameter.ToArray(), ref errMsg);
            // Dates are written as "yyyy-MM-dd HH:mm:ss" by serialising and re-parsing before
            // Json() runs.
            var timeConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            string strPurList = Newtonsoft.Json.JsonConvert.SerializeObject(purList, timeConverter);
            return Json(new
            {
                data = JsonConvert.DeserializeObject(strPurList),
                totalFields = new { },
                total = count
            });
        }

        /// <summary>
        /// 查询采购明细
        /// </summary>
        /// <param name="filters">查询参数{cond:1,value:'2017-06-01',display:'下单时间>=2017-06-01',field:'NewDateTime'}</param>
        /// <param name="pageIndex">页数</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="sortDirection">排序方式</param>
        /// <param name="sumFields">求合字段</param>
        [AuthPermission]
        [HttpPost, Route("purchaseorderdt/{staffId}")]
        public JsonResult purchaseorderdt(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffId, [FromBody] dynamic data)
        {
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                // A failed lookup returns an empty grid with total 0 rather than an error message.
                return Json(new { data = new string[0], totalFields = new { }, total =0 });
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
            int userIdInt = Convert.ToInt32(userId);
            // A request with no filters returns an empty grid instead of querying every line;
            // filters must be non-null here, whether bound or taken from the body.
            if (filters.Length == 0)
            {
                return Json(new { data = new string[0], totalFields = new { }, total = 0 });
            }
            sortField = safeSortField(sortField);
            //create parameter
            List<SqlParameter> sqlParameter = new List<SqlParameter>();
            // Filters are built against alias G, the order line table, using the line model
            // PurOrderDTEx.
            string sqlParam = QueryFilter.getFilterSqlParam(filters, out sqlParameter, new PurOrderDTEx(), "G.");

            //contactid 
            sqlParam = sqlParam + $"  and A.K_ContactId in (select ContactId from  ContactDoc where UserId = '{userIdInt}')";

            //替代字符
            sqlParam = sqlParam.Replace($"and G.GoodsName", $"and H.GoodsName");
            // GoodsName and GoodsCode come from GoodsDoc (H), and the staff, contact and business
            // columns from C, F and E, so their conditions are moved off alias G.
            sqlParam = sqlParam.Replace($"and G.GoodsCode", $"and H.GoodsCode");
            sqlParam = sqlParam.Replace($"and G.StaffName", $"and C.StaffName");
            sqlParam = sqlParam.Replace($"and G.Contact", $"and F.Contact");
            sqlParam = sqlParam.Replace($"and G.BusinessName", $"and E.BusinessName");
            DataTable dtTable = new DataTable();
            string queryErr = string.Empty;
            string sqlOrder = " desc ";
            if (sortDirection != 1)
            {
                sqlOrder = " asc";
            }

            //显示开始
            int rowIndexStart = (pageIndex - 1) * pageSize;
            // Page window: pageIndex 3 with pageSize 50 gives start 100 and end 151, returning
            // rownum 101 to 150.
            int rowIndexEnd = rowIndexStart + 1 + pageSize;

            string sql = "select * from (";
            // Numbering is over G's sort column, so the sanitised field must name a PurOrderDT
            // column.
            string field = $@"select G.*,A.OppContId,A.SuppliersId,B.AccountRealName,C.StaffName,E.BusinessName,F.Contact,H.GoodsName,H.GoodsCode,H.GoodsSpec,H.Manufacturer,row_number() over(  order by G.{sortField} {sqlOrder} )  as rownum 
from  PurOrderDT G left join PurOrderMT A on G.BillNo = A.BillNo  and A.EntId = G.EntId
left join GoodsDoc H on H.GoodsId=G.GoodsId  and H.EntId = G.EntId
left join sup_Account B on A.SaleManId=B.PurStaffId
left join StaffDoc C on A.SaleManId=C.StaffId and C.EntId = A.EntId
left join supplydoc D on A.SuppliersId=D.SuppliersId  and D.EntId = A.EntId
left join BusinessDoc E on E.BusinessId=D.SuppliersId and E.Is_Supp = 'Y'  and E.EntId = D.EntId
 left join ContactDoc F on F.ContactId=A.K_ContactId  and F.EntId = A.EntId
 where 1=1 {sqlParam})AAA";
            string filter = $" where AAA.rownum>" + rowIndexStart + " and AAA.rownum<" + rowIndexEnd;
            sql = sql + field + filter;
            DataAccess.GetValues(sql, ref dtTable, sqlParameter.ToArray(), ref queryErr);
            IList<PurOrderDTEx> purList = new List<PurOrderDTEx>();
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                purList = ModelConvertHelper<PurOrderDTEx>.ConvertToModel(dtTable, false);
            }
            // The total counts all matching lines, independent of the page.
            string sql2 = "select count(*) from (" + field;
            string errMsg = string.Empty;
            long count = DataAccess.GetRowCountDefine(sql2, sqlParameter.ToArray(), ref errMsg);
            // Date values in the lines are rendered as "yyyy-MM-dd HH:mm:ss" through the serialise
            // and re-parse round trip.
            var timeConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            string strPurList = Newtonsoft.Json.JsonConvert.SerializeObject(purList, timeConverter);
            return Json(new
            {
                data = JsonConvert.DeserializeObject(strPurList),
                totalFields = new { },
                total = count
            });
        }

        /// <summary>
        /// 查询发货明细
        /// </summary>
        /// <param name="filters">查询参数{cond:1,value:'2017-06-01',display:'下单时间>=2017-06-01',field:'NewDateTime'}</param>
        /// <param name="pageIndex">页数</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="sortDirection">排序方式</param>
        /// <param name="sumFields">求合字段</param>
        [AuthPermission]
        [HttpPost, Route("orderdtshipment/{staffId}")]
        public JsonResult orderdtshipment(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffId, [FromBody] dynamic data)
        {
            var userId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userId))
            {
                // As in purchaseorderdt, a failed lookup gives an empty grid shape with total 0.
                return Json(new { data = new string[0], totalFields = new { }, total = 0 });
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
            // The filter list is not checked for emptiness here, so a request with no filters
            // lists every line of this user's contacts.
            int userIdInt = Convert.ToInt32(userId);
            sortField = safeSortField(sortField);

            //create parameter
            List<SqlParameter> sqlParameter = new List<SqlParameter>();
            // Line-level filters use alias G and the PurOrderDTEx model.
            string sqlParam = QueryFilter.getFilterSqlParam(filters, out sqlParameter, new PurOrderDTEx(), "G.");

            //contactid 
            sqlParam = sqlParam + $"  and A.K_ContactId in (select ContactId from  ContactDoc where UserId = '{userIdInt}')";

            //替代字符
            sqlParam = sqlParam.Replace($"and G.GoodsName", $"and H.GoodsName");
            // Conditions on joined columns are moved from G to H, C, F and E, the aliases that
            // carry those columns.
            sqlParam = sqlParam.Replace($"and G.GoodsCode", $"and H.GoodsCode");
            sqlParam = sqlParam.Replace($"and G.StaffName", $"and C.StaffName");
            sqlParam = sqlParam.Replace($"and G.Contact", $"and F.Contact");
            sqlParam = sqlParam.Replace($"and G.BusinessName", $"and E.BusinessName");

            DataTable dtTable = new DataTable();
            string queryErr = string.Empty;
            string sqlOrder = " desc ";
            if (sortDirection != 1)
            {
                sqlOrder = " asc";
            }

            //显示开始
            int rowIndexStart = (pageIndex - 1) * pageSize;
            // Window bounds work as in the other actions: rows start+1 through start+pageSize.
            int rowIndexEnd = rowIndexStart + 1 + pageSize;

            string sql = "select * from (";
            // Z links each line to shipment lines by BillNo and BillSn, and X supplies k_kdcode
            // from the shipment header; a line matched by several shipment lines appears once per
            // match, each with its own rownum.
            string field = $@"select G.*,A.OppContId,A.SuppliersId,B.AccountRealName,C.StaffName,E.BusinessName,F.Contact,H.GoodsName,H.GoodsCode,H.GoodsSpec,H.Manufacturer,X.k_kdcode,row_number() over(  order by G.{sortField} {sqlOrder} )  as rownum 
from  PurOrderDT G left join PurOrderMT A on G.BillNo = A.BillNo  and A.EntId = G.EntId
left join GoodsDoc H on H.GoodsId=G.GoodsId  and H.EntId = G.EntId
left join sup_Account B on A.SaleManId=B.PurStaffId 
left join StaffDoc C on A.SaleManId=C.StaffId  and C.EntId = A.EntId
left join supplydoc D on A.SuppliersId=D.SuppliersId and D.EntId = A.EntId
left join BusinessDoc E on E.BusinessId=D.SuppliersId and E.Is_Supp = 'Y' and E.EntId = D.EntId
 left join ContactDoc F on F.ContactId=A.K_ContactId and F.EntId = A.EntId
 left join sup_PurShipmentOrderDT Z on G.BillNo = Z.BillNo and g.BillSn=z.BillSn
 left join sup_PurOrderShipment X on Z.ShipmentId=X.Id
 where 1=1 {sqlParam})AAA";
            string filter = $" where AAA.rownum>" + rowIndexStart + " and AAA.rownum<" + rowIndexEnd;
            sql = sql + field + filter;
            DataAccess.GetValues(sql, ref dtTable, sqlParameter.ToArray(), ref queryErr);
            IList<PurOrderDTEx> purList = new List<PurOrderDTEx>();
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                purList = ModelConvertHelper<PurOrderDTEx>.ConvertToModel(dtTable, false);
            }
            // Because the count reuses the same joins, lines repeated by several shipment matches
            // are counted once per match too.
            string sql2 = "select count(*) from (" + field;
            string errMsg = string.Empty;
            long count = DataAccess.GetRowCountDefine(sql2, sqlParameter.ToArray(), ref errMsg);
            var timeConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            // Dates are formatted as "yyyy-MM-dd HH:mm:ss" before the list goes to Json() as a
            // parsed token tree.
            string strPurList = Newtonsoft.Json.JsonConvert.SerializeObject(purList, timeConverter);
            return Json(new
            {
                data = JsonConvert.DeserializeObject(strPurList),
                totalFields = new { },
                total = count
            });
        }
    }
}
