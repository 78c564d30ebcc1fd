/*
 * Defines plain data holders for order, inbound-order and inspection rows, and a controller under
 * web/owner that links an organisation to a user, clears that link, and lists organisations as
 * dropdown options. The link and clear actions first read the staff id through getStaff; when it
 * is empty they return a login-timeout reply with flag 0 and data 1 before touching the database.
 * Otherwise they run a parameterised UPDATE on OrgDoc.K_UserId through DataAccess. The
 * organisation list comes from OrgDAL.getOrg, and each row is turned into an Option.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using JCSoft.WX.Framework.Api;

using SupplierWeb.Codes.Mvc;

using CoreEntity;
using CoreEntity.DAL;
using CoreEntity.Entity;
using SupplierWeb.Codes;
using TelnoNia.PublicLibrary;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npoi.Mapper;
using Microsoft.AspNetCore.Http;
using Common;
using log4net;
using Common.Model;

namespace SupplierWeb.Controllers
{
    internal class OrderMt
    {
        /// <summary>
        /// A new Guid is made on every read, so the same object gives a different Key each time it
        /// is serialised.
        /// </summary>
        public string Key { get { return Guid.NewGuid().ToString(); } }
        public int BillNo { get; set; }
        public string Dates { get; set; }
        public string Address { get; set; }
        public string AccountRealName { get; set; }
        public string Delivery { get; set; }
        public string PayType { get; set; }
        public string Summaries { get; set; }
        public string BillCode { get; set; }
        public string InmtState { get; set; }
        public decimal k_pay { get; set; }
        public string k_kdcode { get; set; }
        public string SaleMan { get; set; }
        public string Supplier { get; set; }
    }

    /// <summary>
    /// Unlike the order classes, this row type has no computed Key; every member is a settable
    /// property.
    /// </summary>
    internal class GspNotAcpDt
    {
        public int BillNo { get; set; }
        public int BillSn { get; set; }
        public string EntId { get; set; }
        public int BillSort { get; set; }
        public string GoodsId { get; set; }
        public decimal Num { get; set; }
        public string unit { get; set; }
        public int Meas { get; set; }
        public string AngleId { get; set; }
        public string BatchCode { get; set; }
        public string ProduceDate { get; set; }
        public string SterilCode { get; set; }
        public string ValDate { get; set; }
        public string ArrivalDate { get; set; }
        public string ApprovalNo { get; set; }
        public decimal CheckNum { get; set; }
        public string Zhilbz { get; set; }
        public string Zhilwt { get; set; }
        public string AcceptId { get; set; }
        public string Yansrq { get; set; }
        public string Remark { get; set; }
        public string OwnerId { get; set; }
        public string constraint { get; set; }
        public string BillCode { get; set; }
        public string GoodsName { get; set; }
        public string StaffName { get; set; }
        public string Contact { get; set; }
        public string OppContact { get; set; }
    }

    internal class OrderInMt
    {
        /// <summary>
        /// Works like OrderMt.Key: a fresh Guid on each read.
        /// </summary>
        public string Key { get { return Guid.NewGuid().ToString(); } }
        public int BillNo { get; set; }
        public string BillCode { get; set; }
        public string Dates { get; set; }
        public string SaleManId { get; set; }
        public decimal Amount { get; set; }
        public string IsInvoice { get; set; }
        public string OrgId { get; set; }
        public string DeptId { get; set; }
        public string Invoice { get; set; }
        public string OlderNo { get; set; }
        public string K_DFBillCode { get; set; }
        public string K_BillCode { get; set; }
        public string WareManId { get; set; }
        public string OppContId { get; set; }
        public string PayOrgId { get; set; }
        public string Contact { get; set; }
        public string OppContact { get; set; }
        public string StaffName { get; set; }
    }

    internal class OrderInDt
    {
        /// <summary>
        /// A fresh Guid on each read, as in the other order classes.
        /// </summary>
        public string Key { get { return Guid.NewGuid().ToString(); } }
        public int BillNo { get; set; }
        public int BillSn { get; set; }
        public string GoodsId { get; set; }
        public decimal Num { get; set; }
        public string GoodsName { get; set; }
        public decimal Amount { get; set; }
        public string IsInvoice { get; set; }
        public string Remark { get; set; }
        public string Kdcode { get; set; }
    }

    /// <summary>
    /// Flat row shape that adds goods details (code, spec, approval number, manufacturer) to the
    /// inbound detail fields, and has no Key.
    /// </summary>
    internal class OrderInDtExcel
    {
        public int BillNo { get; set; }
        public string BillCode { get; set; }
        public string Dates { get; set; }
        public decimal Num { get; set; }
        public string GoodsName { get; set; }
        public string GoodsCode { get; set; }
        public decimal Amount { get; set; }
        public string GoodsSpec { get; set; }
        public string ApprovalNo { get; set; }
        public string Manufacturer { get; set; }
        public string BusinessName { get; set; }
        public string IsInvoice { get; set; }
        public string Remark { get; set; }
    }

    [Route("web/owner")]
    public class OwnerController : BaseController
    {
        /// <summary>
        /// Hands the cache and API client to BaseController; this class keeps no state of its own.
        /// </summary>
        public OwnerController(IMemoryCache cache, IApiClient client) : base(cache,client)
        {
        }

        [AuthPermission, HttpPost]
        [Route("setOrgKContact")]
        public JsonResult setOrgKContact(string OrgId, [FromBody] dynamic data)
        {
            string userid;
            // An empty or null staff id ends the request here, before any SQL runs.
            if (String.IsNullOrEmpty(userid=getStaff("userid"))){
                return Json(new { flag = 0, message = "登陆超时", data = 1 });
            }
            string K_UserId = "";
            // A JSON body overrides the OrgId bound from the request, and its Id becomes the new
            // K_UserId. For example, {"Id":"U1","OrgId":"O9"} sets K_UserId to U1 for organisation
            // O9. With no body, K_UserId stays the empty string, so the UPDATE writes "" rather
            // than null.
            if (data!=null) {
                K_UserId = data.Id;
                OrgId = data.OrgId;
            }
            List<DataAccessCommand> commands = new List<DataAccessCommand>();
            string sql = "UPDATE OrgDoc  SET   K_UserId =  @K_UserId WHERE OrgId = @OrgId ";
            List<List<Object>> parm = new List<List<object>>();
            // Each inner list is a name/value pair; ToParameters turns the pairs into the
            // SqlParameters that bind to the @ placeholders.
            parm.Add(new List<object>(2) { "K_UserId", K_UserId });
            parm.Add(new List<object>(2) { "OrgId", OrgId });
            List<SqlParameter> cmdParms = DataAccess.ToParameters(parm);
            commands.Add(new DataAccessCommand(sql, cmdParms, CommandType.Text, true));
            string Msg;
            // The UPDATE runs as a one-command batch, and Msg carries the message DataAccess
            // reports. Here flag is the boolean result, while the timeout reply sends the integer
            // 0.
            bool r = DataAccess.ExecuteBatchCommands(commands, out Msg, null, null, true);
            return Json(new { flag = r, message = Msg });
        }

        [AuthPermission, HttpPost]
        [Route("delete")]
        public ActionResult Delete(string OrgId)
        {
            string userid;
            if (String.IsNullOrEmpty(userid = getStaff("userid")))
            {
                return Json(new { flag = 0, message = "登陆超时", data = 1 });
            }
            // Clears the link by setting K_UserId to null; the OrgDoc row itself stays in the
            // table.
            string sql = "UPDATE OrgDoc  SET   K_UserId =  null  WHERE OrgId = @OrgId ";
            List<List<Object>> parm = new List<List<object>>();
            parm.Add(new List<object> { "OrgId" , OrgId });
            string errorMsg = "";
            List<SqlParameter> cmdParms = DataAccess.ToParameters(parm);
            int r = DataAccess.ExecuteCommand(sql, cmdParms, out errorMsg);
            // The result count is wrapped in braces as text, so one updated row gives "{1}".
            // errorMsg is not part of the reply.
            return Content("{" + r + "}");
        }

        /// <summary>
        /// Unlike the two actions above, this one has no AuthPermission attribute and no staff
        /// check.
        /// </summary>
        [HttpGet]
        [Route("orgs")]
        public ActionResult orgs()
        {
            string pkid = "E1WB67UEYPG";
            // Appended to the query as a filter: organisation codes starting with B and OrgType 5.
            string ext = " and OrgCode like 'B%' and OrgType=5 ";
            List<OrgDoc> docs = OrgDAL.getOrg(pkid, ext);
            IList<Option> opts = new List<Option>();
            foreach (var doc in docs)
            {
                Option opt = new Option
                {
                    label = doc.ORGNAME,
                    value = doc.ORGID,
                    disabled = doc.BEACTIVE.Equals("N"),
                };
                opts.Add(opt);
            }
            // Sent as a JSON array of label/value/disabled objects in the order getOrg returned
            // them.
            return Json(opts);
        }
    }
}
