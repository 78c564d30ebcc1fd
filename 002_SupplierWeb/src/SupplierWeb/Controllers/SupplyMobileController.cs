/*
 * Serves the mobile supplier pages opened from WeChat. Each page action first runs
 * WechatHelper.ReGetOpenId and reads the openid from the session, then looks up the supplier
 * account tied to that openid through an active contactDoc row. When no account is found it
 * redirects to the binding page. BindPhonePost creates that tie after a name and password check,
 * updating sup_Account and contactDoc in one batch. listData, confirmorder, mt and ListOrder load
 * push feedback, push records or purchase orders for the account, flatten each model with ToMap
 * and pass the lists to views through ViewData or return them as JSON.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CoreEntity.BAL;
using CoreEntity.DAL;
using CoreEntity.Entity;
using log4net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SupplierWeb.Codes.Auth;
using Common;
using Common.Model;
using JCSoft.WX.Framework.Api;
using log4net.Repository.Hierarchy;
using System.Data.SqlClient;
using Common.Wechat;
using System.Reflection;
using Microsoft.Extensions.Caching.Memory;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// Every action below is reached under the web/supplymobile prefix.
    /// </summary>
    [Route("web/supplymobile")]
    public class SupplyMobileController : BaseController
    {
        /// <summary>
        /// The cache handed to BaseController is the _cache later passed to Token.genAndSaveToken.
        /// </summary>
        public SupplyMobileController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }
        [HttpGet]
        [Route("bindphone")]
        public ActionResult BindPhone()
        {
            // The session openid is read only after ReGetOpenId has run; the other actions pass
            // their query string as the second argument, and this one passes an empty string.
            WechatHelper.ReGetOpenId(HttpContext, "");
            string openid = HttpContext.Session.GetString("openid");

            // A null or empty openid ends the request with an empty response and no view.
            if (openid != null && !openid.Equals(""))
            {
                // The join counts an account as bound only when its WxOpenId equals the FocusMicNo
                // of a contactDoc row with Beactive 'Y'; an account with a WxOpenId but no active
                // contact is treated as unbound.
                string sql = @"Select accountName,accountPassword,AccountPhone,Id,RoleId,WxOpenId From  sup_Account join contactDoc on FocusMicNo = WxOpenId "
                    + @" Where WxOpenId=@WxOpenId and Beactive = 'Y'";
                DataTable dt1 = new DataTable();
                var parameters1 = new List<List<object>>()
               {
                       new List<object>{DataAccess.ParamPrefix+"WxOpenId", openid }
               };
                string msg1 = null;
                // The error text in msg1 is not checked; a failed query leaves dt1 null or empty,
                // which the test below treats as not bound.
                DataAccess.GetValues(sql, ref dt1, DataAccess.ToParameters(parameters1).ToArray(), ref msg1);
                //判断微信是否绑定了系统账户 ，如果绑定则提示是否需要更换
                IList<Account> acc = new List<Account>();
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    // When several rows match the openid, only the first converted account is
                    // shown.
                    acc = ModelConvertHelper<Account>.ConvertToModel(dt1);
                    Account a = acc.ToArray()[0];
                    ViewData["WxOpenId"] = a.WxOpenId;
                    ViewData["AccountName"] = a.AccountName;
                    ViewData["AccountPassword"] = a.AccountPassWord;
                    ViewData["Id"] = a.Id;
                    // The hasbindphone view gets the bound account's openid, name, password and
                    // Id.
                    return View("hasbindphone");
                }
                //否则提示绑定系统账户
                return View();
            }
            else
            {
                return new EmptyResult();
            }
        }

        [HttpPost]
        [Route("bindphone")]
        public ActionResult BindPhonePost(string AccountPhone, string AccountName, string AccountPassword, string nonce)
        {
            // The log file sits in a log folder under the application base directory and is
            // written only when the batch save fails.
            var logPath = AppDomain.CurrentDomain.BaseDirectory + "/log/" + "Log.txt";
            Log log = new Log(logPath);
            //取openId
            WechatHelper.ReGetOpenId(HttpContext, "");
            string openid = HttpContext.Session.GetString("openid");

            if (openid != null && openid != "")
            {
                //用户名密码判断
                string sql = @"Select AccountName,AccountPassword,AccountPhone,Id,RoleId From  sup_Account Where AccountName=@AccountName and AccountPassword=@AccountPassword";
                DataTable dt = new DataTable();
                var parameters = new List<List<object>>()
               {
                       new List<object>{DataAccess.ParamPrefix+"AccountName", AccountName },
                       new List<object>{DataAccess.ParamPrefix+"AccountPassword", AccountPassword }

               };
                string msg = null;
                // Name and password must both match a sup_Account row exactly; no row means the
                // credentials are rejected.
                DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref msg);
                IList<Account> acc = new List<Account>();
                // Both a null table and zero rows lead to bindphoneError with the
                // wrong-name-or-password message.
                if (dt == null || dt.Rows.Count == 0)
                {
                    ViewData["msg"] = "账户名或密码错误";
                    return View("bindphoneError");
                }

                // The cast expects RoleId to be a non-null int column; a DBNull value throws
                // InvalidCastException.
                int roleId = (int)dt.Rows[0]["RoleId"];

                //账户的类型判断， 中心账户是个管理层级账户，不用绑定
                if (roleId != 3)
                {
                    // Only accounts with RoleId 3 continue to the binding step; every other role
                    // gets the error view.
                    ViewData["msg"] = "供应商账户才能绑定";
                    return View("bindphoneError");
                }

                //判断是否已经有绑定微信的账户
                string sql1 = @"Select accountName,AccountPassword,AccountPhone,Id,WxOpenId From  sup_Account join contactDoc on FocusMicNo = WxOpenId "
                     + @" Where WxOpenId=@WxOpenId  and Beactive = 'Y'";
                DataTable dt1 = new DataTable();
                var parameters1 = new List<List<object>>()
               {
                       new List<object>{DataAccess.ParamPrefix+"WxOpenId", openid }
               };
                string msg1 = null;
                // This is the same bound-account lookup as in BindPhone. If the openid is already
                // tied to an active account, that account is shown and nothing is written, so this
                // action never rebinds an openid.
                DataAccess.GetValues(sql1, ref dt1, DataAccess.ToParameters(parameters1).ToArray(), ref msg1);
                //判断微信是否绑定了系统账户 ，如果绑定则提示是否需要更换
                IList<Account> acc1 = new List<Account>();
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    acc1 = ModelConvertHelper<Account>.ConvertToModel(dt1);
                    Account a = acc1.ToArray()[0];
                    ViewData["WxOpenId"] = a.WxOpenId;
                    ViewData["AccountName"] = a.AccountName;
                    ViewData["AccountPassword"] = a.AccountPassWord;
                    return View("hasbindphone");
                }


                // The phone number typed by the user must equal the AccountPhone of the account
                // found by name and password, because both are in the WHERE clause together with
                // that account's Id.
                string sql2 = @"Update sup_Account set WxOpenId = @WxOpenId "
                   + @" Where AccountPhone=@AccountPhone and Id=@Id ";
                // The two updates are collected into one list so that ExecuteBatchCommands runs
                // them as a single batch.
                List<DataAccessCommand> lst = new List<DataAccessCommand>(2);

                var parameters2 = new List<List<object>>()
               {
                       new List<object>{DataAccess.ParamPrefix+"WxOpenId", openid },
                       new List<object>{DataAccess.ParamPrefix+"AccountPhone", AccountPhone },
                       new List<object>{DataAccess.ParamPrefix+"Id", dt.Rows[0]["Id"] }
               };
                // The same name-value list feeds both commands, so WxOpenId, AccountPhone and Id
                // bind to the same values in each.
                lst.Add(new DataAccessCommand(sql2, DataAccess.ToParameters(parameters2), CommandType.Text, true));

                //联系人
                string sql3 = @"Update contactDoc set FocusMicNo = @WxOpenId "
                     + @" Where exists ( select 1 from sup_Account where Id =  UserId and AccountPhone=@AccountPhone and Id=@Id) " +
                      @"  and Beactive = 'Y' ";
                // Setting FocusMicNo on the account's active contacts matches the join the lookups
                // use, so after both updates the account reads as bound.
                lst.Add(new DataAccessCommand(sql3, DataAccess.ToParameters(parameters2), CommandType.Text, true));

                string errMsg;
                // The two null arguments and the trailing true are passed as given to
                // ExecuteBatchCommands; on failure its message comes back in errMsg.
                var saved = DataAccess.ExecuteBatchCommands(lst, out errMsg, null, null, true);
                if (!saved)
                    log.log("微信openid:" + openid + " 绑定微信发送错误：" + errMsg);
                // On success the submitted name and password are shown, not the values read from
                // the table.
                if (saved)
                {
                    ViewData["WxOpenId"] = openid;
                    ViewData["AccountName"] = AccountName;
                    ViewData["AccountPassword"] = AccountPassword;
                    return View("hasbindphone");
                }
                // A failed save shows bindphoneNeedWx with the batch error in result.
                ViewData["result"] = errMsg;
                return View("bindphoneNeedWx");
            }
            // Without an openid the same view is shown, but no result is set.
            return View("bindphoneNeedWx");
        }


        [HttpGet]
        [Route("listdata")]
        public ActionResult listData(string RecordId)
        {
            // RecordId is passed in the query-string argument so the call keeps it alongside the
            // openid.
            WechatHelper.ReGetOpenId(HttpContext, "?RecordId="+ RecordId);
            string openid = HttpContext.Session.GetString("openid");
            if (openid != null && openid != "")
            {
                //绑定微信账号查看
                string sql = @"Select * From  sup_Account join contactDoc on FocusMicNo = WxOpenId "
                    + @" Where WxOpenId=@WxOpenId  and Beactive = 'Y'";

                // The select takes every column so that ConvertToModel can fill the whole Account,
                // including the Id used below.
                DataTable dt = new DataTable();
                var parameters = new List<List<object>>()
               {
                       new List<object>{DataAccess.ParamPrefix+"WxOpenId", openid }
               };
                string msg = null;
                DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref msg);

                IList<Account> acc = new List<Account>();
                List<Dictionary<string, object>> LstDict = new List<Dictionary<string, object>>(0);
                string note = "";
                if (dt.Rows.Count > 0)
                {
                    acc = ModelConvertHelper<Account>.ConvertToModel(dt);
                    Account a = acc.ToArray()[0];
                    ViewData["WxOpenId"] = openid;
                    ViewData["AccountName"] = a.AccountName;
                    ViewData["AccountPassword"] = a.AccountPassWord;

                    //取登录用的token
                    int Id = a.Id;
                    // genAndSaveToken receives the whole account list and the shared cache; its
                    // out value is discarded and only the returned token's StaffId reaches the
                    // view.
                    string staffId = SupplierWeb.Codes.Auth.Token.genAndSaveToken(acc, _cache, out _).StaffId.ToString();
                    ViewData["staffId"] = staffId;

                    //推送单是否已经过期
                    string sql1 = @" select Id from sup_PushRecord "
                    + @" where  Id = @RecordId " +
                    @"  and (IsCancel = 1 )";

                    string errorMsg1 = ""; ;
                    object cancelledId = null;
                    var parameters1 = new List<List<object>>()
                        {
                            new List<object>{DataAccess.ParamPrefix+"RecordId", RecordId},
                        };
                    var cmdParams1 = DataAccess.ToParameters(parameters1);
                    // GetOneValue returns an Id only for a record flagged IsCancel = 1. A live
                    // record and a missing record both leave cancelledId null and the note empty.
                    DataAccess.GetOneValue(sql1, cmdParams1.ToArray(), ref cancelledId, ref errorMsg1);
                    if (cancelledId != null)
                    {
                        note = "订单已超时关闭，如要供货，请联系采购员";
                    }
                    DataTable pdt = new DataTable();
                    // Feedback rows are limited to this record and this account. The left joins
                    // add Unit from PGPrice and WmsMeas from GoodsAttr without dropping rows that
                    // have no match, but more than one match per EntId and GoodsId multiplies the
                    // rows.
                    string sql2 = @"Select A.*,E.Unit,F.WmsMeas From  sup_PushFeedback A " +
                        @" left join PGPrice E on E.EntId = A.EntId " +
                        @" and E.GoodsId = A.GoodsId " +
                        @" left join GoodsAttr F on F.EntId = A.EntId " +
                        @" and F.GoodsId = A.GoodsId " +
                        @" Where A.PushRecordId=@RecordId " +
                        @" and A.PushAccountId = @PushAccountId";
                    var parameters2 = new List<List<object>>()
                    {
                        new List<object>{DataAccess.ParamPrefix+"RecordId", RecordId},
                        new List<object>{DataAccess.ParamPrefix+"PushAccountId", Id}
                    };
                    // The error text overwrites msg and is not read afterward.
                    DataAccess.GetValues(sql2, ref pdt, DataAccess.ToParameters(parameters2).ToArray(), ref msg);

                    IList<PushFeedback> pfbs = new List<PushFeedback>();
                    if (pdt != null && pdt.Rows.Count > 0)
                    {
                        pfbs = ModelConvertHelper<PushFeedback>.ConvertToModel(pdt);
                    }

                    foreach (PushFeedback pfb in pfbs)
                    {
                        Dictionary<string, object> tdic = ToMap(pfb);
                        // decimal.ToInt64 drops the fraction toward zero, so 12.7 becomes 12; a
                        // value outside the Int64 range throws OverflowException.
                        tdic["PurchaseTotalNum"] = decimal.ToInt64(pfb.PurchaseTotalNum);
                        LstDict.Add(tdic);
                    }

                }
                else
                {
                    // With no bound account the user is sent to the binding page instead of the
                    // list.
                    return Redirect("/web/supplymobile/bindphone");
                }
                // When no feedback rows are found, data is an empty list and msg carries only the
                // cancellation note, if any.
                ViewData["data"] = LstDict;
                ViewData["msg"] = note;
                return View();
            }
            else
            {
                return new EmptyResult();
            }
        }

        /// <summary>
        /// Builds a name-to-value dictionary from the object's public instance properties by
        /// invoking each public getter. The ContainsKey check keeps the first property returned for
        /// a name, so Add never throws on a repeat. A null argument throws at GetType, and a getter
        /// that throws surfaces as a TargetInvocationException. Callers then overwrite selected
        /// keys with adjusted values.
        /// </summary>
        public static Dictionary<string, object> ToMap(object o)
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            Type type = o.GetType();
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);// 获取属性  
            foreach (PropertyInfo prop in properties)
            {
                MethodInfo m = prop.GetGetMethod();
                if (m != null && m.IsPublic && !map.ContainsKey(prop.Name))
                {
                    // Getters are invoked with no arguments, so an indexer property would fail
                    // here with a parameter-count error.
                    map.Add(prop.Name, m.Invoke(o, new object[] { }));
                }
            }
            return map;
        }



        [HttpGet]
        [Route("purchaseorder")]
        public ActionResult PurchaseOrder(string echostr, string signature, string timestamp, string nonce)
        {
            // All four query parameters are ignored, and no openid check is made before the view
            // is rendered.
            return View();
        }


        [HttpGet]
        [Route("confirmorder")]
        public ActionResult confirmorder(string RecordId)
        {
            // RecordId is kept in the query-string argument, as in listData.
            WechatHelper.ReGetOpenId(HttpContext, "?RecordId=" + RecordId);
            string openid = HttpContext.Session.GetString("openid");

            if (openid != null && openid != "")
            {
                //绑定微信账号查看
                string sql = @"Select * From  sup_Account "
                    + @" Where WxOpenId=@WxOpenId  and Id in (select userid from contactDoc where Beactive = 'Y' and FocusMicNo=@WxOpenId) ";

                DataTable dt = new DataTable();
                var parameters = new List<List<object>>()
               {
                       new List<object>{DataAccess.ParamPrefix+"WxOpenId", openid }
               };
                string msg = null;
                DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref msg);


                IList<Account> acc = new List<Account>();
                Dictionary<string, object> rdpfbs = new Dictionary<string, object>();
                List<Dictionary<string, object>> LstDict = new List<Dictionary<string, object>>(0);
                if (dt.Rows.Count > 0)
                {

                    acc = ModelConvertHelper<Account>.ConvertToModel(dt);
                    Account a = acc.ToArray()[0];
                    ViewData["WxOpenId"] = openid;
                    ViewData["AccountName"] = a.AccountName;
                    ViewData["AccountPassword"] = a.AccountPassWord;

                    //取登录用的token
                    string staffId = SupplierWeb.Codes.Auth.Token.genAndSaveToken(acc, _cache, out _).StaffId.ToString();
                    ViewData["staffId"] = staffId;

                    int Id = a.Id;

                    //供应商反馈单
                    DataTable sdt = new DataTable();
                    // The left join adds IsPrePay and PrepayAmt only from a PurPlanMT row with
                    // BillState 0 for the same push record and EntId; without one, both are null.
                    string sql2 = @"Select A.*,B.IsPrePay,B.PrepayAmt From  sup_PushFeedback A " +
                        @" left join PurPlanMT B on B.BillState=0 and B.PushRecordId = A.PushRecordId " +
                        @" and B.EntId = A.EntId " +
                        @" Where A.PushRecordId=@RecordId " +
                        @" and A.PushAccountId = @PushAccountId";
                    var parameters2 = new List<List<object>>()
                    {
                        new List<object>{DataAccess.ParamPrefix+"RecordId", RecordId},
                        new List<object>{DataAccess.ParamPrefix+"PushAccountId", Id}
                    };
                    DataAccess.GetValues(sql2, ref sdt, DataAccess.ToParameters(parameters2).ToArray(), ref msg);
                    IList<PushFeedbackExt> pfbs = new List<PushFeedbackExt>();
                    if (sdt != null && sdt.Rows.Count > 0)
                    {
                        pfbs = ModelConvertHelper<PushFeedbackExt>.ConvertToModel(sdt);
                    }

                    foreach (PushFeedbackExt pfb in pfbs)
                    {
                        Dictionary<string, object> tdic = ToMap(pfb);
                        //PurchaseTotalNum，StoreGapNum
                        tdic["StoreGapNum"] = decimal.ToInt64(pfb.StoreGapNum);
                        tdic["PurchaseTotalNum"] = decimal.ToInt64(pfb.PurchaseTotalNum);
                        // Every slash in the name and the spec becomes an underscore, so "A/B"
                        // becomes "A_B"; a null name or spec throws NullReferenceException.
                        tdic["GoodsName"] = pfb.GoodsName.Replace("/", "_");
                        tdic["GoodsSpec"] = pfb.GoodsSpec.Replace("/", "_");
                        // A null value or "N" gives "否"; any other value, including an empty
                        // string, gives "是".
                        tdic["IsPrepay"] = pfb.IsPrepay == null || pfb.IsPrepay=="N" ? "否" : "是";
                        tdic["PrepayAmt"] = pfb.PrepayAmt;
                        LstDict.Add(tdic);
                    }
                    //采购单
                    DataTable rdt = new DataTable();
                    // The record is returned only if it was pushed to this account, so a RecordId
                    // belonging to another account yields no row.
                    string sql3 = @"Select A.* From  sup_PushRecord A " +
                        @" Where A.Id=@RecordId " +
                        @" and A.PushAccountId = @PushAccountId";
                    var rparameters2 = new List<List<object>>()
                    {
                        new List<object>{DataAccess.ParamPrefix+"RecordId", RecordId},
                        new List<object>{DataAccess.ParamPrefix+"PushAccountId", Id}
                    };
                    DataAccess.GetValues(sql3, ref rdt, DataAccess.ToParameters(rparameters2).ToArray(), ref msg);
                    IList<PushRecord> prks = new List<PushRecord>();
                    if (rdt != null && rdt.Rows.Count > 0)
                    {
                        prks = ModelConvertHelper<PushRecord>.ConvertToModel(rdt);
                        PushRecord t = prks[0];
                        // Guid.Parse throws FormatException on a RecordId that is not a GUID; it
                        // runs only after a matching row was found.
                        t.Id = Guid.Parse(RecordId);
                        rdpfbs = ToMap(t);
                        //整理列表
                        rdpfbs["pfbs"] = LstDict;
                    }

                }
                else
                {
                    return Redirect("/web/supplymobile/bindphone");
                }

                // data and rddata refer to the same feedback list, one directly and one inside the
                // record map.
                ViewData["data"] = LstDict;
                ViewData["rddata"] = rdpfbs;

                return View();
            }
            else
            {
                return new EmptyResult();
            }
        }

        [HttpPost]
        [Route("mt")]
        public JsonResult mt(string RecordId)
        {
            // The account id comes from getStaff rather than the WeChat openid, so this action
            // works only for a logged-in staff session.
            string Id = getStaff("userid");
            string roleid = getStaff("roleid");
            if (string.IsNullOrEmpty(Id))
            {
                // An empty id returns a FAIL JSON with a login-expired message and runs no query.
                return Json(new { data = new[] { "FAIL" }, msg = "当前操作员登录已超期，需要先登录！" });
            }
            //给供应商确认，需要返回供应商确认过的量
            //取反馈单
            Dictionary<string, object> rdpfbs = new Dictionary<string, object>();
            List<Dictionary<string, object>> LstDict = new List<Dictionary<string, object>>(0);
            //供应商反馈单
            DataTable dt = new DataTable();
            // These are the queries confirmorder uses, without the PurPlanMT join and without the
            // name and spec edits; PushAccountId is bound to the string id read from getStaff.
            string sqlp = @"Select A.* From  sup_PushFeedback A " +
                @" Where A.PushRecordId=@RecordId " +
                @" and A.PushAccountId = @PushAccountId";
            var rparametersp = new List<List<object>>()
            {
                new List<object>{DataAccess.ParamPrefix+"RecordId", RecordId },
                new List<object>{DataAccess.ParamPrefix+"PushAccountId", Id }
            };
            string msgp = null;
            DataAccess.GetValues(sqlp, ref dt, DataAccess.ToParameters(rparametersp).ToArray(), ref msgp);

            IList<PushFeedback> pfbs = new List<PushFeedback>();
            if (dt != null && dt.Rows.Count > 0)
            {
                pfbs = ModelConvertHelper<PushFeedback>.ConvertToModel(dt);
            }

            foreach (PushFeedback pfb in pfbs)
            {
                Dictionary<string, object> tdic = ToMap(pfb);
                //PurchaseTotalNum，StoreGapNum
                tdic["StoreGapNum"] = decimal.ToInt64(pfb.StoreGapNum);
                // Both quantities are truncated to whole numbers, as in confirmorder.
                tdic["PurchaseTotalNum"] = decimal.ToInt64(pfb.PurchaseTotalNum);
                LstDict.Add(tdic);
            }
            //采购单
            DataTable rdt = new DataTable();
            string sqlr = @"Select A.* From  sup_PushRecord A " +
                @" Where A.Id=@RecordId " +
                @" and A.PushAccountId = @PushAccountId";
            var rparametersr = new List<List<object>>()
            {
                new List<object>{DataAccess.ParamPrefix+"RecordId", RecordId},
                new List<object>{DataAccess.ParamPrefix+"PushAccountId", Id }
            };
            string msgr = null;
            DataAccess.GetValues(sqlr, ref rdt, DataAccess.ToParameters(rparametersr).ToArray(), ref msgr);
            IList<PushRecord> prks = new List<PushRecord>();
            if (rdt != null && rdt.Rows.Count > 0)
            {
                prks = ModelConvertHelper<PushRecord>.ConvertToModel(rdt);
                PushRecord t = prks[0];
                // The Id is overwritten from RecordId, and Guid.Parse throws on a non-GUID value.
                t.Id = Guid.Parse(RecordId);
                rdpfbs = ToMap(t);
                //整理列表
                rdpfbs["pfbs"] = LstDict;
            }

            // Returns the record map with its feedback list under pfbs, or an empty JSON object
            // when no record matches this account.
            return Json(rdpfbs);
        }

        /// <summary>
        /// 采购配对订单列表查看
        /// </summary>
        [HttpGet]
        [Route("listorder")]
        public ActionResult ListOrder(int OrderBillNo, string TypeId=null, string picUrl=null, string Closed="false")
        {
            // The full query string is passed on, so OrderBillNo, TypeId, picUrl and Closed all
            // survive the call.
            WechatHelper.ReGetOpenId(HttpContext, HttpContext.Request.QueryString.Value);
            string openid = HttpContext.Session.GetString("openid");
            if (openid != null && openid != "")
            {
                //绑定微信账号查看
                string sql = @"Select accountName,AccountPassword,AccountPhone,Id From  sup_Account join contactDoc on FocusMicNo = WxOpenId "
                    + @" Where WxOpenId=@WxOpenId  and Beactive = 'Y'";

                DataTable dt = new DataTable();
                var parameters = new List<List<object>>()
               {
                       new List<object>{DataAccess.ParamPrefix+"WxOpenId", openid }
               };
                string msg = null;
                DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref msg);

                IList<Account> acc = new List<Account>();

                List<Dictionary<string, object>> LstDict = new List<Dictionary<string, object>>(0);

                if (dt.Rows.Count > 0)
                {
                    acc = ModelConvertHelper<Account>.ConvertToModel(dt);
                    Account a = acc.ToArray()[0];
                    ViewData["WxOpenId"] = openid;
                    ViewData["AccountName"] = a.AccountName;
                    ViewData["AccountPassword"] = a.AccountPassWord;
                    int Id = a.Id;

                    // A TypeId equal to PushBAL.OPaidTypeId selects the paid-back details. Any
                    // other value, including null, falls through to reading PurOrderMT.
                    if (TypeId != null && TypeId.Equals(CoreEntity.BAL.PushBAL.OPaidTypeId))
                    {

                        // The paid-back rows are wrapped in one dictionary under Orderdts, so data
                        // always holds exactly one entry on this branch, even when no rows come
                        // back.
                        List<PurOrderDTEx> orderptBacks = PushPaidBackMsgDAL.GetPaidBackMsgDT(OrderBillNo);
                        Dictionary<string, object> tdic1 = new Dictionary<string, object>();
                        List<Dictionary<string, object>> LstDict1 = new List<Dictionary<string, object>>(0);
                        foreach (PurOrderDTEx pod in orderptBacks)
                        {
                            Dictionary<string, object> tdic = ToMap(pod);
                            LstDict1.Add(tdic);
                        }
                        tdic1["Orderdts"] = LstDict1;
                        LstDict.Add(tdic1);
                    }else{
                        DataTable gdt = new DataTable();
                        // A missing OrderBillNo binds as 0, so the lookup simply finds no bill.
                        string sql1 = @"Select A.* From  PurOrderMT A " +
                            @" Where A.BillNo=@OrderBillNo ";
                        var parameters1 = new List<List<object>>(1)
                            {
                                new List<object>{DataAccess.ParamPrefix+"OrderBillNo", OrderBillNo }
                            };
                        DataAccess.GetValues(sql1, ref gdt, DataAccess.ToParameters(parameters1).ToArray(), ref msg);
                        IList<PurOrderMTEx> pfbs = new List<PurOrderMTEx>();
                        if (gdt != null && gdt.Rows.Count > 0)
                        {
                            pfbs = ModelConvertHelper<PurOrderMTEx>.ConvertToModel(gdt);
                        }

                        foreach (PurOrderMTEx pfb in pfbs)
                        {
                            //明细表

                            string sql2 = "select A.*,B.AccountRealName as Contact,C.GoodsName,C.GoodsSpec,C.GoodsCode,C.Manufacturer,D.ApprovalNo,E.BusinessName from PurOrderDT A " +
                                " left join PurOrderMT A1 on A1.BillNo = A.BillNo " +
                                " left join sup_Account B on B.PurStaffId = A1.SaleManId " +
                                " left join GoodsDoc C on C.EntId = A.EntId and C.GoodsId = A.GoodsId " +
                                " left join GoodsAttr D on D.GoodsId = C.GoodsId and D.EntId = C.EntId " +
                                " left join BusinessDoc E on E.BusinessId = A1.SuppliersId and E.EntId = A1.EntId " +
                                " where A.BillNo = @BillNo ";
                            // Only the exact string "true" limits the details to lines with
                            // K_IsBillClose 'Y'; "True" or any other value returns all lines.
                            if (Closed.Equals("true"))
                            {
                                sql2 += " and A.K_IsBillClose = 'Y' ";                             
                            }

                            //采购明细
                            var parameters2 = new List<SqlParameter>(1)
                                {
                                            new SqlParameter("BillNo", pfb.BillNo)
                                };

                            string msg2 = null;
                            // The details go through TelnoNia.PublicLibrary.DataAccess with a
                            // plain SqlParameter named BillNo, not through the prefixed parameter
                            // helper used elsewhere.
                            pfb.Orderdts = TelnoNia.PublicLibrary.DataAccess.GetValues<PurOrderDTEx>(sql2, parameters2, out msg2);

                            // ToMap first captures Orderdts as the raw model list; the key is
                            // replaced below with a list of dictionaries.
                            Dictionary<string, object> tdic = ToMap(pfb);
                            List<Dictionary<string, object>> LstDict1 = new List<Dictionary<string, object>>(0);
                            foreach (PurOrderDTEx pod in pfb.Orderdts)
                            {
                                Dictionary<string, object> tdic1 = ToMap(pod);
                                LstDict1.Add(tdic1);
                            }
                            tdic["Orderdts"] = LstDict1;
                            LstDict.Add(tdic);
                        }
                    }

                }
                else
                {
                    return Redirect("/web/supplymobile/bindphone");
                }

                ViewData["data"] = LstDict;

                // A null TypeId renders the default view. Any non-null TypeId, even one that did
                // not match OPaidTypeId, renders listPaid with picUrl.
                if (TypeId == null)
                    return View();
                else
                {
                    ViewData["picUrl"] = picUrl;
                    return View("listPaid");
                }
            }
            else
            {
                return new EmptyResult();
            }
        }



    }
}
