/*
 * Lists GspOutMT rows as a paged header grid (Refund) and GspOutDT rows as a paged detail grid
 * (RefundDT), both limited to one fixed RuleId value. Each action reads the user and lets a JSON
 * body override the bound arguments. It then builds a parameterised filter and appends conditions
 * from FilterTranslator.ruleSql. It wraps the joined query in a ROW_NUMBER subquery for one page
 * and counts the unpaged rows. The rule id is bound as @RuleId, which both the page query and the
 * count query need.
 */
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Authorization;
using SupplierWeb.Codes.Mvc;
using PublicLibrary;
using TelnoNia.PublicLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using LigerRM.Common;
using Common.Model;
using System.Linq;
using System;
using System.Collections;
using PublicLibrary.Model;
using CoreEntity.Entity;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 订单
    /// </summary>
    public partial class PurchaseOrderController : BaseController
    {
        /// <summary>
        /// 退差货表
        /// </summary>
        [AuthPermission]
        [HttpPost("refund")]
        public ActionResult Refund(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {
            var u = getStaff("userid");
            var roleId = getStaff("roleid");
            if (string.IsNullOrEmpty(u))
            {
                // A missing user id returns an empty grid, which keeps the response shape the
                // client expects.
                return Json(new { items = new string[] { }, sumCols = new { }, total = 0 });
            }

            if (data != null && data.filters != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();    //查询插件
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            sortField = Regex.Replace(sortField ?? string.Empty, @"[^\w]", string.Empty);

            List<SqlParameter> all_params = new List<SqlParameter>();
            string filter = QueryFilter.getFilterSqlParam(filters, out all_params, new PurOrderDTEx(), "A.");
            // ruleSql receives all_params by ref, so parameters for its text can go into the same
            // list. It must run after getFilterSqlParam, whose out argument overwrites the
            // variable.
            string ruleStr = FilterTranslator.ruleSql(ref all_params);
            DataTable fdt = new DataTable();
            string error = string.Empty;
            string strOrderBy = " desc ";
            if (sortDirection != 1)
            {
                strOrderBy = " asc";
            }
            int minRow = (pageIndex - 1) * pageSize;
            int maxRow = minRow + 1 + pageSize;
            // Here the alias is prefixed to the sort field itself rather than written into the
            // query text, so "BillDate" becomes "A.BillDate".
            sortField = "A." + sortField;
            // The PurNotesMT join also requires A.RuleId to equal the same fixed value, so notes
            // attach only to rows of that rule. The ruleSql text is appended after the filter in
            // the outer WHERE, not inside an EXISTS subquery.
            string str1 = "select * from (",
            str11 = "select C.Contact as OppContact,B.OppContId,D.StaffName,A.*," +
            " row_number() over(  order by " + sortField + " " + strOrderBy + " )  as rownum from GspOutMT A " +
            " left join PurNotesMT B on B.BillCode = A.K_BillCode and B.EntId = A.EntId and A.RuleId = '5tx65yncahy1l91x' " +
            " left join ContactDoc C on B.OppContId = C.ContactId" +
            " and B.EntId = C.EntId left join StaffDoc D on D.STAFFID = A.SaleManId " +
            " and D.EntId = A.EntId where 1 = 1 " +
            "and A.RuleId = @RuleId " + filter + ruleStr +
            ")AAA",
            str2 = " where AAA.rownum>" + minRow
             + " and AAA.rownum<" + maxRow,
            strs = str1 + str11 + str2;
            // @RuleId is added after the text is built but before either query runs. Both the page
            // query and the count query reference it, so it has to be in all_params for both
            // calls.
            all_params.Add(new SqlParameter("@RuleId", "5tx65yncahy1l91x"));
            bool IsExecSucceed = DataAccess.GetValues(strs, ref fdt, all_params.ToArray(), ref error);

            IList<GspOutMT> rows = new List<GspOutMT>();
            if (fdt != null && fdt.Rows.Count > 0)
            {
                rows = ModelConvertHelper<GspOutMT>.ConvertToModel(fdt, false);
            }
            // The count wraps str11, which already closes with ")AAA", so it gives the total
            // without the page bounds.
            string countSql = "select count(*) from (" + str11;
            long totalCount = DataAccess.GetRowCountDefine(countSql, all_params.ToArray(), ref error);
            var timeConverter = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var json = JsonConvert.SerializeObject(rows, timeConverter);
            return Json(new { items = JsonConvert.DeserializeObject(json), sumCols = new { }, total = totalCount });
        }

        /// <summary>
        /// 退差货子表
        /// </summary>
        [AuthPermission]
        [HttpPost("refunddt")]
        public ActionResult RefundDT(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {
            var u = getStaff("userid");
            var roleId = getStaff("roleid");
            if (string.IsNullOrEmpty(u))
            {
                return Json(new { items = new string[] { }, sumCols = new { }, total = 0 });
            }

            if (data != null && data.filters != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();    //查询插件
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            sortField = Regex.Replace(sortField ?? string.Empty, @"[^\w]", string.Empty);

            List<SqlParameter> all_params = new List<SqlParameter>();
            string filter = QueryFilter.getFilterSqlParam(filters, out all_params, new PurOrderDTEx(), "A.");
            // GoodsName and ApprovalNo are selected from GoodsDoc E and GoodsAttr E1, so their
            // conditions are redirected to those aliases.
            filter = filter.Replace("and A.GoodsName", "and E.GoodsName");
            filter = filter.Replace("and A.ApprovalNo", "and E1.ApprovalNo");
            string ruleStr = FilterTranslator.ruleSql(ref all_params);
            DataTable fdt = new DataTable();
            string error = string.Empty;
            string strOrderBy = " desc ";
            if (sortDirection != 1)
            {
                strOrderBy = " asc";
            }
            int minRow = (pageIndex - 1) * pageSize;
            int maxRow = minRow + 1 + pageSize;
            // PK is a column alias built from BillNo and BillSn, and a SELECT alias cannot be used
            // inside ROW_NUMBER's ORDER BY. The sort on PK is therefore replaced with the same
            // concat expression, and GoodsName and ApprovalNo sort by their joined aliases. For
            // example, "GoodsName" becomes "A.GoodsName" and then "E.GoodsName".
            sortField = "A." + sortField;
            sortField = sortField.Replace("A.PK", "concat(A.BillNo, '-', A.BillSn)");
            sortField = sortField.Replace("A.GoodsName", "E.GoodsName");
            sortField = sortField.Replace("A.ApprovalNo", "E1.ApprovalNo");
            // Detail rows reach the rule through their header A1. Because the WHERE clause tests
            // A1.RuleId against @RuleId, rows without a matching header drop out, and that left
            // join acts as an inner one. The note header B1 is matched by the detail's RfBillCode.
            string str1 = "select * from (",
            str11 = "select concat(A.Billno,'-',A.BillSn) as PK,B1.SaleManId,B1.OppContId,E.GoodsName,E1.ApprovalNo,A.*," +
            " row_number() over(  order by " + sortField + " " + strOrderBy + " )  as rownum from GspOutDT A " +
            " left join GspOutMT A1 on A.BillNo = A1.BillNo and A.EntId = A1.EntId and A1.RuleId = '5tx65yncahy1l91x' " +
            " left join PurNotesMT B1 on B1.BillCode = A.RfBillCode " +
            " and B1.EntId = A.EntId left join GoodsDoc E on E.GoodsId = A.GoodsId " +
            "and E.EntId = A.EntId left join GoodsAttr E1 on E1.GoodsId = E.GoodsId and E1.EntId = E.EntId  where 1 = 1 " +
            "and A1.RuleId = @RuleId " + filter + ruleStr +
            ")AAA",
            str2 = " where AAA.rownum>" + minRow
             + " and AAA.rownum<" + maxRow,
            strs = str1 + str11 + str2;
            // As in Refund, this parameter must be present for both the page query and the count
            // query.
            all_params.Add(new SqlParameter("@RuleId", "5tx65yncahy1l91x"));
            bool IsExecSucceed = DataAccess.GetValues(strs, ref fdt, all_params.ToArray(), ref error);

            IList<GspOutDT> rows = new List<GspOutDT>();
            if (fdt != null && fdt.Rows.Count > 0)
            {
                rows = ModelConvertHelper<GspOutDT>.ConvertToModel(fdt, false);
            }
            string countSql = "select count(*) from (" + str11;
            long totalCount = DataAccess.GetRowCountDefine(countSql, all_params.ToArray(), ref error);
            // Serialising with this converter and parsing back sends dates to the client as
            // "yyyy-MM-dd HH:mm:ss" text. sumCols is always an empty object.
            var timeConverter = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var json = JsonConvert.SerializeObject(rows, timeConverter);
            return Json(new { items = JsonConvert.DeserializeObject(json), sumCols = new { }, total = totalCount });
        }
    }
}
