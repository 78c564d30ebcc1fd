/*
 * Returns one page of contact records, joined with their business name, as JSON for the logged-in
 * staff member. Arguments from the query string are replaced by those in a JSON body when one is
 * sent. The filters become a SQL WHERE fragment with parameters. That fragment feeds a
 * row_number-paged query and a second count query over the same inner select. The rows are mapped
 * to ContactDocExt models and serialized with a fixed date format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Claims;
using CoreEntity.Entity;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SupplierWeb.Codes.Mvc;
using Common;
using Common.Model;
using PublicLibrary.Model;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using LigerRM.Common;
using PublicLibrary;
using TelnoNia.PublicLibrary;
using Npoi;

namespace SupplierWeb.Controllers
{
    public partial class UserController : BaseController
    {
        //联系人列表
        [AuthPermission]
        [HttpPost, Route("pushcontacts")]
        public JsonResult PushContacts(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {
            string user_id = getStaff("userid");          // 客服人员
            string roleid = getStaff("roleid");           // 角色权限

            // With no staff user id the request is refused with code_type 1, before any query
            // runs.
            if (string.IsNullOrEmpty(user_id))
            {
                return Json(new { Rows = new string[] { }, Total = new { }, code_val = 0, code_type = 1, code_msg = "没有登陆" });
            }
            else
            {
                // Each body value replaces the matching query-string argument, so body and query
                // parameters are not merged.
                if (data != null)
                {
                    filters = data.filters.ToObject<QueryFilter[]>();
                    pageIndex = data.pageIndex;               // 当前页数
                    pageSize = data.pageSize;                 // 当前页面的数量
                    sortField = data.sortField;                     // 排序字段
                    sortDirection = data.sortDirection; // 排序方向
                    sumFields = data.sumFields.ToObject<string[]>();             // 汇总的字段
                }
                // A request with no filters returns an empty page rather than listing every
                // contact.
                if (filters == null || filters.Length == 0)
                {
                    return Json(new { Rows = new string[] { }, Total = new { }, code_val = 0 });
                }
                else
                {
                    DataTable dataTable = new DataTable();
                    string Error = string.Empty;
                    List<SqlParameter> sqlParams = new List<SqlParameter>();
                    string filterSql = QueryFilter.getFilterSqlParam(filters, out sqlParams, new ContactDocExt(), "A.");//将过滤集合转换成sql查询语名
                    // BusinessName comes from the joined BusinessDoc table, so its filter's alias
                    // is switched from A to B.
                    filterSql = filterSql.Replace("A.BusinessName", "B.BusinessName");//替換
                    string order = " desc ";
                    // Only 1 gives descending ContactId order; any other value gives ascending.
                    if (sortDirection != 1)//判断排序方式
                    {
                        order = " asc";
                    }
                    // For pageIndex 3 and pageSize 20, rowStart is 40 and rowEnd is 61, so rownum
                    // 41 to 60 is returned.
                    int rowStart = (pageIndex - 1) * pageSize;//计算页数
                    int rowEnd = rowStart + 1 + pageSize;
                    // sqlParams is passed by ref, so the rule fragment and the list it returns
                    // feed both the page query and the count query.
                    string ruleSql = FilterTranslator.ruleSql(ref sqlParams);
                    string sqlHead = "select * from (";
                    string innerSql = "select A.*,B.BusinessName,row_number() over(  order by ContactId " + order + " )  as rownum  from ContactDoc A  left join BusinessDoc B on A.BusinessId = B.BusinessId  where 1= 1 " + filterSql + ruleSql + ")AAA";
                    //row_number是行号 order by后面是排序
                    string pageFilter = " where AAA.rownum>" + rowStart + " and AAA.rownum<" + rowEnd + " ";
                    DataAccess.GetValues(sqlHead + innerSql + pageFilter, ref dataTable, sqlParams.ToArray(), ref Error);
                    IList<ContactDocExt> models = new List<ContactDocExt>();
                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        models = ModelConvertHelper<ContactDocExt>.ConvertToModel(dataTable, false);
                    }
                    IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
                    timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd' '" + "HH':'mm':'ss";
                    // Serializing here applies the date format, and the result is parsed back so
                    // Json emits objects, not a string.
                    string caseListJson = JsonConvert.SerializeObject(models, timeConverter);
                    string countError = null;
                    // innerSql ends with ")AAA", so this prefix makes a counted derived table of
                    // the unpaged rows.
                    long count = DataAccess.GetRowCountDefine("select count(*) from (" + innerSql, sqlParams.ToArray(), ref countError);
                    // The total row count is returned in code_val, while Total stays an empty
                    // object.
                    return Json(new { Rows = JsonConvert.DeserializeObject(caseListJson), Total = new { }, code_val = count });
                }
            }
        }
    }
}
