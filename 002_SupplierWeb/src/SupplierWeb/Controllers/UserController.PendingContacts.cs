/*
 * Serves one page of filtered contact-and-goods push records, limited to goods that appear in the
 * push limit table. Request-body values replace the query-string paging, sort and filter
 * arguments. The filters become a SQL condition with parameters, which is spliced into one
 * windowed query that runs twice: once for the page rows and once for the total. The rows are
 * mapped to PushContactWithGoods models and returned as JSON with list, an empty sumRow and total.
 */
using PublicLibrary.Model;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using CoreEntity.DAL;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using TelnoNia.PublicLibrary;
using PublicLibrary;
using Microsoft.AspNetCore.DataProtection;
using System.Data;
using CoreEntity.Entity;
using SupplierWeb.Codes.Mvc;
using Common.Model;
using PublicLibrary.Common;

namespace SupplierWeb.Controllers
{
    public partial class UserController : BaseController
    {
        #region 待培训联系人中的特价商品

        /// <summary>
        /// 获取查询数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost, Route("pendingcontacts")]
        public JsonResult PendingContacts(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {

            // When a JSON body is posted, every value in it overrides the bound parameters.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            DataTable dt = new DataTable();
            string errorMsg = string.Empty;
            string sortStr = " desc ";
            // sortDirection 1 gives descending order by ContactCode; any other value gives
            // ascending.
            if (sortDirection != 1) sortStr = " asc";
            // Worked example: pageIndex 2 and pageSize 10 give beginIndex 10 and endIndex 21, so
            // the filter rownum>10 and rownum<21 keeps rows 11 to 20.
            int beginIndex = (pageIndex - 1) * pageSize;
            int endIndex = beginIndex + 1 + pageSize;
            List<System.Data.SqlClient.SqlParameter> sqlParams;
            string condition;

            // The same condition and parameter list feed both the page query and the count query.
            condition = QueryFilter.getFilterSqlParam(filters, out sqlParams, new PushContactWithGoods(), "");

            #region 未能培训联系人查询
            //先找到需要培训的商品集
            IList<PushContactWithGoods> pushGoodsList = new List<PushContactWithGoods>();
            long count = 0;
            // If this returns no rows, neither query runs, so the response has an empty list and
            // total 0.
            IList<PushStorLimit> pushStorLimit = PushRecordDAL.GetPushLimit("");
            if (pushStorLimit.Count > 0)
            {
                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(0);
                foreach (var item in pushStorLimit)
                {
                    list.Add(item.GoodsId);
                }
                string joinList = string.Join("','", list.ToArray());

                string sqlSelect = "select * from (";
                // The inner ROW_NUMBER keeps one row per GoodsId and ContactId pair: the row with
                // the latest Sysdates1, with ties going to the lowest LastPrice. The outer
                // row_number then numbers these rows for paging.
                string sqlSelectBehind = "select *, row_number() over(order by ContactCode " + sortStr + " )  as rownum  FROM(SELECT"
                + "   ROW_NUMBER() OVER(PARTITION  BY t1.GoodsId,t1.ContactId ORDER BY t1.Sysdates1 DESC,t1.LastPrice ASC) AS RNUM,"
                + "   * FROM"
                + "      sup_PushContactWithGoods t1 WHERE exists( select 1 from EVVIBEX.dbo.sup_PushStorLimit A"
                + "   where A.GoodsId = t1.GoodsId)" + condition + ") AS T "
                + " WHERE T.RNUM = 1)AAA";

                string sql = sqlSelect + sqlSelectBehind + " where AAA.rownum>" + beginIndex + " and AAA.rownum<" + endIndex + " ";

                bool isSuccess = DataAccess.GetValues(sql, ref dt, sqlParams.ToArray(), ref errorMsg);
                if (dt != null && dt.Rows.Count > 0)
                {
                    pushGoodsList = ModelConvertHelper<PushContactWithGoods>.ConvertToModel(dt, false);
                    // Each mapped row gets its AccountPassword from
                    // RandHelper.GenerateRandomCode(5).
                    foreach (PushContactWithGoods item in pushGoodsList)
                    {
                        item.AccountPassword = RandHelper.GenerateRandomCode(5);
                    }
                }

                // This wraps the unpaged subquery, so total counts all deduplicated rows, not just
                // the current page.
                string sqlRow = "select count(*) from (" + sqlSelectBehind;
                string countErrorMsg = null;
                count = DataAccess.GetRowCountDefine(sqlRow, sqlParams.ToArray(), ref countErrorMsg);

            }

            var timeConvert = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            // Serializing and then deserializing makes DateTime values leave as formatted strings.
            string res = JsonConvert.SerializeObject(pushGoodsList, new JsonConverter[] { timeConvert });
            return Json(new
            {
                list = JsonConvert.DeserializeObject(res),
                sumRow = new { },
                total = count
            });
            #endregion
        }
        #endregion
    }
}
