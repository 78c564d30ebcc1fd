/*
 * Serves paged JSON lists built from PurOrderMT, PURINMT, PURINDT, PurOrderDT, GSPNOTACPMT and
 * GSPNOTACPDT rows, plus an Excel export of PURINDT lines, to a caller resolved from a staff id.
 * Each list action follows the same path. It resolves the user id, lets a non-null JSON body
 * overwrite the query-string arguments, and turns the QueryFilter list into an aliased SQL
 * fragment with its SqlParameter list. It then wraps a joined query in ROW_NUMBER to cut out one
 * page and runs a second count query over the same filter and parameters. Rows are mapped to
 * entity lists with ModelConvertHelper and returned with an empty summary object and countResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SupplierWeb.Codes;
using SupplierWeb.Codes.Mvc;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using CoreEntity.DAL;
using PublicLibrary.Model;
using CoreEntity.Entity;
using Microsoft.Extensions.Caching.Memory;
using Common.Model;
using TelnoNia.PublicLibrary;
using System.Data;
using JCSoft.WX.Framework.Api;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Npoi.Mapper;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// Every action here is a POST under this prefix and carries AuthPermission; the cache and API
    /// client are only handed to the base controller.
    /// </summary>
    [Route("web/order")]
    [ApiController]
    public class OrderController:BaseController
    {
        public OrderController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }

        /// <summary>
        /// Lists PurOrderMT rows whose SaleManId equals the PurStaffId of the caller's sup_Account
        /// row, one page at a time. If no account row is found, purstaffid stays empty, so only
        /// orders with an empty SaleManId can match.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("getData")]
        public JsonResult GetData(string[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffid, [FromBody]dynamic data)
        {
            // An empty result means the staff id did not resolve to a user, and the method returns
            // before any query runs.
            string userid = this.getStaffUserid(staffid);
            
            string error = "";
            //初始化返回值
            if (string.IsNullOrEmpty(userid))
            {
                // Not-logged-in replies carry code 0 and Messages 1 instead of the data and
                // countResult shape, so the client has to check for them first.
                return Json(new { code = 0,msg="没有登陆",Messages=1});
            }


            //根据根据userid获取对应的purstaffid
            string sql = "select * from sup_Account where id = @userid";
            List<SqlParameter> lp = new List<SqlParameter>();
            // int.Parse throws on a non-numeric user id; the value is bound as a parameter rather
            // than placed in the SQL text.
            lp.Add(new SqlParameter("userid", int.Parse(userid)));
            DataTable dt = new DataTable();
            DataAccess.GetValues(sql, ref dt, lp.ToArray(), ref error);
            string purstaffid = string.Empty;
            string realname = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                purstaffid = dt.Rows[0]["PurStaffId"].ToString();
                realname = dt.Rows[0]["AccountRealName"].ToString();
            }
            //获取查询参数
            List<QueryFilter> queryParam = new List<QueryFilter>();




            // With a body present, filters are read only if its filters array is non-empty,
            // otherwise queryParam stays an empty list; the paging and sort fields are read
            // unconditionally, so the body has to carry all of them.
            if (data != null)
            {
                if (data.filters.Count > 0)
                {
                    // Round-tripping through JSON text turns the dynamic array into typed
                    // QueryFilter objects.
                    queryParam = JsonConvert.DeserializeObject<List<QueryFilter>>(JsonConvert.SerializeObject(data.filters));
                }
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                // sumFields is converted with ToObject because the body value is dynamic JSON, not
                // a string array; all these body values replace the query-string arguments.
                sumFields = data.sumFields.ToObject<string[]>();
            }

            bool sortDesc = sortDirection == 0 ? true : false;
            string filter = string.Empty;
            List<SqlParameter> lsp = new List<SqlParameter>();



            // Both page bounds are exclusive. For pageIndex 2 and pageSize 15, beginindex is 15
            // and endindex is 31, so rownum 16 to 30 is kept, exactly 15 rows; pageIndex 1 gives
            // rows 1 to 15.
            int beginindex = (pageIndex - 1) * pageSize;
            int endindex = beginindex + 1 + pageSize;

           
            DataTable table = new DataTable();


            //拼接查询范围
            if (queryParam != null)
            {


                // getFilterSqlParam returns the WHERE fragment with columns prefixed by "A." and
                // replaces lsp through its out parameter, so any parameter added to lsp before
                // this call would be lost.
                filter = QueryFilter.getFilterSqlParam(queryParam.ToArray(), out lsp, new PurInMt(), "A.");
            }
            // These two parameters are therefore added after the filter call; the page query binds
            // the account's real name as an extra AccountRealName column and scopes rows by the
            // PurStaffId.
            lsp.Add(new SqlParameter("curRealName", realname));
            lsp.Add(new SqlParameter("curPurStaffId", purstaffid));

           
                    
            // Rows are numbered by BillNo descending inside the filtered, SaleManId-scoped set,
            // and the outer query keeps only the page window.
            string sql2 = "select * from (select A.*,row_number() over (order by A.BillNo desc) as rowNum from (select *,@curRealName as AccountRealName from PurOrderMT A where SaleManId= @curPurStaffId) A where 1=1 " + filter + ") R" + String.Format(" where rowNum > {0} and rowNum < {1}", beginindex, endindex);
            DataAccess.GetValues(sql2, ref table, lsp.ToArray(), ref error);
            IList<OrderMt> mylist = new List<OrderMt>();
            if (table != null && table.Rows.Count > 0)
            {

                // An empty or missing table leaves mylist as the empty list created above.
                mylist = ModelConvertHelper<OrderMt>.ConvertToModel(table, false);

            }


            // The count repeats the same SaleManId scope and filter without the page window, so
            // countResult is the total over all pages.
            string sql3 = "select count(1) from (select * from (select * from PURORDERMT where SaleManId= @curPurStaffId) A where 1=1 " + filter + ") R";
            long count = DataAccess.GetRowCountDefine(sql3, lsp.ToArray(), ref error);

            return Json(new { data = mylist, summary = new Object(), countResult = count });


        }


        /// <summary>
        /// Lists PURINMT headers one page at a time, each joined through K_BillCode to its
        /// PURORDERMT row for the two contact names and to StaffDoc for the salesperson name.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("orderin")]
        public JsonResult orderin(string[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffid, [FromBody]dynamic data)
        {

            string userid = this.getStaffUserid(staffid);
            string error = "";
            //初始化返回值
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { code = 0, msg = "没有登陆", Messages = 1 });
            }



            //获取查询参数
            List<QueryFilter> queryParam = new List<QueryFilter>();


            if (data != null)
            {
                if (data.filters.Count > 0)
                {
                    queryParam = JsonConvert.DeserializeObject<List<QueryFilter>>(JsonConvert.SerializeObject(data.filters));
                }
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            bool sortDesc = sortDirection == 0 ? true : false;
            string filter = string.Empty;
            List<SqlParameter> lsp = new List<SqlParameter>();



            int beginindex = (pageIndex - 1) * pageSize;
            int endindex = beginindex + 1 + pageSize;


            DataTable table = new DataTable();


            //拼接查询范围
            if (queryParam != null)
            {

                // Filters are first prefixed with "B." for PURINMT; columns that live in joined
                // tables are then renamed, so Contact comes from A, OppContact from A1's Contact
                // and StaffName from D.
                filter = QueryFilter.getFilterSqlParam(queryParam.ToArray(), out lsp, new PurInMt(), "B.");

                filter = filter.Replace("B.Contact", "A.Contact");
                filter = filter.Replace("B.OppContact", "A1.Contact");

                filter = filter.Replace("B.StaffName", "D.StaffName");


            }

             // lsp is passed by reference, so the rule fragment shares the list built by the
             // filter; calling this before getFilterSqlParam would have its changes replaced by
             // that method's out parameter.
             string ruleSql = LigerRM.Common.FilterTranslator.ruleSql(ref lsp);

            string fromSql = "select * from";
            // The left joins keep every PURINMT row even when the order, contact or staff row is
            // missing, and each join also matches EntId so rows of different EntId values do not
            // pair up.
            string sql2 = "(select row_number() over (order by b.BillNo desc) as rownum,b.*,A.Contact,A1.Contact as OppContact,D.StaffName from PURINMT B " +
                            " left join PURORDERMT C on b.K_BillCode=c.BillCode   and C.EntId = B.EntId "+
                            "left join CONTACTDOC A on C.K_ContactId = A.ContactId   and A.EntId = C.EntId " +
                            "left join CONTACTDOC A1 on A1.ContactId = C.OppContId   and A1.EntId = C.EntId " +
                            "left join StaffDoc D on D.StaffId = B.SaleManId    and D.EntId = B.EntId " +
                            "where 1=1  " + filter + " ";

            // sql2 is left open on purpose: sql3 appends the rule fragment and closes the derived
            // table R, so the page query and the count query can reuse the same pieces.
            string sql3 = ruleSql + ")R";
            string sql4 = String.Format("  where rownum > {0} and rownum< {1}", beginindex, endindex);

           
            //需要连表
            DataAccess.GetValues(fromSql + sql2+sql3+sql4, ref table, lsp.ToArray(), ref error);
               

               IList<OrderInMt> mylist = new List<OrderInMt>();


               
            if (table != null && table.Rows.Count > 0)
            {

                mylist = ModelConvertHelper<OrderInMt>.ConvertToModel(table, false);

            }
            // Counting over sql2 plus sql3 counts every row of R, which is the filtered total
            // before paging.
            string countSql = "select count(1) from "+ sql2 + sql3;
            long count = DataAccess.GetRowCountDefine(countSql, lsp.ToArray(), ref error);


            return Json(new { data = mylist, summary = new Object(), countResult = count });


        }

        /// <summary>
        /// Lists PURINDT lines one page at a time, numbered by their header's BillNo. The shipment
        /// code is taken from sup_PurOrderShipment through PURNOTESDT and sup_PurShipmentOrderDT,
        /// and the goods name from GOODSDOC.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("orderindt")]
        public JsonResult orderindt(string[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffid, [FromBody]dynamic data)
        {

            string userid = this.getStaffUserid(staffid);
            string error = "";
            //初始化返回值
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { code = 0, msg = "没有登陆", Messages = 1 });
            }



            //获取查询参数
            List<QueryFilter> queryParam = new List<QueryFilter>();


            if (data != null)
            {
                if (data.filters.Count > 0)
                {
                    queryParam = JsonConvert.DeserializeObject<List<QueryFilter>>(JsonConvert.SerializeObject(data.filters));
                }
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            bool sortDesc = sortDirection == 0 ? true : false;
            string filter = string.Empty;
            List<SqlParameter> lsp = new List<SqlParameter>();



            int beginindex = (pageIndex - 1) * pageSize;
            int endindex = beginindex + 1 + pageSize;


            DataTable table = new DataTable();


            //拼接查询范围
            if (queryParam != null)
            {

                filter = QueryFilter.getFilterSqlParam(queryParam.ToArray(), out lsp, new PurInMt(), "B.");
                // kdcode and GoodsName are not PURINDT columns, so filters on them are pointed at
                // F.k_kdcode and G.GoodsName.
                filter = filter.Replace("B.kdcode", "F.k_kdcode");
                filter = filter.Replace("B.GoodsName", "G.GoodsName");


            }


            string fromSql = "select * from ";
            string ruleSql = LigerRM.Common.FilterTranslator.ruleSql(ref lsp);
            // Here the rule fragment sits inside the derived table, so sql2 is complete with its
            // closing ") R" and is reused unchanged by the count query.
            string sql2 = "(select row_number() over (order by a.BillNo desc) as rownum,b.*,F.k_kdcode as kdcode," +
                "G.GoodsName from PURINDT B left join PURINMT A  on A.BillNo=B.BillNo and A.EntId = B.EntId " +

                "left join PURNOTESDT C on b.RfBillNo=c.BillNo and  C.BillSn=B.RfBillSn and C.EntId = B.EntId " +

                "left join PURORDERMT D on A.K_BillCode = d.BillCode  and D.EntId = A.EntId " +

                "left join sup_PurShipmentOrderDT E on E.BillNo=C.BillNo and E.BillSn=C.BillSn  " +
                " left join sup_PurOrderShipment F on F.Id=E.ShipmentId " +

                "left join GOODSDOC G on G.GoodsId=B.GoodsId  and G.EntId = B.EntId  " +

              " where 1=1  " + filter + "  " +ruleSql+ ") R ";

            // Same exclusive page window as the other lists: rownum strictly between beginindex
            // and endindex.
            string sql3 = String.Format(" where rownum > {0} and rownum < {1}", beginindex, endindex);
            //需要连表
            DataAccess.GetValues(fromSql + sql2 + sql3, ref table, lsp.ToArray(), ref error);


            IList<OrderInDt> mylist = new List<OrderInDt>();



            if (table != null && table.Rows.Count > 0)
            {
                mylist = ModelConvertHelper<OrderInDt>.ConvertToModel(table, false);

            }

            string countSql = "select count(1) from " + sql2;
            long count = DataAccess.GetRowCountDefine(countSql, lsp.ToArray(), ref error);


            return Json(new { data = mylist, summary = new Object(), countResult = count });


        }
        /// <summary>
        /// 采购订单统计查询（用户端)
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortField"></param>
        /// <param name="sortDirection"></param>
        /// <param name="sumFields"></param>
        /// <param name="staffId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("purchaseorderdt/{staffId}")]
        public JsonResult purchaseorderdt(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, string staffId, [FromBody]dynamic data)
        {
            // Unlike the other lists, an unresolved caller gets an empty page in the normal reply
            // shape plus Messages 1.
            string userid = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { data = new string[0], summary = new Object(), countResult = 0, Messages = 1 });
            }
            if (data != null)
            {
                // With a body, filters are taken from it even when the array is empty, since there
                // is no Count check here.
                filters = JsonConvert.DeserializeObject<QueryFilter[]>(JsonConvert.SerializeObject(data.filters));
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            // The sales-staff id comes from StaffDocDAL, not from the sup_Account lookup; a null
            // id is bound as an empty string, which limits the page to orders whose SaleManId is
            // empty.
            string saleManId = StaffDocDAL.GetStaffId(userid);

            List<SqlParameter> sqlParams = new List<SqlParameter>();
            string fields = QueryFilter.getFilterSqlParam(filters, out sqlParams, new PurOrderDTEx(), "G.");
            fields = fields + "  and A.SaleManId = @curSaleManId ";
            sqlParams.Add(new SqlParameter("curSaleManId", saleManId ?? string.Empty));
            // The filter is built with the PurOrderDT prefix "G."; these replacements move fields
            // owned by joined tables to H for goods, C for staff, F for contact and E for business
            // name. They match only when "and " directly precedes the column.
            fields = fields.Replace("and G.GoodsName", "and H.GoodsName");
            fields = fields.Replace("and G.GoodsCode", "and H.GoodsCode");
            fields = fields.Replace("and G.StaffName", "and C.StaffName");
            fields = fields.Replace("and G.Contact", "and F.Contact");
            fields = fields.Replace("and G.BusinessName", "and E.BusinessName");
            DataTable dt = new DataTable();
            string error = string.Empty;
            string orderBy = " desc ";
            // Here sortDirection 1 means descending and any other value ascending, the reverse of
            // the 0-means-descending flag computed in the other actions.
            if (sortDirection != 1)
            {
                orderBy = " asc";
            }
            // sortField is placed straight into ORDER BY, so only a plain identifier passes the
            // pattern; an empty value or one such as "Bill No" falls back to BillNo.
            if (string.IsNullOrEmpty(sortField) || !Regex.IsMatch(sortField, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                sortField = "BillNo";
            }
            var beginindex = (pageIndex - 1) * pageSize;
            var endindex = beginindex + 1 + pageSize;
            string sql1 = "select * from (";
            // Each line is numbered by the chosen G column. E only takes BusinessDoc rows with
            // Is_Supp 'Y' for the supplier name, and sql4 then keeps the page window on
            // AAA.rownum.
            string sql3 = "select G.*,A.OppContId,A.SuppliersId,B.AccountRealName,C.StaffName,E.BusinessName,F.Contact,H.GoodsName,H.GoodsCode,H.GoodsSpec,H.Manufacturer,row_number() over( " + " order by G." + sortField + " " + orderBy + " )  as rownum " +
                " from  PurOrderDT G left join PurOrderMT A on G.BillNo = A.BillNo and A.EntId = G.EntId " +
                " left join GoodsDoc H on H.GoodsId=G.GoodsId and H.EntId = G.EntId " +
                " left join sup_Account B on A.SaleManId=B.PurStaffId " +
                " left join StaffDoc C on A.SaleManId=C.StaffId and C.EntId = A.EntId " +
                " left join supplydoc D on A.SuppliersId=D.SuppliersId " +
                " and D.EntId = A.EntId " +
                " left join BusinessDoc E on E.BusinessId=D.SuppliersId and E.Is_Supp = 'Y' and E.EntId = D.EntId " +
                " left join ContactDoc F on F.ContactId=A.oppcontid " +
                " and F.EntId = A.EntId " +
                " where 1=1 " + fields + ")AAA";
            string sql4 = " where AAA.rownum>" + beginindex + " and AAA.rownum<" + endindex;
            string mySql = (sql1 + sql3) + sql4;
            bool res = DataAccess.GetValues(mySql, ref dt, sqlParams.ToArray(), ref error);

            IList<PurOrderDTEx> mylist = new List<PurOrderDTEx>(); ;
            if (dt != null && dt.Rows.Count > 0)
                mylist = ModelConvertHelper<PurOrderDTEx>.ConvertToModel(dt, false);

            // sql3 already ends with ")AAA", so prefixing "(" yields a closed count query; its
            // error goes to countError, leaving the page query's error untouched.
            string sql5 = "select count(*) from (" + sql3;
            string countError = null;
            long countResult = DataAccess.GetRowCountDefine(sql5, sqlParams.ToArray(), ref countError);

            IsoDateTimeConverter dateTimeConverter = new IsoDateTimeConverter();//序列化设置时间的参数类型 
            //设置时间的格式  
            dateTimeConverter.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            // Serializing with the converter turns date values into year-month-day
            // hour:minute:second text, and deserializing back to untyped JSON lets Json() send
            // those strings as they are.
            string jsonStr = JsonConvert.SerializeObject(mylist, new Newtonsoft.Json.JsonConverter[] { dateTimeConverter });
            return Json(new { data = JsonConvert.DeserializeObject(jsonStr), summary = new object(), countResult = countResult});
        }


        /// <summary>
        /// Lists GSPNOTACPMT headers a page at a time, reaching PurOrderMT through GSPINMT, one
        /// GSPINDT line and PURNOTESMT to add contact and staff names.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("gsnotacp")]
        public JsonResult GspNotAcpData(string staffid, [FromBody]dynamic data)
        {
            
            // The caller comes from getStaff("userid"), not from the staffid argument.
            string userid = this.getStaff("userid");
            string error = "";
            //初始化返回值
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { code = 0, msg = "没有登陆", Messages = 1 });
            }
            
            
            //根据根据userid获取对应的purstaffid
            string sql = "select * from sup_Account where id = @userid";
            List<SqlParameter> lp = new List<SqlParameter>();
            lp.Add(new SqlParameter("userid", int.Parse(userid)));
            DataTable dt = new DataTable();
            DataAccess.GetValues(sql, ref dt, lp.ToArray(), ref error);
            string purstaffid = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                purstaffid = dt.Rows[0]["PurStaffId"].ToString();
            }

            //获取查询参数
            List<QueryFilter> queryParam = new List<QueryFilter>();




           // Page 1 of 15 rows in BillNo order applies only when the body is null; a present body
           // must supply every field read below.
           int pageIndex = 1;
           int pageSize = 15;
            int sortDirection = 0;
            string sortField;
            string[] sumFields;
            if (data != null)
            {
                if (data.filters.Count > 0)
                {
                    queryParam = JsonConvert.DeserializeObject<List<QueryFilter>>(JsonConvert.SerializeObject(data.filters));
                }
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            bool sortDesc = sortDirection == 0 ? true : false;
            string filter = string.Empty;
            List<SqlParameter> lsp = new List<SqlParameter>();



            int beginindex = (pageIndex - 1) * pageSize;
            int endindex = beginindex + 1 + pageSize;


            DataTable table = new DataTable();


            //拼接查询范围
            if (queryParam != null)
            {



                filter = QueryFilter.getFilterSqlParam(queryParam.ToArray(), out lsp, new PurInMt(), "A.");


            }


            string ruleSql = LigerRM.Common.FilterTranslator.ruleSql(ref lsp);
            string fromSql = "select * from ";
            // The inner ROW_NUMBER partitioned by billno keeps one GSPINDT line per bill at rn 1,
            // so each header joins a single RfBillNo instead of repeating once per line. Because
            // rn = 1 is also in the outer WHERE, headers with no GSPINDT line drop out, since
            // their rn is NULL.
            string sql2 = "(select row_number() over (order by A.BillNo desc) as rownum, H.StaffName,F.contact,G.contact as oppcontact,E.K_ContactId,E.OppContId,K_BillCode,A.* from GSPNOTACPMT A  left "+
" join GSPINMT B on A.RfBillNo = B.BillNo and A.EntId = B.EntId " +

" left join(select billno, entid, RfBillNo, ROW_NUMBER() over(partition by billno order by billno asc) as rn " +
 " from GSPINDT ) C on C.BillNo = B.BillNo and rn = 1 and C.EntId = B.EntId " +

 " left join PURNOTESMT D on D.BillNo = C.RfBillNo and D.EntId = C.EntId " +

 "left join PurOrderMT E on E.BillCode = D.K_BillCode and E.EntId = D.EntId " +

 "left join contactdoc F on F.ContactId = E.K_ContactId and F.EntId = E.EntId " +

 "left join contactdoc G on G.ContactId = E.OppContId and G.EntId = E.EntId " +

 "left join StaffDoc H on H.STAFFID = E.SaleManId and H.EntId = E.EntId where rn = 1 " + filter + " "+ruleSql+")AAA";


            string sql3 = String.Format(" where AAA.rownum>{0} and AAA.rownum<{1}", beginindex, endindex);



            //需要连表
            DataAccess.GetValues(fromSql+sql2+sql3, ref table, lsp.ToArray(), ref error);



            IList<GSPNotAcpMT> mylist = new List<GSPNotAcpMT>();


          


            if (table != null && table.Rows.Count > 0)
            {

                mylist = ModelConvertHelper<GSPNotAcpMT>.ConvertToModel(table, false);

            }


            //序列化再反序列化的原因是为了解决dynaimic类型传到前端 属性名都会带有@符

          
            string mystr = Newtonsoft.Json.JsonConvert.SerializeObject(mylist);
            // sql2 already holds the filter and rule fragment and closes AAA, so the count covers
            // the whole filtered set.
            string countSql = "select count(1) from "+sql2;
            long count = DataAccess.GetRowCountDefine(countSql, lsp.ToArray(), ref error);

            return Json(new { data = Newtonsoft.Json.JsonConvert.DeserializeObject(mystr), summary = new Object(), countResult = count });


        }



        /// <summary>
        /// Lists GSPNOTACPDT lines with their header's BillCode and the order's contacts, staff and
        /// goods name. Errors from the page query are collected in pageError and returned as the
        /// sql field; the count query's error stays in error and is not returned.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("gsnotacpdt")]
       
        public JsonResult GspNotAcpDataDT(string staffid, [FromBody]dynamic data)
        {

            string userid = this.getStaff("userid");
            string error = "";
            string pageError = null;
            //初始化返回值
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { code = 0, msg = "没有登陆", Messages = 1 });
            }


            //根据根据userid获取对应的purstaffid
            string sql = "select * from sup_Account where id = @userid";
            List<SqlParameter> lp = new List<SqlParameter>();
            lp.Add(new SqlParameter("userid", int.Parse(userid)));
            DataTable dt = new DataTable();
            DataAccess.GetValues(sql, ref dt, lp.ToArray(), ref error);
            string purstaffid = string.Empty;
 
            if (dt != null && dt.Rows.Count > 0)
            {
                purstaffid = dt.Rows[0]["PurStaffId"].ToString();
                
            }

            //获取查询参数
            List<QueryFilter> queryParam = new List<QueryFilter>();




            int pageIndex = 1;
            int pageSize = 15;
            int sortDirection = 0;
            string sortField;
            string[] sumFields;
            if (data != null)
            {
                if (data.filters.Count > 0)
                {
                    queryParam = JsonConvert.DeserializeObject<List<QueryFilter>>(JsonConvert.SerializeObject(data.filters));
                }
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            bool sortDesc = sortDirection == 0 ? true : false;
            string filter = string.Empty;
            List<SqlParameter> lsp = new List<SqlParameter>();



            int beginindex = (pageIndex - 1) * pageSize;
            int endindex = beginindex + 1 + pageSize;


            DataTable table = new DataTable();


            //拼接查询范围
            if (queryParam != null)
            {



                filter = QueryFilter.getFilterSqlParam(queryParam.ToArray(), out lsp, new PurInMt(), "A.");


            }
            string ruleSql = LigerRM.Common.FilterTranslator.ruleSql(ref lsp);

            string fromSql = "select * from ";
            // Lines are numbered by their own BillNo. Joining C on both the header's RfBillNo and
            // the line's BillSn ties each line to one GSPINDT line rather than to every line of
            // that bill.
            string sql2 = "(select row_number() over (order by A.BillNo desc) as rownum,H.StaffName,F.contact,G.contact as oppcontact,H1.GoodsName,E.K_ContactId,E.OppContId,A.*,B.BillCode from GSPNOTACPDT A left join GSPNOTACPMT B on A.BillNo = B.BillNo and " +
" B.EntId = A.EntId left join GSPINDT C on C.BillNo = B.RfBillNo and C.BillSn = A.BillSn and C.EntId = A.EntId left join PURNOTESMT D on D.BillNo = C.RfBillNo and D.EntId = C.EntId " +
"left join PurOrderMT E on E.BillCode = D.K_BillCode and E.EntId = D.EntId left join contactdoc F on F.ContactId = E.K_ContactId and F.EntId = E.EntId " +
"left join contactdoc G on G.ContactId = E.OppContId and G.EntId = E.EntId left join StaffDoc H on H.STAFFID = E.SaleManId and H.EntId = E.EntId " +
"left join GoodsDoc H1 on H1.GoodsId = A.GoodsId where 1=1 "+filter + " " + ruleSql + ")AAA";


            string sql3 = String.Format(" where AAA.rownum>{0} and AAA.rownum<{1}", beginindex, endindex);



            //需要连表
            DataAccess.GetValues(fromSql+sql2+sql3, ref table, lsp.ToArray(), ref pageError);



            IList<GspNotAcpDt> mylist = new List<GspNotAcpDt>();


          


            if (table != null && table.Rows.Count > 0)
            {

                mylist = ModelConvertHelper<GspNotAcpDt>.ConvertToModel(table, false);

            }

          
            string countSql = "select count(1) from " + sql2;
            long count = DataAccess.GetRowCountDefine(countSql, lsp.ToArray(), ref error);

            return Json(new { data = mylist, summary = new Object(), countResult = count, sql= pageError });


        }


        /// <summary>
        /// Writes PURINDT lines matching a JSON-encoded QueryFilter array to a temporary .xlsx
        /// under the web root, reads it back and returns the bytes as a download. Rows are limited
        /// to orders with one fixed Source whose K_ContactId belongs to a ContactDoc of the caller.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("ExportExcelOrderIn")]
        public ActionResult ExportExcelOrderIn([FromServices]IHostingEnvironment env,string staffId, string filter, string size, string index)
        {
            string userid = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { res = false, msg = "没有登陆" });
            }
            
            // filter arrives as JSON text among the action's arguments rather than in a body, and
            // the fragment is built without a table prefix.
            var queryParam = JsonConvert.DeserializeObject<QueryFilter[]>(filter);
            List<SqlParameter> sqlParameters;
            string filterSql = QueryFilter.getFilterSqlParam(queryParam, out sqlParameters, new OrderInDtExcel(), "");
            // Several joined tables have a BillNo column, so an unprefixed BillNo condition is
            // pinned to the PURINDT line B; only the "BillNo =" form is rewritten.
            filterSql = filterSql.Replace("BillNo =", "B.BillNo =");
            string fields = "and D.Source = 'portal.example'  and D.K_ContactId in (select ContactId from ContactDoc where UserId = @curContactUserId) ";
            DataTable dt = new DataTable();
            string error = "";
            string orderBy = " desc ";
            int sortDirection = 0;
            if (sortDirection != 1)
            {
                orderBy = " asc";
            }



            string sql2 = filterSql == null ? "" : filterSql;            
            var sqlParams = new List<List<object>>();
            // Convert.ToInt32 throws on a non-numeric user id. The name/value pair list is turned
            // into SqlParameters first, then the filter's parameters are appended, then
            // curContactUserId for the contact scope.
            sqlParams.Add(new List<object>() {"PushFbAccountId", System.Convert.ToInt32(userid) });
            List<SqlParameter> parameters = TelnoNia.PublicLibrary.DataAccess.ToParameters(sqlParams);//参数集合传进去
            parameters.AddRange(sqlParameters);//合并参数
            parameters.Add(new SqlParameter("curContactUserId", userid));
            // The GOODSDOC, GoodsAttr and BusinessDoc joins are also pinned to one fixed EntId
            // literal, and rows come back ordered by header BillNo descending, which is the order
            // they reach the sheet.
            string sql =
                "select A.BillNo,A.BillCode,A.Dates,F.k_kdcode as kdcode,B.Num,B.Amount,B.IsInvoice,B.Remark,G.GoodsName,G.GoodsCode,G.GoodsSpec,G.Manufacturer,T.ApprovalNo,H.BusinessName from PURINDT B left join PURINMT A " +
                " on A.BillNo=B.BillNo and A.EntId = B.EntId " +
                "left join PURNOTESDT C on b.RfBillNo=c.BillNo and " +
                " C.BillSn=B.RfBillSn and C.EntId = B.EntId " +
                "left join PURORDERMT D on A.K_BillCode = d.BillCode " +
                " and D.EntId = A.EntId " +
                "left join sup_PurShipmentOrderDT E on E.BillNo=C.BillNo and E.BillSn=C.BillSn  " +
                " left join sup_PurOrderShipment F on F.Id=E.ShipmentId left join GOODSDOC G on " +
                " G.EntId='E1WB67UEYPG' and G.GoodsId=B.GoodsId " +
                " and G.EntId = B.EntId " +
                " left join GoodsAttr T on T.EntId='E1WB67UEYPG' and T.GoodsId = G.GoodsId and T.EntId = G.EntId " +
                " left join BusinessDoc H on H.EntId='E1WB67UEYPG' and H.BusinessId = A.SuppliersId " +
                " and H.EntId = A.EntId " +
                "where 1=1  " + sql2 + "  " + fields + "  order by a.BillNo desc ";


            bool res = DataAccess.GetValues(sql, ref dt, parameters.ToArray(), ref error);
            
            IList<OrderInDtExcel> mylist = new List<OrderInDtExcel>();
            if (dt != null && dt.Rows.Count > 0)
            {
                mylist = ModelConvertHelper<OrderInDtExcel>.ConvertToModel(dt, false);
                
            }
            var mapper = new Mapper();


            // A timestamp plus a new GUID keeps concurrent exports from writing the same file; the
            // path stays relative so it can be joined to WebRootPath for writing, reading and
            // deleting.
            string path = Path.Combine("excel", "hasplanRecord_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid() + ".xlsx");
            // Each Map sets the column header used for one OrderInDtExcel property, and Save
            // writes mylist to a sheet named newSheet at the web-root path.
            mapper
                .Map<OrderInDtExcel>("单据序号", o => o.BillNo)
                .Map<OrderInDtExcel>("单据编号", o => o.BillCode)
                .Map<OrderInDtExcel>("入库时间", o => o.Dates)
                .Map<OrderInDtExcel>("品名", o => o.GoodsName)
                .Map<OrderInDtExcel>("数量", o => o.Num)
                .Map<OrderInDtExcel>("金额", o => o.Amount)
                .Map<OrderInDtExcel>("国药准字号", o => o.ApprovalNo)
                .Map<OrderInDtExcel>("产品编码", o => o.GoodsCode)
                .Map<OrderInDtExcel>("产品规格", o => o.GoodsSpec)
                .Map<OrderInDtExcel>("厂家", o => o.Manufacturer)
                .Map<OrderInDtExcel>("供应商", o => o.BusinessName)
                .Map<OrderInDtExcel>("发票完成", o => o.IsInvoice)
                .Map<OrderInDtExcel>("备注", o => o.Remark)
                .Save<OrderInDtExcel>(Path.Combine(env.WebRootPath, path), mylist, "newSheet", true, true);

            // The file is read fully into memory before it is deleted, so the response does not
            // depend on the file staying on disk.
            byte[] datafile = System.IO.File.ReadAllBytes(Path.Combine(env.WebRootPath, path));
            // Joining with DirectorySeparatorChar gives the same path that Path.Combine produced
            // for writing, because path is relative.
            System.IO.File.Delete(env.WebRootPath + Path.DirectorySeparatorChar.ToString() + path);
            // The download name carries only month, day and time; the temporary file name is not
            // exposed to the client.
            return this.File(datafile, "application/ms-excel", DateTime.Now.ToString("MMddHHmmss") + ".xlsx");




        }
    }

}
