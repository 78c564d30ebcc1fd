/*
 * Serves role administration over HTTP: a paged, filtered list of CM_Role rows, inserting,
 * updating and deleting roles, option lists for role and auth-type pickers, and the menus and
 * operation permissions of the calling user's role. Actions take their arguments from the query
 * or, when a JSON body is posted, from that body. SQL is built inside each action and run through
 * DataAccess, and result tables become CM_Role models through ModelConvertHelper. The menus action
 * reads a JWT that must already sit in the base class's memory cache, and Permissions relies on
 * getStaff for the caller's role id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NPOI.SS.UserModel;
using Npoi.Mapper;
using System.Text;
using SupplierWeb.Codes.Auth;
using SupplierWeb.Codes.Mvc;
using PublicLibrary.Model;
using CoreEntity.Entity;
using CoreEntity.DAL;
using System.Data;
using System.Data.SqlClient;
using Common;
using Common.Model;
using Newtonsoft.Json;
using System.Collections;
using TelnoNia.PublicLibrary;
using Jwt;
using SupplierWeb.Codes;
using System.Security.Cryptography;

using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Concurrent;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;

using JCSoft.WX.Framework.Api;
using JCSoft.WX.Framework;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 角色管理控制器
    /// </summary>
    /// 
    [Route("web/CM_Role")]
    public class CM_RoleController : BaseController
    {
        /// <summary>
        /// Maps RoleId to role and is filled in Indexp from GetRoles; it lives on the controller
        /// instance, so it holds only what this instance has added.
        /// </summary>
        ConcurrentDictionary<string, CM_Role> roleMap = new ConcurrentDictionary<string, CM_Role>();

        /// <summary>
        /// Cache and API client go to BaseController; menus later reads the JWT text from that
        /// cache as _cache.
        /// </summary>
        public CM_RoleController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }



        /// <summary>
        /// 角色列表查询
        /// </summary>
        /// <param name="filters">查询参数</param>
        /// <param name="pageIndex">分页参数</param>
        /// <param name="pageSize"></param>
        /// <param name="sortField">排序字段</param>
        /// <param name="sortDirection">排序方式</param>
        /// <param name="sumFields">需要后台统计的字段</param>
        /// <param name="data">高级查询的参数</param>
        /// <returns></returns>
        [Route("index"), AuthPermission]
        [HttpPost]
        public JsonResult Indexp(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {
            // A posted body replaces all six query arguments, so the body is expected to carry
            // filters, paging, sort and sumFields together.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            DataTable table = new DataTable();
            string msg = null;
            IList<CM_Role> roles = new List<CM_Role>(0);

            List<SqlParameter> parameters = new List<SqlParameter>();
            // Builds an extra WHERE fragment whose columns use the alias "A." and returns the
            // matching SqlParameters through out, replacing the empty list created above.
            string filterPara = QueryFilter.getFilterSqlParam(filters, out parameters, new CM_Role(), "A.");

            string sortOrder = " desc ";
            // sortDirection 1 sorts by RoleId descending; any other value, 0 included, sorts
            // ascending.
            if (sortDirection != 1)
            {
                sortOrder = " asc";
            }
            // pageIndex is 1-based: pageIndex 2 and pageSize 20 give startRow 20 and endRow 41, so
            // the outer filter rownum>20 and rownum<41 keeps rows 21 to 40.
            int startRow = (pageIndex - 1) * pageSize;
            int endRow = startRow + 1 + pageSize;
            string sql_select = @"select * from ";
            // The inner query numbers only the filtered rows; "1=1" lets filterPara start with its
            // own " and" whether or not any filter was given.
            string sql_from = @"(select A.*,row_number() over(  order by A.RoleId " + sortOrder + " )  as rownum from CM_Role as A "+
                "  where  1=1 " + filterPara + ")AAA ";
            string sql_where = " where AAA.rownum>" + startRow + " and AAA.rownum<" + endRow;



            string temp_sql = sql_select + sql_from + sql_where;

            // Errors come back through msg; the code goes on by testing the table itself.
            bool result = DataAccess.GetValues(temp_sql, ref table, parameters.ToArray(), ref msg);
            if (table != null && table.Rows.Count > 0)
            {
                roles = ModelConvertHelper<CM_Role>.ConvertToModel(table);
                // GetRoles reads at most 100 roles, and the map is topped up only while it holds
                // fewer entries than that list.
                IList<CM_Role> allRoles = GetRoles();
                if (roleMap.Count < allRoles.Count)
                {
                    foreach (var role in allRoles)
                    {
                        roleMap.TryAdd(role.RoleId, role);
                    }
                }

                foreach (var m in roles)
                {
                    string sortDMember2 = " desc ";
                    // Reloads up to 100 CM_Role rows whose RoleId equals this page row's id; the
                    // table variable is reused, so the page table is no longer held after this
                    // call.
                    table = DataAccess.GetDataTable("CM_Role", "RoleId", "*", "RoleId='" + m.RoleId + "'", "", "RoleId" + sortDMember2, 1, 100, out msg);
                    if (table != null && table.Rows.Count > 0)
                    {
                        IList<CM_Role> temps = ModelConvertHelper<CM_Role>.ConvertToModel(table);
                        List<CM_Role> mappedRoles = new List<CM_Role>();
                        List<string> roleIds = new List<string>(0);
                        foreach (var temp in temps)
                        {
                            CM_Role mappedRole;
                            if (roleMap.TryGetValue(temp.RoleId, out mappedRole))
                            {
                                mappedRoles.Add(mappedRole);
                            }
                            roleIds.Add(temp.RoleId);
                        }
                        // The row's RoleId becomes the comma-joined ids of the rows just read;
                        // with one matching row it keeps its own value, with none it is left
                        // untouched.
                        m.RoleId = string.Join(",", roleIds.ToArray());
                    }
                }
            }

            // The count reuses sql_from and the same parameters, so total is every row matching
            // the filters, not just the rows on this page.
            string sql_rowCount = "select count(RoleId) from "+ sql_from;
            string countErrMsg = null;
            long totalRowCount = DataAccess.GetRowCountDefine(sql_rowCount, parameters.ToArray(), ref countErrMsg);

            // Dates are written as "yyyy-MM-dd HH:mm:ss" with a space instead of the ISO "T".
            var dtConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter()
            {
                DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss"
            };
            // Serializing and then parsing back hands Json already-formatted date strings; footer
            // is sent empty even when sumFields is given.
            string content = JsonConvert.SerializeObject(roles, dtConverter);
            return Json(new { rows = JsonConvert.DeserializeObject(content), footer = new { }, total = totalRowCount });
        }

        [Route("add"), AuthPermission]
        [HttpPost]
        public JsonResult Addp(string RoleId, string RoleCode, string RoleName, [FromBody]dynamic data)
        {
            if (data != null)
            {
                RoleId = data.id;
                RoleCode = data.RoleCode;
                RoleName = data.RoleName;
            }

            // The "N" format gives 32 hex digits without hyphens; this fresh id is the one stored,
            // whatever id the request carried.
            string roleId = System.Guid.NewGuid().ToString("N");
            string sql_Insert = "INSERT INTO CM_Role (RoleId,RoleCode,RoleName) VALUES ('" + roleId + "',@RoleCode,@RoleName)";

            string msg;

            List<List<object>> temp_parameters = new List<List<object>>();
            temp_parameters.Add(new List<object> {"RoleId", roleId});
            temp_parameters.Add(new List<object> { "RoleCode", RoleCode });
            temp_parameters.Add(new List<object> { "RoleName", RoleName });

            List<SqlParameter> parameters = DataAccess.ToParameters(temp_parameters);

            // success is the raw value ExecuteCommand returns, passed to the client without
            // further checks.
            int result = DataAccess.ExecuteCommand(sql_Insert, parameters, out msg);

            return Json(new { success = result});
        }

        [Route("edit"), AuthPermission]
        [HttpPost]
        public JsonResult editp(string RoleId, string RoleCode, string RoleName, [FromBody]dynamic data)
        {
            if (data != null)
            {
                // The edit body names the key RoleId, while the add body uses id.
                RoleId = data.RoleId;
                RoleCode = data.RoleCode;
                RoleName = data.RoleName;
            }

            // Rows are matched by RoleId only; an id that matches no row still returns
            // ExecuteCommand's result without an error.
            string sql_Update = "UPDATE CM_Role "+
                " SET RoleCode = @RoleCode,RoleName = @RoleName WHERE RoleId= @RoleId";
            string msg;
   
            List<List<object>> temp_parameters = new List<List<object>>();
            temp_parameters.Add(new List<object> {"RoleCode", RoleCode});
            temp_parameters.Add(new List<object> { "RoleName", RoleName });
            temp_parameters.Add(new List<object> { "RoleId", RoleId });

            List<SqlParameter> parameters = DataAccess.ToParameters(temp_parameters);

            int result = DataAccess.ExecuteCommand(sql_Update, parameters, out msg);


            return Json(new { success = result});
        }



        [Route("delete"), AuthPermission]
        [HttpPost]
        public ActionResult Delete(string id)
        {
            // The role row goes first and its CM_OrgRole links after, both bound to the one
            // parameter list built from id.
            string sql_DeleteRole = "DELETE FROM CM_Role WHERE RoleId = @RoleId";
            string sql_DeleteOrgRole = "DELETE FROM CM_OrgRole WHERE RoleId = @RoleId";

            List<List<object>> temp_parameters = new List<List<object>>();
            temp_parameters.Add(new List<object> { "RoleId", id });

            string role = "";
            string org = "";
            List<SqlParameter> parameters = DataAccess.ToParameters(temp_parameters);
            int result_deleteRole = DataAccess.ExecuteCommand(sql_DeleteRole, parameters, out role);
            int result_deleteOrg = DataAccess.ExecuteCommand(sql_DeleteOrgRole, parameters, out org);


            int success = 0;
            // Example: the role delete returns 1 and the link delete 0 for a role with no links,
            // giving success 1; if no role row is removed, success is -1 even if links were
            // deleted.
            if (result_deleteRole > 0 && result_deleteOrg >= 0)
            {
                success = result_deleteRole;
            }
            else
            {
                success = -1;
            }

            return Json(new { success });
        }
        [Route("roles")]
        [HttpGet]
        public ActionResult Roles()
        {
            // GetTopRoles yields at most 100 roles, highest RoleId first; each becomes an option
            // with the name as label and the id as value, returned as raw JSON text.
            IList<CM_Role> roles = GetTopRoles();

            IList<Option> options = new List<Option>();
            foreach (var r in roles)
            {
                Option option = new Option { label = r.RoleName, value = r.RoleId.ToString() };
                options.Add(option);
            }
            string lst = JsonConvert.SerializeObject(options);
            return this.Content(lst);
        }


        [Route("menus")]
        [HttpGet]
        public ActionResult menus(string staffid)
        {
            var req = HttpContext.Request;
            StringValues token;
            // A non-empty "token" header takes precedence over the staffid query argument, and the
            // chosen value is the cache key for the JWT.
            req.Headers.TryGetValue("token", out token);
            if (token.Count > 0 && token.ToArray()[0] != "")
            {
                staffid = token.ToArray()[0];
            }
            string jwtText = (string)_cache.Get(staffid);
            string key = Common.Config.TokenConfig.SecretKey;
            string menusJson = "";
            // With no cached JWT under that key the action returns empty content rather than an
            // error.
            if (jwtText != null)
            {
                try
                {
                    // Passing true makes DecodeToObject verify the signature with
                    // TokenConfig.SecretKey; a failed check is caught and again yields empty
                    // content, while other exceptions, such as a roleid claim that is not a boxed
                    // long, propagate.
                    var payload = JsonWebToken.DecodeToObject<Dictionary<string, object>>(jwtText, key, true);
                    payload.TryGetValue("roleid", out object roleIdValue);
                    long roleId = (long)roleIdValue;
                    // Only permissions of AuthType 'U' are turned into menus by
                    // Permission.Convert.
                    IList<Permission> ps = RoleDAL.GetPermissions(roleId, " and A.AuthType ='U'");
                    IList<Menu> menus = Permission.Convert(ps);

                    menusJson = JsonConvert.SerializeObject(menus);
                }
                catch (SignatureVerificationException)
                {
                }
            }
            return this.Content(menusJson);
        }

        [Route("authtype")]
        [HttpGet]
        public ActionResult AuthType()
        {
            IList<Option> options = new List<Option>();
            // The three auth-type codes U, O and A are the values the permission queries filter
            // on, as 'U' in menus and 'O' in Permissions.
            Option option = new Option { label = "界面", value = "U", disabled = false };
            options.Add(option);
            option = new Option { label = "操作", value = "O", disabled = false };
            options.Add(option);
            option = new Option { label = "按钮", value = "A", disabled = false };
            options.Add(option);

            string lst = JsonConvert.SerializeObject(options);
            return this.Content(lst);
        }
        [Route("permissions")]
        [HttpGet]
        public ActionResult Permissions()
        {
            string roleId = getStaff("roleid");
            // A null or empty role id means no logged-in staff, answered with isSucceed false; a
            // non-numeric value makes Convert.ToInt32 throw.
            if (roleId == null || roleId == "")
            {
                return Json(new { isSucceed = false, errorMsg = "没有登陆" });
            }


            // Only 'O' permissions are returned, as a dictionary keyed by string.
            Dictionary<string, Permission> userPermissions = PermissionHelper.Permissions(Convert.ToInt32(roleId), " and A.AuthType ='O'");

            return Json(userPermissions);
        }

        public class TempTableResult
        {
            public int id { get; set; }
            public string permissionName { get; set; }
            public string permissionUrl { get; set; }
            public int roleId { get; set; }
            public int checkedValue { get; set; }
            public string permissionRule { get; set; }
            public string permissionRuleType { get; set; }
            public int relateId { get; set; }
            public string AuthType { get; set; }
        }

        public class TreeNode
        {
            public string parentValue { get; set; }
            public string label { get; set; }
            public int value { get; set; }
        }

        /// <summary>
        /// Body shape that pairs one role id with an array of integer ids.
        /// </summary>
        public class TempQuery
        {
            public int[] data { get; set; }
            public int roleId { get; set; }
        }

        public class SortContent
        {
            public object content { get; set; }
            public string code { get; set; }
            public int sort { get; set; }
        }
        public IList<CM_Role> GetTopRoles()
        {
            IList<CM_Role> roles = new List<CM_Role>(0);
            DataTable table = new DataTable();
            string msg = string.Empty;
            // Fixed settings make this page 1 of 100 in descending order: rownum>0 and rownum<101
            // keeps rows 1 to 100 by RoleId.
            int sortDirection = 1;
            int pageIndex = 1;
            int pageSize = 100;
            string sortOrder = " desc ";
            if (sortDirection != 1) sortOrder = " asc";
            int startRow = (pageIndex - 1) * pageSize;
            int endRow = startRow + 1 + pageSize;
            string temp_sql = "select * from (select A.*, row_number() over(  order by A.RoleId " + sortOrder +
                " )  as rownum  from CM_Role A ) AAA where AAA.rownum>" + startRow + " and AAA.rownum<" + endRow + " ";
            List<List<object>> temp_parameters = new List<List<object>>();
            temp_parameters.Add(new List<object> { "RoleId", 0 });
            List<SqlParameter> parameters = DataAccess.ToParameters(temp_parameters);

            // The table is converted only when GetValues reports true and rows exist; otherwise
            // the empty list is returned.
            if (DataAccess.GetValues(temp_sql, ref table, parameters.ToArray(), ref msg) && table.Rows.Count > 0)
            {
                roles = ModelConvertHelper<CM_Role>.ConvertToModel(table);
            }
            return roles;
        }

        public static IList<CM_Role> GetRoles()
        {
            IList<CM_Role> roles = new List<CM_Role>(0);

            DataTable table = new DataTable();
            string sortOrder = " desc ";
            string msg;
            // Reads page 1 of 100 from CM_Role ordered by Id descending, with no where clause and
            // only the RoleId, RoleName and RoleCode columns; being static, it needs no controller
            // instance.
            table = DataAccess.GetDataTable("CM_Role", "Id", "RoleId,RoleName,RoleCode", "", "", "Id" + sortOrder, 1, 100, out msg);

            if (table != null && table.Rows.Count > 0)
            {
                roles = ModelConvertHelper<CM_Role>.ConvertToModel(table);
            }

            return roles;
        }
    }
}
