/*
 * Serves two authenticated POST endpoints that page through accounts-payable goods records. One
 * returns header rows joined with purchase receipts, orders, outbound documents, invoice status,
 * plans, staff, contacts and business records; the other returns detail lines joined with receipt
 * lines and goods. Each lets a JSON body override the query-string paging, sorting and filter
 * values, and turns the filters into a parameterised WHERE fragment aimed at alias A, remapping
 * some columns to joined aliases. Each runs the page query, converts the rows to models, then
 * counts the same unpaged SQL with the same parameters to fill All.
 */
using CoreEntity.Entity;
using JCSoft.WX.Framework.Api;
using LigerRM.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using PublicLibrary.Model;
using SupplierWeb.Codes.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace SupplierWeb.Controllers
{
    [Route("web/pay")]
    [ApiController]
    public class PayController : BaseController
    {
        public PayController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }


        /// <summary>
        /// Returns one page of header rows, restricted to receipts under three fixed RuleId values,
        /// non-prepaid, excluding two PayType values and contacts whose K_JsType is 5 or 3.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("getapplygoods")]
        public JsonResult ApplyGoods(string[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {
            var ruleList = new List<QueryFilter>();
            // When a body is sent, its pageIndex, pageSize, sortField, sortDirection and sumFields
            // replace the query-string values; filters replace the empty list only when the body
            // holds at least one.
            if (data != null)
            {
                if (data.filters.Count > 0)
                {
                    // Round-trips the dynamic filters through JSON text to get a typed QueryFilter
                    // list.
                    String jsonStr = JsonConvert.SerializeObject(data.filters);
                    ruleList = JsonConvert.DeserializeObject<List<PublicLibrary.Model.QueryFilter>>(jsonStr);
                }
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            // Here 0 means ascending and any other value descending, the reverse of ApplyGoodsDT.
            string sortStr = sortDirection == 0 ? " asc" : " desc";
            string sqlWhere = string.Empty;
            List<SqlParameter> parameter = new List<SqlParameter>(0);
            // Zero-based row offset, e.g. pageIndex 3 and pageSize 20 give offset 40, so rows 41
            // to 60 are fetched; pageIndex 0 would give a negative offset.
            int offset = (pageIndex - 1) * pageSize;

            DataTable dt = new DataTable();
            if (ruleList != null)
            {
                // Builds the filter fragment with every column prefixed "A." and fills parameter
                // with its values; the Replace calls below then point columns that live in joined
                // tables at those aliases.
                sqlWhere = QueryFilter.getFilterSqlParam(ruleList.ToArray(), out parameter, new APGoodsMT(), "A.");
            }
            sqlWhere = sqlWhere.Replace("A.StaffName", "C.StaffName");
            sqlWhere = sqlWhere.Replace("A.Contact", "D.Contact");
            sqlWhere = sqlWhere.Replace("A.K_djpjzt", "C1.K_djpjzt");
            // IsPrepay is not read from A but from an expression that gives the receipt's value
            // when it equals the order's, and otherwise the order's value.
            sqlWhere = sqlWhere.Replace("A.IsPrepay", "(case B.IsPrepay when B2.IsPrepay THEN B.IsPrepay ELSE B2.IsPrepay END)");
            sqlWhere = sqlWhere.Replace("A.PrepayAmt", "B.PrepayAmt");
            sqlWhere = sqlWhere.Replace("A.BusinessName", "E.BusinessName");

            // Treats a missing K_IsApplyP as 'N' so filters on it match rows with no value.
            sqlWhere = sqlWhere.Replace("A.K_IsApplyP", "IsNull(K_IsApplyP,'N')");
            // Any sort text with characters outside letters, digits, underscore, dot, comma and
            // space falls back to BillNo.
            if (!Regex.IsMatch(sortField ?? string.Empty, @"^[A-Za-z0-9_., ]+$"))
            {
                sortField = "BillNo";
            }
            // A single column gets the "A." prefix; text holding a comma past its first character
            // is left as given, so the alias remaps below only affect columns the caller already
            // wrote as "A.X". Example: "StaffName" becomes "A.StaffName", then "C.StaffName".
            if (sortField.IndexOf(",") <= 0)
            {
                sortField = "A." + sortField;
            }
            sortField = sortField.Replace("A.StaffName", "C.StaffName");
            sortField = sortField.Replace("A.Contact", "D.Contact");
            sortField = sortField.Replace("A.K_djpjzt", "C1.K_djpjzt");
            sortField = sortField.Replace("A.IsPrepay", "(case B.IsPrepay when B2.IsPrepay THEN B.IsPrepay ELSE B2.IsPrepay END)");
            sortField = sortField.Replace("A.PrepayAmt", "B.PrepayAmt");
            sortField = sortField.Replace("A.BusinessName", "E.BusinessName");

            // Its returned SQL is appended after the filter fragment and it works on the same
            // parameter list, so both queries below carry its parameters.
            string ruleSql = LigerRM.Common.FilterTranslator.ruleSql(ref parameter);
            // BD1 takes each receipt's smallest RfBillNo to find the outbound document; C1 ranks
            // each receipt's invoice rows by status, the first listed status above the second, and
            // keeps rn = 1; B31 takes the smallest plan BillNo that references the payable bill;
            // the contact matches either the receipt's or the order's K_ContactId, and an empty
            // receipt contact falls back to the order's.
            string listSql = "select A.*,B.OppContId,B.PayType,B.K_BillCode, "
                + "(case B.IsPrepay when B2.IsPrepay THEN B.IsPrepay ELSE B2.IsPrepay END) as IsPrepay, "
                + "(case B.K_ContactId when '' THEN B2.K_ContactId ELSE B.K_ContactId END) as K_ContactId,"
                + "B2.Source,GOUT.BillCode as OutBillCode,B31.BillNo PBillNo,B4.BillCode as PBillCode,E.BusinessName, "
                + "C1.K_djpjzt as K_djpjzt,"
                + "C.StaffName,D.Contact,D.K_JsType,D.AgDays from APGoodsMT A "
                + " left join PurInMT B on A.BillNo = B.BillNo and A.entid = B.entid "
                + " left join(select billno, MIN(RFBILLNO)AS RfBillNo, ENTID   from purinDt group by EntId, billno  )BD1 "
                + "ON BD1.BillNo = B.BillNo and BD1.EntId = B.EntId "
                + " left join GspOutMT GOUT  on GOUT.BillNo = BD1.RfBillNo"
                + " left join PurOrderMT B2 on B.K_BillCode = B2.BillCode and B.entid = B2.entid "
                + " left join (select RfBillNo,K_djpjzt,a1.EntId  "
                + ",row_number() over (  partition by b1.rfbillno,a1.entid order by (case a1.K_djpjzt when '已签收' then 2 when '已转交' then 1 else 0 end ) desc) as rn  "
                + " from K_PurFP a1  "
                + " left join InvoiceBill b1 on a1.billno = b1.billno and a1.entid = b1.entid  "
                + " where a1.K_djpjzt in ('已签收','已转交') "
                + ")C1 on C1.rn = 1 and B.BillNo = C1.RfBillNo and B.entid = C1.entid "
                + " left join(select B3.entid, B3.RfBillNo, min(b3.BillNo) as BillNo "
                + " from PlanBillDT B3 "
                + " group by B3.entid,B3.RfBillNo "
                + " ) B31 on B31.RfBillNo = A.BillNo and B31.entid = A.entid "
                + " left join PlanMT B4 on B4.BillNo = B31.BillNo and B4.entid = B31.entid "
                + " left join StaffDoc C on A.SaleManId = C.StaffId "
                + " and A.entid = C.entid "
                + " left join ContactDoc D "
                + "  on (D.ContactId = B.K_ContactId or D.ContactId = B2.K_ContactId ) "
                + "  and D.entid = B2.entid "
                + " left join BusinessDoc E on A.RfId = E.BusinessId "
                + " and A.entid = E.entid "
                + " where 1 = 1 "
                + " and (" +
                "  B.RuleId in ('12ealvx84t7bl04x','446rh28k3sel2q6q','2ajc0ikub06h2dbl')" +
                " )" +
                "  and (isnull(D.K_JsType,7) not in (5,3) )" +
                "  and (case B.IsPrepay when B2.IsPrepay THEN B.IsPrepay ELSE B2.IsPrepay END)='N' and B.PayType not in ('预付公账','代销公账')"
                + "  " + sqlWhere + "  " + ruleSql;
            String ord = " order by " + sortField + " " + sortStr + "";
            // SQL Server OFFSET/FETCH needs the ORDER BY placed just before it.
            string paging = string.Format(" offset {0} rows fetch next {1} rows only ", offset, pageSize);
            string Query = listSql + ord + paging;
            string msg = null;
            TelnoNia.PublicLibrary.DataAccess.GetValues(Query, ref dt, parameter.ToArray(), ref msg);

            IList<APGoodsMT> rows = new List<APGoodsMT>();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Conversion runs only when rows exist; otherwise an empty list is serialised.
                rows = Common.Model.ModelConvertHelper<APGoodsMT>.ConvertToModel(dt, false);
            }
            // Rows are serialised and parsed back so the response carries a plain JSON tree rather
            // than the model objects.
            string result = JsonConvert.SerializeObject(rows);
            // Counts the full filtered result without ORDER BY or paging, giving All as the total
            // across pages.
            Query = "select count(1) from (" + listSql + ")R";
            string errorMsg = null;

            long all = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(Query, parameter.ToArray(), ref errorMsg);
            // Total is always an empty object; sumFields is read but no sums are computed, and
            // message carries the count query's error text.
            return Json(new
            {
                Rows = JsonConvert.DeserializeObject(result),
                Total = new { },
                All = all,
                message = errorMsg
            });
        }



        /// <summary>
        /// Returns one page of detail lines with goods name, code, unit and contact, keyed by a PK
        /// of BillNo and BillSn joined with an underscore.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("getapplygoodsdt")]
        public JsonResult ApplyGoodsDT(string[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {
            var ruleList = new List<QueryFilter>();
            if (data != null)
            {
                if (data.filters.Count > 0)
                {
                    String jsonStr = JsonConvert.SerializeObject(data.filters);
                    ruleList = JsonConvert.DeserializeObject<List<PublicLibrary.Model.QueryFilter>>(jsonStr);
                }
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            // Here 1 means ascending and any other value descending.
            string sortStr = sortDirection == 1 ? " asc" : " desc";
            string sqlWhere = string.Empty;
            List<SqlParameter> parameter = new List<SqlParameter>(0);
            int offset = (pageIndex - 1) * pageSize;

            DataTable dt = new DataTable();
            if (ruleList != null)
            {
                sqlWhere = QueryFilter.getFilterSqlParam(ruleList.ToArray(), out parameter, new APGoodsDT(), "A.");
            }
            // PK is not a stored column, so filters and sorts on it are rewritten to the same
            // Concat expression used in the select list.
            sqlWhere = sqlWhere.Replace("A.PK", "Concat(A.BillNo,'_',A.BillSn)");
            sqlWhere = sqlWhere.Replace("A.GoodsName", "C.GoodsName");
            sqlWhere = sqlWhere.Replace("A.GoodsCode", "C.GoodsCode");
            if (!Regex.IsMatch(sortField ?? string.Empty, @"^[A-Za-z0-9_., ]+$"))
            {
                sortField = "BillNo";
            }
            // Unlike ApplyGoods, the prefix is added even when the sort text holds commas, so only
            // the first column gets "A.".
            sortField = "A." + sortField;
            sortField = sortField.Replace("A.PK", "Concat(A.BillNo,'_',A.BillSn)");
            sortField = sortField.Replace("A.GoodsName", "C.GoodsName");
            sortField = sortField.Replace("A.GoodsCode", "C.GoodsCode");
            string ruleSql = LigerRM.Common.FilterTranslator.ruleSql(ref parameter);
            // Each detail line joins its receipt line B, that receipt's header B0 and order B2 for
            // the contact, and GoodsDoc through the receipt line's GoodsId, all matched on entid.
            string listSql = "select Concat(A.BillNo,'_',A.BillSn) as PK,A.*,B.Unit,C.GoodsName,C.GoodsCode, "+
           "(case B0.K_ContactId when '' THEN B2.K_ContactId ELSE B0.K_ContactId END) as K_ContactId " +
                    "from APGoodsDT A" +
                    "  left join PurInDT B" +
                    " on A.BillNo = B.BillNo and A.BillSn = B.BillSn" +
                    "  and A.entid = B.entid" +
                    "  left join PurInMT B0" +
                    " on B.BillNo = B0.BillNo" +
                    "  and B.entid = B0.entid" +
                    "  left join PurOrderMT B2" +
                    " on B0.K_BillCode = B2.BillCode and B0.entid = B2.entid" +
                    "  left join GoodsDoc C" +
                    " on C.GoodsId = B.GoodsId" +
                    "  and C.entid = B.entid" +
                    "  where 1 = 1 " + sqlWhere + " " + ruleSql;
            String ord = " order by " + sortField + " " + sortStr + "";
            string paging = string.Format(" offset {0} rows fetch next {1} rows only ", offset, pageSize);
            string Query = listSql + ord + paging;
            string msg = null;
            // Any error text from the page query lands in msg, which becomes the response message.
            TelnoNia.PublicLibrary.DataAccess.GetValues(Query, ref dt, parameter.ToArray(), ref msg);

            IList<APGoodsDT> rows = new List<APGoodsDT>();
            if (dt != null && dt.Rows.Count > 0)
            {
                rows = Common.Model.ModelConvertHelper<APGoodsDT>.ConvertToModel(dt, false);
            }
            string result = JsonConvert.SerializeObject(rows);
            Query = "select count(1) from (" + listSql + ")R";
            string errorMsg = null;

            // The count reuses the unpaged SQL and parameters; its error text in errorMsg is not
            // returned.
            long all = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(Query, parameter.ToArray(), ref errorMsg);
            return Json(new
            {
                Rows = JsonConvert.DeserializeObject(result),
                Total = new { },
                All = all,
                message = msg
            });
        }
    }
}
