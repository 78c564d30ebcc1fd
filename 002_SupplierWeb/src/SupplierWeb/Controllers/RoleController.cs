/*
 * Serves the JSON endpoints under web/Role for the role table: a paged and filtered list, insert,
 * update and delete, plus role options, the menu tree and the operation permissions for the
 * signed-in role. Each endpoint accepts form or query values, and a JSON body, when present,
 * replaces them. SQL text is built by hand and run through DataAccess, and most endpoints
 * serialize their result with Newtonsoft.Json. The role lookup map is filled lazily while the list
 * is read. The menus endpoint depends on a signed token stored in the shared memory cache under
 * the staff key.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CoreEntity.Entity;
using SupplierWeb.Codes.Mvc;
using System.Data;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Concurrent;
using TelnoNia.PublicLibrary;
using System.Data.SqlClient;
using PublicLibrary.Model;
using CoreEntity;
using CoreEntity.DAL;
using Common.Model;
using SupplierWeb.Codes;
using SupplierWeb.Codes.Auth;
using JCSoft.WX.Framework.Api;
using Microsoft.Extensions.Caching.Memory;

namespace SupplierWeb.Controllers
{
    [Route("web/Role")]
    public class RoleController : BaseController
    {
        /// <summary>
        /// Role rows keyed by their Id as text, filled from GetRoles during the list query and read
        /// back while each listed row is processed; it lives only as long as this controller
        /// instance.
        /// </summary>
        private ConcurrentDictionary<string, Role> roleMap = new ConcurrentDictionary<string, Role>();

        /// <summary>
        /// The cache and API client go to the base controller; menus later reads tokens through the
        /// inherited _cache.
        /// </summary>
        public RoleController(IMemoryCache cache,IApiClient client) : base(cache, client)
        {
           
        }


        #region 角色
        /// <summary>
        /// Endpoints marked AuthPermission run that attribute's check before the action body.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("index")]
        public JsonResult Indexp(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {
            // A JSON body takes precedence over the bound arguments, and every field it names must
            // be present, because each one is read without a null check.
            if (data != null)
            {
                filters = data["filters"].ToObject<QueryFilter[]>();
                pageIndex = data["pageIndex"];
                pageSize = data["pageSize"];
                sortField = data["sortField"];
                sortDirection = data["sortDirection"];
                sumFields = data["sumFields"].ToObject<string[]>();
            }

            DataTable dt = new DataTable();
            string error = null;
            IList<Role> datas = new List<Role>(0);
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Turns the filters into a SQL condition on columns prefixed with "A." and fills the
            // matching SqlParameter list. It is appended after "1=1", so an empty filter set
            // leaves every row in.
            string whereStr = QueryFilter.getFilterSqlParam(filters, out parameters, new Role(), "A.");
            string orderStr = " desc ";
            // A sortDirection of 1 sorts by Id descending; any other value, including 0, sorts
            // ascending.
            if (sortDirection != 1)
            {
                orderStr = " asc";
            }
            // The bounds are exclusive on both sides. For example, pageIndex 2 and pageSize 10
            // give skip 10 and take 21, which selects rownum 11 through 20.
            int skip = (pageIndex - 1) * pageSize;
            int take = skip + 1 + pageSize;
            string commondStr = "select * from ";
            // row_number is computed inside the derived table AAA so the outer query can filter on
            // rownum. The same fragment is reused below for the count.
            string tempSql = "(select A.*,row_number() over(  order by A.Id " + orderStr + " )  as rownum from SUP_Role as A   where  1=1 " + whereStr + ")AAA ";
            string OutSql = " where AAA.rownum>" + skip + " and AAA.rownum<" + take;
            string sql = commondStr + tempSql + OutSql;
            // On a failed query, error is filled and dt stays empty, so the method still returns
            // the count and an empty list.
            var boo = DataAccess.GetValues(sql, ref dt, parameters.ToArray(), ref error);
            if (dt != null && dt.Rows.Count > 0)
            {                    
                datas = Common.Model.ModelConvertHelper<Role>.ConvertToModel(dt, false);
                
                // The map is refilled only while it holds fewer entries than GetRoles returns.
                // TryAdd skips Ids that are already present, so repeating the fill is harmless.
                IList<Role> roles = GetRoles();                    
                if (roleMap.Count < roles.Count)
                {
                    foreach (var r in roles)
                    {
                        roleMap.TryAdd(r.Id.ToString(), r);
                    }
                }

                // Each listed role is read again by its Id through the paged DataAccess helper,
                // using page 1 with up to 100 rows in descending key order.
                foreach (var a in datas)
                {                        
                    string orderDirection = " desc ";
                    string sqlWhere1 = "Id=" + a.Id;
                    string listStr = "*";
                    string error1 = null;
                    dt = DataAccess.GetDataTable(CoreEntity.Entity.Role.tableName, CoreEntity.Entity.Role.primaryKey, listStr, sqlWhere1, "", CoreEntity.Entity.Role.primaryKey + orderDirection, 1, 100, out error1);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        IList<Role> TempList = Common.Model.ModelConvertHelper<Role>.ConvertToModel(dt, false);
                        List<Role> roleList = new List<Role>();
                        List<int> TempArry = new List<int>(0);

                        foreach(Role cu in TempList)
                        {
                            // Only roles already in roleMap are collected, so a role added after
                            // the map was filled is left out here.
                            if (roleMap.TryGetValue(cu.Id.ToString(), out Role r))
                            {
                                roleList.Add(r);
                            }
                            TempArry.Add(cu.Id);
                        }
                        a.Id = Convert.ToInt32(String.Join(",", TempArry.ToArray()));
                    }
                }
            }

            //SQL行统计数
            string countsql = "select count(" + Role.primaryKey + ") from " + tempSql;
            // The count uses the same filtered derived table and parameters without the rownum
            // bounds, so rowCount is the total of all matching rows and not just the current page.
            long rowCount = DataAccess.GetRowCountDefine(countsql, parameters.ToArray(), ref error);
            // Dates are written as year-month-day and 24-hour time with no zone; the date and time
            // are separated by a space.
            var settings = new JsonSerializerSettings
            {//日期转换
                DateFormatString = "yyyy'-'MM'-'dd' 'HH':'mm':'ss",
            };
            string json = JsonConvert.SerializeObject(datas, settings);
            // The list is serialized with the date settings and parsed back, so the Json result
            // carries pre-formatted date strings. SortContents is always an empty object.
            return Json(new { datas = JsonConvert.DeserializeObject(json), SortContents = new { }, rowCount = rowCount });
        }

        [AuthPermission]
        [HttpPost]
        [Route("add")]
        public JsonResult Addp(string Id, string RoleCode, string RoleName, [FromBody]dynamic data)
        {
            // Fields missing from the body keep these defaults: 0 for numbers, an empty remark and
            // 1900-01-01 for both dates.
            Int32 RoleDepartmentId = 0;
            String RoleRemark = "";
            //是否删除  
            Int32 IsDelete = 0;
            //制单人  
            Int32 CreationPerson = 0;
            //制单时间  
            DateTime CreationDate = Convert.ToDateTime("1900-01-01 00:00:00");
            //最近修改人  
            Int32 LastModifiedPerson = 0;
            //最近修改时间  
            DateTime LastModified = Convert.ToDateTime("1900-01-01 00:00:00");
            if (data != null)
            {
                Id = data["id"];
                RoleName = data["RoleName"];
                RoleRemark = data["RoleRemark"];
                // The numeric fields are cast only when present, so an absent key leaves the
                // default in place. RoleName and RoleRemark are copied as given, and that copy may
                // be null.
                if (data["IsDelete"] != null) { IsDelete = (Int32)data["IsDelete"]; }
                if (data["CreationPerson"] != null) { CreationPerson = (Int32)data["CreationPerson"]; }
                if (data["CreationDate"] != null) { CreationDate = data["CreationDate"]; }
                if (data["LastModifiedPerson"] != null) { LastModifiedPerson = (Int32)data["LastModifiedPerson"]; }
                if (data["LastModified"] != null) { LastModified = data["LastModified"]; }
            }

            object obj = "";
            string selectTmpSql = "SELECT MAX(Id) AS ID from sup_role";
            string error = "";
            var listparam = new List<SqlParameter>();
            // Reads the largest existing Id. If the table is empty or the query fails, obj must
            // still convert to an integer, or the conversion below throws.
            bool boo = DataAccess.GetOneValue(selectTmpSql, listparam.ToArray(), ref obj, ref error);
            RoleDepartmentId = Convert.ToInt32(obj.ToString());
            // Id is left out of the column list, so the database supplies it. Every value goes
            // through a named parameter.
            string sql = "INSERT INTO SUP_ROLE (RoleName,RoleDepartmentId,RoleRemark,IsDelete,CreationPerson,CreationDate,LastModifiedPerson,LastModified) VALUES (@RoleName,@RoleDepartmentId,@RoleRemark,@IsDelete,@CreationPerson,@CreationDate,@LastModifiedPerson,@LastModified)";
            string strError = null;
            var listVals = new List<List<object>>();
            listVals.Add(new List<object>() { "RoleName", RoleName });
            listVals.Add(new List<object>() { "RoleDepartmentId", RoleDepartmentId });
            listVals.Add(new List<object>() { "RoleRemark", RoleRemark });
            listVals.Add(new List<object>() { "IsDelete", IsDelete });
            listVals.Add(new List<object>() { "CreationPerson", CreationPerson });
            listVals.Add(new List<object>() { "CreationDate", CreationDate });
            listVals.Add(new List<object>() { "LastModifiedPerson", LastModifiedPerson });
            listVals.Add(new List<object>() { "LastModified", LastModified });
            // Each inner list is a name and value pair that ToParameters turns into one
            // SqlParameter.
            List<SqlParameter> parameters = DataAccess.ToParameters(listVals);
            int result = DataAccess.ExecuteCommand(sql, parameters, out strError);
            // success holds the integer that ExecuteCommand returns, not a boolean.
            return Json(new { success = result });

        }

        [AuthPermission]
        [HttpPost]
        [Route("edit")]
        public JsonResult editp(string Id, string RoleCode, string RoleName, [FromBody]dynamic data)
        {
            // These defaults mirror Addp. Every column is written back, so a field left out of the
            // body resets to its default instead of keeping its stored value.
            Int32 RoleDepartmentId = 0;
            String RoleRemark = "";
            //是否删除  
            Int32 IsDelete = 0;
            //制单人  
            Int32 CreationPerson = 0;
            //制单时间  
            DateTime CreationDate = Convert.ToDateTime("1900-01-01 00:00:00");
            //最近修改人  
            Int32 LastModifiedPerson = 0;
            //最近修改时间  
            DateTime LastModified = Convert.ToDateTime("1900-01-01 00:00:00");
            if (data != null)
            {
                Id = data["Id"];
                RoleName = data["RoleName"];
                // RoleDepartmentId is cast without a null check, so a body sent to edit must
                // include it.
                RoleDepartmentId = (Int32)data["RoleDepartmentId"];
                RoleRemark = data["RoleRemark"];
                if (data["IsDelete"] != null) { IsDelete = (Int32)data["IsDelete"]; }
                if (data["CreationPerson"] != null) { CreationPerson = (Int32)data["CreationPerson"]; }
                if (data["CreationDate"] != null) { CreationDate = data["CreationDate"]; }
                if (data["LastModifiedPerson"] != null) { LastModifiedPerson = (Int32)data["LastModifiedPerson"]; }
                if (data["LastModified"] != null) { LastModified = data["LastModified"]; }
            }

            // The row is matched on the Id parameter. If no row has that Id, the command changes
            // nothing and success reflects that.
            string sql = "UPDATE SUP_Role  SET RoleName = @RoleName,RoleDepartmentId = @RoleDepartmentId,RoleRemark = @RoleRemark,IsDelete = @IsDelete,CreationPerson = @CreationPerson,CreationDate = @CreationDate,LastModifiedPerson = @LastModifiedPerson,LastModified = @LastModified WHERE Id= @Id";
            string strError = null;
            var listVals = new List<List<object>>();
            listVals.Add(new List<object>() { "Id", Id });
            listVals.Add(new List<object>() { "RoleName", RoleName });
            listVals.Add(new List<object>() { "RoleDepartmentId", RoleDepartmentId });
            listVals.Add(new List<object>() { "RoleRemark", RoleRemark });
            listVals.Add(new List<object>() { "IsDelete", IsDelete });
            listVals.Add(new List<object>() { "CreationPerson", CreationPerson });
            listVals.Add(new List<object>() { "CreationDate", CreationDate });
            listVals.Add(new List<object>() { "LastModifiedPerson", LastModifiedPerson });
            listVals.Add(new List<object>() { "LastModified", LastModified });
            List<SqlParameter> parameters = DataAccess.ToParameters(listVals);
            int result = DataAccess.ExecuteCommand(sql, parameters, out strError);
            return Json(new { success = result });


        }


        [AuthPermission]
        [HttpPost]
        [Route("delete")]
        public ActionResult Delete(string Id)
        {
            // Id arrives as a string and is bound as a parameter. The response reports what
            // ExecuteCommand returned, as Addp does.
            string sql = "DELETE FROM SUP_Role WHERE Id = @Id";
            var listVals = new List<List<object>>();
            listVals.Add(new List<object>() { "Id", Id });
            string strError = "";
            List<SqlParameter> parameters = DataAccess.ToParameters(listVals);
            int result = DataAccess.ExecuteCommand(sql, parameters, out strError);
            return Json(new { success = result });
        }

        [HttpGet]
        [Route("roles")]
        public ActionResult Roles()
        {

            // The options come from the first 100 roles by descending Id, with the role name as
            // label and the Id as text as value. The list is written as raw JSON text.
            IList<Role> roles = GetTopRoles();
            IList<Option> options = new List<Option>();
            foreach (Role role in roles)
            {
                Option option = new Option() { label = role.RoleName, value = role.Id.ToString() };

                options.Add(option);
            }
            string jsonArr = JsonConvert.SerializeObject(options);
            return Content(jsonArr);
        }

        [HttpGet]
        [Route("menus")]
        public ActionResult menus(string staffid)
        {
            HttpRequest request = this.HttpContext.Request;
            // A non-empty token header replaces the staffid query value, and the result is used as
            // the cache key.
            request.Headers.TryGetValue("token", out var tokenHeader); 
            if(tokenHeader.Count > 0 && tokenHeader.ToArray()[0] != "")
            {
                staffid = tokenHeader.ToArray()[0];
            }
            // The cache entry must be a string, or this cast throws. When there is no entry, the
            // method returns empty content.
            string token = (string)_cache.Get(staffid);
            string secret = Common.Config.TokenConfig.SecretKey;
            if (token != null)
            {
                try
                {
                    // Passing true asks the decoder to verify the signature with the configured
                    // secret key.
                    var authInfo = Jwt.JsonWebToken.DecodeToObject<Dictionary<string, object>>(token, secret, true);
                    authInfo.TryGetValue("roleid", out object roleIdValue);
                    // The roleid claim is unboxed straight to long, so a claim stored as another
                    // numeric type, or a missing claim, throws here instead of in the catch block
                    // below.
                    long roleId = (long)roleIdValue;
                    // Only permissions of AuthType 'U' are read, and Permission.Convert builds the
                    // menu list from them.
                    IList<Permission> permissions = RoleDAL.GetPermissions(roleId, " and A.AuthType ='U'");
                    IList<Menu> menus = Permission.Convert(permissions);
                    string jsonArr = JsonConvert.SerializeObject(menus);
                    return Content(jsonArr);
                }
                catch (Jwt.SignatureVerificationException)
                {
                }
            }
            // A bad signature is caught and ends up here, returning empty content just as a
            // missing token does.
            return Content("");
        }

        [HttpGet]
        [Route("authtype")]
        public ActionResult AuthType()
        {
            // The three permission kinds in a fixed order: U for interface, O for operation and A
            // for button. Each one is enabled.
            IList<Option> types = new List<Option>();
            Option o1 = new Option() { label = "界面", value = "U", disabled = false };
            types.Add(o1);
            Option o2 = new Option() { label = "操作", value = "O", disabled = false };
            types.Add(o2);
            Option o3 = new Option() { label = "按钮", value = "A", disabled = false };
            types.Add(o3);

            string jsonArr = JsonConvert.SerializeObject(types);
            return Content(jsonArr);
        }

        [HttpGet]
        [Route("permissions")]
        public ActionResult Permissions()
        {
            // getStaff comes from the base controller. An empty or missing roleid is treated as
            // not signed in.
            string roleId = getStaff("roleid"); // 角色ID

            if (roleId == null || roleId == "")
            {
                return Json(new { success = false, msg = "没有登陆" });
            }
            // Convert.ToInt32 requires roleId to be numeric text. The response is the helper's
            // dictionary of AuthType 'O' permissions.
            Dictionary<string, Permission> permissions = Codes.Auth.PermissionHelper.Permissions(Convert.ToInt32(roleId), " and A.AuthType ='O'");
            return Json(permissions);
        }

        public class TempTableResult
        {
            public int id { get; set; }
            public string permissionName { get; set; }
            public string permissionUrl { get; set; }
            public int Id { get; set; }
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

        public class TempQuery
        {
            public int[] data { get; set; }
            public int Id { get; set; }
        }

        
        
        public class SortContent
        {
            public object content { get; set; }
            public string code { get; set; }
            public int sort { get; set; }
        }


        #endregion

        #region 辅助方法
        /// <summary>
        /// Unlike Indexp, the paging values here are fixed: page 1, size 100 and descending order.
        /// The window is therefore rownum 1 through 100, with no filter.
        /// </summary>
        public IList<Role> GetTopRoles()
        {

            IList<Role> datas = new List<Role>(0);
            DataTable dt = new DataTable();
            string error = string.Empty;
            int sortDirection = 1;
            int pageIndex = 1;
            int pageSize = 100;

            string orderStr = " desc ";
            if (sortDirection != 1)
            {
                orderStr = " asc";
            }
            int skip = (pageIndex - 1) * pageSize;
            int take = skip + 1 + pageSize;
            string commondStr = "select * from ";
            string tempSql = "(select A.*, row_number() over(  order by A.Id " + orderStr + " )  as rownum  from " + CoreEntity.Entity.Role.tableName + @" A ) AAA ";
            string OutSql = " where AAA.rownum>" + skip + " and AAA.rownum<" + take + " ";
            string sql = commondStr + tempSql + OutSql;
            var boo = DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(new List<List<object>>() { new List<object>() { "Id", 0 } }).ToArray(), ref error);
            // A true result from GetValues is required before rows are read. On failure the empty
            // list is returned.
            if (boo && dt.Rows.Count > 0)
            {                    
                datas = Common.Model.ModelConvertHelper<Role>.ConvertToModel(dt, false);
            }
            return datas;
        }

        
        
        /// <summary>
        /// This method is static and uses no controller state. It reads only the key, name and code
        /// columns, so other Role fields keep their defaults after conversion.
        /// </summary>
        public static IList<Role> GetRoles()
        {
            IList<Role> roles = new List<Role>(0);

            string orderDirection = " desc ";
            string sqlWhere1 = "";
            string listStr = Role.primaryKey + "," + Role.fieldRoleName + "," + Role.fieldRoleCode;
            string error = null;
            // The empty condition selects every row; the helper returns page 1, holding at most
            // 100 rows, in descending key order. Roles beyond those 100 never reach roleMap.
            var dt = DataAccess.GetDataTable(Role.tableName, Role.primaryKey, listStr, sqlWhere1, "", Role.primaryKey + orderDirection, 1, 100, out error);
            if (dt != null && dt.Rows.Count > 0)
            {
                roles = Common.Model.ModelConvertHelper<Role>.ConvertToModel(dt, false);
            }
            return roles;
        }
        #endregion

    }
}
