/*
 * Returns one page of balance rows, joined to organisation and goods records, for the
 * organisations linked to the logged-in staff member. Paging, sorting and filter values in a
 * posted body replace the bound ones. The filters become a parameterised WHERE fragment, and a
 * windowed query numbers the rows in the chosen sort order and returns the requested page as
 * Egbalance models. A second query counts every matching row over the same inner select and
 * parameters to give the total.
 */
using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using SupplierWeb.Codes;
using SupplierWeb.Codes.EF;
using SupplierWeb.Codes.Mvc;
using TelnoNia.PublicLibrary;
using PublicLibrary.Model;
using Common.Model;
using System.Data.SqlClient;
using System.Data.Common;

namespace SupplierWeb.Controllers
{
    ///  <summary>
    ///  StockController：库存
    /// 
    /// </summary>
    [Route("web/stock")]
    [ApiController]
    public class StockController : BaseController
    {
        
        public StockController(IMemoryCache cache, IApiClient client)
            : base(cache, client)
        {
        }


        #region 分拣模式
        /// <summary>
        /// 获取明细数据 
        /// </summary>
        [AuthPermission, Route("getData")]
        [HttpPost]
        public JsonResult GetData(string[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {

            // With no user id, the method returns result 0 and a not-logged-in message before any
            // query runs.
            string userId = getStaff("userid");
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { 
                    result = 0,
                    content = "没有登陆",
                    total=1,
                });
            }

            #region Json 转List 

            // This starts empty, so a body without filters keeps the default "1=1" WHERE clause.
            List<QueryFilter> miscellaneousFilters = new List<QueryFilter>();// 获取 复合查询条件
            if (data != null)
            {
                if (data.filters.Count > 0)
                {
                    miscellaneousFilters = JsonConvert.DeserializeObject<List<QueryFilter>>(JsonConvert.SerializeObject(data.filters));
                }

                // A posted body overrides the bound paging and sorting arguments, so it must carry
                // pageIndex, pageSize, sortField, sortDirection and sumFields.
                pageIndex = (int)data.pageIndex;
                pageSize = (int)data.pageSize;
                sortField = (string)data.sortField;
                sortDirection = (int)data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            
            #endregion

            // A sortDirection of 0 sorts ascending, and any other value sorts descending.
            string orderStr = sortDirection ==0?"asc":"desc";
            string resWhere = "1=1 ";
            List<SqlParameter> param = new List<SqlParameter>();

            // For example, pageIndex 2 and pageSize 20 give startRow 20 and endRow 41, and the
            // strict comparisons then keep rowNum 21 through 40.
            var startRow = (pageIndex - 1) * pageSize;
            var endRow = startRow + 1 + pageSize;

            if (miscellaneousFilters != null)
            {
                // This call replaces param with the filter parameters, so @stockUserId has to be
                // added after it.
                resWhere = QueryFilter.getFilterSqlParam(miscellaneousFilters.ToArray(), out param, new Egbalance(), "");
            }

            param.Add(new SqlParameter("@stockUserId", userId));
            // Non-word characters are removed because the sort column is concatenated into ORDER
            // BY.
            string safeSortField = Regex.Replace(sortField ?? "", @"[^\w]", "");

            DataTable dt = new DataTable();
            string sql1 = @"select * from ";

            // Joining OrgDoc and filtering on K_UserId limits the rows to organisations tied to
            // the current user.
            string sql2 = @"(select A.*,B.GoodsName,row_number() over (order by A." + safeSortField + " " + orderStr + ") as rowNum" +
             "  from  OgBalance A " +

             " left join OrgDoc A1 on A1.OrgId = A.OwnerId and A1.EntId = A.EntId"+
             " left join GoodsDoc B on B.GoodsId = A.GoodsId and B.EntId = A.EntId" +
             "  where 1=1 " +
             " and A.EntId = 'E1WB67UEYPG'" +
             " and A1.K_UserId = @stockUserId " +
             resWhere + " ) R";
            string sql3=string.Format(" where rowNum > {0} and rowNum < {1}", startRow, endRow);
            
            string error = null;
            TelnoNia.PublicLibrary.DataAccess.GetValues(sql1 + sql2 + sql3, ref dt,param.ToArray(), ref error);

            //转Model
            IList<Egbalance> egbills = new List<Egbalance>();
            // If the query returns nothing, egbills stays an empty list.
            if (dt != null && dt.Rows.Count > 0)
                egbills = ModelConvertHelper<Egbalance>.ConvertToModel(dt, false);

            string json = JsonConvert.SerializeObject(egbills);

            // The count reuses the inner select without the row window, and the same parameters,
            // so the total covers all filtered rows and not just this page.
            string sqlCount = "select count(1) from " + sql2;
            string countError = null;
            var total = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(sqlCount, param.ToArray(), ref countError);

            // sum is always returned as an empty object.
            return Json(new
            {
                rows = JsonConvert.DeserializeObject(json),
                sum =new { },//汇总
                total = total
            });
            

        }
        #endregion
    
    }
}
