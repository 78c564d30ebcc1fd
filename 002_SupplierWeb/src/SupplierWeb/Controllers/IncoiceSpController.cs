/*
 * Serves two paged JSON list endpoints for invoice data. The first lists InvoiceBill headers
 * joined to purchase-in, purchase-order, contact and staff rows. The second lists InvoiceDT lines
 * whose BillNo belongs to an InvoiceBill matching the filters. Each request checks for a staff
 * user id and takes paging, sort and filter values from either query binding or a JSON body. It
 * then wraps a parameterized query in a row_number() window to cut out one page. A second count
 * query over the same inner select supplies Total, and rows are re-serialized with a fixed date
 * format.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Security.Claims;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Caching.Memory;
using SupplierWeb.Codes;
using CoreEntity.Entity;
using PublicLibrary.Model;
using SupplierWeb.Codes.Mvc;
using TelnoNia.PublicLibrary;
using Newtonsoft.Json.Converters;
using System.Data.SqlClient;
using LigerRM.Common;
using Common.Model;

namespace SupplierWeb.Controllers
{
    [AuthPermission]
    [Route("web/invoicesp")]
    public class IncoiceSpController : BaseController
    {
        public IncoiceSpController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }
        private ConcurrentDictionary<int, Role> roleMap = new ConcurrentDictionary<int, Role>();

        /// <summary>
        /// 发票登记单
        /// </summary>
        [HttpPost("bill"), AuthPermission]
        public JsonResult bill(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {
            var uid = this.getStaff("userid");
            var roleId = this.getStaff("roleid");
            if (string.IsNullOrEmpty(uid))
            {
                // Without a user id the response keeps the normal Rows/Sum/Total shape but is
                // empty, with Total 0.
                return Json(new { Rows = new string[] { }, Sum = new { }, Total = 0 });
            }
            // A posted JSON body replaces every bound argument rather than merging with them, and
            // its filters and sumFields members are converted with ToObject.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            DataTable dt = new DataTable();
            IList<InvoiceBill> list = new List<InvoiceBill>(0);
            List<SqlParameter> lstParam = new List<SqlParameter>();
            //筛选条件
            var filterStr = QueryFilter.getFilterSqlParam(filters, out lstParam, new InvoiceMT(), "A.");
            // Filter columns generated with the A. prefix that belong to joined tables are
            // redirected to their aliases C, D and E.
            filterStr = filterStr.Replace("A.K_BillCode", "C.K_BillCode");
            filterStr = filterStr.Replace("A.Contact", "D.Contact");
            filterStr = filterStr.Replace("A.StaffName", "E.StaffName");
            // Pk is a computed column of the inner select, not a column of A, so it is mapped to
            // BillNo before being used in ORDER BY A.<field>.
            sortField = sortField.Replace("Pk", "BillNo");
            // The sort field is concatenated into SQL text, so any value other than letters,
            // digits and underscores falls back to BillNo.
            if (!Regex.IsMatch(sortField, "^[A-Za-z0-9_]+$"))
                sortField = "BillNo";
            // The parameter list always carries @BillNo, set to an empty string when the filters
            // did not supply one.
            if (!lstParam.Exists(v1 => v1.ParameterName == "@BillNo"))
                lstParam.Add(new SqlParameter("@BillNo", ""));
            //排序
            var sfsort = " desc ";
            // Only sortDirection 1 sorts descending; 0 or any other value sorts ascending.
            if (sortDirection != 1)
                sfsort = " asc";
            //分页
            int startNum = (pageIndex - 1) * pageSize;
            // Example: pageIndex 2, pageSize 20 gives startNum 20 and endNum 41, and the strict
            // bounds rownum>20 and rownum<41 select rows 21 to 40.
            int endNum = startNum + 1 + pageSize;
            // ruleSql receives the same parameter list by ref, and its SQL fragment is appended
            // after filterStr.
            string strCondition = FilterTranslator.ruleSql(ref lstParam);
            string sqlSelect = "select * from ";
            // Pk concatenates BillNo and BillSn with no separator; row_number numbers the filtered
            // rows in the requested order so the outer query can page on rownum.
            string sqlJoin = "(select concat(A.BillNo,A.BillSn) as Pk,A.*,C.K_BillCode,C.OppContId,C1.K_ContactId,D.Contact,E.StaffName,"
                             + "row_number() over(  order by A." + sortField + " " + sfsort + " )  as rownum from InvoiceBill  A  "
                             + "left join PURINMT C on C.BillNo = A.rfBillNo  "
                             + "left join PurOrderMt C1 on C1.BillCode = C.K_BillCode  "
                             + "left join ContactDoc D on D.ContactId = C1.K_ContactId  "
                             + "left join StaffDoc E on A.SaleManId = E.StaffId  "
                             + "WHERE 1=1 " + filterStr + strCondition + ")AAA ";
            string sqlWhere = " where AAA.rownum>" + startNum + " and AAA.rownum<" + endNum;

            string errStr = null;
            bool ret = DataAccess.GetValues(sqlSelect + sqlJoin + sqlWhere, ref dt, lstParam.ToArray(), ref errStr);
            // On a null or empty table the list stays the empty list created above.
            if (dt != null && dt.Rows.Count > 0)
            {
                list = ModelConvertHelper<InvoiceBill>.ConvertToModel(dt, false);
            }
            string countErrMsg = null;
            // The count runs over the same inner select and parameters, so Total counts all
            // filtered rows across every page, not just the current page.
            long all = DataAccess.GetRowCountDefine("select count(1) from " + sqlJoin, lstParam.ToArray(), ref countErrMsg);

            //自定义时间格式
            var timeFormat = new IsoDateTimeConverter() { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            // Serializing and deserializing again makes dates leave as "yyyy-MM-dd HH:mm:ss"
            // strings instead of the default format.
            var result = Newtonsoft.Json.JsonConvert.SerializeObject(list, timeFormat);
            return Json(new { Rows = Newtonsoft.Json.JsonConvert.DeserializeObject(result), Sum = new { }, Total = all });
        }

        /// <summary>
        /// 发票登记单
        /// </summary>
        [HttpPost("index"), AuthPermission]
        public JsonResult index(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {
            var uid = this.getStaff("userid");
            var roleId = this.getStaff("roleid");
            if (string.IsNullOrEmpty(uid))
            {
                return Json(new { Rows = new string[] { }, Sum = new { }, Total = 0 });
            }
            if (data != null)
            {
                // As in bill, body values replace all bound arguments.
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            DataTable dt = new DataTable();
            IList<InvoiceDT> list = new List<InvoiceDT>(0);
            List<SqlParameter> lstParam = new List<SqlParameter>();
            //筛选条件
            var filterStr = QueryFilter.getFilterSqlParam(filters, out lstParam, new InvoiceMT(), "A.");
            // Same Pk-to-BillNo mapping and whitelist check as in bill, because sortField is
            // concatenated into SQL.
            sortField = sortField.Replace("Pk", "BillNo");
            if (!Regex.IsMatch(sortField, "^[A-Za-z0-9_]+$"))
                sortField = "BillNo";
            //排序
            var sfsort = " desc ";
            if (sortDirection != 1)
                sfsort = " asc";
            //分页
            int startNum = (pageIndex - 1) * pageSize;
            // Same strict rownum bounds as bill: page n of size s returns rows (n-1)*s+1 to n*s.
            int endNum = startNum + 1 + pageSize;
            string strCondition = FilterTranslator.ruleSql(ref lstParam);
            string sqlSelect = "select * from ";
            // Pk here joins BillNo and BillSn with an underscore, unlike bill, and lines are
            // limited to BillNo values returned by a subquery over InvoiceBill B joined to PURINMT
            // and PurOrderMt.
            string sqlJoin = "(select  concat(A.BillNo,'_',A.BillSn) as Pk,"
                                + "A.*,row_number() over(  order by A."+ sortField + " " + sfsort + " )  as rownum from InvoiceDT  A  "
                                + "where  1=1  and A.BillNo in (select  B.BillNo FROM INVOICEBILL B   "
                                + " left join PURINMT C on C.BillNo = B.rfBillNo  "
                                + "left join PurOrderMt C1 on C1.BillCode = C.K_BillCode "+ strCondition + ""
                                + " WHERE 1=1 " + strCondition + "" + filterStr + "))AAA ";
            string sqlWhere = " where AAA.rownum>" + startNum + " and AAA.rownum<" + endNum;

            string errStr = null;
            bool ret = DataAccess.GetValues(sqlSelect + sqlJoin + sqlWhere, ref dt, lstParam.ToArray(), ref errStr);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Rows map to InvoiceDT models only when the query returned any.
                list = ModelConvertHelper<InvoiceDT>.ConvertToModel(dt, false);
            }
            string countErrMsg = null;
            // Total counts every detail line matching the subquery, using the same parameters as
            // the page query.
            long all = DataAccess.GetRowCountDefine("select count(1) from " + sqlJoin, lstParam.ToArray(), ref countErrMsg);

            //自定义时间格式
            var timeFormat = new IsoDateTimeConverter() { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            // Same date formatting step as bill.
            var result = Newtonsoft.Json.JsonConvert.SerializeObject(list, timeFormat);
            return Json(new { Rows = Newtonsoft.Json.JsonConvert.DeserializeObject(result), Sum = new { }, Total = all });
        }
    }
}
