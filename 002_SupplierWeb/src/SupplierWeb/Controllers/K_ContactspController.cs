/*
 * Serves the kcontact web endpoints over the K_Contactsp table: a paged list joined to contact,
 * business, goods and staff names, a push-flag update, a multi-id delete, and two paged lists of
 * rows whose goods-and-contact pair occurs more than once. Each action binds its arguments from
 * the request, but a posted JSON body overwrites them. The list actions turn client filters into
 * parameterized SQL through QueryFilter and rewrite A.-prefixed names onto the joined tables. They
 * then run a page query and a separate count query with the same parameter list, and return Rows,
 * Summary and Total. The two write actions resolve the caller from a staff id before touching
 * data.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Caching.Memory;

using CoreEntity.DAL;
using CoreEntity.Entity;
using SupplierWeb.Codes.Mvc;
using PublicLibrary.Model;
using SupplierWeb.Codes;
using System.IO.Compression;
using Common;
using Common.Model;
using System.Data.SqlClient;
using TelnoNia;
using TelnoNia.PublicLibrary;
using System.Data;
using Newtonsoft.Json.Converters;


namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 数据源客户控制器
    /// </summary>
    ///
    [Route("web/kcontact")]
    public class K_ContactspController : BaseController
    {
        ConcurrentDictionary<int, Role> roleMap = new ConcurrentDictionary<int, Role>();

        /// <summary>
        /// 有参构造函数
        /// </summary>
        /// <param name="cache">缓存参数</param>
        /// <param name="client">APi调用参数</param>
        public K_ContactspController(IMemoryCache cache, IApiClient client) : base(cache, client) { }

        /// <summary>
        /// 获取联系人报价列表
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortField"></param>
        /// <param name="sortDirection"></param>
        /// <param name="sumFields"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        // POST: web/kcontact/index
        [HttpPost]
        [Route("index")]
        [AuthPermission()]
        public JsonResult index(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {
            String userId = getStaff("userid");

            String purStaffId = "";
            // Without a logged-in user id the action returns an empty page with Total 0 and runs
            // no query.
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { Rows = new string[] { }, Summary = new { }, Total = 0 });
            }
            else
            {
                purStaffId = StaffDocDAL.GetStaffId(userId);
            }

            // A JSON body takes precedence over query-bound values, so the filters, paging and
            // sorting all come from the body when one is posted.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<String[]>();
            }

            DataTable dtM = new DataTable();


            IList<K_Contactsp> recordsM = new List<K_Contactsp>(0);
            List<SqlParameter> sqlParamSaleM = new List<SqlParameter>();
            // Filter columns are first prefixed with A., the K_Contactsp alias. The Replace calls
            // below redirect names that live on joined tables: B is ContactDoc, C is BusinessDoc,
            // D is GoodsDoc and E is StaffDoc.
            string sqlFilterM = QueryFilter.getFilterSqlParam(filters, out sqlParamSaleM, new K_Contactsp(), "A.");
            sqlFilterM = sqlFilterM.Replace("A.Contact", "B.Contact");
            sqlFilterM = sqlFilterM.Replace("A.SuppliersName", "C.BusinessName");
            sqlFilterM = sqlFilterM.Replace("A.GoodsName", "D.GoodsName");
            sqlFilterM = sqlFilterM.Replace("A.GoodsCode", "D.GoodsCode");
            sqlFilterM = sqlFilterM.Replace("A.StaffName", "E.StaffName");
            // IsPush is not a stored column, so filters on it become the same CASE expression the
            // SELECT uses. PushFlag 'N' maps to 0, and any other value, including NULL, maps to 1.
            sqlFilterM = sqlFilterM.Replace("A.IsPush", "CASE A.PushFlag WHEN 'N' THEN 0 ELSE 1  END");

            // sortField is concatenated straight into ORDER BY. Only letters, digits and
            // underscores pass the check; a missing or non-matching value falls back to Id.
            if (string.IsNullOrEmpty(sortField) || !Regex.IsMatch(sortField, "^[A-Za-z0-9_]+$")) sortField = "Id";
            // The sort field gets the same alias rewriting as the filter, so sorting on a display
            // column such as SuppliersName orders by C.BusinessName.
            sortField = "A." + sortField;
            sortField = sortField.Replace("A.Contact", "B.Contact");
            sortField = sortField.Replace("A.SuppliersName", "C.BusinessName");
            sortField = sortField.Replace("A.GoodsName", "D.GoodsName");
            sortField = sortField.Replace("A.GoodsCode", "D.GoodsCode");
            sortField = sortField.Replace("A.StaffName", "E.StaffName");
            sortField = sortField.Replace("A.IsPush", "CASE A.PushFlag WHEN 'N' THEN 0 ELSE 1  END");

            // The parameter list is passed by reference, so whatever it holds after this call is
            // what both the page query and the count query receive.
            String sqlRuleM = LigerRM.Common.FilterTranslator.ruleSql(ref sqlParamSaleM);
            // Only sortDirection 1 sorts descending; 0, 2 or any other value sorts ascending.
            string sortOrder = " desc ";
            if (sortDirection != 1) sortOrder = " asc";

            // Row numbers start at 1 and both bounds are exclusive. For pageIndex 2 and pageSize
            // 10, startRowM is 10 and endPageIndexM is 21, so rows 11 through 20 are returned.
            int startRowM = (pageIndex - 1) * pageSize;
            int endPageIndexM = startRowM + 1 + pageSize;
            string strSqlM = "select * from ";
            // The inner query numbers every matching row by the chosen sort. The outer query wraps
            // it as AAA so the page can be cut by rownum.
            string strSelectM = "(select A.*,CASE A.PushFlag WHEN 'N' THEN 0 ELSE 1  END AS IsPush,C.BusinessName as SuppliersName,B.Contact,D.GoodsName,D.GoodsCode,E.StaffName,row_number() over(  order by " + sortField + " " + sortOrder + " )  as rownum from K_Contactsp as A left join ContactDoc B on B.ContactId = A.ContactId   and B.EntId = A.EntId left join BusinessDoc C on C.BusinessId = B.BusinessId  and C.EntId = B.EntId left join GoodsDoc D on D.GoodsId = A.GoodsId   and D.EntId = A.EntId left join StaffDoc E on E.StaffId = A.SaleManId  and E.EntId = A.EntId  where  1=1 " + sqlRuleM + sqlFilterM + ")AAA ";
            string sqlWhereM = " where AAA.rownum>" + startRowM + " and AAA.rownum<" + endPageIndexM + ""; //按行号取当前页数据

            string sErrMsgM = null;
            bool resultM = TelnoNia.PublicLibrary.DataAccess.GetValues(strSqlM + strSelectM + sqlWhereM, ref dtM, sqlParamSaleM.ToArray(), ref sErrMsgM);
            // When dtM is null or has no rows, recordsM stays the empty list created above, and
            // Rows serializes as an empty array.
            if (dtM != null && dtM.Rows.Count > 0)
            {
                recordsM = ModelConvertHelper<K_Contactsp>.ConvertToModel(dtM, false);
            }
            string sErrMsgAll = null;
            // The count runs over the same inner query with no rownum bounds. Total is therefore
            // the number of all matching rows, not the size of the page.
            long countM = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine("select count(Id) from " + strSelectM, sqlParamSaleM.ToArray(), ref sErrMsgAll);

            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();//时间格式转换器
            timeFormat.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";//带时间格式
            // Records are serialized with the yyyy-MM-dd HH:mm:ss date format and parsed back into
            // a generic JSON object, which becomes Rows in the response.
            var jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(recordsM, timeFormat);
            return Json(new
            {
                Rows = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonStr),
                Summary = new { },
                Total = countM,

            });
        }

        /// <summary>
        /// 设置推送标志
        /// </summary>
        /// <param name="staffId"></param>
        /// <param name="Id"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        // POST: web/kcontact/setpushflag
        [HttpPost]
        [Route("setpushflag")]
        [AuthPermission()]
        public JsonResult SePushFlag(string staffId, string Id, [FromBody] dynamic data)
        {
            // The staff id is resolved to a user id. An empty result returns the login-timeout
            // response with success 0, and no update runs.
            string sUserId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(sUserId))
            {
                return Json(new { success = 0, msg = "登陆超时", data = 1 });
            }
            // Convert.ToInt32 throws a FormatException if the resolved user id is not numeric.
            int UserId = Convert.ToInt32(sUserId);
            int IsPush = 0;

            // Body fields ID and IsPush override the bound Id and the default IsPush of 0.
            if (data != null)
            {
                Id = data.ID;
                IsPush = data.IsPush;
            }
            List<DataAccessCommand> commands = new List<DataAccessCommand>();
            string sql = "UPDATE K_Contactsp  SET   PushFlag =  @PushFlag WHERE Id = @Id ";

            string outMsg;
            List<List<object>> parameValues = new List<List<object>>();
            // The integer becomes a single-character flag: IsPush 0 stores 'N', while 1, 3 or -1
            // all store 'Y'.
            parameValues.Add(new List<object>() { "PushFlag", IsPush == 0 ? 'N' : 'Y' });//0为N 其他为Y
            parameValues.Add(new List<object>() { "Id", Id });


            var parameters = DataAccess.ToParameters(parameValues);
            commands.Add(new DataAccessCommand(sql, parameters, CommandType.Text, true));

            // The one update goes through the batch executor. Its boolean result is returned as
            // success, and its message as msg.
            bool result = DataAccess.ExecuteBatchCommands(commands, out outMsg);

            return Json(new { success = result, msg = outMsg });
        }

        /// <summary>
        /// 删除联系人报价
        /// </summary>
        /// <param name="staffId"></param>
        /// <param name="data"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        // POST: web/kcontact/delete
        [HttpPost]
        [Route("delete")]
        [AuthPermission()]
        public ActionResult Delete(String staffId, [FromBody] dynamic data, string ids = "")
        {
            // When no staffId is bound, the first value of the Sso-Token request header is used
            // instead, as long as that value is non-empty.
            if (staffId == null)
            {
                var ssoToken = this.Request.Headers["Sso-Token"]; // 'Sso-Token'是在请求header设置的key名称
                if (ssoToken.Count > 0)
                {
                    var value = ssoToken.ToArray();
                    if (value[0] != "")
                    {
                        staffId = value[0];
                    }
                }
            }
            string sUserId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(sUserId))
            {
                return Json(new { success = 0, msg = "登陆超时", data = 1 });
            }

            // A posted body's Id field replaces the ids query value.
            if (data != null) ids = data.Id;
            if (ids == "")
            {
                return (Json(new { success = 0, msg = "选择删除", data = 1 }));
            }
            else
            {
                // Ids are split on commas, empty entries are dropped and each id is trimmed. For
                // example, "5, 7,,9" yields @Id0='5', @Id1='7' and @Id2='9', giving one parameter
                // per id in the IN list.
                string[] idList = (ids ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                List < List<object>> parameValues = new List<List<object>>();
                List<string> paramNames = new List<string>();
                for (int i = 0; i < idList.Length; i++)
                {
                    paramNames.Add("@Id" + i);
                    parameValues.Add(new List<object>() { "Id" + i, idList[i].Trim() });
                }
                string  sql = "DELETE FROM K_Contactsp WHERE Id  in( " + string.Join(",", paramNames) + ")";
                string outMsg = "";
                var parameters = TelnoNia.PublicLibrary.DataAccess.ToParameters(parameValues);
                // success carries the integer returned by ExecuteCommand, not a boolean.
                int result = DataAccess.ExecuteCommand(sql, parameters, out outMsg);
                return Json(new { success = result, msg = outMsg });
            }
        }

        /// <summary>
        /// 标价列表
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortField"></param>
        /// <param name="sortDirection"></param>
        /// <param name="sumFields"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        // POST: web/kcontact/getDel
        [HttpPost]
        [Route("getDel")]
        [AuthPermission()]
        public ActionResult getDel(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {
            // As in index, a JSON body replaces the bound filters, paging and sorting. The sort
            // fields are read here, but the final ORDER BY below is fixed.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<String[]>();


            }

            IList<K_Contactsp> records = new List<K_Contactsp>(0);
            List<SqlParameter> sqlParamSale = new List<SqlParameter>();
            // Same alias rewriting as in index, so client filters on joined display columns hit
            // the joined tables.
            string sqlFilter = QueryFilter.getFilterSqlParam(filters, out sqlParamSale, new K_Contactsp(), "A.");
            sqlFilter = sqlFilter.Replace("A.Contact", "B.Contact");
            sqlFilter = sqlFilter.Replace("A.SuppliersName", "C.BusinessName");
            sqlFilter = sqlFilter.Replace("A.GoodsName", "D.GoodsName");
            sqlFilter = sqlFilter.Replace("A.GoodsCode", "D.GoodsCode");
            sqlFilter = sqlFilter.Replace("A.StaffName", "E.StaffName");
            sqlFilter = sqlFilter.Replace("A.IsPush", "CASE A.PushFlag WHEN 'N' THEN 0 ELSE 1  END");
            sqlFilter = sqlFilter.Replace("A.GoodsCode", "D.GoodsCode");
            sqlFilter = sqlFilter.Replace("A.StaffName", "E.StaffName");

            string sqlRule = LigerRM.Common.FilterTranslator.ruleSql(ref sqlParamSale);


            // The WHERE keeps only rows whose goodsid+contactid string is in a set of duplicated
            // pairs. Inside the subquery, rows with a non-empty contactid and salemanid are
            // numbered per goods-and-contact pair by ascending k_price, dates and ontime. Any pair
            // with two or more such rows has a row numbered 2, so its key enters the set. The
            // outer query then returns every A row carrying that key, including the first-numbered
            // one.
            string sqlWhere = " from k_contactsp A left join ContactDoc B on   B.ContactId = A.ContactId   and B.EntId = A.EntId  " +
        " left join BusinessDoc C on    C.BusinessId = B.BusinessId  and C.EntId = B.EntId  left join GoodsDoc D on  D.GoodsId = A.GoodsId   and D.EntId = A.EntId" +
        "  left join StaffDoc E on   E.StaffId = A.SaleManId  and E.EntId = A.EntId  where concat(A.goodsid, A.contactid)  in ( select concat(aa.goodsid, aa.contactid)  from( select ROW_NUMBER() OVER(PARTITION " +
        " BY t1.GoodsId, t1.contactid                 ORDER BY  t1.k_price ASC, t1.dates asc, t1.ontime asc) AS RNUM, *                                 from k_contactsp t1                                 where contactid != ''                                       and salemanid != ''  )aa  " +
        "left join goodsdoc b on aa.RNUM > 1 and b.goodsid = aa.goodsid and b.entid = aa.entid where aa.RNUM > 1)   " +
        sqlRule + sqlFilter;



            DataTable dt = new DataTable();

            string sErrMsg = null;
            // Ordering by goodsid then contactid places rows of the same pair next to each other.
            // OFFSET/FETCH pages the result: pageIndex 3 with pageSize 20 skips 40 rows and
            // returns the next 20.
            bool result = TelnoNia.PublicLibrary.DataAccess.GetValues("select   concat(A.goodsid, A.contactid) as goodsidContactid, A.*, CASE A.PushFlag WHEN 'N' THEN 0 ELSE 1  END AS IsPush, C.BusinessName as SuppliersName,B.Contact,D.GoodsName,D.GoodsCode,E.StaffName "
                + sqlWhere + " order by A.goodsid,A.contactid  "
                + string.Format(@"   OFFSET {0}  rows FETCH NEXT {1} rows only ", (pageIndex - 1) * pageSize, pageSize), ref dt, sqlParamSale.ToArray(), ref sErrMsg);

            // When dt is null or empty, records stays the empty list and Rows is an empty array.
            if (dt != null && dt.Rows.Count > 0)
            {
                records = ModelConvertHelper<K_Contactsp>.ConvertToModel(dt, false);
            }

            string sErrMsgAll = null;
            // The count reuses the same FROM and WHERE text without OFFSET/FETCH, so Total covers
            // every qualifying row.
            long count = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine("select count(1) " + sqlWhere, sqlParamSale.ToArray(), ref sErrMsgAll);

            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();//时间格式转换器
            timeFormat.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";//带时间格式
            var jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(records, timeFormat);
            return Json(new
            {
                Rows = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonStr),
                Summary = new { },
                Total = count,

            });
        }

        /// <summary>
        /// 标价列表
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortField"></param>
        /// <param name="sortDirection"></param>
        /// <param name="sumFields"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        // POST: web/kcontact/getDel1
        [HttpPost]
        [Route("getDel1")]
        [AuthPermission()]
        public ActionResult getDel1(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {
            // A JSON body again replaces the bound arguments, and the ORDER BY below is fixed
            // regardless of sortField.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<String[]>();


            }

            IList<K_Contactsp> records = new List<K_Contactsp>(0);
            List<SqlParameter> sqlParamSale = new List<SqlParameter>();
            string sqlFilter = QueryFilter.getFilterSqlParam(filters, out sqlParamSale, new K_Contactsp(), "A.");
            sqlFilter = sqlFilter.Replace("A.Contact", "B.Contact");
            sqlFilter = sqlFilter.Replace("A.SuppliersName", "C.BusinessName");
            sqlFilter = sqlFilter.Replace("A.GoodsName", "D.GoodsName");
            sqlFilter = sqlFilter.Replace("A.GoodsCode", "D.GoodsCode");
            sqlFilter = sqlFilter.Replace("A.StaffName", "E.StaffName");
            sqlFilter = sqlFilter.Replace("A.IsPush", "CASE A.PushFlag WHEN 'N' THEN 0 ELSE 1  END");
            sqlFilter = sqlFilter.Replace("A.GoodsCode", "D.GoodsCode");
            sqlFilter = sqlFilter.Replace("A.StaffName", "E.StaffName");
            // goodsidContactid exists only as a computed output column. Filters on it are
            // rewritten to the concat expression the SELECT uses to produce it.
            sqlFilter = sqlFilter.Replace("A.goodsidContactid", " concat(A.goodsid, A.contactid)");

            string sqlRule = LigerRM.Common.FilterTranslator.ruleSql(ref sqlParamSale);


            // The window here orders by dates, ontime and then k_price, but that only changes
            // which row of a pair is numbered 1. The set of pairs with an RNUM above 1 is the same
            // as in getDel: every pair with at least two rows having a non-empty contactid and
            // salemanid.
            string sqlWhere = " from k_contactsp A left join ContactDoc B on   B.ContactId = A.ContactId   and B.EntId = A.EntId  left join BusinessDoc C on    C.BusinessId = B.BusinessId  and C.EntId = B.EntId " +
                " left join GoodsDoc D on  D.GoodsId = A.GoodsId   and D.EntId = A.EntId  left join StaffDoc E on   E.StaffId = A.SaleManId  and E.EntId = A.EntId  where concat(A.goodsid, A.contactid)  in (  select  concat(aa.goodsid, aa.contactid) " +
                "from(  select ROW_NUMBER() OVER(PARTITION                  BY t1.GoodsId, t1.contactid                 ORDER BY t1.dates ASC, t1.ontime asc, t1.k_price ASC) AS RNUM, *                                 from k_contactsp t1    " +
        "                             where contactid != ''                                and salemanid != '' )AA" +
        "  where aa.RNUM > 1)   " +
        sqlRule + sqlFilter;



            DataTable dt = new DataTable();

            string sErrMsg = null;
            // Same projection, pair ordering and OFFSET/FETCH paging as getDel. For example,
            // pageIndex 1 with pageSize 50 skips 0 rows and returns up to 50.
            bool result = TelnoNia.PublicLibrary.DataAccess.GetValues("select   concat(A.goodsid, A.contactid) as goodsidContactid,A.*, CASE A.PushFlag WHEN 'N' THEN 0 ELSE 1  END AS IsPush, C.BusinessName as SuppliersName,B.Contact,D.GoodsName,D.GoodsCode,E.StaffName "
                + sqlWhere + " order by A.goodsid,A.contactid  "
                + string.Format(@"   OFFSET {0}  rows FETCH NEXT {1} rows only ", (pageIndex - 1) * pageSize, pageSize), ref dt, sqlParamSale.ToArray(), ref sErrMsg);

            if (dt != null && dt.Rows.Count > 0)
            {
                records = ModelConvertHelper<K_Contactsp>.ConvertToModel(dt, false);
            }

            string sErrMsgAll = null;
            // Total counts all rows matching the duplicate-pair condition and the client filters,
            // independent of the page requested.
            long count = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine("select count(1)  " + sqlWhere, sqlParamSale.ToArray(), ref sErrMsgAll);

            IsoDateTimeConverter timeFormat = new IsoDateTimeConverter();//时间格式转换器
            timeFormat.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";//带时间格式
            var jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(records, timeFormat);
            return Json(new
            {
                Rows = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonStr),
                Summary = new { },
                Total = count,

            });
        }

    }
}
