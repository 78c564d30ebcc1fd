/*
 * Serves JSON endpoints under web/CM_Permission that list, insert, update and delete rows of the
 * CM_Permission table through TelnoNia.PublicLibrary.DataAccess. The listing builds a row_number()
 * subquery from client filters, converts the requested page to CM_Permission objects and reuses
 * the same subquery to count all matching rows. Before returning a non-empty page, it fills a
 * controller-level dictionary from GetPermissions and reloads each page row by its ModuleId,
 * replacing that ModuleId with a comma-joined list of the ids found. Each endpoint accepts its
 * inputs as bound arguments or, when a JSON body is posted, takes them from that body.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using JCSoft.WX.Framework.Api;
using CoreEntity.Entity;
using PublicLibrary.Model;
using Common.Model;
using TelnoNia.PublicLibrary;
using SupplierWeb.Codes.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SupplierWeb.Controllers
{
    [Route("web/CM_Permission")] 
    public class CM_PermissionController : BaseController
    {
        /// <summary>
        /// Keyed by ModuleId and held per controller instance; Indexp refills it only while it
        /// holds fewer entries than GetPermissions returns, and TryAdd skips keys already present.
        /// </summary>
        private ConcurrentDictionary<string, CM_Permission> PermissionMap = new ConcurrentDictionary<string, CM_Permission>();

        public CM_PermissionController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }
        
        /// <summary>
        /// 按条件加载模块权限
        /// </summary>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("index")]
        public JsonResult Indexp(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields,[FromBody]dynamic data)
        {
            // A posted JSON body replaces every bound argument, so callers send either form or
            // query values or a complete body.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = (int)data.pageIndex;
                pageSize = (int)data.pageSize;
                sortField = (string)data.sortField;
                sortDirection = (int)data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            DataTable dt = new DataTable();
            string errMsg = null;

            IList<CM_Permission> CM_Permissions = new List<CM_Permission>();
            List<SqlParameter> parameters = new List<SqlParameter>();
            //查询的条件
            string searchStr = QueryFilter.getFilterSqlParam(filters, out parameters, new CM_Permission(), "A.");
            //单列排序
            string sortStr = " desc ";
            // A sortDirection of 1 orders ModuleId descending; any other value orders it
            // ascending.
            if (sortDirection != 1)
            {
                sortStr = " asc";
            }
            // Bounds are exclusive: pageIndex 2 and pageSize 20 give start 20 and end 41,
            // selecting rownum 21 to 40; pageIndex 1 gives start 0 and end 21, selecting rows 1 to
            // 20.
            int start = (pageIndex - 1) * pageSize;
            int end = start + 1 + pageSize;
            string sql = "select * from ";
            // The filter text from getFilterSqlParam uses the "A." prefix so its columns match
            // this alias, and it is appended after the constant 1=1 clause.
            string sub_sql = "(select A.*,row_number() over(" +
                "  order by A.ModuleId " + sortStr + " ) " +
                " as rownum from CM_Permission as A " +
                "  where  1=1 " + searchStr + ")AAA ";
            // The rownum limits sit outside the subquery because SQL Server does not allow
            // row_number() in the WHERE clause of the same select.
            string where_sql = " where AAA.rownum>" + start + " and AAA.rownum<" + end;
            string query_sql = sql + sub_sql + where_sql;
            // The parameters produced while building the filter text are passed with the query so
            // that their placeholders resolve.
            bool bSuccess = TelnoNia.PublicLibrary.DataAccess.GetValues(query_sql, ref dt, parameters.ToArray(), ref errMsg);

            string countErrMsg = null;
            long records;
            // An empty page skips conversion and the lookups, leaving the list empty so rows
            // serializes as an empty array; the total count still runs.
            if (dt != null && dt.Rows.Count > 0)
            {
                CM_Permissions = ModelConvertHelper<CM_Permission>.ConvertToModel(dt, false);

                IList<CM_Permission> allPermissions = GetPermissions();
                // GetPermissions reads at most 100 rows, so the map never receives more entries
                // than that from this call.
                if (PermissionMap.Count < allPermissions.Count)
                {
                    foreach (CM_Permission perm in allPermissions)
                    {
                        PermissionMap.TryAdd(perm.ModuleId, perm);
                    }
                }

                // Each row on the page triggers its own table read.
                foreach(CM_Permission permission in CM_Permissions)
                {
                    //单列排序
                    string sortStr2 = " desc ";
                    string errMsg2;
                    // Reads up to 100 rows whose ModuleId equals this row's, ordered by ModuleId
                    // descending.
                    dt = TelnoNia.PublicLibrary.DataAccess.GetDataTable("CM_Permission", "ModuleId", "*", "ModuleId='" + permission.ModuleId + "'", "", "ModuleId" + sortStr2, 1, 100, out errMsg2);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        IList<CM_Permission> CM_Permissions2 = ModelConvertHelper<CM_Permission>.ConvertToModel(dt, false);
                        List<CM_Permission> nodes2 = new List<CM_Permission>();
                        List<string> ModuleIds = new List<string>(0);
                        foreach (CM_Permission permission2 in CM_Permissions2)
                        {
                            if(PermissionMap.TryGetValue(permission2.ModuleId, out CM_Permission node2))
                            {
                                nodes2.Add(node2);
                            }
                            ModuleIds.Add(permission2.ModuleId);
                        }
                        // This rewrites the ModuleId sent to the client: one matching row leaves
                        // it unchanged, while two rows with id "a" turn it into "a,a".
                        permission.ModuleId = String.Join(",", ModuleIds.ToArray());
                    }
                }

            }
            // Wrapping the same sub_sql counts every filtered row regardless of paging, which is
            // why the filter parameters are passed again.
            string count_sql = "select count(ModuleId) from " + sub_sql;
            records = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(count_sql, parameters.ToArray(), ref countErrMsg);

            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            // Dates become "yyyy-MM-dd HH:mm:ss"; serializing with this converter and parsing the
            // string back lets Json() emit those strings rather than applying its own date format.
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            string str = JsonConvert.SerializeObject(CM_Permissions, timeConverter);
            // The client receives the page rows, an empty sumRow object and the total match count
            // in records.
            return Json(new { rows = JsonConvert.DeserializeObject(str), sumRow = new { }, records = records });
        }
        /// <summary>
        /// 添加模块权限
        /// </summary>
        /// <param name="ModuleId"></param>
        /// <param name="ParentModuleId"></param>
        /// <param name="ModuleCode"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("add")]
        public JsonResult Addp(String ModuleId,String ParentModuleId,String ModuleCode,[FromBody]dynamic data)
        {
            // As in Indexp, body values override the bound arguments.
            if (data != null)
            {
                ModuleId = (string)data.ModuleId;
                ParentModuleId = (string)data.ParentModuleId;
                ModuleCode = (string)data.ModuleCode;
            }
            //生成guid
            string guid = Guid.NewGuid().ToString("N");
            // The new row's ModuleId is a freshly generated GUID written in "N" format, 32 hex
            // digits with no hyphens.
            string sql = "INSERT INTO CM_Permission (ModuleId,ParentModuleId,ModuleCode) VALUES ('" + guid + "',@ParentModuleId,@ModuleCode)";
            string errMsg = "";
            List<List<object>> lstPrms = new List<List<object>>();
            lstPrms.Add(new List<object>() { "ModuleId", guid });
            lstPrms.Add(new List<object>() { "ParentModuleId", ParentModuleId });
            lstPrms.Add(new List<object>() { "ModuleCode", ModuleCode });
            List<SqlParameter> parameters = TelnoNia.PublicLibrary.DataAccess.ToParameters(lstPrms);
            // success carries the integer that ExecuteCommand returns, passed to the client
            // unchanged.
            int iResult = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql, parameters, out errMsg);
            return Json(new { success = iResult });
        }
        /// <summary>
        /// 修改模块权限信息
        /// </summary>
        /// <param name="ModuleId"></param>
        /// <param name="ParentModuleId"></param>
        /// <param name="ModuleCode"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("edit")]
        public JsonResult editp(String ModuleId, String ParentModuleId, String ModuleCode, [FromBody]dynamic data)
        {
            if (data != null)
            {
                ModuleId = (string)data.ModuleId;
                ParentModuleId = (string)data.ParentModuleId;
                ModuleCode = (string)data.ModuleCode;
            }
            // Only ParentModuleId and ModuleCode change; the posted ModuleId selects the row to
            // update.
            string sql = "UPDATE CM_Permission " + 
                " SET ParentModuleId = @ParentModuleId,ModuleCode = @ModuleCode WHERE ModuleId= @ModuleId";
            string errMsg;
            List<List<object>> lstPrms = new List<List<object>>();
            lstPrms.Add(new List<object>() { "ModuleId", ModuleId });
            lstPrms.Add(new List<object>() { "ParentModuleId", ParentModuleId });
            lstPrms.Add(new List<object>() { "ModuleCode", ModuleCode });
            List<SqlParameter> parameters = TelnoNia.PublicLibrary.DataAccess.ToParameters(lstPrms);
            int iResult = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql, parameters, out errMsg);
            return Json(new { success = iResult });
        }

        /// <summary>
        /// 删除模块权限
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("delete")]
        public ActionResult Delete(string id)
        {
            //通过字段删除
            string sql = "DELETE FROM CM_Permission WHERE ModuleId = @ModuleId";
            // Every row whose ModuleId equals id is removed by this statement.
            List<List<object>> lstPrms = new List<List<object>>();
            lstPrms.Add(new List<object>() { "ModuleId", id });
            string errMsg = "";
            List<SqlParameter> parameters = TelnoNia.PublicLibrary.DataAccess.ToParameters(lstPrms);
            // As in the other writes, success returns the result of ExecuteCommand unchanged.
            int iResult = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql, parameters, out errMsg);
            return Json(new { success = iResult });
        }

        /// <summary>
        /// 加载模块权限
        /// </summary>
        /// <returns></returns>
        public IList<CM_Permission> GetTopPermissions()
        {
            IList<CM_Permission> CM_Permissions = new List<CM_Permission>(0);
            DataTable dt = new DataTable();
            string errMsg = string.Empty;
            // With these fixed values the page is rownum 1 to 100 (start 0, end 101), ordered by
            // ModuleId descending.
            int sortDirection = 1;
            int pageIndex = 1;
            int pageSize = 100;
            string sortStr = " desc ";
            if (sortDirection != 1)
                sortStr = " asc";
            int start = (pageIndex - 1) * pageSize;
            int end = start + 1 + pageSize;
            // Unlike Indexp, this query applies no filter, so it returns the first 100 rows of the
            // whole table.
            string sub_sql = "select * from (select A.*, row_number() over(" +
                " order by A.ModuleId " + sortStr + " ) " +
                " as rownum  " +
                " from CM_Permission A ) AAA " +
                " where AAA.rownum>" + start + " and AAA.rownum<" + end + " ";
            List<List<object>> lstPrms = new List<List<object>>();
            lstPrms.Add(new List<object>() { "ModuleId", 0 });
            bool bSuccess = TelnoNia.PublicLibrary.DataAccess.GetValues(sub_sql, ref dt, TelnoNia.PublicLibrary.DataAccess.ToParameters(lstPrms).ToArray(), ref errMsg);
            // When the read returns no rows, the caller receives the empty list created above.
            if (dt != null && dt.Rows.Count > 0)
            {
                CM_Permissions = ModelConvertHelper<CM_Permission>.ConvertToModel(dt, false);
            }
            return CM_Permissions;
        }

        /// <summary>
        /// 加载模块权限
        /// </summary>
        /// <returns></returns>
        public static IList<CM_Permission> GetPermissions()
        {
            // Declared static so that Indexp, and code with no controller instance, can load the
            // lookup set.
            IList<CM_Permission> CM_Permissions = new List<CM_Permission>(0);
            DataTable dt;
            string sortStr = " desc ";

            string errMsg;
            // Reads only ModuleId, ModuleCode and PermissionCode, ordered by Id descending, and
            // only the first page of 100 rows.
            dt = TelnoNia.PublicLibrary.DataAccess.GetDataTable("CM_Permission", "Id", "ModuleId,ModuleCode,PermissionCode", "", "", "Id" + sortStr, 1, 100, out errMsg);
            if (dt != null && dt.Rows.Count > 0)
            {
                CM_Permissions = ModelConvertHelper<CM_Permission>.ConvertToModel(dt, false);
            }
            return CM_Permissions;
        }
    }
}
