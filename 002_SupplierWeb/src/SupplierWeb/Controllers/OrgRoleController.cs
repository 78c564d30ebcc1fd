/*
 * Serves an HTTP API under web/OrgRole for the CM_OrgRole table. It offers a paged listing, plus
 * insert, update and delete of rows that pair an OrgId with a RoleId. It also returns option lists
 * of roles, organizations, permission parents and auth types for front-end pickers. Each action
 * builds SQL text and SqlParameter lists for a shared data-access helper, converts the DataTables
 * that come back into entity lists with ModelConvertHelper, and serializes them with
 * Newtonsoft.Json. The listing first fills the instance-level roleMap from the static GetRoles
 * query, then enriches each row on the page, while menus decodes a cached JWT to find the caller's
 * role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using JCSoft.WX.Framework.Api;
using log4net;
using System.Data;
using System.Data.SqlClient;

using Microsoft.Extensions.Caching.Memory;
using CoreEntity.Entity;
using PublicLibrary.Model;
using Common.Model;
using System.Text;
using SupplierWeb.Codes.Mvc;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 职务权限
    /// </summary>
    [Route("web/OrgRole")]
    public class OrgRoleController : BaseController
    {
        /// <summary>
        /// 角色缓存
        /// </summary>
        private System.Collections.Concurrent.ConcurrentDictionary<string, CM_OrgRole> roleMap = new System.Collections.Concurrent.ConcurrentDictionary<string, CM_OrgRole>();
        /// <summary>
        /// 初始化缓存和微信客户端
        /// </summary>
        /// <param name="cache"></param>
        /// <param name="client"></param>
        public OrgRoleController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }

        /// <summary>
        /// Returns one page of CM_OrgRole rows with a total count; the response shape is { rows,
        /// sumFields, total }, where sumFields is always an empty object.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("index")]
        public JsonResult Indexp(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {
            // A JSON body takes precedence over query-bound arguments; when a body is sent it is
            // expected to carry filters, pageIndex, pageSize, sortField, sortDirection and
            // sumFields, and filters and sumFields must both be present for the ToObject calls.
            if (data != null)
            {
                filters = (data.filters).ToObject<PublicLibrary.Model.QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = (data.sumFields).ToObject<string[]>();
            }

            DataTable dt = new DataTable();
            string error = null;
            IList<CM_OrgRole> list = new List<CM_OrgRole>(0);
            List<SqlParameter> parameters = new List<SqlParameter>();
            // The returned fragment is spliced directly after "where 1=1", and the same parameters
            // list is passed to both the page query and the count query, so it is built once here;
            // "A." prefixes columns to match the table alias.
            string strFilter = QueryFilter.getFilterSqlParam(filters, out parameters, new CM_OrgRole(), "A.");
            string orderDirection = " desc ";
            // Only sortDirection 1 gives descending order; every other value, including 0, gives
            // ascending.
            if (sortDirection != 1)
            {
                orderDirection = " asc";
            }
            //获取列表
            int start = (pageIndex - 1) * pageSize;
            // end is an exclusive bound on rownum: with pageIndex 2 and pageSize 10, start is 10
            // and end is 21, so the page holds rows 11 through 20.
            int end = start + 1 + pageSize;
            string sqlStart = "select * from ";
            // Kept apart from the outer select and rownum filter so the count query can reuse
            // exactly the same filtered subquery.
            string sql = @"(select A.*,row_number() over(  order by A.OrgRoleId " + orderDirection + @" )  as rownum from CM_OrgRole as A 
  where  1=1 " + strFilter + @")AAA ";
            string sqlWhere = @" where AAA.rownum>" + start + @" and AAA.rownum<" + end + "";
            string sqlAll = sqlStart + sql + sqlWhere;
            bool res = TelnoNia.PublicLibrary.DataAccess.GetValues(sqlAll, ref dt, parameters.ToArray(), ref error);
            // If the query fails or finds nothing, list stays the empty list created above and
            // only the total is computed.
            if (dt != null && dt.Rows.Count > 0)
            {
                list = Common.Model.ModelConvertHelper<CM_OrgRole>.ConvertToModel(dt, false);

                // 取出所有的角色
                IList<CM_OrgRole> roles = OrgRoleController.GetRoles();
                // The cache is refilled only while it holds fewer entries than GetRoles returns;
                // TryAdd keeps the first value for an id, so entries already cached are never
                // replaced.
                if (roleMap.Count < roles.Count)
                {
                    foreach (CM_OrgRole role in roles) // 不要使用并行计算，可能会导致数据只有一半
                    {
                        roleMap.TryAdd(role.OrgRoleId, role);
                    }
                }
                // For each row on the page, CM_OrgRole is queried again by that row's own
                // OrgRoleId, matching roles are looked up in roleMap, and the row's OrgRoleId is
                // replaced by the comma-joined ids that came back.
                foreach (CM_OrgRole orgRole in list)
                {
                    // 取得所有职务对应的角色
                    string orderDirect = " desc ";
                    // dt is reused for the per-row lookup; this is harmless because list has
                    // already been converted from the page result.
                    dt = new DataTable();
                    var orgRoleParameters = new List<List<dynamic>>
                    {
                        new List<dynamic>{"OrgRoleId", orgRole.OrgRoleId },
                    };
                    // ToParameters turns each name/value pair into a SqlParameter bound to
                    // @OrgRoleId; at most 100 matching rows are read.
                    TelnoNia.PublicLibrary.DataAccess.GetValues("select top 100 * from CM_OrgRole where OrgRoleId=@OrgRoleId order by OrgRoleId" + orderDirect, ref dt, TelnoNia.PublicLibrary.DataAccess.ToParameters(orgRoleParameters).ToArray(), ref error);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        IList<CM_OrgRole> dtlist = Common.Model.ModelConvertHelper<CM_OrgRole>.ConvertToModel(dt, false);
                        List<CM_OrgRole> orgRoles = new List<CM_OrgRole>();
                        List<string> ids = new List<string>(0); ;
                        foreach (CM_OrgRole r in dtlist)
                        {
                            CM_OrgRole cachedRole;
                            if (roleMap.TryGetValue(r.OrgRoleId, out cachedRole))
                            {
                                orgRoles.Add(cachedRole);
                            }
                            ids.Add(r.OrgRoleId);
                        }
                        // With one matching row "abc" the id stays "abc"; with two rows both "abc"
                        // it becomes "abc,abc"; when no row matches, the original id is left
                        // unchanged.
                        orgRole.OrgRoleId = String.Join(",", ids.ToArray());
                    }

                }
            }

            // Counts every row that matches the filter across the whole subquery, not just the
            // current page, so the client can compute the page count.
            var total = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine("select count(OrgRoleId) from " + sql, parameters.ToArray(), ref error);


            // Dates are written as year-month-day hour:minute:second in 24-hour time, separated by
            // a space.
            Newtonsoft.Json.Converters.IsoDateTimeConverter dtConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter
            {
                DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss"
            };
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(list, dtConverter);

            // The list is serialized with the date converter and then parsed back into a JSON
            // token tree, so Json() emits the already formatted date strings instead of formatting
            // DateTime values itself.
            return (Json(new { rows = Newtonsoft.Json.JsonConvert.DeserializeObject(json), sumFields = new { }, total = total }));


        }


        /// <summary>
        /// 增加职务
        /// </summary>
        /// <param name="OrgRoleId"></param>
        /// <param name="OrgId"></param>
        /// <param name="RoleId"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("add")]
        public JsonResult Addp(string OrgRoleId, string OrgId, string RoleId, [FromBody] dynamic data)
        {
            // Body fields replace the bound arguments when a JSON body is sent.
            if (data != null)
            {
                OrgRoleId = data.id;
                OrgId = data.OrgId;
                RoleId = data.RoleId;
            }
            // The key is always generated on the server as a 32-character hex GUID without
            // hyphens; it is inserted as a literal, while OrgId and RoleId are bound as
            // parameters.
            string id = Guid.NewGuid().ToString("N");
            string sql = "INSERT INTO CM_OrgRole (OrgRoleId,OrgId,RoleId) VALUES ('" + id + "',@OrgId,@RoleId)";
            string msg;
            var parameters = new List<List<dynamic>>
                {
                    new List<dynamic>{"OrgRoleId", id },
                    new List<dynamic>{"OrgId", OrgId},
                    new List<dynamic>{"RoleId", RoleId},
                };
           List<SqlParameter> sqlParameters = TelnoNia.PublicLibrary.DataAccess.ToParameters(parameters);
            //调用
            int ret = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql, sqlParameters, out msg);
            // success carries the integer returned by ExecuteCommand, and the message from msg is
            // not returned to the client.
            return Json(new { success = ret });
        }


        /// <summary>
        /// 修改职务
        /// </summary>
        /// <param name="OrgRoleId"></param>
        /// <param name="OrgId"></param>
        /// <param name="RoleId"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("edit")]
        public JsonResult editp(string OrgRoleId, string OrgId, string RoleId, [FromBody] dynamic data)
        {
            string roleName = "";
            string orgName = "";


            // Body fields replace the bound arguments; RoleName and OrgName are read from the body
            // along with the three ids.
            if (data != null)
            {
                OrgRoleId = data.OrgRoleId;
                OrgId = data.OrgId;
                RoleId = data.RoleId;
                roleName = data.RoleName;
                orgName = data.OrgName;
            }
            // Only the row whose OrgRoleId matches is changed; if no row matches, nothing is
            // updated and success still reports ExecuteCommand's return value.
            string sql = "UPDATE CM_OrgRole  SET OrgId = @OrgId,RoleId = @RoleId WHERE OrgRoleId= @OrgRoleId";

            string msg;
            var parameters = new List<List<dynamic>>
            {
                new List<dynamic>{"OrgId", OrgId },
                new List<dynamic>{"RoleId", RoleId},
                new List<dynamic>{"OrgRoleId", OrgRoleId},
            };
            List<SqlParameter> sqlParameters = TelnoNia.PublicLibrary.DataAccess.ToParameters(parameters);
            //调用
            int ret = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql, sqlParameters, out msg);
            return Json(new { success = ret });
        }

        /// <summary>
        /// 删除职务
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("delete")]
        public ActionResult Delete(string id)
        {
            // id comes from query or form binding, not from a JSON body, unlike the add and edit
            // actions.
            string sql = "DELETE FROM CM_OrgRole WHERE OrgRoleId = @OrgRoleId";
            var parameters = new List<List<dynamic>>
            {
                new List<dynamic>{"OrgRoleId", id },
            };
            string msg ="";
            List<SqlParameter> sqlParameters = TelnoNia.PublicLibrary.DataAccess.ToParameters(parameters);
            //调用
            int ret = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql, sqlParameters, out msg);
            return Json(new { success = ret });
        }

        /// <summary>
        /// 获取角色列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("roles")]
        public ActionResult Roles()
        {
            // Maps each role to a label/value option, using RoleName as the label and RoleId as
            // the value; GetAllRoles caps the list at 100 roles.
            IList<CM_Role> roles = GetAllRoles();
            IList<Option> options = new List<Option>();
            foreach (CM_Role r in roles)
            {
                Option option = new Option { label = r.RoleName, value = r.RoleId.ToString() };
                options.Add(option);
            }
            string retJson = Newtonsoft.Json.JsonConvert.SerializeObject(options);
            // Content returns the pre-serialized JSON string as the body as it stands, rather than
            // going through Json().
            return Content(retJson);
        }
        /// <summary>
        /// 获取机构列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("Orgs")]
        public ActionResult Orgs()
        {
            // Same shape as Roles, with OrgName as the label and OrgId as the value; also capped
            // at 100 organizations.
            IList<CM_Org> orgs = GetAllOrgs();
            IList<Option> options = new List<Option>();
            foreach (CM_Org r in orgs)
            {
                Option option = new Option { label = r.OrgName, value = r.OrgId.ToString() };
                options.Add(option);
            }
            string retJson = Newtonsoft.Json.JsonConvert.SerializeObject(options);
            return Content(retJson);
        }
        /// <summary>
        /// 获取菜单
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("menus")]
        public ActionResult menus(string staffid)
        {
            // A non-empty first value in the "token" request header replaces the staffid argument,
            // and that value is then used as the cache key.
            HttpContext.Request.Headers.TryGetValue("token", out var token);
            if(token.Count > 0 && token.ToArray()[0] != "")
            {
                staffid = token.ToArray()[0];
            }
            // The memory cache maps the staff key to a JWT string; when nothing is cached, the
            // action returns an empty body.
            var cachedToken = (string)_cache.Get(staffid);
            string secret = Common.Config.TokenConfig.SecretKey;
            string retJson = "";
            if(cachedToken != null)
            {

                try
                {
                    // Passing true makes the decoder verify the signature against the configured
                    // secret; a signature failure is caught below and leaves the body empty.
                    var claims = Jwt.JsonWebToken.DecodeToObject<Dictionary<string, object>>(cachedToken, secret, true);
                    claims.TryGetValue("roleid", out object roleIdValue);
                    // The unboxing cast expects the roleid claim to be an integer stored as long;
                    // a missing or differently typed claim throws, because only the signature
                    // exception is caught.
                    long roleId = (long)roleIdValue;
                    // The extra condition keeps only permissions of type 'U', which the authtype
                    // list labels as interface; Permission.Convert shapes them into Menu objects.
                    var permission = CoreEntity.DAL.RoleDAL.GetPermissions(roleId, " and A.AuthType ='U'");
                    IList<Menu> Menus = CoreEntity.Entity.Permission.Convert(permission);
                    retJson = Newtonsoft.Json.JsonConvert.SerializeObject(Menus);
                }catch (Jwt.SignatureVerificationException)
                {
                    
                }
            }
          
            return Content(retJson);
        }
        /// <summary>
        /// 菜单父类
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("parents")]
        public ActionResult parents()
        {
            IList<Permission> parents = CoreEntity.DAL.RoleDAL.GetTopPermissions();
            IList<Option> options = new List<Option>();
            foreach (Permission p in parents)
            {
                // Deleted parent permissions are still listed but marked disabled, so they show up
                // yet cannot be picked.
                Option option = new Option { label = p.PermissionName, value = p.Id.ToString(), disabled = p.IsDelete };
                options.Add(option);
            }
            string retJson = Newtonsoft.Json.JsonConvert.SerializeObject(options);
            return Content(retJson);
        }
        /// <summary>
        /// 菜单类型
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("authtype")]
        public ActionResult AuthType()
        {
            // A fixed list of three codes, U, O and A; menus filters on U and Permissions filters
            // on O.
            IList<Option> options = new List<Option>();
            Option option = new Option { label = "界面", value = "U", disabled = false };
            options.Add(option);

            option = new Option { label = "操作", value = "O", disabled = false };
            options.Add(option);

            option = new Option { label = "按钮", value = "A", disabled = false };
            options.Add(option);

            string retJson = Newtonsoft.Json.JsonConvert.SerializeObject(options);
            return Content(retJson);
        }


        /// <summary>
        /// 获取角色权限列表，最后用于角色页面进行角色的分配
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("permissions")]
        public ActionResult Permissions()
        {
            // The role id comes from the current staff's data through the base controller; a null
            // or empty value returns result false with a not-logged-in message.
            var roleIdText = getStaff("roleid");
            if (roleIdText == null || roleIdText == "")
            {
                return Json(new { result = false, message = "没有登陆" });
            }
            // Convert.ToInt32 throws if the stored role id is not numeric.
            int roleId = Convert.ToInt32(roleIdText);
            // Returns the role's operation-type ('O') permissions, which the role page uses to
            // assign rights.
            Dictionary<string, Permission> permissions = SupplierWeb.Codes.Auth.PermissionHelper.Permissions(roleId, " and A.AuthType ='O'");
            return Json(permissions);
        }





        /// <summary>
        /// 获取角色列表
        /// </summary>
        /// <returns></returns>
        public IList<CM_Role> GetAllRoles()
        {
            // Returns at most the first 100 roles by RoleID in descending order, or an empty list
            // when the query fails or returns no rows.
            IList<CM_Role> roles = new List<CM_Role>(0);
            DataTable dt = new DataTable();
            string error = string.Empty;
            int sortdir = 1;//排序方式
            int page = 1;
            int rows = 100;//每页总数
            string orderDirection = " desc ";
            // sortdir is fixed to 1, so the order is descending.
            if (sortdir != 1)
            {
                orderDirection = " asc";
            }
            //获取列表
            int start = (page - 1) * rows;
            // With page 1 and 100 rows, start is 0 and end is 101, so the query selects rownum 1
            // through 100.
            int end = start + 1 + rows;
            string sql = @"select * from (select A.*,row_number() over(  order by A.RoleID " + orderDirection + @" )  as rownum  from CM_Role A ) AAA 
  where AAA.rownum>" + start + @" and AAA.rownum<" + end + @" ";
            var parameters = new List<List<dynamic>>
            {
                new List<dynamic>{"RoleId", 0 },
            };
            //调用
            if (TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref dt, TelnoNia.PublicLibrary.DataAccess.ToParameters(parameters).ToArray(), ref error))
            {
                // Both a failed query and an empty result fall through to the empty list created
                // at the top.
                if (dt != null && dt.Rows.Count > 0)
                {
                    roles = Common.Model.ModelConvertHelper<CM_Role>.ConvertToModel(dt, false);
                }
            }
            return roles;
        }



        /// <summary>
        /// 获取机构列表
        /// </summary>
        /// <returns></returns>
        public IList<CM_Org> GetAllOrgs()
        {
            // Mirrors GetAllRoles for CM_Org, ordering by OrgId in descending order and returning
            // at most 100 organizations or an empty list.
            IList<CM_Org> orgs = new List<CM_Org>(0);
            DataTable dt = new DataTable();
            string error = string.Empty;
            int sortdir = 1;//排序方式
            int page = 1;
            int rows = 100;//每页总数
            string orderDirection = " desc ";
            if (sortdir != 1)
            {
                orderDirection = " asc";
            }
            //获取列表
            int start = (page - 1) * rows;
            // start 0 and end 101 select rownum 1 through 100.
            int end = start + 1 + rows;
            string sql = @"select * from (select A.*,row_number() over(  order by A.OrgId " + orderDirection + @" )  as rownum  from CM_Org A ) AAA 
  where AAA.rownum>" + start + @" and AAA.rownum<" + end + @" ";
            var parameters = new List<List<dynamic>>
            {
                new List<dynamic>{"OrgId", 0 },
            };
            //调用
            if (TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref dt, TelnoNia.PublicLibrary.DataAccess.ToParameters(parameters).ToArray(), ref error))
            {
                // A failed query or an empty result leaves the empty list in place.
                if (dt != null && dt.Rows.Count > 0)
                {
                    orgs = Common.Model.ModelConvertHelper<CM_Org>.ConvertToModel(dt, false);
                }
            }
            return orgs;
        }

        /// <summary>
        /// 获取角色列表
        /// </summary>
        /// <returns></returns>
        public static IList<CM_OrgRole> GetRoles()
        {
            // Static, so Indexp can call it without an instance to seed roleMap; an empty result
            // yields an empty list.
            IList<CM_OrgRole> orgRoles = new List<CM_OrgRole>(0);
            DataTable dt = new DataTable();
            //获取列表
            string sortType = " desc ";

            // Reads from CM_OrgRole the columns OrgRoleId, RoleName and RoleCode, ordered by "Id
            // desc", passing 1 and 100 as the page arguments; the message from msg is discarded.
            dt = TelnoNia.PublicLibrary.DataAccess.GetDataTable("CM_OrgRole", "Id", "OrgRoleId,RoleName,RoleCode", "", "", @"Id" + sortType, 1, 100, out string msg);

            if (dt != null && dt.Rows.Count > 0)
            {
                orgRoles = Common.Model.ModelConvertHelper<CM_OrgRole>.ConvertToModel(dt, false);
            }
            return orgRoles;
        }

        /// <summary>
        /// 特别说明一下SortContent主要用于接收菜单排序的列表抓换为对象并从中取值
        /// </summary>
        public class SortContent
        {

            /// <summary>
            /// 内容
            /// </summary>
            public dynamic content { get; set; }
            /// <summary>
            /// 编号
            /// </summary>
            public string code { get; set; }

            /// <summary>
            /// 排序
            /// </summary>
            public int sort { get; set; }
        }
        /// <summary>
        /// 特别说明，改类不可以删除，主要用于接收数据库查角色权限的所有权限列表
        /// 接收角色菜单权限用的类
        /// </summary>
        public class TempTableResult
        {
            /// <summary>
            /// 菜单编号
            /// </summary>
            public int id { get; set; }
            /// <summary>
            /// 菜单小名
            /// </summary>
            public string permissionName { get; set; }
            /// <summary>
            /// 链接地址
            /// </summary>
            public string permissionUrl { get; set; }
            /// <summary>
            /// 角色编号
            /// </summary>
            public int roleId { get; set; }
            /// <summary>
            /// 角色菜单权限的
            /// </summary>
            public int checkedValue { get; set; }
            /// <summary>
            /// 规则命名
            /// </summary>
            public string permissionRule { get; set; }
            /// <summary>
            /// 规则类型
            /// </summary>
            public string permissionRuleType { get; set; }
            public int relateId { get; set; }
            /// <summary>
            /// Named to match the AuthType column that the menus and Permissions actions filter on
            /// with 'U' and 'O'.
            /// </summary>
            public string AuthType { get; set; }


        }

        /// <summary>
        /// 目录树
        /// </summary>
        public class TreeNode
        {
            /// <summary>
            /// 父值
            /// </summary>
            public string parentValue { get; set; }
            /// <summary>
            /// 小标签内容
            /// </summary>
            public string label { get; set; }
            /// <summary>
            /// 值
            /// </summary>
            public int value { get; set; }

        }

        /// <summary>
        /// 临时接车角色权限的类
        /// </summary>
        public class TempQuery
        {
            /// <summary>
            /// 角色权限的临时值
            /// </summary>
            public int[] data { get; set; }
            /// <summary>
            /// 角色编号
            /// </summary>
            public int roleId { get; set; }
        }
    }
}
