/*
 * Serves one page of staff records for a grid, with filters, page, sort direction and sum fields
 * passed as query arguments or replaced by a JSON body. The filters become a parameterized WHERE
 * clause on the staff table, and a row_number window picks out the requested page. The same inner
 * query, wrapped in a count, gives the total. Each returned record gets a new random
 * five-character password value before it is serialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CoreEntity.Entity;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SupplierWeb.Codes.Mvc;
using PublicLibrary.Model;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 员工
    /// </summary>
    public partial class UserController : BaseController
    {
        #region 供应链的员工管理

        [AuthPermission]
        [HttpPost, Route("pushstaffs")]
        public JsonResult PushStaffs(
            QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields,
            [FromBody] dynamic data
        )
        {
            // When a body is sent, all six paging arguments are read from it and override the
            // values bound from the query.
            if (data != null)
            {
                filters         = data.filters.ToObject<QueryFilter[]>();
                pageIndex       = data.pageIndex;
                pageSize        = data.pageSize;
                sortField       = data.sortField;
                sortDirection   = data.sortDirection;
                sumFields       = data.sumFields.ToObject<string[]>();
            }
            DataTable result    = new DataTable();
            var       strMsg    = string.Empty;
            string    sortStr=" desc ";
            // Only 1 gives descending order; any other value sorts StaffId ascending.
            if (sortDirection != 1) sortStr = " asc";
            // For pageIndex 2 and pageSize 10, rowStart is 10 and rowEnd is 21, so the strict
            // bounds keep rownum 11 to 20.
            int rowStart=(pageIndex - 1) * pageSize;
            int rowEnd = rowStart + 1 + pageSize;
            List<System.Data.SqlClient.SqlParameter> param = new List<System.Data.SqlClient.SqlParameter>();
            var filterSql = QueryFilter.getFilterSqlParam(filters, out param, new StaffDoc(),"");
            // Each column that follows "and " gets the C alias of the staff table in the inner
            // query.
            filterSql= filterSql.Replace("and ", "and C.");
            var sqlHead = "select * from (";
            var innerSql = $"select C.*, row_number() over(" +
                               $"  order by C.StaffId {sortStr}"
                               +
                               $" )  as rownum  from StaffDOC C  where 1=1 {filterSql})AAA";
            var strPage= " where AAA.rownum>" + rowStart + " and AAA.rownum<" + rowEnd + " ";
            TelnoNia.PublicLibrary.DataAccess.GetValues(sqlHead + innerSql + strPage, ref result, param.ToArray(), ref strMsg);
            IList<StaffDoc> model = new List<StaffDoc>();
            if (result!=null&&result.Rows.Count > 0)
            {
                model = Common.Model.ModelConvertHelper<StaffDoc>.ConvertToModel(result, false);
                foreach (var item in model)
                {
                    item.AccountPassWord = PublicLibrary.Common.RandHelper.GenerateRandomCode(5);
                }
            }
            var timeConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var modelstr = JsonConvert.SerializeObject(model, timeConverter);
            string strCountMsg = null;
            // innerSql already closes the derived table as AAA, so this counts every filtered row
            // rather than just the page, using the same parameters.
            long total   = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine("select count(*) from (" + innerSql, param.ToArray(), ref strCountMsg);
            return Json(new
            {
                rows   = JsonConvert.DeserializeObject(modelstr),
                footer = new { },
                total
            });
        }
        #endregion
    }
}
