/*
 * Serves the web/org endpoints: a paged, filtered listing of CM_Org rows, insert, update and
 * delete of those rows, and GET lookups that feed option lists (roles, top-level permissions, auth
 * types) and the current role's menus and operations. Indexp, Addp, editp, Delete and Permissions
 * carry AuthPermission; Roles, menus, parents and AuthType do not. Indexp, Addp and editp take
 * values as bound parameters, but a JSON body replaces them when present. Org rows go through the
 * static DataAccess helpers with SQL built here. menus relies on a JWT cached by staff id in the
 * IMemoryCache handed to the base controller.
 */
using Common.Model;
using CoreEntity.DAL;
using CoreEntity.Entity;
using Jwt;
using TelnoNia.PublicLibrary;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Extensions.Caching.Memory;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using JCSoft.WX.Framework.Api;
using PublicLibrary.Model;
using SupplierWeb.Codes.Mvc;

namespace SupplierWeb.Controllers
{
    [Route("web/org")]
    public class OrgController : BaseController
    {
        private ConcurrentDictionary<int, Role> roleMap = new ConcurrentDictionary<int, Role>();
        /// <summary>
        /// The cache and API client are passed to BaseController; menus reads the cache through the
        /// inherited _cache.
        /// </summary>
        public OrgController(IMemoryCache cache, IApiClient client) : base(cache, client) { }

