/*
 * Links a contact to a supplier login account for a logged-in staff user. Contact fields come from
 * the JSON body when one is sent, otherwise from the bound arguments, and the mobile number (or,
 * failing that, the telephone) becomes the account key. If sup_Account already has that key, the
 * account's id and WxOpenId are written onto ContactDoc rows with the same mobile. Otherwise a new
 * role-3 account is inserted, and its identity is written to ContactDoc rows matched by contact
 * name plus mobile or telephone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using System.Security.Claims;
using SupplierWeb.Codes.Mvc;
using TelnoNia.PublicLibrary;
using System.Data;
using Npoi.Mapper;
using Common;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using CoreEntity.DAL;

namespace SupplierWeb.Controllers
{
    #region 用户管理

    public partial class UserController : BaseController
    {
        #region

        [AuthPermission]
        [HttpPost]
        [Route("addContact")]
        public JsonResult addContact(string ContactId, string Contact, string Telephone, string Mobile, string AccountPassword, [FromBody] dynamic data)
        {
            // An empty result from getStaffUserid ends the request with code 0 before any database
            // access.
            var userId = getStaffUserid("");
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { code = 0, msg = "没有登陆" });
            }

            string AccountName = "";
            string Account = "";
            string FocusMicNo = "";
            // When a body is present, its fields overwrite every bound argument, so a body that
            // lacks a field leaves that argument with no value.
            if (data != null)
            {
                ContactId = data.ContactId;
                Contact = data.Contact;
                Telephone = data.Telephone;
                Mobile = data.Mobile;
                AccountPassword = data.AccountPassword;
                FocusMicNo = data.FocusMicNo;
            }
            // Mobile takes precedence over Telephone for both AccountName and Account. For
            // example, Mobile "139" and Telephone "0755" give "139". If both are null, both stay
            // "", so Account is never null and the parameter below is always added.
            if (Mobile != null)
            {
                AccountName = Mobile;
            }
            else if (Telephone != null)
            {
                AccountName = Telephone;
            }
            if (Mobile != null)
            {
                Account = Mobile;
            }
            else if (Telephone != null)
            {
                Account = Telephone;
            }

            // The phone value is matched against AccountName because new accounts store the same
            // value in accountname.
            string sql = "Select Id,roleId,accountName,AccountPhone,WxOpenId From  sup_Account Where AccountName=@AccountPhone";
            DataTable returnData = new DataTable();
            List<List<object>> pars = new List<List<object>>();
            if (Account != null) pars.Add(new List<object>() { "AccountPhone", Account });
            string queryMsg = null;
            DataAccess.GetValues(sql, ref returnData, DataAccess.ToParameters(pars).ToArray(), ref queryMsg);

            if (returnData != null && returnData.Rows.Count > 0)
            {
                string reValCmd = $@"UPDATE  ContactDoc  SET  FocusMicNo = @FocusMicNo, UserId = @AccountId  where 1 = 1  and  Mobile = @Mobile";
                List<List<object>> cmdPars = new List<List<object>>();
                // Only the first matching account row is used, and its Id column is cast straight
                // to int.
                cmdPars.Add(new List<object>() { "AccountId", (int)returnData.Rows[0]["Id"] });
                cmdPars.Add(new List<object>() { "FocusMicNo", returnData.Rows[0]["WxOpenId"].ToString() });
                cmdPars.Add(new List<object>() { "Mobile", Mobile });

                string msg;
                var row = DataAccess.ExecuteCommand(reValCmd, DataAccess.ToParameters(cmdPars), out msg);
                int success = 1;
                // The result stays at 1 unless the error marker appears in msg after its first
                // character.
                if (msg.IndexOf("错误") > 0) success = 0;
                string resultMsg = success == 0 ? msg : "添加关联成功";
                return Json(new { code = success, msg = resultMsg });
            }
            else
            {
                // New accounts always get role 3 and isdelete 0, and CreationPerson records the
                // staff user making the call.
                String insertSql = "INSERT INTO sup_Account (accountname,AccountPassword,accountrealname,accountphone,roleid,isdelete,CreationPerson) VALUES (@accountname,@AccountPassword,@accountrealname,@accountphone,@roleid,@isdelete,@CreationPerson)";
                List<List<object>> insertPars = new List<List<object>>();
                insertPars.Add(new List<object>() { "accountname", AccountName });
                insertPars.Add(new List<object>() { "AccountPassword", AccountPassword });
                insertPars.Add(new List<object>() { "accountrealname", Contact });
                insertPars.Add(new List<object>() { "accountphone", Account });
                insertPars.Add(new List<object>() { "roleid", 3 });
                insertPars.Add(new List<object>() { "isdelete", 0 });
                insertPars.Add(new List<object>() { "CreationPerson", userId });
                string msg;
                // SCOPE_IDENTITY is appended in the same batch so newId is this insert's identity.
                // A true result from GetOneValue maps to row 1 and a false one to -1.
                var row = DataAccess.GetOneValue(insertSql + ";select SCOPE_IDENTITY()", DataAccess.ToParameters(insertPars), out object newId, out msg) ? 1 : -1;
                if (row < 0) return Json(new { code = 0, msg });

                int AccountId = Convert.ToInt32(newId);


                // Both sides of each comparison map an empty string to '/', so an empty column
                // matches an empty argument. A null argument is not mapped this way.
                string reValCmd = $@"UPDATE  ContactDoc  SET  UserId = @AccountId  where 1 = 1  and ( Contact = @Contact  and Case Mobile when '' then '/' else Mobile end = Case @Mobile when '' then '/' else @Mobile end ) or (Contact = @Contact and Case Telephone when '' then '/' else Telephone end = Case @Telephone when '' then '/' else @Telephone end )";
                List<List<object>> pars1 = new List<List<object>>();
                pars1.Add(new List<object>() { "AccountId", AccountId });
                pars1.Add(new List<object>() { "Contact", Contact });
                pars1.Add(new List<object>() { "Mobile", Mobile });
                pars1.Add(new List<object>() { "Telephone", Telephone });

                string msg1;
                var row1 = DataAccess.ExecuteCommand(reValCmd, DataAccess.ToParameters(pars1), out msg1);


                // This branch returns the raw row and row1 values instead of the code/msg shape
                // the other branches use.
                return Json(new { row, row1 });
            }



        }
        #endregion

    }
    #endregion
}
