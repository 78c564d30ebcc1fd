/*
 * Serves the supplier finance pages under web/finance: a view action plus JSON endpoints that page
 * through invoice headers and invoice shipping records, insert and update shipping records, look
 * up a tracking code through KuaiDi100, and list the suppliers linked to the current user. The two
 * paging endpoints share one path. They read paging, sort and filter values from the JSON body
 * when one is sent. QueryFilter and FilterTranslator turn the filters into a WHERE fragment plus
 * SqlParameters. A row_number() query fetches one page through DataAccess.GetValues, and the same
 * inner query, wrapped in count(1), gives the total. Rows are mapped to models by
 * ModelConvertHelper and returned as Rows, SumFieldResult and Total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using LigerRM.Common;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using PublicLibrary;
using PublicLibrary.Model;
using SupplierWeb.Codes.Mvc;
using SupplierWeb.Codes.EF;

namespace SupplierWeb.Controllers
{
    [Route("web/finance")]
    public class FinaceController : BaseController
    {
        //这的基类的构造函数有参数,需重写一下
        public FinaceController(Microsoft.Extensions.Caching.Memory.IMemoryCache cache, JCSoft.WX.Framework.Api.IApiClient client) : base(cache, client)
        {
        }


        /// <summary>
        /// 渲染开票管理页面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("orderinvoice")]
        public ActionResult OrderInvoice(string echostr, string signature, string timestamp, string nonce)
        {
            return View();
        }

        /// <summary>
        /// 排序字段只允许为普通列名
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private static bool IsSafeSortField(string field)
        {
            // Accepts only a letter or underscore followed by letters, digits or underscores. For
            // example, "BillNo" passes, while "BillNo desc", "A.Id" or an empty string fail.
            // Callers then fall back to a default column, because the value is pasted into ORDER
            // BY as text.
            return !string.IsNullOrEmpty(field) && System.Text.RegularExpressions.Regex.IsMatch(field, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

 
        /// <summary>
        /// 获取开票数据
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortField"></param>
        /// <param name="sortDirection"></param>
        /// <param name="sumFields"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("getInvoiceData")]//获取已开票和待开票
        public JsonResult GspNotAcpData(string[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]  dynamic data)
        {
            // An empty staff user id short-circuits with no rows and Total -1, so the client can
            // tell a missing login apart from an empty result.
            string userid = this.getStaff("userid");
            if (string.IsNullOrEmpty(userid)) {
                return Json(new { Rows = new string[] { }, SumFieldResult = new { }, Total = -1, totaPage = 1, Message = "没有登陆" });
            }
            EVVIBEXContext context = new EVVIBEXContext();
            List<QueryFilter> queryFilter = new List<QueryFilter>();
            //传了查询条件过来
            if (null != data)
            {
                // Round-tripping the dynamic filters token through a JSON string converts it into
                // typed QueryFilter objects.
                if (data.filters.Count > 0)
                {
                    string val = Newtonsoft.Json.JsonConvert.SerializeObject(data.filters);
                    queryFilter = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QueryFilter>>(val);
                }
                // When a body is present, its values replace whatever came in through the
                // query-string arguments.
                pageIndex = (int)data.pageIndex;
                pageSize = (int)data.pageSize;
                sortField = (string)data.sortField;
                sortDirection = (int)data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            // A sortDirection of 0 sorts ascending; any other value sorts descending.
            string sort = (sortDirection == 0) ? " asc" : " desc";
            if (!IsSafeSortField(sortField))
            {
                sortField = "BillNo";
            }
            //查询条件拼接
            string sqlSearch = "";
            // With pageIndex 3 and pageSize 20, start is 40 and end is 61, so the strict bounds
            // below keep rownum 41 to 60.
            int start = (pageIndex - 1) * pageSize;
            int end = start + 1 + pageSize;

            //20190518 开票搜索过滤
            List<SqlParameter> paramSql = new List<SqlParameter>();
            if (queryFilter != null)
            {
                // Builds the WHERE fragment against Invoicemt with the "A." prefix and replaces
                // paramSql with the parameters it creates.
                sqlSearch = QueryFilter.getFilterSqlParam(queryFilter.ToArray(), out paramSql, new Invoicemt(), "A.");
            }

            //将别名替换下
            sqlSearch = sqlSearch.Replace("A.StaffName", "C.StaffName");
            sqlSearch = sqlSearch.Replace("A.Contact", "C.Contact");

            //条件组合（非条件和条件格式都可以）
            string likesql = FilterTranslator.ruleSql(ref paramSql);

            //查询列
            string querySql = "select * from ";
            // Numbers the sorted result so the outer WHERE can cut out one page by rownum.
            string queryTableSql = "(select *,row_number() over(" + " order by " + sortField + " " + sort + " " + " )" ; //row_number(partition by 分组列 order by 排序列) 
            // Subquery C links each invoice bill through purchase-in, purchase order, staff and
            // contact records. It numbers the rows per bill number, and C.rn=1 keeps one of them,
            // so each invoice header gets at most one staff/contact pair.
            queryTableSql += " as rownum from (select distinct A.*,C.StaffName,C.Contact" +
                            " from InvoiceMT  A  left join (select  b.Billno,C2.K_ContactId,C.SaleManId,C.OppContId,D.StaffName,E.Contact,  row_number() over(partition by B.billno order by B.billno) rn" +
                            "  from INVOICEBILL B" +
                            "    left join PURINMT C on C.BillNo = B.rfBillNo" +
                            "  left join PUROrderMT C2 on C2.BillCode = C.K_BillCode" +
                            "  left join StaffDoc D on D.StaffId = B.SaleManId" +
                            "    left join ContactDoc E on E.ContactId = C2.K_ContactId" +
                            " WHERE 1=1 " + likesql + " )C on C.billno = A.billno " +
                            " WHERE 1=1  and C.rn=1 " + sqlSearch + likesql + ")AA" +
                            ")AAA ";
            //begin end 拼接
            string rowNum = " where AAA.rownum>" + start + " and AAA.rownum<" + end;

            DataTable dt = new DataTable();
            string errMsg = null;
            // The boolean result and errMsg are not inspected here; if nothing is loaded, Rows
            // stays an empty list.
            bool re = TelnoNia.PublicLibrary.DataAccess.GetValues(querySql + queryTableSql + rowNum, ref dt, paramSql.ToArray(), ref errMsg);
            IList<Invoicemt> Rows = new List<Invoicemt>();
            if (dt != null && dt.Rows.Count > 0)
            {
                Rows = Common.Model.ModelConvertHelper<Invoicemt>.ConvertToModel(dt);
            }

            //查询列 总条数
            string countSql = "select count(1) from " + queryTableSql;
            string countErr = "";
            //条件集（无条件）
            long Total = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(countSql, paramSql.ToArray(), ref countErr);

            //解决日期格式问题
            var timeConverter = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            string strDate = JsonConvert.SerializeObject(Rows, timeConverter);
            return Json(new { Rows = Newtonsoft.Json.JsonConvert.DeserializeObject(strDate), SumFieldResult = new { }, Total = Total });
        }



        /// <summary>
        /// 获取发票物流信息
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortField"></param>
        /// <param name="sortDirection"></param>
        /// <param name="sumFields"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("invoiceship")]
        public JsonResult InvoiceShip(string[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]  dynamic data)
        {

            List<QueryFilter> queryFilter = new List<QueryFilter>();
            //传了查询条件过来
            if (null != data)
            {
                if (data.filters.Count > 0)
                {
                    string val = Newtonsoft.Json.JsonConvert.SerializeObject(data.filters);
                    queryFilter = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QueryFilter>>(val);
                }
                pageIndex = (int)data.pageIndex;
                pageSize = (int)data.pageSize;
                sortField = (string)data.sortField;
                sortDirection = (int)data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            string sort = (sortDirection == 0) ? " asc" : " desc";
            //查询条件拼接
            string sqlSearch = string.Empty;
            //组装数据     datatable类型不行
            List<SqlParameter> paramSql = new List<SqlParameter>();
            // Same window arithmetic as the invoice list: pageIndex 1 and pageSize 10 give rownum
            // 1 to 10.
            int pagestart = (pageIndex - 1) * pageSize;
            int end = pagestart + 1 + pageSize;
            DataTable dt = new DataTable();
            if (queryFilter != null)
            {
                // Filters are resolved against the InvoiceLogistics model, with columns prefixed
                // "A." for the logistics table.
                sqlSearch = QueryFilter.getFilterSqlParam(queryFilter.ToArray(), out paramSql, new InvoiceLogistics(), "A.");
            }
            if (!IsSafeSortField(sortField))
            {
                // The check runs before the prefix is added, because "A." would fail the pattern.
                sortField = "Id";
            }
            sortField = "A." + sortField;
            string querySql = "select * from ";
            // haskdcode is 1 when a tracking code is stored and 0 when k_kdcode is null. The left
            // join to InvoiceMT on InvoiceCode lets filters reach invoice columns as B.
            string queryTableSql = "(select row_number() over (order by " + sortField + sort + ") as rownum,A.*,case when A.k_kdcode is null then 0 else 1 end as haskdcode from sup_PurInvoiceLogistics A left join InvoiceMT B on A.InvoiceCode = B.InvoiceCode  where 1 = 1 " + sqlSearch + FilterTranslator.ruleSql(ref paramSql) + ") R ";
            string rowNum = string.Format("where rownum > {0} and rownum<{1}", pagestart, end);
            string err = null;
            // Any error text from this page query is returned to the client as Message.
            TelnoNia.PublicLibrary.DataAccess.GetValues(querySql + queryTableSql + rowNum, ref dt, paramSql.ToArray(), ref err);

            IList<InvoiceLogistics> Rows = new List<InvoiceLogistics>();
            if (dt != null && dt.Rows.Count > 0)
            {
                Rows = Common.Model.ModelConvertHelper<InvoiceLogistics>.ConvertToModel(dt);
            }
            //查询列 总条数
            string countSql = "select count(1) from " + queryTableSql;
            string countErr = null;
            //条件集（无条件）
            long Total = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(countSql, paramSql.ToArray(), ref countErr);
            //组装数据
            var result = new
            {
                Rows           = Rows,
                SumFieldResult = new { },
                Total          = Total,
                Message        = err
            };
            return Json(result);
        }
        /// <summary>
        /// Maps rows of sup_PurInvoiceLogistics plus the computed haskdcode, and serves as the
        /// request body for adding and editing records.
        /// </summary>
        public class InvoiceLogistics
        {
            public Guid Id { get; set; }
            public int BillNo { get; set; }
            public string InvoiceCode { get; set; }
            public string InvoiceRail { get; set; }
            public decimal TaxAmount { get; set; }
            public decimal Amount { get; set; }
            public string InvoiceDate { get; set; }
            public string k_kddates { get; set; }
            public string k_kdcode { get; set; }
            /// <summary>
            /// Filled only from the paging query's computed column; the add and edit endpoints
            /// ignore it.
            /// </summary>
            public int haskdcode { get; set; }

            public string OppContId { get; set; }
            public string K_ContactId { get; set; }
        }

        /// <summary>
        /// 新增采购发票物流信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("addkdcode")]
        public JsonResult AddKdCode([FromBody]InvoiceLogistics entity)
        {
            // Writes every posted field except Id, BillNo, OppContId and haskdcode.
            string sql = "insert into sup_PurInvoiceLogistics (k_kdcode, k_kddates,InvoiceCode,InvoiceRail,TaxAmount,Amount,InvoiceDate,K_ContactId) values (@k_kdcode,@k_kddates,@InvoiceCode,@InvoiceRail,@TaxAmount,@Amount,@InvoiceDate,@K_ContactId)";
            List<SqlParameter> param = new List<SqlParameter>();
            param.Add(new SqlParameter("@k_kdcode", entity.k_kdcode));
            param.Add(new SqlParameter("@k_kddates", entity.k_kddates));
            param.Add(new SqlParameter("@InvoiceCode", entity.InvoiceCode));
            param.Add(new SqlParameter("@InvoiceRail", entity.InvoiceRail));
            param.Add(new SqlParameter("@TaxAmount", entity.TaxAmount));
            param.Add(new SqlParameter("@Amount", entity.Amount));
            param.Add(new SqlParameter("@InvoiceDate", entity.InvoiceDate));
            param.Add(new SqlParameter("@K_ContactId", entity.K_ContactId));

            // The value returned by ExecuteCommand and its error text are passed back unchanged as
            // state and message.
            int result = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql, param, out string errMsg);

            return Json(new { state = result, message = errMsg });
        }

        /// <summary>
        /// 编辑物流信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("editkdcode")]
        public JsonResult EditKdCode([FromBody]InvoiceLogistics entity)
        {
            // The parameters are selected as columns of a one-row derived table A, the update
            // reads the new values from it, and Id = @Id limits it to the record being edited.
            string sql = @"update sup_PurInvoiceLogistics set  k_kdcode = a2,k_kddates = a3,InvoiceCode = a4,InvoiceRail = a5,TaxAmount = a6,Amount = a7,InvoiceDate = a8,K_ContactId = a9 
                            from (select @k_kdcode as a2,@k_kddates as a3,@InvoiceCode as a4,@InvoiceRail as a5,@TaxAmount as a6,@Amount as a7,@InvoiceDate as a8,@K_ContactId as a9)A where Id = @Id";
            List<SqlParameter> param = new List<SqlParameter>(9);
            param.Add(new SqlParameter("@k_kdcode", entity.k_kdcode));
            param.Add(new SqlParameter("@k_kddates", entity.k_kddates));
            param.Add(new SqlParameter("@InvoiceCode", entity.InvoiceCode));
            param.Add(new SqlParameter("@InvoiceRail", entity.InvoiceRail));
            param.Add(new SqlParameter("@TaxAmount", entity.TaxAmount));
            param.Add(new SqlParameter("@Amount", entity.Amount));
            param.Add(new SqlParameter("@InvoiceDate", entity.InvoiceDate));
            param.Add(new SqlParameter("@K_ContactId", entity.K_ContactId));
            param.Add(new SqlParameter("@Id", entity.Id));
            List<TelnoNia.PublicLibrary.DataAccessCommand> comList = new List<TelnoNia.PublicLibrary.DataAccessCommand>(0);
            // Sends the update as a one-command batch through ExecuteBatchCommands; its boolean
            // result becomes state.
            comList.Add(new TelnoNia.PublicLibrary.DataAccessCommand(sql, param, CommandType.Text, false));
            bool re = TelnoNia.PublicLibrary.DataAccess.ExecuteBatchCommands(comList, out string errMsg);
            return Json(new { state = re, message = errMsg });
        }


        /// <summary>
        /// 查询快递单号
        /// </summary>
        /// <param name="kdcode"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("querykd")]
        public JsonResult Query(string kdcode)
        {
            // state is true only when the lookup returns an object with at least one entry in
            // data; otherwise only state false is sent.
            KuaiDi100.KuaiDiRoot ret = KuaiDi100.Query(kdcode);
            if ((ret != null) && (ret.data.Count > 0))
            {
                return Json(new { state = true, result = ret });
            }
            else
            {
                return Json(new { state = false });
            }
        }

        /// <summary>
        /// Returns a JSON string rather than a JsonResult; with no logged-in user it returns an
        /// empty string.
        /// </summary>
        [AuthPermission]
        [HttpGet]
        [Route("getsup")]
        public string getsup()
        {
            string userid = this.getStaff("userid");

            if (string.IsNullOrEmpty(userid))
            {
                return "";
            }
            // Only contacts whose business record exists are listed, with the business name as lab
            // and the contact id as value.
            string sql = "select userid,b.BusinessName as lab,A.ContactId as value  from contactdoc A left join BUSINESSDOC B on a.BusinessId=b.BusinessId where B.BusinessId is not null and userid=@userid";
            List<SqlParameter> paramSql = new List<SqlParameter>();
           
            DataTable dt = new DataTable();
            // The staff user id must parse as an integer; any other text throws FormatException
            // here.
            int UserID = int.Parse(userid);

            paramSql.Add(new SqlParameter("userid", UserID));
            // ** 操作数据库(执行sql语句查询返回Datatable) **
            string errMsg = null;
            bool re = TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref dt, paramSql.ToArray(), ref errMsg);

            IList<SupplierOption> Rows = new List<SupplierOption>();
            if (dt != null && dt.Rows.Count > 0)
            {
                Rows = Common.Model.ModelConvertHelper<SupplierOption>.ConvertToModel(dt);
            }

            // Serialises the options, or an empty array when the query finds nothing.
            return Newtonsoft.Json.JsonConvert.SerializeObject(Rows);
        }

        //返回供应商资料
        public class SupplierOption
        {
            public string lab { set; get; }
            public string label => lab;


            public string value { set; get; }

            public bool disabled { get; set; }

        }

    }
}
