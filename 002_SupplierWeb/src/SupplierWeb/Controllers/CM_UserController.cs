/*
 * Serves JSON endpoints under web/CM_User for paging, adding, editing and deleting rows of the
 * CM_User table, plus a label/value option list. The paged list turns posted filters into a
 * row_number() subquery, runs it once for the page rows and once wrapped in a count, converts the
 * rows to CM_User models and serializes them with a fixed date format. Add, edit and delete build
 * name/value pairs, turn them into SQL parameters through DataAccess.ToParameters and return the
 * affected row count. The option list and the in-memory user map are filled from top-100 queries
 * on the same table.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Common;
using Common.Model;
using CoreEntity.Entity;
using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using PublicLibrary;
using PublicLibrary.Model;
using SupplierWeb.Codes;
using SupplierWeb.Codes.Mvc;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    [Route("web/CM_User")]
    public class CM_UserController : BaseController
    {
        /// <summary>
        /// Holds users keyed by UserId for as long as this controller instance lives; Indexp fills
        /// it from GetUsers, and TryAdd keeps the first entry when a key repeats.
        /// </summary>
        private readonly ConcurrentDictionary<string, CM_User> UserMap = new ConcurrentDictionary<string, CM_User>();

        public CM_UserController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {

        }

        #region 主页

        #region 列表

        /// <summary>
        /// When a JSON body is posted, its values replace every query-bound argument; otherwise the
        /// bound arguments are used as they arrive.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("index")]
        public JsonResult Indexp(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {

            if (data != null)
            {
                // The body is expected to carry filters and sumFields as JSON arrays, since both
                // are cast to JArray before conversion.
                filters = ((Newtonsoft.Json.Linq.JArray)data.filters).ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = ((Newtonsoft.Json.Linq.JArray)data.sumFields).ToObject<string[]>();
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            string error = "";

            #region view

            IList<CM_User> CM_Users = new List<CM_User>(0);
            List<System.Data.SqlClient.SqlParameter> parame = new List<System.Data.SqlClient.SqlParameter>();
            // Returns a WHERE fragment whose columns use the "A." alias and fills parame with
            // matching parameters; the "where 1=1" below lets the fragment be appended directly.
            var viewWhere = QueryFilter.getFilterSqlParam(filters, out parame, new CM_User(), "A.");
            // A sortDirection of 1 orders descending and any other value ascending; the row
            // numbering is always over UserId.
            string sortStr = " desc ";
            if (sortDirection != 1)
            {
                sortStr = " asc";
            }

            // Worked example: pageIndex 2 and pageSize 20 give StartNum 20 and EndNum 41, so
            // rownum > 20 and < 41 keeps rows 21 to 40; page 1 keeps rows 1 to 20.
            var StartNum = (pageIndex - 1) * pageSize;
            var EndNum = StartNum + 1 + pageSize; //结束记录

            #region 

            var sql = "select * from ";
            // The subquery is aliased AAA and kept in viewstr so the count query below can reuse
            // exactly the same filtered set.
            var viewstr = "(select A.*,row_number() over(  order by A.UserId " + sortStr + " )  as rownum from CM_User as A "
                 + "   where  1=1  " + viewWhere + ")AAA ";


            string wherenum = " where AAA.rownum>" + StartNum + " and AAA.rownum<" + EndNum;

            sql += viewstr + wherenum;




            bool isok = DataAccess.GetValues(sql, ref dt, parame.ToArray(), ref error);



            #endregion

            long totalRows;

            // Counting over the same filtered subquery with the same parameters makes the total
            // match the filters rather than the whole table.
            totalRows = DataAccess.GetRowCountDefine(@"select count(UserId) from " + viewstr, parame.ToArray(), ref error);
            if (dt != null && dt.Rows.Count > 0)
            {

                CM_Users = ModelConvertHelper<CM_User>.ConvertToModel(dt);



                #region 角色转换名称

                //角色
                var allUsers = GetUsers();
                // The map is refilled only when it holds fewer entries than GetUsers returns;
                // entries already present are left as they are.
                if (UserMap.Count < allUsers.Count)
                {
                    foreach (CM_User item in allUsers)
                    {
                        UserMap.TryAdd(item.UserId, item);
                    }
                }

                foreach (CM_User cr in CM_Users)
                {
                    string sortStrSql = " desc ";

                    DataTable dtUser;

                    // Re-reads the user by its UserId, returning at most 100 rows from page 1;
                    // doubling single quotes keeps the value inside the string literal.
                    dtUser = DataAccess.GetDataTable("CM_User", "UserId", "*", "UserId='" + (cr.UserId ?? "").Replace("'", "''") + "'", "", "UserId" + sortStrSql, 1, 100, out error);


                    if (dtUser != null && dtUser.Rows.Count > 0)
                    {
                        IList<CM_User> users = ModelConvertHelper<CM_User>.ConvertToModel(dtUser);

                        List<CM_User> mappedUsers = new List<CM_User>();
                        List<string> userIds = new List<string>(0);
                        foreach (var item in users)
                        {
                            CM_User mappedUser = new CM_User();
                            if (UserMap.TryGetValue(item.UserId, out mappedUser))
                            {
                                mappedUsers.Add(mappedUser);
                            }

                            userIds.Add(item.UserId);
                        }



                        // UserId becomes a comma-joined list of the UserIds that came back; when
                        // exactly one row matches, the value stays unchanged.
                        cr.UserId = String.Join(",", userIds.ToArray());
                    }


                }
                #endregion
            }

            // Dates are written as year-month-day hours:minutes:seconds with literal separators,
            // independent of the server culture.
            var convert = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var str = JsonConvert.SerializeObject(CM_Users, convert);

            #endregion

            // Deserializing the string back to a token tree lets Json() emit the already-formatted
            // dates; summary is always an empty object and total is the filtered count.
            var data2 = new
            {
                page = JsonConvert.DeserializeObject(str),
                summary = new { },
                total = totalRows
            };

            return Json(data2);
        }

        #endregion

        #endregion

        #region 明细页面
        #region 操作     

        /// <summary>
        /// Without a body, UserName and IsActive stay empty strings because only the body sets
        /// them.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("add")]
        public JsonResult Addp(string UserId, string OrgId, string LoginName, [FromBody] dynamic data)
        {
            string UserName = "";
            string IsActive = "";
            if (data != null)
            {
                UserId = data.UserId;
                OrgId = data.OrgId;
                LoginName = data.LoginName;
                UserName = data.UserName;
                IsActive = data.IsActive;
            }

            List<System.Data.SqlClient.SqlParameter> parame;

            //主键
            string Id = System.Guid.NewGuid().ToString("N");

            #region 通用表

            // The new key is written into the statement as a literal; the other columns come from
            // named parameters.
            string common_sql = "INSERT INTO CM_User (UserId,OrgId,LoginName,UserName,IsActive) VALUES ('" + Id + "',@OrgId,@LoginName,@UserName,@IsActive)";
            #endregion
            string err;




            // Each inner list is a name/value pair that ToParameters turns into a parameter whose
            // name matches an @ placeholder.
            List<List<object>> parames = new List<List<object>>();
            parames.Add(new List<object> { "UserId", Id });
            parames.Add(new List<object> { "OrgId", OrgId });
            parames.Add(new List<object> { "LoginName", LoginName });
            parames.Add(new List<object> { "UserName", UserName });
            parames.Add(new List<object> { "IsActive", IsActive });

            parame = DataAccess.ToParameters(parames);

            int count;

            count = DataAccess.ExecuteCommand(common_sql, parame, out err);

            // status carries the count from ExecuteCommand, which is 1 when the single row is
            // inserted.
            return Json(new { status = count });
        }

        /// <summary>
        /// Updates the row whose UserId matches; status is 0 when no row has that UserId.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("edit")]
        public JsonResult editp(string UserId, string OrgId, string LoginName, [FromBody] dynamic data)
        {

            string UserName = "";
            string IsActive = "";
            if (data != null)
            {
                UserId = data.UserId;
                OrgId = data.OrgId;
                LoginName = data.LoginName;
                UserName = data.UserName;
                IsActive = data.IsActive;
            }

            List<System.Data.SqlClient.SqlParameter> parame = new List<System.Data.SqlClient.SqlParameter>(0);
            #region 父亲内容表
            // Every listed column is overwritten, so omitted body fields become null or empty
            // rather than keeping their stored values.
            string common_sql = "UPDATE CM_User  SET  OrgId = @OrgId,LoginName = @LoginName,UserName = @UserName,IsActive = @IsActive WHERE UserId= @UserId";




            List<List<object>> parames = new List<List<object>>();
            parames.Add(new List<object> { "UserId", UserId });
            parames.Add(new List<object> { "OrgId", OrgId });
            parames.Add(new List<object> { "LoginName", LoginName });
            parames.Add(new List<object> { "UserName", UserName });
            parames.Add(new List<object> { "IsActive", IsActive });
            #endregion
            string err;

            parame = DataAccess.ToParameters(parames);


            int count = DataAccess.ExecuteCommand(common_sql, parame, out err);

            return Json(new { status = count });
        }

        /// <summary>
        /// The id comes from the query string or form because no body is bound; success holds the
        /// number of rows deleted.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("delete")]
        public ActionResult Delete(string id)
        {

            var delSql = "DELETE FROM CM_User WHERE UserId = @UserId";


            List<List<object>> parames = new List<List<object>>();
            parames.Add(new List<object> { "UserId", id });

            string error = "";
            int count;

            var parame = DataAccess.ToParameters(parames);

            count = DataAccess.ExecuteCommand(delSql, parame, out error);
            return Json(new { success = count });
        }

        #endregion
        #endregion

        #region key-value 数据源

        /// <summary>
        /// GET endpoint with no AuthPermission attribute that returns options for a selection list.
        /// </summary>
        [HttpGet]
        [Route("Users")]
        public ActionResult Users()
        {

            // Reads at most the first 100 users ordered by UserId descending.
            var users = GetTopUsers();

            IList<Option> options = new List<Option>();

            foreach (CM_User cr in users)
            {
                Option option = new Option();
                // Each option shows the user name and carries the UserId as its value.
                option.label = cr.UserName;
                option.value = cr.UserId.ToString();
                options.Add(option);
            }


            var str = JsonConvert.SerializeObject(options);

            // Returns the serialized string as content instead of passing the list through Json().
            return Content(str);
        }

        #endregion

        #region 前端列表  SortContent

        /// <summary>
        /// 获取用户列表 不判断权限
        /// </summary>
        /// <returns></returns>
        public static IList<CM_User> GetUsers()
        {
            IList<CM_User> users = new List<CM_User>(0);
            DataTable dt;
            string sortStr = " desc ";
            string error;

            dt = DataAccess.GetDataTable("CM_User", "Id", "UserId,UserName,UserCode", "", "", "Id" + sortStr, 1, 100, out error);
            // With no rows, or a null table, an empty list is returned instead of null.
            if (dt != null && dt.Rows.Count > 0)
            {

                users = ModelConvertHelper<CM_User>.ConvertToModel(dt);
            }
            return users;
        }

        /// <summary>
        /// Uses the same paging arithmetic as Indexp, fixed at page 1, size 100 and descending, so
        /// rownum &gt; 0 and &lt; 101 keeps rows 1 to 100.
        /// </summary>
        public IList<CM_User> GetTopUsers()
        {
            IList<CM_User> users = new List<CM_User>(0);
            DataTable dtResult = new DataTable();

            #region 获得角色对应的用户

            string error = string.Empty;


            int sortDirection = 1;

            #region 过滤条件


            int pageIndex = 1;
            int pageSize = 100;
            string sortField = "UserId";


            #endregion

            string sortStr = " desc ";
            if (sortDirection != 1)
                sortStr = " asc";
            var StartNum = (pageIndex - 1) * pageSize;
            var EndNum = StartNum + 1 + pageSize; //结束记录

            var strSql = @"select * from (select A.*, row_number() over(  order by A.UserId " + sortStr + " )  as rownum  from CM_User A ) AAA where AAA.rownum>" + StartNum + " and AAA.rownum<" + EndNum + " ";



            List<List<object>> parames = new List<List<object>>();
            parames.Add(new List<object> { "UserId", 0 });

            var parame = DataAccess.ToParameters(parames);
            bool isok = DataAccess.GetValues(strSql, ref dtResult, parame.ToArray(), ref error);
            // An empty result leaves the empty list created at the start, so callers never receive
            // null.
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                users = ModelConvertHelper<CM_User>.ConvertToModel(dtResult);
            }

            #endregion

            return users;

        }


        /// <summary>
        /// Plain data holder with public settable properties, so JSON can bind to it by name.
        /// </summary>
        public class TempTableResult
        {
            public int id { get; set; }
            public string permissionName { get; set; }

            public string permissionUrl { get; set; }
            public int UserId { get; set; }
            public int checkedValue { get; set; }

            public string permissionRule { get; set; }

            public string permissionRuleType { get; set; }
            public int relateId { get; set; }

            public string AuthType { get; set; }
        }

        /// <summary>
        /// Label/value pair with a parent value, shaped for tree or grouped option lists.
        /// </summary>
        public class TempUserResult
        {
            public string parentValue { get; set; }

            public string label { get; set; }

            public int value { get; set; }
        }

        /// <summary>
        /// Binding shape pairing an array of ids with a single UserId.
        /// </summary>
        public class TempQuery
        {
            public int[] data { get; set; }
            public int UserId { get; set; }
        }
        /// <summary>
        /// Carries arbitrary content with a code and a sort number for ordering.
        /// </summary>
        public class SortContent
        {
            public object content { get; set; }
            public string code { get; set; }
            public int sort { get; set; }
        }

        #endregion
    }
}
