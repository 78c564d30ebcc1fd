/*
 * Exposes two POST endpoints under web/invoice: one returns a view and ignores its arguments, the
 * other stores an invoice shipment row. The shipment endpoint reads its values from query or form
 * parameters, lets a JSON body replace them when one is sent, and inserts them through a
 * parameterized SQL command.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JCSoft.WX.Framework.Api;
using TelnoNia.PublicLibrary;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Common;
using SupplierWeb.Codes.Mvc;

namespace SupplierWeb.Controllers
{
    [Route("web/invoice")]
    [ApiController]
    public class InvoiceController : BaseController
    {

        public InvoiceController(IMemoryCache cache, IApiClient client)
          : base(cache, client)
        {
        }

        [HttpPost]
        [Route("orderinvoice")]
        public ActionResult OrderInvoice(string echostr, string signature,
                       string timestamp, string nonce)
        {
            // The incoming arguments are not read; only the default view is returned.
            return View();
        }



        [AuthPermission]
        [HttpPost]
        [Route("addinvoiceshipment")]
        public JsonResult AddInvoiceShipment(string k_kdcode, DateTime k_qrdates, string BillNo, [FromBody] dynamic data)
        {
            // When a body is present, all three values come from it and the bound parameters are
            // overwritten.
            if (data != null)
            {
                k_kdcode = data.k_kdcode;
                // Formatting to a day string and parsing back drops the time of day, and a missing
                // date becomes today.
                k_qrdates = Convert.ToDateTime(data.k_qrdates != null ? data.k_qrdates.ToString("yyyy-MM-dd") : DateTime.Now.ToString("yyyy-MM-dd"));
                BillNo = data.BillNo;
            }
            var InsertSql = ("INSERT INTO sup_PurOrderInvoice (BillNo,k_kdcode,k_qrdates) VALUES (@BillNo,@k_kdcode,@k_qrdates)");
            string msg;
            var InsertPara = new List<List<Object>>(3);
            InsertPara.Add(new List<Object>() { "BillNo", BillNo });
            InsertPara.Add(new List<Object>() { "k_kdcode", k_kdcode });
            InsertPara.Add(new List<Object>() { "k_qrdates", k_qrdates });
            var parameters = DataAccess.ToParameters(InsertPara);
            int succeed = DataAccess.ExecuteCommand(InsertSql, parameters, out msg);
            // The result field carries the ExecuteCommand return value and msg carries its out
            // message, while success is set to true on every path.
            return Json(new { success = true, result = succeed, msg });
        }
    }
}
