/*
 * Serves supplier account data for a web front end. indexp checks the caller's staff record, then
 * builds a filtered, role-restricted, sorted and paged SQL query over sup_Account. It attaches
 * role names from the per-instance roleMap cache and returns the page rows with a total count. The
 * two role actions return every role as label/value options, one wrapped as a JSONP call and one
 * as plain JSON.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Model;
using CoreEntity.DAL;
using CoreEntity.Entity;
using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using PublicLibrary;
using PublicLibrary.Model;
using SupplierWeb.Codes.Mvc;

namespace SupplierWeb.Controllers
{
    [Route("web/user")]
    public partial class UserController : BaseController
    {
        /// <summary>
        /// Maps role id to Role. indexp fills it lazily from RoleDAL and reads it to set each
        /// account's RoleName.
        /// </summary>
        ConcurrentDictionary<int, CoreEntity.Entity.Role> roleMap = new ConcurrentDictionary<int, CoreEntity.Entity.Role>();

        public UserController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }

        /// <summary>
        /// 获取用户信息列表
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortField"></param>
        /// <param name="sortDirection"></param>
        /// <param name="sumFields"></param>
        /// <param name="roleId"></param>
        /// <param name="staffId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("index/{roleId}/{staffId}")]
        public JsonResult indexp(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string roleId,string staffId, [FromBody]dynamic data)
        {
            string staffRoleId = getStaff(staffId, "roleid");
            string staffUserId = getStaff(staffId, "userid");
            // An empty role for the staff id is treated as not logged in, so no query runs.
            if (string.IsNullOrEmpty(staffRoleId))
            {
                return Json(new { code = 1, msg = "没有登陆" });
            }
            else
            {
                // A JSON body, when present, overrides all six query-bound paging and filter
                // parameters.
                if (data != null)
                {
                    filters = data.filters.ToObject<QueryFilter[]>();
                    pageIndex = data.pageIndex;
                    pageSize = data.pageSize;
                    sortField = data.sortField;
                    sortDirection = data.sortDirection;
                    sumFields = data.sumFields.ToObject<string[]>();
                }
                List<SqlParameter> para = new List<SqlParameter>();
                // Turns the filters into a where-clause fragment and fills para with the matching
                // SqlParameters, used later by both the page query and the count query.
                string wheresql = QueryFilter.getFilterSqlParam(filters, out para, new CoreEntity.Entity.Account());
                // An empty or null roleId lists every account except role 3. A roleId of "2" lists
                // only role 2. Any other value lists roles 1, 6 and 7.
                if (roleId == "" || roleId == null)
                {
                    wheresql += " and roleid != 3 ";
                }
                else if (roleId == "2")
                {
                    wheresql = wheresql + " and roleid = " + roleId;
                }
                else
                {
                    wheresql += " and roleid != 3  and roleid in(1,6,7)";
                }

                // Callers whose own role is not 1, 6 or 7 are narrowed to the single account whose
                // id equals their user id.
                if (staffRoleId != "1" && staffRoleId != "6" && staffRoleId != "7")
                {
                    para.Add(new SqlParameter("@staffUserId", (object)staffUserId ?? DBNull.Value));
                    wheresql = wheresql + " and id = @staffUserId";
                }

                // sortField is spliced directly into ORDER BY, so only identifier-shaped names are
                // kept; anything else falls back to id.
                if (string.IsNullOrEmpty(sortField) || !Regex.IsMatch(sortField, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    sortField = "id";
                }

                DataTable table = new DataTable();
                string msg = string.Empty;
                string countMsg = null;
                string orderStr = " desc ";
                // A sortDirection of 1 sorts descending; every other value sorts ascending.
                if (sortDirection != 1)
                    orderStr = " asc";
                // Example: pageIndex 3 and pageSize 20 give minrow 40 and maxrow 61, so rownum 41
                // through 60 are returned.
                int minrow = (pageIndex - 1) * pageSize;
                int maxrow = minrow + 1 + pageSize;
                string sql = "select * from (";
                string sql1 = "select *, row_number() over(  order by " + sortField + " " + orderStr +
                              " )  as rownum  from sup_Account  where 1 = 1 " + wheresql + ")AAA";
                string sql3 = " where AAA.rownum>" + minrow + " and AAA.rownum<" + maxrow + " ";
                string strsql = sql + sql1 + sql3;
                TelnoNia.PublicLibrary.DataAccess.GetValues(strsql,ref table,para.ToArray(),ref msg);
                IList<Account> account = new List<Account>();
                if (table != null && table.Rows.Count > 0)
                {
                    account = ModelConvertHelper<Account>.ConvertToModel(table, false);
                }
                IList<CoreEntity.Entity.Role> roles = CoreEntity.DAL.RoleDAL.GetRoles();
                // Reloads only when the cache holds fewer roles than the database returns. TryAdd
                // leaves ids that are already cached unchanged.
                if(roleMap.Count < roles.Count)
                {
                    foreach (CoreEntity.Entity.Role r in roles)
                    {
                        roleMap.TryAdd(r.Id, r);
                    }
                }
                // Reuses sql1, whose trailing ")AAA" closes this parenthesis. The count therefore
                // covers every matching row, ignoring paging, with the same parameters.
                string sqlrow = "select count(*) from (" + sql1;
                Int64 total =
                    TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(sqlrow,para.ToArray(),ref countMsg);
                foreach (var item in account)
                {
                    Role r;
                    // Accounts whose RoleId is not in the cache keep their existing RoleName.
                    if (roleMap.TryGetValue(item.RoleId,out r)){
                        item.RoleName = r.RoleRemark;
                    }
                    
                }
                // Dates are written as "yyyy-MM-dd HH:mm:ss". Serializing and then deserializing
                // into a JSON token makes Json() emit that text as it is.
                Newtonsoft.Json.Converters.IsoDateTimeConverter timeConverter =
                    new Newtonsoft.Json.Converters.IsoDateTimeConverter
                    {
                        DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss"
                    };
                string jsonStr = JsonConvert.SerializeObject(account, timeConverter);
                // sumFields is always returned as an empty object, whatever was requested.
                return Json(new { rows = JsonConvert.DeserializeObject(jsonStr), sumFields = new { }, total = total });
            }
        }

        /// <summary>
        /// 获取供应商角色信息列表
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        [AllowAnonymous]
        [HttpGet]
        [Route("role/{0}")]
        public ActionResult role(string callback)
        {
            // JSONP variant of the role list: one option per role from RoleDAL.
            IList<Role> roles = RoleDAL.GetRoles();
            IList<Option> listSelect = new List<Option>();
            foreach (Role item in roles)
            {
                // Deleted roles stay in the list but are flagged as disabled options.
                Option row = new Option
                {
                    label = item.RoleRemark,
                    value = item.Id.ToString(),
                    disabled = item.IsDelete
                };
                listSelect.Add(row);
            }
            if (!string.IsNullOrEmpty(callback) &&
                !Regex.IsMatch(callback, @"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$"))
            {
                return BadRequest();
            }
            string strClassesJson = JsonConvert.SerializeObject(listSelect);
            return Content("/**/" + callback + "(" + strClassesJson + ")");
        }

        /// <summary>
        /// 获取供应商角色信息列表
        /// </summary>
        /// <returns></returns>
        [AllowAnonymous]
        [HttpGet]
        [Route("role")]
        public JsonResult role()
        {
            // Same role options as the JSONP action, returned as plain JSON with no callback
            // wrapping.
            IList<Role> roles = RoleDAL.GetRoles();
            IList<Option> listSelect = new List<Option>();
            foreach (Role item in roles)
            {
                Option row = new Option
                {
                    label = item.RoleRemark,
                    value = item.Id.ToString(),
                    disabled = item.IsDelete
                };
                listSelect.Add(row);
            }
            return Json(listSelect);
        }

    }
}
