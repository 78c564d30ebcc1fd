/*
 * Returns one page of PurOrderDT lines, each joined to its PurOrderMT header and to goods, staff,
 * supplier and contact data, for a grid. The user is looked up from the staffId in the route
 * rather than through getStaff. The action lists nothing until at least one filter is given.
 * Filters are parameterised against the line alias G and then moved to the joined aliases where
 * those columns live. Paging and counting use the same ROW_NUMBER wrapping as the header list.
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
        [AuthPermission]
        [HttpPost("purchaseorderdtlist/{staffId}")]
        public JsonResult purchaseorderdtlist(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffId, [FromBody]dynamic data)
        {
            // An unknown staffId yields an empty grid result rather than an error message.
            var u = getStaffUserid(staffId);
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
            var userId = Convert.ToInt32(u);

            // With no filters the action returns an empty page instead of every line, so the
            // client must send at least one condition.
            if (filters.Length == 0) {
                return Json(new { items = new string[] { }, sumCols = new { }, total = 0 }); ;
            }

            List<SqlParameter> all_params = new List<SqlParameter>();
            // The G. prefix matches the PurOrderDT alias in the query below. The replacements that
            // follow send goods fields to GoodsDoc H and name fields to C, F and E.
            string filter = QueryFilter.getFilterSqlParam(filters, out all_params, new PurOrderDTEx(), "G.");
            string ruleStr = FilterTranslator.ruleSqlStr();

            filter = filter.Replace("and G.GoodsName", "and H.GoodsName");
            filter = filter.Replace("and G.GoodsCode", "and H.GoodsCode");
            filter = filter.Replace("and G.StaffName", "and C.StaffName");
            filter = filter.Replace("and G.Contact", "and F.Contact");
            filter = filter.Replace("and G.BusinessName", "and E.BusinessName");
            DataTable fdt = new DataTable();
            string error = string.Empty;
            // Only a sortDirection of exactly 1 gives descending order. Every other value,
            // including 0, sorts ascending.
            string strOrderBy = " desc ";
            if (sortDirection != 1)
            {
                strOrderBy = " asc";
            }
            // pageIndex 1 with pageSize 10 gives minRow 0 and maxRow 11, which selects rownum 1 to
            // 10. pageIndex 0 would give the range -10 to 1 and so an empty page.
            int minRow = (pageIndex - 1) * pageSize;
            int maxRow = minRow + 1 + pageSize;
            string str1 = "select * from (";
            // Header columns come through PurOrderMT A, joined on BillNo and EntId. The supplier
            // name is reached through supplydoc D rather than straight from A.SuppliersId. The
            // EXISTS test keeps only lines whose header contact has a K_contactsp row, and the
            // ruleSqlStr text is added inside that subquery.
            string str11 = @"select G.*,A.OppContId,A.SuppliersId,B.AccountRealName,C.StaffName,E.BusinessName,F.Contact,H.GoodsName,H.GoodsCode,H.GoodsSpec,H.Manufacturer," +
                " row_number() over(  order by G." + sortField + " " + strOrderBy + " )  as rownum " +

                " from  PurOrderDT G left join PurOrderMT A on G.BillNo = A.BillNo " +
                " and A.EntId = G.EntId " +
                " left join GoodsDoc H on H.GoodsId=G.GoodsId " +
                " and H.EntId = G.EntId " +
                " left join sup_Account B on A.SaleManId=B.PurStaffId" +
                " left join StaffDoc C on A.SaleManId=C.StaffId and A.EntId = C.EntId " +
                " left join supplydoc D on A.SuppliersId=D.SuppliersId " +
                " and A.EntId = D.EntId " +
                " left join BusinessDoc E on E.BusinessId=D.SuppliersId and E.Is_Supp = 'Y' " +
                " and E.EntId = D.EntId " +
                " left join ContactDoc F on F.ContactId=A.K_ContactId" +
                " and A.EntId = F.EntId " +
                " where 1=1 and exists (select K.ContactId from K_contactsp K where A.K_ContactId = K.ContactId and K.EntId = A.EntId  " + ruleStr + ")" +
                filter +
                ")AAA";

            string str2 = " where AAA.rownum>" + minRow
             + " and AAA.rownum<" + maxRow;
            string strs = str1 + str11 + str2;
            bool IsExecSucceed = DataAccess.GetValues(strs, ref fdt, all_params.ToArray(), ref error);

            IList<PurOrderDTEx> rows = new List<PurOrderDTEx>();
            if (fdt != null && fdt.Rows.Count > 0)
            {
                rows = ModelConvertHelper<PurOrderDTEx>.ConvertToModel(fdt, false);
            }
            // The count reuses str11 and the same parameters, so total covers every matching line
            // regardless of the page.
            string countSql = "select count(*) from (" + str11;
            long totalCount = DataAccess.GetRowCountDefine(countSql, all_params.ToArray(), ref error);

            var timeConverter = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var json = JsonConvert.SerializeObject(rows, timeConverter);
            return Json(new { items = JsonConvert.DeserializeObject(json), sumCols = new { }, total = totalCount });
        }
    }
}