        /// <summary>
        /// Returns one page of organizations plus the total count of rows that match the filters,
        /// so a grid can page without a second call.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("index")]
        public JsonResult Indexp(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, 
            int sortDirection,string[] sumFields ,[FromBody] dynamic data)
        {
            // A JSON body overrides every bound argument; Newtonsoft's dynamic JObject supplies
            // ToObject for the array fields.
            if(data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            var dataS =new DataTable();
            string outErr= default(string);
            IList<CoreEntity.Entity.CM_Org> model = new List<CoreEntity.Entity.CM_Org>(0);
            List<SqlParameter> parameters=new List<SqlParameter>();

            // Turns the filters into an SQL fragment of added conditions on alias A and fills
            // parameters with their values, so it can follow the "1=1" below.
            string queryCondition = QueryFilter.getFilterSqlParam(filters,out parameters, new CoreEntity.Entity.CM_Org(),"A.");
            string desc = " desc ";
            // Only 1 sorts descending; 0, -1 or any other value sorts ascending.
            if (sortDirection != 1) { desc = " asc"; }
            // The sort column is spliced into the SQL text, so anything but a dotted identifier
            // (letters, digits, underscore, not starting with a digit) falls back to A.OrgId.
            if (sortField == null || !System.Text.RegularExpressions.Regex.IsMatch(sortField, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
            {
                sortField = "A.OrgId";
            }
            // Rows are numbered from 1, and both bounds are exclusive. For pageIndex 2 and
            // pageSize 10, start is 10 and limit is 21, so rownum 11 through 20 is returned.
            var start = (pageIndex - 1) * pageSize;
            var limit = start + 1 + pageSize;
            string sql1 = "select * from ";
            string sql2 = "(select A.*,row_number() over(  order by "+sortField+" "+desc+" )  as rownum from CM_Org as A   where  1=1 " + queryCondition + ")AAA ";
            string sql3 = " where AAA.rownum>" + start + " and AAA.rownum<" + limit + "";
            string sql = sql1 + sql2 + sql3;
            // The boolean result is not checked. Rows are converted only when the table has any,
            // so a failed or empty query leaves model as the empty list.
            var result = TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref dataS, parameters.ToArray(), ref outErr);
            if (dataS != null && dataS.Rows.Count > 0)
            {
                model = ModelConvertHelper<CoreEntity.Entity.CM_Org>.ConvertToModel(dataS, false);
            }
            string err=default(string);
            // The count wraps the unpaged subquery sql2 with the same parameters, so totalCount is
            // every matching row, not just this page.
            long count = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine("select count(OrgId) from " + sql2, parameters.ToArray(), ref err);

            // Dates are serialized as year-month-day hour:minute:second with a space separator.
            // The JSON is then parsed back so that Json() emits those strings instead of applying
            // its own date format.
            var isoDateTimeConverter = new IsoDateTimeConverter();
            isoDateTimeConverter.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            var jsonStr = JsonConvert.SerializeObject(model, new JsonConverter[] { isoDateTimeConverter });
            return Json(new { data = JsonConvert.DeserializeObject(jsonStr), sum = new { }, totalCount = count });
        }


        /// <summary>
        /// Inserts one organization and returns the number of affected rows as success.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("add")]
        public JsonResult Addp(string OrgId,string ParentOrgId,
       string UserId, string OrgCode,string OrgName,string FullCode,string FullName, string RoleId, [FromBody] dynamic data)
        {
            if (data != null)
            {
                OrgId = data.id;
                ParentOrgId = data.ParentOrgId;
                UserId = data.UserId;
                OrgCode = data.OrgCode;
                OrgName = data.OrgName;
                FullCode = data.FullCode;
                FullName = data.FullName;
                RoleId = data.RoleId;
            }
            // The key is a new GUID in "N" format, 32 hex digits without hyphens. It is the only
            // value placed into the SQL text, and the other columns go in as parameters. OrgId and
            // RoleId values from the request do not reach this insert.
            string orgid=System.Guid.NewGuid().ToString("N");
            string sql = "INSERT INTO CM_Org (ParentOrgId,UserId,OrgCode,OrgName,FullCode,FullName,OrgId) VALUES (@ParentOrgId,@UserId,@OrgCode,@OrgName,@FullCode,@FullName,'"+orgid+"')";

            string errorStr;
            var parameters = new List<List<object>>();
            parameters.Add(new List<object> { "ParentOrgId", ParentOrgId });
            parameters.Add(new List<object> { "UserId", UserId });
            parameters.Add(new List<object> { "OrgCode", OrgCode });
            parameters.Add(new List<object> { "OrgName", OrgName });
            parameters.Add(new List<object> { "FullCode", FullCode });
            parameters.Add(new List<object> { "FullName", FullName });
            // Each inner list is a name/value pair that ToParameters turns into a command
            // parameter.
            var cmdParms = DataAccess.ToParameters(parameters);
            int effect = DataAccess.ExecuteCommand(sql, cmdParms, out errorStr);
            return Json(new { success = effect });
        }

        /// <summary>
        /// Lists up to the first 100 roles (see GetTopRoles) as label/value options, returned as a
        /// pre-serialized JSON string.
        /// </summary>
        [HttpGet]
        [Route("roles")]
        public ActionResult Roles()
        {
            IList<CM_Role> roles = GetTopRoles();
            IList<Option> Options = new List<Option>();
            foreach(var rm in roles)
            {
                var option = new Option(){
                    label = rm.RoleName,
                    value = rm.RoleId.ToString()
                };
                Options.Add(option);
            }
            var jsonData = JsonConvert.SerializeObject(Options);
            return Content(jsonData);
        }



        /// <summary>
        /// Updates the organization whose OrgId matches and returns the affected row count together
        /// with any error text.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("edit")]
        public JsonResult editp(string OrgId, string ParentOrgId,
       string OrgCode, string OrgName, string FullCode, string FullName, string UserId, [FromBody] dynamic data)
        {
            if (data != null)
            {
                OrgId = data.OrgId;
                ParentOrgId = data.ParentOrgId;
                OrgCode = data.OrgCode;
                OrgName = data.OrgName;
                FullCode = data.FullCode;
                FullName = data.FullName;
                UserId = data.UserId;
            }
            // OrgId is both set and matched, with the same value, so the key never changes.
            string sql = "UPDATE  CM_Org  SET OrgId=@OrgId, ParentOrgId = @ParentOrgId,";
            sql += " OrgCode = @OrgCode,OrgName = @OrgName ,FullCode = @FullCode,FullName = @FullName,UserId = @UserId WHERE OrgId= @OrgId";

            string errorStr;
            var parameters = new List<List<object>>();
            parameters.Add(new List<object> { "OrgId", OrgId });
            parameters.Add(new List<object> { "ParentOrgId", ParentOrgId });
            parameters.Add(new List<object> { "OrgCode", OrgCode });
            parameters.Add(new List<object> { "OrgName", OrgName });
            parameters.Add(new List<object> { "FullCode", FullCode });
            parameters.Add(new List<object> { "FullName", FullName });
            parameters.Add(new List<object> { "UserId", UserId });
            var cmdParms = DataAccess.ToParameters(parameters);
            int effect = DataAccess.ExecuteCommand(sql, cmdParms, out errorStr);
            return Json(new { success = effect,emsg= errorStr });
        }


        /// <summary>
        /// Removes the organization row first and then its CM_OrgRole links, with both commands
        /// sharing one parameter list.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("delete")]
        public ActionResult Delete(string id)
        {
            string sql = "DELETE FROM CM_Org WHERE OrgId = @id";

            string sql2 = "DELETE FROM CM_OrgRole WHERE OrgId = @id";

            var parameters = new List<List<object>>();
            parameters.Add(new List<object> { "id", id });
            string errorStr="";
            string errorStr2 = "";
            var cmdParms = DataAccess.ToParameters(parameters);
            int orgEffect = DataAccess.ExecuteCommand(sql, cmdParms, out errorStr);
            int orgRoleEffect = DataAccess.ExecuteCommand(sql2, cmdParms, out errorStr2);
            int result = 0;
            // Success needs at least one deleted org row. For an unknown id, orgEffect is 0 and
            // the result is -1, even though the link delete still runs.
            if (orgEffect > 0 && orgRoleEffect >= 0)
            {
                result = orgEffect;
            }
            else
                result = -1;
            return Json(new { success = result });
        }

        /// <summary>
        /// Builds the menu tree of the caller's role from the permissions of type U.
        /// </summary>
        [HttpGet]
        [Route("menus")]
        public ActionResult menus(string staffid)
        {
            Microsoft.AspNetCore.Http.HttpRequest req = this.HttpContext.Request;
            Microsoft.Extensions.Primitives.StringValues tokens;
            req.Headers.TryGetValue("token", out tokens);
            // A non-empty "token" header replaces the staffid query value as the cache key.
            if (tokens.Count > 0 && tokens.ToArray()[0] != "")
            {
                staffid = tokens.ToArray()[0];
            }
            var token = _cache.Get<string>(staffid);
            var secretKey = Common.Config.TokenConfig.SecretKey;
            string jsonstr = "";

            if (null != token)
            {
                try
                {
                    // Decodes and verifies the cached JWT with the configured secret. A bad
                    // signature is caught below and yields an empty response.
                    var payload = JsonWebToken.DecodeToObject<Dictionary<string, object>>(token, secretKey, true);

                    object roleIdValue;
                    payload.TryGetValue("roleid", out roleIdValue);
                    // Json.NET reads JSON integers as long, so the boxed value is unboxed as long.
                    // A missing claim or another type throws, and that exception is not caught.
                    long roleid = (long)roleIdValue;
                    var permissions = RoleDAL.GetPermissions(roleid, " and A.AuthType ='U'");
                    var menus = CoreEntity.Entity.Permission.Convert(permissions);
                    jsonstr = JsonConvert.SerializeObject(menus);
                }
                catch (SignatureVerificationException ex)
                {

                }
            }
            return Content(jsonstr);
        }

        /// <summary>
        /// Offers the top-level permissions as options and disables those marked IsDelete.
        /// </summary>
        [HttpGet]
        [Route("parents")]
        public ActionResult parents()
        {
            var allMenus = CoreEntity.DAL.RoleDAL.GetTopPermissions();
            IList<Option> Options = new List<Option>();
            foreach (var rm in allMenus)
            {

                var option = new Option()
                {
                    label = rm.PermissionName,
                    value = rm.Id.ToString(),
                    disabled=rm.IsDelete
                };
                Options.Add(option);
            }
            var jsonData = JsonConvert.SerializeObject(Options);
            return Content(jsonData);
        }



        /// <summary>
        /// The three values U, O and A match the AuthType codes that menus ('U') and Permissions
        /// ('O') filter on.
        /// </summary>
        [HttpGet]
        [Route("authtype")]
        public ActionResult AuthType()
        {
            var aList = new List<Option>();
            Option o1 = new Option();
            o1.label = "界面"; o1.value = "U"; o1.disabled = false;
            aList.Add(o1);
            Option o2 = new Option();
            o2.label = "操作"; o2.value = "O"; o2.disabled = false;
            aList.Add(o2);
            Option o3 = new Option();
            o3.label = "按钮"; o3.value = "A"; o3.disabled = false;
            aList.Add(o3);
            var jsonData = JsonConvert.SerializeObject(aList);
            return Content(jsonData);
        }

        /// <summary>
        /// Returns the operation (type O) permissions for the role id that getStaff reports.
        /// </summary>
        [HttpGet]
        [Route("permissions")]
        public ActionResult Permissions()
        {
            var roleId = getStaff("roleid");
            // A null or empty role id is answered with success false instead of an error status.
            if (roleId == null|| roleId == "")
            {
                return Json(new { success = false, msg = "没有登陆" });
            }
            else
            {
                // Convert.ToInt32 throws if the role id text is not numeric.
                var hasPers = Codes.Auth.PermissionHelper.Permissions(Convert.ToInt32(roleId), " and A.AuthType ='O'");
                return Json(hasPers);
            }
        }
        #region 查询
        /// <summary>
        /// Reads a fixed first page of roles ordered by RoleId descending. With startRow 0 and
        /// endRow 101, rownum 1 through 100 is kept.
        /// </summary>
        public IList<CM_Role> GetTopRoles() {
            IList<CM_Role> roles = new List<CM_Role>(0);
            DataTable dt = new DataTable();
            string outErr = string.Empty;

            var direction = 1;
            var start = 1;
            var limit = 100;
            string desc = " desc ";
            if (direction != 1) { desc = " asc"; }

            var startRow = (start - 1) * limit;
            var endRow = startRow + 1 + limit;

            string sql = "select * from (select A.*, row_number() over(  order by A.RoleId " + desc + " )  as rownum  from CM_Role A ) AAA where AAA.rownum>" + startRow + " and AAA.rownum<" + endRow + " ";


            var parameters = new List<List<object>>();
            parameters.Add(new List<object> { "RoleId", 0 });


            var result = DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref outErr);
            // Roles are converted only when the query succeeds and returns rows; otherwise the
            // empty list is returned.
            if (result && dt.Rows.Count > 0)
            {
                roles = ModelConvertHelper<CM_Role>.ConvertToModel(dt, false);
            }
            return roles;

        }
        #endregion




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
        /// <summary>
        /// A tree node whose own value is an int while its parentValue is held as a string.
        /// </summary>
        public class TreeNode
        {
            public string parentValue { get; set; }
            public string label { get; set; }
            public int value { get; set; }
        }

        /// <summary>
        /// A request shape that pairs a role id with an array of integer ids.
        /// </summary>
        public class TempQuery
        {
            public int[] data { get; set; }
            public int roleId { get; set; }
        }

        /// <summary>
        /// Pairs dynamic content with a code and an integer sort position.
        /// </summary>
        public class SortContent
        {
            public dynamic content { get; set; }
            public string code { get; set; }
            public int sort { get; set; }
        }
    }
}
