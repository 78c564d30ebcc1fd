/*
 * Serves supplier payment-plan endpoints under web/payplan: one action turns selected payable
 * documents into payment plans, and three actions return paged rows from PlanMT, PlanBillDT and
 * PlanGoodsDT. The add action reads the JSON body, looks up the sales person of the first document
 * and the caller's organization, then groups the documents by sales person and hands each group to
 * PlanMTDAL.addPayPlan. The three list actions share one shape: body values replace the
 * query-string paging arguments, filters become a SQL condition with parameters on alias C, a
 * row_number window cuts out the page, and a second count query over the same condition gives the
 * total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization.Infrastructure;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using JCSoft.WX.Framework;
using JCSoft.WX.Framework.Api;
using SupplierWeb.Codes.Mvc;
using log4net;
using Newtonsoft.Json;
using PublicLibrary.Model;
using Common.Model;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using TelnoNia.PublicLibrary;
using CoreEntity.Entity;
using CoreEntity.DAL;
namespace SupplierWeb.Controllers
{
    //供应商供货计划接口
    [Route("web/payplan")]
    [ApiController]
    public class PayPlanController : BaseController
    {
        /// <summary>
        /// The cache and API client are only passed on to BaseController; this class keeps no state
        /// of its own.
        /// </summary>
        public PayPlanController(IMemoryCache cache, IApiClient client)
        : base(cache, client)
        {

        }

         //根据开票计划制付款计划
        [AuthPermission]
        [HttpPost, Route("add")]
        public JsonResult add([FromBody]  dynamic data,Int32 IsDelete = 0)
        {

            // SaleManId starts empty and is filled from PurInMT below; it is the fallback for any
            // document that arrives without its own SaleManId.
            string SaleManId = string.Empty;
            string ContactId = string.Empty;
            string K_ContactId = string.Empty;
            string SuppliersId = string.Empty;
            decimal PTaxAmount =0;
            string Remark = string.Empty;
            string PayType = string.Empty;

            // Starts as an empty list so that a null body falls through to the "no payable
            // document selected" reply instead of failing later.
            List<APGoodsMT> apgoodsmt = new List<APGoodsMT>(0);
            if (data != null)
            {
                ContactId = data.ContactId;
                K_ContactId = data.K_ContactId;
                SuppliersId = data.SuppliersId;
                PTaxAmount = data.PTaxAmount;
                Remark = data.Remark;
                PayType = data.PayType;
                if (data.apgoodsmt != null)
                {
                    // Serializing the dynamic body node and deserializing it again turns it into a
                    // typed List<APGoodsMT> in one step.
                    dynamic apgoodsJson = JsonConvert.SerializeObject(data.apgoodsmt);
                    apgoodsmt = JsonConvert.DeserializeObject<List<APGoodsMT>>(apgoodsJson);
                }
                else
                {
                    // A missing apgoodsmt field is set to null here; the Count check below treats
                    // it the same as an empty list and returns the error reply.
                    apgoodsmt = null;
                }
            }

            string PlanId = string.Empty;
            string ErrMsg = "";
            APGoodsMT firstGoods = null;
            if (apgoodsmt != null && apgoodsmt.Count > 0)
            {
                firstGoods = apgoodsmt[0];
                DataTable saleManTable = new DataTable();
                // Only the first document's BillNo is looked up; a null BillNo is sent as DBNull.
                // If no row is found, SaleManId stays empty and documents without their own sales
                // person are grouped under the empty key.
                TelnoNia.PublicLibrary.DataAccess.GetValues("select SaleManId from PurInMT where BillNo = @BillNo", ref saleManTable, new SqlParameter[] { new SqlParameter("@BillNo", (object)apgoodsmt[0].BillNo ?? DBNull.Value) }, ref ErrMsg);
                if (saleManTable != null && saleManTable.Rows.Count > 0)
                {
                    SaleManId = saleManTable.Rows[0][0].ToString();
                }
            }
            else
            {
                return Json(new
                {
                    result = false,
                    msg = "没有选择应付单据"
                });
            }

            //当前用户所属组织
            string UserId = getStaff("userid");
            string orgSql = "Select OrgId From OrgDoc where EntId = 'E1WB67UEYPG' and OrgType = 5 and OrgCode like 'B%' and K_UserId= @K_UserId";
            // Default organization used when the current user has no matching OrgDoc row or the
            // first column is DBNull; otherwise the first row's OrgId replaces it.
            string OrgId = "O2M67J6MPI3";
            string OrgErrMsg = null;
            DataTable orgTable = new DataTable();
            TelnoNia.PublicLibrary.DataAccess.GetValues(orgSql, ref orgTable, new SqlParameter[] { new SqlParameter("@K_UserId", UserId ?? string.Empty) }, ref OrgErrMsg);
            if (orgTable != null && orgTable.Rows.Count > 0 && orgTable.Rows[0][0] != DBNull.Value)
            {
                OrgId = orgTable.Rows[0][0].ToString();
            }

            //按业务员分组
            Dictionary<string, List<APGoodsMT>> groups = new Dictionary<string, List<APGoodsMT>>();
            // Groups documents by sales person so that each group goes into its own addPayPlan
            // call. For example, documents with sales persons A, null and A (with the looked-up
            // value B) give group A with two documents and group B with one.
            foreach (APGoodsMT goods in apgoodsmt)
            {
                // Writes the fallback back into the document itself, so the value passed as
                // group[0].SaleManId below matches the dictionary key.
                goods.SaleManId = goods.SaleManId ?? SaleManId;
                if (groups.ContainsKey(goods.SaleManId))
                {
                    groups[goods.SaleManId].Add(goods);
                }
                else
                {
                    groups.Add(goods.SaleManId, new List<APGoodsMT> { goods });
                }
            }

            bool result = false;
            foreach (string key in groups.Keys)
            {
                List<APGoodsMT> group = groups[key];
                // EntId, OrgId and DeptId come from the first selected document for every group,
                // while OrgId from OrgDoc is passed separately. PlanId is overwritten on each
                // call, so the reply carries the id from the last call made.
                result = PlanMTDAL.addPayPlan(group[0].SaleManId, ContactId, K_ContactId, SuppliersId, 0, Remark, PayType, group, out PlanId, firstGoods.EntId, firstGoods.OrgId, firstGoods.DeptId, OrgId);
                // Stops at the first group that fails; groups already saved are not touched again
                // here, and result reports false.
                if (!result) break;
            }
            // msg carries the error text from the PurInMT lookup, not from addPayPlan.
            return Json(new
            {
                result = result,
                planid = PlanId,
                msg = ErrMsg
            });

        }

        /// <summary>
        /// filters, pageIndex, pageSize, sortField, sortDirection and sumFields can come from the
        /// query string, but when a body is present its values replace them. sumFields is read but
        /// not used in the queries.
        /// </summary>
        [HttpPost, Route("getData")]
        public JsonResult GetData(String[] filters, Int32 pageIndex, Int32 pageSize, string sortField, int sortDirection, String[] sumFields, [FromBody]dynamic data)
        {
            List<QueryFilter> queryFilters = new List<QueryFilter>();
            if (data != null)
            {
                if (data.filters != null && data.filters.Count > 0)
                {
                    dynamic filtersdata = JsonConvert.SerializeObject(data.filters);
                    //反序列化
                    queryFilters = JsonConvert.DeserializeObject<List<QueryFilter>>(filtersdata);
                }

                // These reads happen whenever the body is not null, so a body without these fields
                // replaces the query-string values with the body's missing values.
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            // sortDirection 0 means descending; any other value, including 1 or -1, sorts
            // ascending.
            bool IsDesc = sortDirection == 0 ? true : false;
            String Filter = string.Empty;
            List<SqlParameter> Sqlparam = new List<SqlParameter>(0);
            // Gives an exclusive window on rowNum. For example, pageIndex 2 and pageSize 20 give
            // startRow 20 and endRow 41, so rows 21 to 40 are returned; pageIndex 1 gives rows 1
            // to pageSize.
            int startRow = (pageIndex - 1) * pageSize;
            int endRow = startRow + 1 + pageSize;
            string ErrMsg = null;
            DataTable dt = new DataTable();
            if(queryFilters!=null)
            {
                // The sample PlanMT instance and the "C." prefix go to getFilterSqlParam, which
                // returns the condition text appended after "where 1 = 1" and fills Sqlparam with
                // the values it refers to.
                Filter = QueryFilter.getFilterSqlParam(queryFilters.ToArray(), out Sqlparam, new PlanMT(),"C.");
            }

            // Every character that is not a letter, digit or underscore is removed before the name
            // is placed into the SQL text. For example, "BillNo desc;" becomes "C.BillNodesc".
            sortField = "C." + Regex.Replace(sortField ?? string.Empty, @"[^\w]", "");
            // The inner query numbers all filtered rows in the requested order and the outer query
            // keeps only the page window; the columns include the extra rowNum.
            string strSql = "select * from (select *,row_number() over (order by " + sortField + " " + (IsDesc ? "desc" : "asc") + ") as rowNum from  PlanMT C where 1 = 1 " + Filter + ") R" + string.Format(" where rowNum > {0} and rowNum < {1}", startRow, endRow);
            TelnoNia.PublicLibrary.DataAccess.GetValues(strSql, ref dt, Sqlparam.ToArray(), ref ErrMsg);
            IList<PlanMT> pageRows = new List<PlanMT>();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Columns are mapped onto PlanMT objects; an empty page leaves an empty list
                // rather than null.
                pageRows = ModelConvertHelper<PlanMT>.ConvertToModel(dt);
            }
             //计算总计的数据
            string countSql = "select count(1) from (select * from PlanMT C where 1 = 1 " + Filter + ") R";
            string CountErrMsg = null;
            // Reuses the same filter text and a new array of the same parameters so that the total
            // matches the paged query's condition. The count's own error text is not placed in the
            // reply.
            long totalCount = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(countSql, Sqlparam.ToArray(), ref CountErrMsg);
            // footer is always an empty object, and total is the filtered count for the pager.
            return Json(new
            {
                rows = pageRows,
                footer = new { },
                total = totalCount, //总数
                errMsg = ErrMsg
            });
        }

        /// <summary>
        /// Same paging, filtering and sorting flow as GetData, run against PlanBillDT; filters are
        /// resolved against a PlanBillDT sample.
        /// </summary>
        [HttpPost, Route("getDataBill")]
        public JsonResult GetDataBill(String[] filters, Int32 pageIndex, Int32 pageSize, string sortField, int sortDirection, String[] sumFields, [FromBody]dynamic data)
        {
            List<QueryFilter> queryFilters = new List<QueryFilter>();
            if (data != null)
            {
                if (data.filters != null && data.filters.Count > 0)
                {
                    dynamic filtersdata = JsonConvert.SerializeObject(data.filters);
                    //反序列化
                    queryFilters = JsonConvert.DeserializeObject<List<QueryFilter>>(filtersdata);
                }

                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            bool IsDesc = sortDirection == 0 ? true : false;
            String Filter = string.Empty;
            List<SqlParameter> Sqlparam = new List<SqlParameter>(0);
            int startRow = (pageIndex - 1) * pageSize;
            int endRow = startRow + 1 + pageSize;
            string ErrMsg = null;
            DataTable dt = new DataTable();
            if(queryFilters!=null)
            {
                // The PlanBillDT sample instance is passed so that filter fields are resolved
                // against that entity.
                Filter = QueryFilter.getFilterSqlParam(queryFilters.ToArray(), out Sqlparam, new PlanBillDT(),"C.");
            }

            sortField = "C." + Regex.Replace(sortField ?? string.Empty, @"[^\w]", "");
            string strSql = "select * from (select *,row_number() over (order by " + sortField + " " + (IsDesc ? "desc" : "asc") + ") as rowNum from  PlanBillDT C where 1 = 1 " + Filter + ") R" + string.Format(" where rowNum > {0} and rowNum < {1}", startRow, endRow);
            TelnoNia.PublicLibrary.DataAccess.GetValues(strSql, ref dt, Sqlparam.ToArray(), ref ErrMsg);
            IList<PlanBillDT> pageRows = new List<PlanBillDT>();
            if (dt != null && dt.Rows.Count > 0)
            {
                pageRows = ModelConvertHelper<PlanBillDT>.ConvertToModel(dt);
            }
             //计算总计的数据
            string countSql = "select count(1) from (select * from PlanBillDT C where 1 = 1 " + Filter + ") R";
            string CountErrMsg = null;
            long totalCount = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(countSql, Sqlparam.ToArray(), ref CountErrMsg);
            return Json(new
            {
                rows = pageRows,
                footer = new { },
                total = totalCount, //总数
                errMsg = ErrMsg
            });
        }

        /// <summary>
        /// Same paging, filtering and sorting flow as GetData, run against PlanGoodsDT and mapped
        /// to PlanGoodsDT rows.
        /// </summary>
        [HttpPost, Route("getDataDT")]
        public JsonResult GetDataDT(String[] filters, Int32 pageIndex, Int32 pageSize, string sortField, int sortDirection, String[] sumFields, [FromBody]dynamic data)
        {
            List<QueryFilter> queryFilters = new List<QueryFilter>();
            if (data != null)
            {
                if (data.filters != null && data.filters.Count > 0)
                {
                    dynamic filtersdata = JsonConvert.SerializeObject(data.filters);
                    //反序列化
                    queryFilters = JsonConvert.DeserializeObject<List<QueryFilter>>(filtersdata);
                }

                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            bool IsDesc = sortDirection == 0 ? true : false;
            String Filter = string.Empty;
            List<SqlParameter> Sqlparam = new List<SqlParameter>(0);
            int startRow = (pageIndex - 1) * pageSize;
            int endRow = startRow + 1 + pageSize;
            string ErrMsg = null;
            DataTable dt = new DataTable();
            if(queryFilters!=null)
            {
                // The PlanGoodsDT sample instance is passed so that filter fields are resolved
                // against that entity.
                Filter = QueryFilter.getFilterSqlParam(queryFilters.ToArray(), out Sqlparam, new PlanGoodsDT(),"C.");
            }

            sortField = "C." + Regex.Replace(sortField ?? string.Empty, @"[^\w]", "");
            string strSql = "select * from (select *,row_number() over (order by " + sortField + " " + (IsDesc ? "desc" : "asc") + ") as rowNum from  PlanGoodsDT C where 1 = 1 " + Filter + ") R" + string.Format(" where rowNum > {0} and rowNum < {1}", startRow, endRow);
            TelnoNia.PublicLibrary.DataAccess.GetValues(strSql, ref dt, Sqlparam.ToArray(), ref ErrMsg);
            IList<PlanGoodsDT> pageRows = new List<PlanGoodsDT>();
            if (dt != null && dt.Rows.Count > 0)
            {
                pageRows = ModelConvertHelper<PlanGoodsDT>.ConvertToModel(dt);
            }
             //计算总计的数据
            string countSql = "select count(1) from (select * from PlanGoodsDT C where 1 = 1 " + Filter + ") R";
            string CountErrMsg = null;
            long totalCount = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(countSql, Sqlparam.ToArray(), ref CountErrMsg);
            return Json(new
            {
                rows = pageRows,
                footer = new { },
                total = totalCount, //总数
                errMsg = ErrMsg
            });
        }
    


    }
}
