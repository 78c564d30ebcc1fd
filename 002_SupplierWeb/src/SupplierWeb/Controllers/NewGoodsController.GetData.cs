/*
 * Returns one page of active goods as JSON, together with the total count. Values in a JSON body
 * replace the query-string arguments. Filters become a parameterised where clause through
 * QueryFilter.getFilterSqlParam, and the same clause and parameters feed both the page query and
 * the count query.
 */
using CoreEntity.Entity;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SupplierWeb.Codes.Mvc;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace SupplierWeb.Controllers
{
    public partial class NewGoodsController : BaseController
    {
        [AuthPermission]
        [HttpPost]
        [Route("getData")]
        public JsonResult GetData(string[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {
            var filterList = new List<PublicLibrary.Model.QueryFilter>();
            if (data != null)
            {
                // Filters are read only when the body holds at least one; otherwise the list stays
                // empty.
                if (data.filters.Count > 0)
                {
                    filterList = JsonConvert.DeserializeObject<List<PublicLibrary.Model.QueryFilter>>(JsonConvert.SerializeObject(data.filters));
                }
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            // The sort column is concatenated into the SQL, so only a plain identifier is kept and
            // anything else falls back to goodsId.
            if (string.IsNullOrEmpty(sortField) || !Regex.IsMatch(sortField, "^[A-Za-z_][A-Za-z0-9_]*$"))
                sortField = "goodsId";
            // sortDirection 0 sorts descending, and every other value sorts ascending.
            var desc = sortDirection == 0;
            var desString = " asc ";
            if (desc)
                desString = " desc ";
            var where = string.Empty;
            var paramList = new List<System.Data.SqlClient.SqlParameter>();
            var start = (pageIndex - 1) * pageSize;
            // Rows are kept when start < rowNum < end: pageIndex 2 and pageSize 10 give start 10
            // and end 21, which selects rows 11 to 20.
            var end = start + 1 + pageSize;
            var dt = new System.Data.DataTable();
            // 拼湊搜尋條件
            if (filterList != null)
            {
                where = PublicLibrary.Model.QueryFilter.getFilterSqlParam(filterList.ToArray(), out paramList, new NewGood(), "");
            }
            // Every row gets the same fixed goodsCode text.
            var sql = "select * from (select *,row_number() over (order by C." + sortField + " " + desString + ") as rowNum from (select A.goodsId,A.goodsName,'有编码' as goodsCode,A.goodsSpec,A.manufacturer,B.StdCode,B.FirstSupp,B.ApprovalNo from GOODSDOC A left join GOODSATTR B on A.GoodsId = B.GoodsId and B.EntId = A.EntId where 1 = 1  and A.Beactive = 'Y' " + where + ") C " + string.Format(") R where rowNum > {0} and rowNum < {1}", start, end);
            string info = null;
            TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref dt, paramList.ToArray(), ref info);
            IList<NewGood> goods = new List<NewGood>();
            if (dt != null && dt.Rows.Count > 0)
            {
                goods = Common.Model.ModelConvertHelper<NewGood>.ConvertToModel(dt, false);
            }
            // Serialising and then parsing the list turns the models into plain JSON values for
            // the reply.
            var json = JsonConvert.SerializeObject(goods);
            var countSql = "select count(1) from (select * from (select A.*,B.StdCode,B.FirstSupp,B.ApprovalNo from GOODSDOC A left join GOODSATTR B on A.GoodsId = B.GoodsId  and B.EntId = A.EntId where 1 = 1   and A.Beactive = 'Y' " + where + ") C ) R";
            string countErrMsg = null;
            var count = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(countSql, paramList.ToArray(), ref countErrMsg);
            // mes carries any error text from the page query.
            return Json(new
            {
                data = JsonConvert.DeserializeObject(json),
                groupSums = new object(),
                totalCount = count,
                mes = info
            });
        }
    }
}
