/*
 * Serves the HTTP endpoints that manage permission records in sup_Permission and their links to
 * roles in sup_RoleRelatePermission. Responses are JSON, plain text, or text wrapped in a
 * caller-supplied callback. Most actions build SQL and run it through the static DataAccess
 * helpers, while role lookups and link saving go through RoleDAL. Role links are soft-deleted with
 * IsDelete rather than removed, and each query that reads links filters on that flag. The role
 * values sent out by getrole are offset by one, and Table subtracts that offset again before
 * querying.
 */
using System;
using System.Data.SqlClient;
using System.Net.Mime;
using TelnoNia.PublicLibrary;
using Microsoft.AspNetCore.Mvc;
using CoreEntity.Entity;
using SupplierWeb.Codes.Mvc;
using PublicLibrary.Model;
using System.Collections.Concurrent;
using System.Data;
using System.Collections.Generic;
using CoreEntity.DAL;
using Microsoft.Extensions.Caching.Memory;
using JCSoft.WX.Framework.Api;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Microsoft.Extensions.Primitives;
using Common.Model;

namespace SupplierWeb.Controllers {
    [Route("web/auth")]
    public class PermissionController: BaseController
    {
        /// <summary>
        /// Filled by indexp with every role from RoleDAL.GetRoles, keyed by role Id. It is refilled
        /// only while it holds fewer entries than that list, and TryAdd leaves keys that are
        /// already present untouched.
        /// </summary>
        private ConcurrentDictionary<int, Role> roleMap = new ConcurrentDictionary<int, Role>();
        public PermissionController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }
        [AuthPermission]
        [HttpPost, Route("index")]
        public JsonResult indexp(QueryFilter[] filters,  int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {
            // When a JSON body is posted, its fields replace every bound query or form value. Any
            // property missing from the body would fail inside the dynamic conversions.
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
            String error = null;
            IList<Permission> list = new List<Permission>();
            List<SqlParameter> pars = new List<SqlParameter>();
            // Turns the filters into a WHERE fragment using the A. alias for sup_Permission, and
            // returns the matching SqlParameter list through pars.
            String conditionFilter = QueryFilter.getFilterSqlParam(filters, out pars, new Permission(), "A.");
            string sortString = " desc ";
            // A sortDirection of 1 sorts descending; any other value sorts ascending.
            if (sortDirection != 1) sortString = " asc";
            // Paging is done on row_number. For example, pageIndex 3 and pageSize 10 give min 20
            // and max 31, so rows 21 through 30 are returned.
            int min = (pageIndex - 1) * pageSize;
            int max = min + 1 + pageSize;
            // Because sortField is pasted into the ORDER BY, it must look like an identifier,
            // optionally dotted. Any other value, including null, falls back to Id.
            if (sortField == null || !System.Text.RegularExpressions.Regex.IsMatch(sortField, "^[A-Za-z_][A-Za-z0-9_\\.]*$")) sortField = "Id";
            string pre = "select * from ";
            // The numbered subquery is kept apart from the paging clause so the count query below
            // can reuse it unpaged.
            string main = "(select A.*,row_number() over(  order by " + sortField + " " + sortString + " )  as rownum from sup_Permission as A "
                + "  where  1=1 " + conditionFilter + ")AAA ";
            string post = " where AAA.rownum>" + min + " and AAA.rownum<" + max;
            string sql = pre + main + post;
            bool state = DataAccess.GetValues(sql, ref table, pars.ToArray(), ref error);
            if ((table != null) && (table.Rows.Count > 0))
            {
                list = ModelConvertHelper<Permission>.ConvertToModel(table,false);
                IList<Role> roles = RoleDAL.GetRoles();
                // Compares counts only, so a role that replaces another without changing the total
                // is not added.
                if (roleMap.Count < roles.Count)
                {
                    foreach(Role r in roles)
                    {
                        roleMap.TryAdd(r.Id, r);
                    }
                }
                foreach(Permission permission in list)
                {
                    string sortStr = " desc ";
                    String error1 = null;
                    // For each permission on the page, reads up to 100 of its active role links,
                    // newest Id first. A permission with no active links keeps Roleids unset.
                    table = DataAccess.GetDataTable("sup_RoleRelatePermission", "Id", "*", "PermissionId=" + permission.Id + " and IsDelete = 0 ", "", "Id" + sortStr, 1, 100, out error1);
                    //查询对象所属的直属角色.
                    if ((table != null) && (table.Rows.Count > 0))
                    {
                        IList<RoleRelatePermission> objectPermissionList = ModelConvertHelper<RoleRelatePermission>.ConvertToModel(table, false);
                        List<int> roleids = new List<int>(0);
                        foreach (RoleRelatePermission objectPermission in objectPermissionList)
                        {
                            roleids.Add(objectPermission.RoleId);
                        }
                        // Stores the linked role ids as a comma list such as "2,5,7". This is the
                        // same format addp and editp accept back in Roleids.
                        permission.Roleids = string.Join(",", roleids.ToArray()); ;
                    }
                }
            }
            String countError = null;
            // Counts every row matching the filters, ignoring paging, so the client gets the total
            // across all pages.
            long resultcount = DataAccess.GetRowCountDefine("select count(Id) from " + main, pars.ToArray(), ref countError);
            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();
            timeFormat.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            // Serializing with this converter writes dates as text like "2020-01-31 08:05:00".
            // Parsing the string back into an object lets Json return that structure rather than a
            // quoted string.
            String jsonstr = JsonConvert.SerializeObject(list, timeFormat);
            return Json(new
            {
                data = JsonConvert.DeserializeObject(jsonstr),
                cols = new { },
                count = resultcount
            });
        }
        [AuthPermission]
        [HttpPost, Route("add")]
        public JsonResult addp(string PermissionName, string PermissionUrl, string AuthType, int ActionType, string Icon, string ParentId, string Roleids,[FromBody] dynamic data, int IsDelete = 0)
        {
            if (data != null)
            {
                PermissionName = data.PermissionName;
                PermissionUrl = data.PermissionUrl;
                AuthType = data.AuthType;
                // ActionType is taken from the body only when the bound value is still 0.
                if (ActionType == default)
                {
                    ActionType = data.ActionType;
                }
                Icon = data.Icon;
                ParentId = data.ParentId;
                Roleids = data.Roleids;
                // A missing IsDelete in the body defaults to 0.
                IsDelete = (data.IsDelete == null ? 0 : data.IsDelete);
            }
            // A null Roleids becomes no links. Empty pieces are dropped, so "3,,4" yields 3 and 4,
            // and Convert.ToInt32 throws on any non-numeric piece.
            string[] roleidsArray = (Roleids ?? "").Split(",", StringSplitOptions.RemoveEmptyEntries);
            int[] roleidsIntArray = Array.ConvertAll<string, int>(roleidsArray, s => Convert.ToInt32(s));
            string sql = "INSERT INTO sup_Permission (permissionname,permissionurl,AuthType,ActionType,Icon,ParentId,isdelete) VALUES "
                + "(@permissionname,@permissionurl,@AuthType,@ActionType,@Icon,@ParentId,@isdelete)";
            string error;
            List<List<object>> parameters = new List<List<object>>();
            parameters.Add(new List<object>() { "permissionname", PermissionName });
            parameters.Add(new List<object>() { "permissionurl", PermissionUrl });
            parameters.Add(new List<object>() { "AuthType", AuthType });
            parameters.Add(new List<object>() { "ActionType", ActionType });
            parameters.Add(new List<object>() { "Icon", Icon });
            // A null ParentId is stored as 0.
            parameters.Add(new List<object>() { "ParentId", ParentId != null ? Convert.ToInt32(ParentId) : 0 });
            parameters.Add(new List<object>() { "isdelete", IsDelete });
            List<SqlParameter> parms = DataAccess.ToParameters(parameters);
            // SCOPE_IDENTITY runs in the same batch as the INSERT, which returns the new row's Id.
            // success is 1 when GetOneValue reports success and -1 otherwise.
            int result = DataAccess.GetOneValue(sql + ";select SCOPE_IDENTITY()", parms, out object newId, out error) ? 1 : -1;
            // On failure no role links are written, since there is no new Id to attach them to.
            if (result < 0) return Json(new { success = result });

            int newPermissionid = Convert.ToInt32(newId);
            // The role links are written only after the new Id is known.
            RoleDAL.SaveRolesRelatePermission(newPermissionid, roleidsIntArray);
            return Json(new { success = result});
        }
        [AuthPermission]
        [HttpPost, Route("edit")]
        public JsonResult editp(int Id, string PermissionName, string PermissionUrl, string AuthType, string Icon, string ParentId, string Roleids, [FromBody] dynamic data, int IsDelete)
        {
            if (data != null)
            {
                Id = data.Id;
                PermissionName = data.PermissionName;
                PermissionUrl = data.PermissionUrl;
                AuthType = data.AuthType;
                Icon = data.Icon;
                ParentId = data.ParentId;
                Roleids = data.Roleids;
                IsDelete = (data.IsDelete == null ? 0 : data.IsDelete);
            }
            // Roleids must be non-null here, unlike in addp. It is parsed the same way: empty
            // pieces are dropped and each piece is converted to an int.
            string[] roleidsArray = Roleids.Split(",", StringSplitOptions.RemoveEmptyEntries);
            int[] roleidsIntArray = Array.ConvertAll<string, int>(roleidsArray, s => Convert.ToInt32(s));
            string sql = "UPDATE sup_Permission  SET permissionname = @permissionname,";
            // When PermissionUrl is null the column is left out of the SET list, so the stored URL
            // is kept. The parameter is still added below; the statement simply does not reference
            // it.
            if (PermissionUrl != null) sql += "permissionurl = @permissionurl,";
            // ActionType is not part of this update. It can only be set through addp.
            sql += " ParentId = @ParentId,Icon = @Icon ,isdelete = @isdelete,AuthType = @AuthType WHERE id= @Id";
            string error;
            List<List<object>> parameters = new List<List<object>>();
            parameters.Add(new List<object>() { "permissionname", PermissionName });
            parameters.Add(new List<object>() { "permissionurl", PermissionUrl });
            parameters.Add(new List<object>() { "AuthType", AuthType });
            parameters.Add(new List<object>() { "ParentId", ParentId });
            parameters.Add(new List<object>() { "Icon", Icon });
            parameters.Add(new List<object>() { "isdelete", IsDelete });
            parameters.Add(new List<object>() { "Id", Id });

            List<SqlParameter> parms = DataAccess.ToParameters(parameters);
            int result = DataAccess.ExecuteCommand(sql, parms, out error);
            
            // Role links are saved whatever ExecuteCommand returned, so links can change even when
            // the row update affected nothing.
            RoleDAL.SaveRolesRelatePermission(Id, roleidsIntArray);
            return Json(new { success = result });
        }        
        
        [AuthPermission]
        [HttpGet, Route("delete/{0}")]
        public ActionResult Delete(int Id, string callback)
        {
            string sql = "DELETE FROM sup_Permission WHERE Id = @Id";
            List<List<object>> parameters = new List<List<object>>();
            parameters.Add(new List<object>() { "Id", Id });
            string error = "";
            List<SqlParameter> parms = DataAccess.ToParameters(parameters);
            int count = DataAccess.ExecuteCommand(sql, parms, out error);
            // Writes the affected row count inside the callback, for example cb({1}) after one row
            // is deleted.
            return this.Content(callback + "({" + count + "})");
        }
        [AuthPermission]
        [HttpPost, Route("delete")]
        public ActionResult Delete(int Id)
        {
            string sql = "DELETE FROM sup_Permission WHERE Id = @Id";
            List<List<object>> parameters = new List<List<object>>();
            parameters.Add(new List<object>() { "Id", Id });
            string error = "";
            List<SqlParameter> parms = DataAccess.ToParameters(parameters);
            int count = DataAccess.ExecuteCommand(sql, parms, out error);
            // success carries the number of rows deleted, so 0 means no permission had that Id.
            return Json(new { success = count });
        }
        
        [HttpGet, Route("menus")]
        public ActionResult menus(string staffid)
        {
            var req = this.HttpContext.Request;
            StringValues tokenHeader;
            // A non-empty token header takes precedence over the staffid query value as the cache
            // key.
            req.Headers.TryGetValue("token", out tokenHeader);
            if (tokenHeader.Count > 0 && tokenHeader.ToArray()[0] != "")
            {
                staffid = tokenHeader.ToArray()[0];
            }
            // The cache maps that key to a JWT string. A missing entry leaves result empty.
            String token = _cache.Get<string>(staffid);
            String key = Common.Config.TokenConfig.SecretKey;
            String result = "";
            if (token != null)
            {
                try
                {
                    // Decodes the token and verifies its signature with the configured secret.
                    var payload = Jwt.JsonWebToken.DecodeToObject<Dictionary<string, object>>(token, key, true);
                    payload.TryGetValue("roleid", out object roleIdValue);
                    // The roleid claim must unbox as a long. A missing or differently typed claim
                    // throws here and is not caught below.
                    long roleid = (long)roleIdValue;
                    // Only permissions of AuthType U are loaded; the authtype endpoint labels U as
                    // 界面. They are then shaped into menu entries.
                    IList<Permission> list = RoleDAL.GetPermissions(roleid, " and A.AuthType ='U'");
                    IList<PublicLibrary.Model.Menu> menus = Permission.Convert(list);
                    result = JsonConvert.SerializeObject(menus);
                }
                catch (Jwt.SignatureVerificationException)
                {
                }
            }
            return this.Content(result);
        }
        [HttpGet, Route("menusTree")]
        public JsonResult menusTree(string type)
        {
            // getStaff must return a numeric role id, because long.Parse below throws on null or
            // non-numeric text.
            string roleId = getStaff("roleid");
            List<SqlParameter> pars = new List<SqlParameter>();
            List<string> typeNames = new List<string>();
            // type is a comma list such as "U,A". Quotes are stripped, and each entry becomes its
            // own parameter, @type0, @type1 and so on. A null type yields one parameter holding an
            // empty string.
            string[] types = (type ?? "").Replace("'", "").Split(',');
            for (int i = 0; i < types.Length; i++)
            {
                typeNames.Add("@type" + i);
                pars.Add(new SqlParameter("type" + i, types[i].Trim()));
            }
            // Returns label/value pairs for permissions that have an active link to the caller's
            // role and a listed AuthType, ordered by the sort column that setSort maintains.
            string sql = @"select A.PermissionName as label,Id as value    " +
                "from sup_Permission A where  A.Id in (select B.PermissionId from sup_RoleRelatePermission B " +
                "          where  B.roleid = @roleid and B.permissionId = A.Id and isdelete <> 1 ) and A.AuthType in(" + string.Join(",", typeNames) + ") order by sort";
            DataTable table = new DataTable();
            pars.Add(new SqlParameter("roleId", long.Parse(roleId)));
            String error = null;
            DataAccess.GetValues(sql, ref table, pars.ToArray(), ref error);
            IList<TreeNode> list = new List<TreeNode>();
            if (table != null && table.Rows.Count > 0)
            {
                list = ModelConvertHelper<TreeNode>.ConvertToModel(table, false);
            }
            return Json(new
            {
                data = list,
                error = error
            });
        }        
        [HttpGet, Route("parents/{0}")]
        public ActionResult parents(string callback)
        {
            // The top-level permission list is turned into options; disabled reflects each
            // permission's IsDelete.
            IList<Permission> permissions = RoleDAL.GetTopPermissions();
            IList<Option> options = new List<Option>();
            foreach (Permission permission in permissions)
            {
                Option option = new Option();
                option.label = permission.PermissionName;
                option.value = permission.Id.ToString();
                option.disabled = permission.IsDelete;
                options.Add(option);
            }
            String jsonstr = JsonConvert.SerializeObject(options);
            // Same output as parents() below, wrapped in the callback, for example cb([...]).
            return this.Content(callback + "(" + jsonstr + ")");
        } 
        [HttpGet, Route("parents")]
        public ActionResult parents()
        {
            IList<Permission> permissions = RoleDAL.GetTopPermissions();
            IList<Option> options = new List<Option>();
            foreach (Permission permission in permissions)
            {
                Option option = new Option();
                option.label = permission.PermissionName;
                option.value = permission.Id.ToString();
                option.disabled = permission.IsDelete;
                options.Add(option);
            }
            String jsonstr = JsonConvert.SerializeObject(options);
            return this.Content(jsonstr);
        }
        [HttpGet, Route("getrole")]
        public JsonResult getrole()
        {
            // Each role becomes a child of node 1, labelled "(RoleCode)RoleRemark". Its value is
            // the role id plus one, so role id 4 is sent as 5, and a role id 0 could not clash
            // with the root node's value 1.
            string sql = "select CONCAT('(',RoleCode,')',RoleRemark) as label,'1' as parentValue,id+1 as value from sup_Role";
            DataTable table = new DataTable();
            List<SqlParameter> pars = new List<SqlParameter>();
            String error = null;
            DataAccess.GetValues(sql, ref table, pars.ToArray(), ref error);
            IList<TreeNode> list = new List<TreeNode>();
            if (table != null && table.Rows.Count > 0)
            {
                list = ModelConvertHelper<TreeNode>.ConvertToModel(table, false);
            }
            // The root node with value 1 is appended last, under parentValue "0".
            list.Add(new TreeNode()
            {
                parentValue = "0",
                label = "系统角色",
                value = 1
            });
            return Json(new
            {
                data = list
            });
        }
        [AuthPermission]
        [HttpPost, Route("table")]
        public JsonResult Table([FromBody] dynamic data)
        {
            // The filters array is read from the body as JSON text and deserialized.
            QueryFilter[] _filters = JsonConvert.DeserializeObject<QueryFilter[]>(data["filters"].ToString());
            String roleId = "";
            List<QueryFilter> filters = new List<QueryFilter>();
            int filterlength = 0;
            foreach (QueryFilter f in _filters)
            {
                // The roleId filter is taken out and used as the join parameter, while the other
                // filters become WHERE conditions. A later roleId filter overwrites an earlier
                // one.
                if (f.field == "roleId")
                    roleId = f.value.ToString();
                else
                {
                    filters.Add(f);
                    filterlength = filterlength + 1;
                }
            }
            // Undoes the offset added by getrole: value 5 becomes role id 4. Without a roleId
            // filter, roleId stays empty and int.Parse throws.
            int _roleId = int.Parse(roleId) - 1;
            List<SqlParameter> pars = new List<SqlParameter>();
            // TempTableResult is passed as the model that getFilterSqlParam uses to build the
            // conditions.
            String conditionFilter = QueryFilter.getFilterSqlParam(filters.ToArray(), out pars, new TempTableResult(), "A.");
            // The rule columns live on the link table, so filters on them are redirected from
            // alias A to alias B.
            conditionFilter = conditionFilter.Replace("A.permissionRule", "B.PermissionRule");
            conditionFilter = conditionFilter.Replace("A.permissionRuleType", "B.PermissionRuleType");
            // The left join keeps every permission that is not deleted. checkedValue is the
            // permission's own id when an active link to the role exists and 0 otherwise, and
            // relateId is the link's Id, which editRolePerm later updates.
            string sql = "select case when B.Id is null then 0 else A.id end as checkedValue,A.*,B.PermissionRule,B.PermissionRuleType,B.Id as relateId from sup_Permission A " +
                " left join sup_RoleRelatePermission B on B.PermissionId = A.Id and B.RoleId=@roleId and B.IsDelete <> 1 " +
                " where A.IsDelete <> 1 " + conditionFilter;
            DataTable table = new DataTable();
            pars.Add(new SqlParameter("roleId", _roleId));
            string error = null;
            DataAccess.GetValues(sql, ref table, pars.ToArray(), ref error);
            IList<TempTableResult> result = new List<TempTableResult>();
            if ((table != null) && (table.Rows.Count > 0))
            {
                result = ModelConvertHelper<TempTableResult>.ConvertToModel(table, false);
            }
            //分页
            String sqlCount = "select count(1) from sup_Permission " +
                " where IsDelete <> 1 ";
            String countError = null;
            long resultcount = DataAccess.GetRowCountDefine(sqlCount, pars.ToArray(), ref countError);
            return Json(new
            {
                data = result,
                cols = new { },
                count = resultcount,
                error = error
            });
        }
        [AuthPermission]
        [HttpPost, Route("setrole")]
        public JsonResult setrole([FromBody]TempQuery data)
        {
            int roleId = data.roleId;
            int[] permIds = data.data;
            List<SqlParameter> pars = new List<SqlParameter>();
            pars.Add(new SqlParameter("RoleId", roleId));
            // Starts by soft-deleting every link of the role. The per-id blocks below then revive
            // or insert exactly the listed permissions, so links missing from data stay deleted,
            // and an empty list removes them all.
            string sql = "update sup_RoleRelatePermission set IsDelete =1 where RoleId=@RoleId;  ";
            int index = 0;
            foreach (int num in permIds)
            {
                index++;
                // Parameters are named by position: the first permission id is @1, the second @2.
                pars.Add(new SqlParameter(String.Format("{0}", index), num));
                // If a soft-deleted link exists, including one just cleared by the first
                // statement, it is revived. Otherwise a new link row is inserted.
                sql = sql + String.Format(" if (exists(select * from sup_RoleRelatePermission where RoleId = @RoleId and PermissionId = @{0} and IsDelete = 1)) ", index) +
                    " begin " +
                    String.Format(" update sup_RoleRelatePermission set IsDelete = 0 where RoleId = @RoleId and PermissionId =  @{0} and IsDelete = 1 ", index) +
                    " end " +
                    " else " +
                    " begin " +
                    String.Format(" insert into sup_RoleRelatePermission (PermissionId, RoleId) values (@{0},@RoleId) end ", index);
            }
            // Every statement goes to the database as one command text with one parameter list.
            DataAccess.ExecuteCommand(sql, pars.ToArray(), out string error);
            return Json(new
            {
                data = error == ""
            });
        }
        
        [HttpGet, Route("authtype")]
        public ActionResult AuthType()
        {
            // Fixed choices for AuthType: U, O and A. U and O are the values that menus and
            // Permissions filter on.
            IList<Option> options = new List<Option>();
            Option option1 = new Option();
            option1.label = "界面";
            option1.value = "U";
            option1.disabled = false;
            options.Add(option1);
            Option option2 = new Option();
            option2.label = "操作";
            option2.value = "O";
            option2.disabled = false;
            options.Add(option2);
            Option option3 = new Option();
            option3.label = "按钮";
            option3.value = "A";
            option3.disabled = false;
            options.Add(option3);
            String jsonstr = JsonConvert.SerializeObject(options);
            return this.Content(jsonstr);
        }
        [HttpGet, Route("permissions")]
        public ActionResult Permissions()
        {
            string roleId = getStaff("roleid");
            // Without a role on the current staff, the response is a failure with the message
            // 没有登陆.
            if (roleId == null || roleId == "")
            {
                return Json(new
                {
                    success = false,
                    msg = "没有登陆"
                });
            }
            // Returns the role's permissions of AuthType O as a dictionary built by
            // PermissionHelper.
            Dictionary<string, Permission> dict = SupplierWeb.Codes.Auth.PermissionHelper.Permissions(Convert.ToInt32(roleId), " and A.AuthType ='O'");
            return Json(dict);
        }
        [AuthPermission]
        [HttpPost, Route("setSort")]
        public JsonResult setSort([FromBody]dynamic data)
        {
            // A null body leaves the array empty, so an empty batch is executed.
            SortContent[] sorts = new SortContent[0];
            if (data != null)
            {
                sorts = data.data.ToObject<SortContent[]>();
            }
            List<DataAccessCommand> batchSqlList = new List<DataAccessCommand>();
            foreach (SortContent s in sorts)
            {
                List<SqlParameter> sqlParameters = new List<SqlParameter>();
                // code carries the permission Id as text, and sort carries the new position that
                // menusTree orders by.
                sqlParameters.Add(new SqlParameter("Id", s.code));
                sqlParameters.Add(new SqlParameter("Sort", s.sort));
                string sql = "update sup_Permission set  Sort=@Sort where Id=@Id;  ";
                batchSqlList.Add(new DataAccessCommand(sql, sqlParameters));
            }
            // All sort updates are handed to ExecuteBatchCommands together as one call. success
            // and msg report its outcome.
            bool success = DataAccess.ExecuteBatchCommands(batchSqlList, out String error);
            return Json(new
            {
                success = success,
                msg = error
            });
        }
        [AuthPermission]
        [HttpPost, Route("editroleperm")]
        public JsonResult editRolePerm([FromBody]TempTableResult entity)
        {
            // The new values come in through a one-row derived table and are applied to the link
            // row identified by relateId, as returned by Table.
            string sql = "update sup_RoleRelatePermission set  PermissionRule = a1,PermissionRuleType = a2  from (select @PermissionRule as a1 ,@PermissionRuleType as a2 )A  where Id = @relateId";
            List<SqlParameter> sqlParameters = new List<SqlParameter>();
            sqlParameters.Add(new SqlParameter("@PermissionRule", entity.permissionRule));
            sqlParameters.Add(new SqlParameter("@PermissionRuleType", entity.permissionRuleType));
            // relateId is declared as an Int explicitly, while the two rule parameters get their
            // types from their values.
            SqlParameter relateIdPar = new SqlParameter("@relateId", System.Data.SqlDbType.Int);
            relateIdPar.Value = entity.relateId;
            sqlParameters.Add(relateIdPar);
            List<DataAccessCommand> batchSqlList = new List<DataAccessCommand>(0);
            batchSqlList.Add(new DataAccessCommand(sql, sqlParameters));
            bool success = DataAccess.ExecuteBatchCommands(batchSqlList, out String error);
            return Json(new
            {
                success = success,
                msg = error
            });
        }
        [AuthPermission]
        [HttpGet, Route("getruletype")]
        public ActionResult getRuleType()
        {
            // Fixed choices for PermissionRuleType: S is labelled SQL and J is labelled JSON.
            IList<Option> options = new List<Option>();
            Option option1 = new Option();
            option1.label = "SQL";
            option1.value = "S";
            option1.disabled = false;
            options.Add(option1);
            Option option2 = new Option();
            option2.label = "JSON";
            option2.value = "J";
            option2.disabled = false;
            options.Add(option2);
            String jsonstr = JsonConvert.SerializeObject(options);
            return this.Content(jsonstr);
        }

        /// <summary>
        /// Used in three roles: as the row shape of Table's query, whose column aliases match these
        /// properties; as the model for filter building in Table; and as the request body of
        /// editRolePerm.
        /// </summary>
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
        /// Body of setrole: the role id, and the full list of permission ids the role should keep
        /// after the call.
        /// </summary>
        public class TempQuery
        {
            public int[] data { get; set; }
            public int roleId { get; set; }
        }
        /// <summary>
        /// One item of setSort's body. code holds the permission Id and sort its new position;
        /// content is not read by this controller.
        /// </summary>
        public class SortContent
        {
            public dynamic content { get; set; }
            public string code { get; set; }
            public int sort { get; set; }
        }
    }
}
