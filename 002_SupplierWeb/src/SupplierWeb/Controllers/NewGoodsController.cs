/*
 * Serves the new-goods endpoints of the supplier portal: a buyer price update, two supplier option
 * lists, an Excel export of filtered records and a record edit that also maintains a
 * contact–supplier mapping. Every action first turns staffid into an account id through
 * getStaffUserid from BaseController, and stops with an empty string or a not-logged-in JSON reply
 * when that id is empty. Queries run through DataAccess with SqlParameter lists. Read results land
 * in a DataTable, are converted to models by ModelConvertHelper, and leave as JSON or as a file
 * download.
 */
using CoreEntity.BAL;
using CoreEntity.DAL;
using CoreEntity.Entity;
using JCSoft.WX.Framework;
using JCSoft.WX.Framework.Api;
using log4net;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Npoi.Mapper;
using Npoi.Mapper.Attributes;
using PublicLibrary.Model;
using SupplierWeb.Codes;
using SupplierWeb.Codes.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using TelnoNia.PublicLibrary;
using Common.Model;
using Newtonsoft.Json;

namespace SupplierWeb.Controllers
{
    [Route("web/newgoods")]
    [ApiController]
    public partial class NewGoodsController : BaseController
    {
        [AuthPermission]
        [HttpPost]
        [Route("updateprice")]
        public JsonResult updateprice(string staffid, [FromBody]dynamic data)
        {
            // The account id comes back as a string; the int.Parse calls below throw
            // FormatException if it is not numeric.
            var userid = this.getStaffUserid(staffid);

            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { success = 0, msg = "没有登陆" });
            }
            else
            {

                // If no sup_Account row matches, staffname stays empty and the update below
                // records an empty LastModifyUser instead of failing.
                string staffname = "";
                string sSql = "select * from sup_Account where id = @userid";
                var sParameter = new List<SqlParameter> {
                        new SqlParameter("userid", int.Parse(userid))
                    };

                DataTable dt = new DataTable();
                string errMsg = "";
                DataAccess.GetValues(sSql, ref dt, sParameter.ToArray(), ref errMsg);
                if (dt != null && dt.Rows.Count > 0)
                {
                    staffname = dt.Rows[0]["AccountRealName"].ToString();
                }

                sSql = "update sup_newgood set PurPrice=@PurPrice , LastModifyDate=@LastModifyDate ,LastModifyUser=@LastModifyUser ,Comment4pur=@Comment4pur ,SuppliersId=@SuppliersId where id=@id";
                // The body is dynamic, so these conversions are bound at runtime; a missing or
                // mistyped field fails here rather than during model binding.
                int id = data.id;
                string purPrice = data.purPrice;
                // A null comment is replaced with an empty string because a SqlParameter whose
                // value is null is treated as not supplied.
                string comment4pur = data.comment4pur == null ? "" : data.comment4pur;
                string suppliersId = data.suppliersId;
                var parameter = new List<SqlParameter> {
                        new SqlParameter("id", id),
                        new SqlParameter("LastModifyDate", DateTime.Now),
                        new SqlParameter("LastModifyUser", staffname),
                        new SqlParameter("PurPrice", purPrice),
                        new SqlParameter("Comment4pur", comment4pur),
                        new SqlParameter("SuppliersId", suppliersId)
                    };
                int num = 0;
                string execErrMsg = "";
                num = DataAccess.ExecuteCommand(sSql, parameter.ToArray(), out execErrMsg);

                // num is the affected row count, so an id that matches no row gives 0 and a false
                // result, possibly with an empty errMsg.
                if (num > 0)
                {
                    return Json(new { success= true });
                }
                else
                {
                    return Json(new { success = false, errMsg = execErrMsg });
                }
            }
        }

        [AuthPermission]
        [HttpGet]
        [Route("getsup")]
        public string getsup(string staffid)
        {
            var userid = this.getStaffUserid(staffid);

            if (string.IsNullOrEmpty(userid))
            {
                return "";
            }
            else
            {
                // Lists the businesses linked to this account through contactdoc; the "is not
                // null" test drops left-join rows with no business, so the join acts as an inner
                // join. The label and id are renamed to lab and value.
                string sSql = "select userid,b.BusinessName as lab,b.BusinessId as value,b.BusinessCode  from contactdoc A left join BUSINESSDOC B on a.BusinessId=b.BusinessId where B.BusinessId is not null and userid=@userid";
                var parameter = new List<SqlParameter> {
                    };
                DataTable dt1 = new DataTable();
                int staUserid = int.Parse( userid);
                parameter.Add(new SqlParameter("userid", staUserid));
                string errMsg = "";
                DataAccess.GetValues(sSql, ref dt1, parameter.ToArray(), ref errMsg);


                // With no rows the empty list serializes to "[]", so callers can tell "no
                // suppliers" apart from the "" returned when not logged in.
                IList<SupplierOption> suppliers = new List<SupplierOption>();
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    suppliers = ModelConvertHelper<SupplierOption>.ConvertToModel(dt1, false);
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(suppliers);
            }

        }

        [AuthPermission]
        [HttpGet]
        [Route("getallsup")]
        public string getallsup(string staffid)
        {
            var userid = this.getStaffUserid(staffid);

            if (string.IsNullOrEmpty(userid))
            {
                return "";
            }
            else
            {
                // Same lookup without the account restriction. distinct covers userid too, so a
                // business linked to three users appears three times.
                string sSql = "select distinct userid,b.BusinessName as lab,b.BusinessId as value  from contactdoc A left join BUSINESSDOC B on a.BusinessId=b.BusinessId where b.BusinessId is not null";
                var parameter = new List<SqlParameter> {
                    };
                DataTable dt1 = new DataTable();
                int staUserid = int.Parse(userid);
                parameter.Add(new SqlParameter("userid", staUserid));
                string errMsg = "";
                DataAccess.GetValues(sSql, ref dt1, parameter.ToArray(), ref errMsg);


                IList<SupplierOption> suppliers = new List<SupplierOption>();
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    suppliers = ModelConvertHelper<SupplierOption>.ConvertToModel(dt1, false);
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(suppliers);
            }

        }

        public NewGoodsController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }

        [HttpPost]
        [Route("exportexcel")]
        public ActionResult exportExcel([FromServices]IHostingEnvironment env, string staffId, string filter)
        {
            var userid = this.getStaffUserid(staffId);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { success = false, msg = "没有登陆" });
            }
            DataTable dt = new DataTable();
            string sortOrder = " desc ";
            sortOrder = " asc";

            // filter is a JSON array of QueryFilter; getFilterSqlParam turns it into an " and ..."
            // fragment whose columns carry the "A." prefix, and fills parameters to match.
            var queryFilters = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryFilter[]>(filter);
            var parameters = new List<SqlParameter>();
            var whereSql = QueryFilter.getFilterSqlParam(queryFilters, out parameters, new NewGood(), "A.");
            // Filter columns that are not on sup_NewGood are redirected: the supplier name is read
            // from BusinessDoc (B), and unit and EntId from GoodsDoc (C).
            whereSql = whereSql.Replace("A.Suppliers", "B.BusinessName");
            whereSql = whereSql.Replace("A.unit", "C.unit");
            whereSql = whereSql.Replace("A.EntId", "C.EntId");
            string firstSql = "select * from (";
            // A null goodsCode is exported as "0", and unit is a constant text. GoodsDoc is joined
            // by comparing goods codes as varchar. Rows are numbered by SuppliersId in ascending
            // order, and the outer select wraps the query as AAA.
            string sql = @"select A.UserName as contact,convert(varchar(20),isnull(A.goodsCode,0)) as goodsCode,A.goodsName,A.goodsSpec,A.manufacturer,'盒' as unit ,A.Price as purPrice,A.purPrice as actPrice,A.approvalNo,B.BusinessName as Suppliers,A.createDate as createDate, row_number() over(  order by SuppliersId " + sortOrder + " )  as rownum from sup_NewGood A  left join BusinessDoc B on A.SuppliersId = B.BusinessId  left join GoodsDoc C on CONVERT(varchar(50), A.GoodsCode) = C.GoodsCode  where 1=1 " + whereSql + ")AAA ";
            string finalSql = firstSql + sql;
            string errMsg = "";

            var result = DataAccess.GetValues(finalSql, ref dt, parameters.ToArray(), ref errMsg);

            // With no matching rows the list stays empty and a sheet with only headers is
            // produced.
            IList<NewGoodsExcel> list = new List<NewGoodsExcel>();
            if (dt != null && dt.Rows.Count > 0)
            {
                list = ModelConvertHelper<NewGoodsExcel>.ConvertToModel(dt, false);

            }
            // A timestamp plus a GUID gives each export its own file under the web root's excel
            // folder, so concurrent exports do not overwrite each other; that folder has to exist.
            var path = Path.Combine("excel", "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid() + ".xls");
            var mapper = new Npoi.Mapper.Mapper();
            // Each Map pairs a column header with a NewGoodsExcel property. In Save, true
            // overwrites an existing file and false selects the older .xls format to match the
            // extension.
            mapper
                .Map<NewGoodsExcel>("联系人", o => o.contact)
                .Map<NewGoodsExcel>("商品编号", o => o.goodsCode)
                .Map<NewGoodsExcel>("商品名称", o => o.goodsName)
                .Map<NewGoodsExcel>("商品规格", o => o.goodsSpec)
                .Map<NewGoodsExcel>("单位", o => o.unit)
                .Map<NewGoodsExcel>("标准进价", o => o.purPrice)
                .Map<NewGoodsExcel>("实际进价", o => o.actPrice)
                .Map<NewGoodsExcel>("生产厂家", o => o.manufacturer)
                .Map<NewGoodsExcel>("批准文号", o => o.ApprovalNo)
                .Map<NewGoodsExcel>("供应商", o => o.Suppliers)
                .Map<NewGoodsExcel>("创建时间", o => o.createDate)
                .Save(Path.Combine(env.WebRootPath, path), list, "newSheet", true, false);
            // The file is read fully into memory and then deleted, so the response holds the only
            // copy and the temporary file does not pile up.
            var buff = System.IO.File.ReadAllBytes(Path.Combine(env.WebRootPath, path));
            System.IO.File.Delete(Path.Combine(env.WebRootPath, path));
            // The download name is the current time as MMddHHmmss, for example 0315142530.xls.
            return File(buff, "application/ms-excel", DateTime.Now.ToString("MMddHHmmss") + ".xls");
        }

        /// <summary>
        ///  编辑
        /// </summary>
        /// <param name="staffid"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        /// 
        [AuthPermission]
        [HttpPost]
        [Route("editgoods")]
        public JsonResult EditGoods(string staffid, [FromBody] NewGood entity)
        {
            var userid = this.getStaffUserid(staffid);

            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { success = 0, msg = "没有登陆" });
            }
            else
            {

                string sSql = "";
                List<SqlParameter> param = new List<SqlParameter>();
                // A goodsCode of "0" marks a record not yet tied to an existing goods code, so its
                // descriptive fields are editable too. Otherwise only quantity, prices, supplier
                // and supplier comment change.
                if (entity.goodsCode == "0")
                {
                    sSql = "update sup_NEWGOOD set goodsName=@goodsName,approvalNo=@approvalNo,goodsSpec=@goodsSpec,manufacturer=@manufacturer,Cnum=@Cnum,Price=@Price,suppliersId=@suppliersId,comment4sup=@comment4sup,ActPrice=@ActPrice where id = @id";
                    param.Add(new SqlParameter("goodsName", entity.goodsName));
                    param.Add(new SqlParameter("approvalNo", entity.approvalNo));
                    param.Add(new SqlParameter("goodsSpec", entity.goodsSpec));
                    param.Add(new SqlParameter("manufacturer", entity.manufacturer));
                    param.Add(new SqlParameter("Cnum", entity.Cnum));
                    param.Add(new SqlParameter("Price", entity.Price));
                    param.Add(new SqlParameter("suppliersId", entity.SuppliersId));
                    param.Add(new SqlParameter("comment4sup", entity.Comment4sup == null ? "" : entity.Comment4sup));
                    param.Add(new SqlParameter("ActPrice", entity.ActPrice));
                    param.Add(new SqlParameter("id", entity.Id));
                }
                else
                {
                    sSql = "update sup_NEWGOOD set Cnum=@Cnum,Price=@Price,suppliersId=@suppliersId,comment4sup=@comment4sup,ActPrice=@ActPrice  where id = @id";
                    param.Add(new SqlParameter("Cnum", entity.Cnum));
                    param.Add(new SqlParameter("Price", entity.Price));
                    param.Add(new SqlParameter("suppliersId", entity.SuppliersId));
                    param.Add(new SqlParameter("comment4sup", entity.Comment4sup == null ? "" : entity.Comment4sup));
                    param.Add(new SqlParameter("ActPrice", entity.ActPrice));
                    param.Add(new SqlParameter("id", entity.Id));
                }
                //创建数据
                var list = new List<TelnoNia.PublicLibrary.DataAccessCommand>(1);
                // The single update goes through the batch API; result is false if it fails, and
                // strMsg carries the message.
                list.Add(new TelnoNia.PublicLibrary.DataAccessCommand(sSql, param));

                bool result;
                string strMsg;
                result = TelnoNia.PublicLibrary.DataAccess.ExecuteBatchCommands(list, out strMsg);

                //在映射表里添加供应商信息

                if (entity.goodsId != null && entity.goodsId != "")
                {
                    // A null supplier id becomes "" so the lookup and the check below work on a
                    // string.
                    string suppliersId = entity.SuppliersId == null ? "" : entity.SuppliersId;
                  
                    // The supplier filter is appended as raw SQL text, so single quotes are
                    // doubled to keep the literal intact.
                    List<ContactDocExt> contactList = ContactDAL.getContactorByAccountId(userid, " and BusinessId = '" + suppliersId.Replace("'", "''") + "'");
                    if (contactList != null && contactList.Count > 0)
                    {
                        // When several contacts match, the first one returned is used.
                        entity.ContactId = contactList[0].ContactId;
                    }
                    // The update above has already run at this point, so a request with no
                    // supplier gets the error reply while its record changes stay saved.
                    if (suppliersId != "")
                    {
                        if (entity.ContactId != null && entity.ContactId != "")
                        {
                            // The mapping write must affect at least one row and the update must
                            // have succeeded for result to stay true. When no contact was found,
                            // this step is skipped and result reflects only the update.
                            result = K_ContactSpBAL.saveOrUpdate(entity) > 0 && result;
                        }
                    }
                    else
                    {
                        return Json(new { success = false, msg = "请选择供应商" });
                    }
                }
                // strMsg comes from the batch update only; a failed mapping write shows up as
                // success false with that message.
                return Json(new { success = result, msg = strMsg });
            }
        }




    }
}
