/*
 * Serves the purchase plan pages over HTTP. Two POST endpoints return paged, sorted, filtered
 * grids, one of plan headers (PurPlanMT) and one of plan lines (PurPlanDT); GET endpoints return
 * dropdown option lists or plain views. Each grid endpoint builds its WHERE clause and
 * SqlParameter list from the client filters and rewrites field names that belong to joined tables
 * onto the right alias. It then wraps a row_number() query to cut out one page and runs the same
 * inner query again under count(*) to get the total. The results go back as JSON holding rows, an
 * empty pageChange object and total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Common.Model;
using CoreEntity.DAL;
using CoreEntity.Entity;
using log4net;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using PublicLibrary.Model;
using SupplierWeb.Codes.Mvc;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    [Route("web/purchaseplan")]
    public class PurchasePlanController : Controller
    {
        public PurchasePlanController()
        {
        }

        /// <summary>
        /// 采购计划列表
        /// </summary>
        /// <returns>The index.</returns>
        /// <param name="filters">Filters.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="sortField">Sort field.</param>
        /// <param name="sortDirection">Sort direction.</param>
        /// <param name="sumFields">Sum fields.</param>
        /// <param name="data">Data.</param>
        [AuthPermission]
        [HttpPost("index")]
        public JsonResult index(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {
            // A JSON body, when given, overrides all six values bound from the request. The
            // filters and sumFields tokens are converted with ToObject, and the scalars by dynamic
            // conversion.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            // The sort field is concatenated into the SQL text rather than passed as a parameter,
            // so every character except letters, digits and underscore is stripped; for example
            // "GoodsName desc" becomes "GoodsNamedesc". A null field becomes empty.
            sortField = Regex.Replace(sortField ?? string.Empty, "[^A-Za-z0-9_]", string.Empty);

            List<SqlParameter> listParams = new List<SqlParameter>();
            // getFilterSqlParam prefixes filter fields with "A." and fills listParams. The Replace
            // calls that follow move names that are not PurPlanMT columns onto the join alias that
            // supplies them: B and C for the two account names, E for the business name. They also
            // swap IsPrepayI for its CASE expression, because a select alias cannot be referenced
            // in WHERE.
            string whereStr = QueryFilter.getFilterSqlParam(filters, out listParams, new PurPlanMTExt(), "A.");
            whereStr = whereStr.Replace("A.AccountRealName", "B.AccountRealName");
            whereStr = whereStr.Replace("A.PurRealName", "C.AccountRealName");
            whereStr = whereStr.Replace("A.BusinessName", "E.BusinessName");
            whereStr = whereStr.Replace("A.IsPrepayI", " Case A.IsPrepay When 'Y' Then 1 Else 0 End ");
            // The sort field gets the same prefix and remapping so that it can be used inside the
            // OVER clause, where the IsPrepayI alias is not visible either.
            sortField = "A." + sortField;
            sortField = sortField.Replace("A.AccountRealName", "B.AccountRealName");
            sortField = sortField.Replace("A.PurRealName", "C.AccountRealName");
            sortField = sortField.Replace("A.BusinessName", "E.BusinessName");
            sortField = sortField.Replace("A.IsPrepayI", " Case A.IsPrepay When 'Y' Then 1 Else 0 End ");
            DataTable dt = new DataTable();
            string message = string.Empty;
            string orderDirection = " desc ";

            // A sortDirection of 1 sorts descending; any other value, including 0, sorts
            // ascending.
            if (sortDirection != 1)
            {
                orderDirection = " asc";
            }

            // Both bounds are exclusive. pageIndex 2 with pageSize 20 gives start 20 and end 41,
            // so rows with rownum 21 to 40 are returned.
            int start = (pageIndex - 1) * pageSize;
            int end = start + 1 + pageSize;
            string preSql = "select * from (";
            // The inner query numbers every matching row in the requested order. It ends with
            // ")AAA" so that both the paging wrapper and the count query can close over it.
            string sql = "select A.*,Case A.IsPrepay When 'Y' Then 1 Else 0 End as IsPrepayI,"
                    + "B.AccountRealName,C.AccountRealName as PurRealName,E.BusinessName,"
                    + "row_number() over(  "
                    + " order by " + sortField + " " + orderDirection + " )  as rownum "
                    + " from  PurPlanMT A "
                    + " left join sup_Account B on A.SaleManId=B.PurStaffId "
                    + " left join sup_Account C on A.PurObj=C.Id "
                    + " left join  BusinessDoc E on E.BusinessId=A.SuppliersId and E.Is_Supp = 'Y' and E.EntId = 'E1WB67UEYPG' "
                    + " where 1=1 " + whereStr + ")AAA";
            string afterSql = " where AAA.rownum>" + start + " and AAA.rownum<" + end;
            string tableSql = preSql + sql + afterSql;
            bool flag = DataAccess.GetValues(tableSql, ref dt, listParams.ToArray(), ref message);

            IList<PurPlanMTExt> purPlanMTList = new List<PurPlanMTExt>();
            // When dt comes back null or with no rows, the response carries an empty rows array.
            if (dt != null && dt.Rows.Count > 0)
            {
                purPlanMTList = ModelConvertHelper<PurPlanMTExt>.ConvertToModel(dt, false);
            }

            string countError = null;
            // Prepending to sql gives "select count(*) from (...)AAA" over the unpaged inner
            // query, so total counts all matching rows rather than just this page. It reuses the
            // same parameters.
            string countTableSql = "select count(*) from (" + sql;
            long all = DataAccess.GetRowCountDefine(countTableSql, listParams.ToArray(), ref countError);

            var timeConvert = new IsoDateTimeConverter
            {
                DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss"
            };
            // Serializing with the converter turns dates into "yyyy-MM-dd HH:mm:ss" strings.
            // Deserializing without a type yields a token tree holding those strings, and that
            // tree is what rows carries.
            string arrObj = JsonConvert.SerializeObject(purPlanMTList, timeConvert);

            return Json(new
            {
                rows = JsonConvert.DeserializeObject(arrObj),
                pageChange = new
                {

                },
                total = all
            });
        }

        /// <summary>
        /// 采购计划列表dt
        /// </summary>
        /// <returns>The index.</returns>
        /// <param name="filters">Filters.</param>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="pageSize">Page size.</param>
        /// <param name="sortField">Sort field.</param>
        /// <param name="sortDirection">Sort direction.</param>
        /// <param name="sumFields">Sum fields.</param>
        /// <param name="data">Data.</param>
        [AuthPermission]
        [HttpPost("dt")]
        public JsonResult dt(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {
            // Body handling is the same as in index: a JSON body replaces every bound parameter.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            sortField = Regex.Replace(sortField ?? string.Empty, "[^A-Za-z0-9_]", string.Empty);

            List<SqlParameter> listParams = new List<SqlParameter>();
            // Filters are built against PurPlanDtExt. Names from the joined tables move to their
            // aliases: B and D for the account names reached through header C, F for the goods
            // name and C for the bill state. UniKey becomes the concat of BillNo and BillSn that
            // defines it.
            string whereStr = QueryFilter.getFilterSqlParam(filters, out listParams, new PurPlanDtExt(), "A.");
            whereStr = whereStr.Replace("A.AccountRealName", "B.AccountRealName");
            whereStr = whereStr.Replace("A.PurRealName", "D.AccountRealName");
			whereStr = whereStr.Replace("A.GoodsName", "F.GoodsName");
            whereStr = whereStr.Replace("A.UniKey", "concat(A.BillNo, A.BillSn)");
            whereStr = whereStr.Replace("A.BillState", "C.BillState");
            // The sort field is remapped the same way; UniKey is replaced first, before the other
            // names.
            sortField = "A." + sortField;
            sortField = sortField.Replace("A.UniKey", "concat(A.BillNo, A.BillSn)");
            sortField = sortField.Replace("A.AccountRealName", "B.AccountRealName");
            sortField = sortField.Replace("A.PurRealName", "D.AccountRealName");
            sortField = sortField.Replace("A.GoodsName", "F.GoodsName");
            sortField = sortField.Replace("A.BillState", "C.BillState");
            DataTable dt = new DataTable();
            string message = string.Empty;
            string orderDirection = " desc ";

            if (sortDirection != 1)
            {
                orderDirection = " asc";
            }

            // The paging bounds are exclusive, as in index: pageIndex 1 with pageSize 10 gives
            // start 0 and end 11, so rownum 1 to 10 is returned.
            int start = (pageIndex - 1) * pageSize;
            int end = start + 1 + pageSize;
            string preSql = "select * from (";
            // Lines are joined to their header C on BillNo and EntId, and both account joins go
            // through C's SaleManId and PurObj. A line whose header is not found therefore gets
            // null names and a null bill state.
            string sql = "select A.*, concat(A.BillNo ,A.BillSn) as UniKey, B.AccountRealName , D.AccountRealName as PurRealName, F.GoodsName, C.BillState,"
                    + "row_number() over(  "
                    + " order by " + sortField + " " + orderDirection + " )  as rownum "
                    + " from  PurPlanDT A "
                    + " left join PurPlanMT C on C.BillNo=A.BillNo and C.EntId = A.EntId "
                    + " left join sup_Account B on C.SaleManId=B.PurStaffId "
                    + " left join sup_Account D on C.PurObj=D.Id "
                    + " left join  GoodsDOC F on F.GoodsId=A.GoodsId and F.EntId = 'E1WB67UEYPG' "
                    + " where 1=1 " + whereStr + ")AAA";
            string afterSql = " where AAA.rownum>" + start + " and AAA.rownum<" + end;
            string tableSql = preSql + sql + afterSql;
            bool flag = DataAccess.GetValues(tableSql, ref dt, listParams.ToArray(), ref message);

            IList<PurPlanDtExt> purPlanDtList = new List<PurPlanDtExt>();
            if (dt != null && dt.Rows.Count > 0)
            {
                purPlanDtList = ModelConvertHelper<PurPlanDtExt>.ConvertToModel(dt, false);
            }

            string countError = null;
            // The count runs over the same unpaged inner query and parameters, so total covers
            // every matching line.
            string countTableSql = "select count(*) from (" + sql;
            long all = DataAccess.GetRowCountDefine(countTableSql, listParams.ToArray(), ref countError);

            var timeConvert = new IsoDateTimeConverter
            {
                DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss"
            };
            // Dates are flattened to the same string format as in index before the result goes
            // into rows.
            string arrObj = JsonConvert.SerializeObject(purPlanDtList, timeConvert);

            return Json(new
            {
                rows = JsonConvert.DeserializeObject(arrObj),
                pageChange = new
                {

                },
                total = all
            });
        }

        /// <summary>
        /// 采购计划--新建商品申请单
        /// </summary>
        /// <returns>The category.</returns>
        [AuthPermission]
        [HttpGet("newcategorydoc")]
        public ActionResult NewCategoryDoc(string echostr, string signature, string timestamp, string nonce)
        {
            // Renders the view for the new goods application page without a model.
            return View();
        }

        /// <summary>
        /// 采购计划--新建商品档案
        /// </summary>
        /// <returns>The category.</returns>
        [AuthPermission]
        [HttpGet("newcategory")]
        public ActionResult NewCategory(string echostr, string signature, string timestamp, string nonce)
        {
            // Renders the view for the new goods archive page without a model.
            return View();
        }

        /// <summary>
        /// 收货通知自动推送处理周期
        /// </summary>
        /// <returns>The mds.</returns>
        [HttpGet("receiptmds")]
        public JsonResult ReceiptMds()
        {
            // Returns the receipt push cycle options from PushRecordDAL unchanged as JSON.
            List<Option> modelsList = PushRecordDAL.getOptionReceipt();
            return Json(modelsList);
        }

        /// <summary>
        /// 供应商结算中心推送
        /// </summary>
        /// <returns>The mds.</returns>
        [HttpGet("centpaymds")]
        public JsonResult CentPayMds()
        {
            // Returns the settlement centre push options from PushRecordDAL unchanged as JSON.
            List<Option> modelsList = PushRecordDAL.getOptionCentPay();
            return Json(modelsList);
        }

        [HttpGet("orgs")]
        public JsonResult Orgs()
        {
            // Loads organisations for a fixed EntId value and maps each one to an Option with
            // ORGNAME as label and ORGID as value. An organisation whose BEACTIVE is "N" is still
            // listed but marked disabled.
            List<OrgDoc> modelsList = OrgDAL.getOrg("E1WB67UEYPG","");
            IList<Option> list = new List<Option>();
            foreach(OrgDoc t in modelsList)
            {
                Option o = new Option()
                {
                    label = t.ORGNAME,
                    value = t.ORGID,
                    disabled = t.BEACTIVE.Equals("N")
                };
                list.Add(o);
            }
            return Json(list);
        }
        [HttpGet("depts")]
        public JsonResult Depts()
        {
            // Departments get the same mapping as Orgs, with DEPARTMENT as label and DEPTID as
            // value; getDept takes no EntId argument.
            List<DeptDoc> modelsList = DeptDAL.getDept();
            IList<Option> list = new List<Option>();
            foreach (DeptDoc t in modelsList)
            {
                Option o = new Option()
                {
                    label = t.DEPARTMENT,
                    value = t.DEPTID,
                    disabled = t.BEACTIVE.Equals("N")
                };
                list.Add(o);
            }
            return Json(list);
        }
        [HttpGet("jsfsmds")]
        public JsonResult jsfsmds() {
            // Builds the settlement method list by hand and returns it in insertion order. The
            // values are the strings "1" to "5" followed by "7".
            List<Option> modelsList = new List<Option>(7);
            Dictionary<int, Option> map = new Dictionary<int, Option>();
            Option option=new Option();
            option.label = "月结公账";
            option.value = "1";
            map.Add(1,option);
            modelsList.Add(option);
            Option option1 = new Option();
            option1.label = "货到公账";
            option1.value = "2";
            map.Add(2, option1);
            modelsList.Add(option1);
            Option option2 = new Option();
            option2.label = "批结";
            option2.value = "3";
            map.Add(3, option2);
            modelsList.Add(option2);
            Option option3 = new Option();
            option3.label = "预付公账";
            option3.value = "4";
            map.Add(4, option3);
            modelsList.Add(option3);
            Option option4 = new Option();
            option4.label = "代销公账";
            option4.value = "5";
            map.Add(5, option4);
            modelsList.Add(option4);
            Option option5 = new Option();
            option5.label = "其他";
            option5.value = "7";
            map.Add(6, option5);
            modelsList.Add(option5);
            return Json(modelsList);
        }
    }
}
