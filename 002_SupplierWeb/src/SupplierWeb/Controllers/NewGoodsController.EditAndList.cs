/*
 * Two supplier-web endpoints for new goods, both of which first resolve the caller's staffid to a
 * user id and refuse the request when none is found. Edit changes the count and price of one
 * sup_NEWGOOD row, but only where that row belongs to the resolved user. GetNewGoodsList reads
 * paging, sort and filter options from a loose JSON body and falls back to defaults for any option
 * that is absent. It builds one row_number subquery and uses it twice: once to fetch the requested
 * page and once to count every matching row.
 */
using CoreEntity.Entity;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using PublicLibrary.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using TelnoNia.PublicLibrary;
namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 新品管理控制器
    /// </summary>
    public partial class NewGoodsController : BaseController
    {

        /// <summary>
        /// 根据自增Id更新商品数量和价格
        /// </summary>
        /// <param name="staffid"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        [SupplierWeb.Codes.Mvc.AuthPermission]
        [Route("edit"), HttpPost]
        public JsonResult Edit(string staffid, [FromBody] NewGood entity)
        {
            var userid = getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { res = 0, msg = "没有登陆" });
            }
            // The userid condition limits the update to the caller's own rows, so an id owned by
            // another user matches zero rows and nothing changes.
            string updateSql = "update sup_NEWGOOD set Cnum=@Cnum,Price=@Price where id = @id and userid = @userid";
            var paras = new List<SqlParameter>();
            paras.Add(new SqlParameter("Cnum", entity.Cnum));
            paras.Add(new SqlParameter("Price", entity.Price));
            paras.Add(new SqlParameter("id", entity.Id));
            // int.Parse throws if the stored user id is not numeric.
            paras.Add(new SqlParameter("userid", int.Parse(userid)));
            var result = DataAccess.ExecuteCommand(updateSql, paras, out string msg);
            return Json(new { res = true, msg = msg });
        }



        /// <summary>
        /// 获取新品列表
        /// </summary>
        /// <param name="staffid">操作用户</param>
        /// <param name="data">查询条件:pageIndex第几页,pageSize每页大小,filters过滤条件,sortField排序字段,sortDirection排序方式(0升序,1降序),sumFields求和字段</param>
        /// <returns></returns>
        [SupplierWeb.Codes.Mvc.AuthPermission]
        [Route("getNewGoodsList"), HttpPost]
        public JsonResult GetNewGoodsList(string staffid, [FromBody] dynamic data)
        {
            var userid = getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { res = 0, msg = "没有登陆" });
            }
            List<QueryFilter> filters = new List<QueryFilter>();
            int pageIndex = 1;
            int pageSize = 15;
            string sortField = " Id ";
            int sortDirection = 0; //0升序 1降序
            string[] sumFields = null;
            if (data != null)
            {
                if (data.filters != null && data.filters.Count > 0)
                {
                    // Round-tripping through JSON turns the dynamic filters array into typed
                    // QueryFilter objects.
                    filters = JsonConvert.DeserializeObject<List<QueryFilter>>(JsonConvert.SerializeObject(data.filters));
                }
                if (data.pageIndex != null)
                {
                    pageIndex = data.pageIndex;
                }
                if (data.pageSize != null)
                {
                    pageSize = data.pageSize;
                }
                if (!string.IsNullOrEmpty((string)data.sortField))
                {
                    sortField = data.sortField;
                }
                if (data.sortDirection != null)
                {
                    sortDirection = data.sortDirection;
                }
                if (data.sumFields != null)
                {
                    sumFields = (data.sumFields).ToObject<string[]>();
                }
            }
            // The sort field is put straight into the SQL text, so it is reset to Id unless it is
            // a single identifier of letters, digits and underscores.
            if (!Regex.IsMatch(sortField.Trim(), "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                sortField = " Id ";
            }
            // Only 0 gives ascending order; any other value, such as 1 or 2, gives descending.
            bool isDesc = sortDirection == 0 ? false : true;
            string sort = "asc";
            if (isDesc)
                sort = "desc";
            string strWhere = string.Empty; //过滤条件
            List<SqlParameter> paras = new List<SqlParameter>();  //过滤条件
            // For example, pageIndex 2 and pageSize 15 give start 15 and end 31, and the window
            // rowNum > 15 and rowNum < 31 keeps rows 16 to 30.
            int start = (pageIndex - 1) * pageSize; //分页起始位置
            int end = start + 1 + pageSize;  //分页截止位置
            DataTable dtSource = new DataTable();
            if (filters != null)
            {
                strWhere = QueryFilter.getFilterSqlParam(filters.ToArray(), out paras, (new NewGood2()), "A.");  //获取过滤条件

                // Suppliers is only an alias for B.BusinessName inside the inner select, and SQL
                // cannot refer to such an alias in its own WHERE or OVER clause, so the real
                // column is used instead.
                strWhere = strWhere.Replace("A.Suppliers", "B.BusinessName");
            }
            // The sort field gets the same alias rewrite as the filter, because ORDER BY inside
            // row_number runs in that same select.
            sortField = "A." + sortField;
            sortField = sortField.Replace("A.Suppliers", "B.BusinessName");
            string strSql = "select  *  from ";
            string fromSql = @"(select A.Id,A.approvalNo,A.goodsName,A.goodsId,case A.GoodsCode when 0 then '0' else '有编码'end as goodsCode1,A.goodsSpec,A.manufacturer,A.SuppliersId,A.Price,A.ActPrice,A.Cnum,A.Comment4sup,A.Comment4pur,A.CreateDate,B.BusinessName  as Suppliers,row_number() over (order by " + sortField + @" "
                          + sort + @") as rowNum from sup_NEWGOOD A left join BUSINESSDOC B on B.BusinessId=A.SuppliersId  where 1 = 1 and A.userid = @userid and A.state = 1 " + strWhere + ") R";

            string allWhere = string.Format(" where rowNum > {0} and rowNum < {1}", start, end);
            // The userid parameter goes into the same list as the filter parameters, because the
            // page query and the count query both read from this list.
            paras.Add(new SqlParameter("userid", int.Parse(userid))); //操作用户ID
            string msg = null;
            DataAccess.GetValues(strSql + fromSql + allWhere, ref dtSource, paras.ToArray(), ref msg);

            IList<NewGood> entities = new List<NewGood>();
            if (dtSource != null && dtSource.Rows.Count > 0)  //如果数据不为空
            {
                entities = Common.Model.ModelConvertHelper<NewGood>.ConvertToModel(dtSource, false);
            }
            // The count wraps the same subquery without the rowNum window, so it gives the total
            // of all filtered rows rather than just this page.
            string sqlCount = "select count(1) from " + fromSql;
            long count = DataAccess.GetRowCountDefine(sqlCount, paras.ToArray(), ref msg); //获取总数量
            // DefaultContractResolver writes property names as they are declared. The JSON is then
            // parsed back into an untyped object, and that object is what goes into the response.
            var setting = new JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver() };
            string json = JsonConvert.SerializeObject(entities, setting);
            return Json(new { data = JsonConvert.DeserializeObject(json), sumData = (new { }), totalCount = count });
        }
    }
}
