/*
 * Handles a POST that creates an internal staff account in sup_Account. When a JSON body is sent,
 * its fields replace the bound arguments, with fallbacks to MOBILE and STAFFNAME. Two lookups then
 * check whether the account name or the staff id is already on an account. If either finds one,
 * the request ends with code 0 and a message. Otherwise a row is inserted and the command's count
 * is returned as code.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.AspNetCore.Mvc;
using SupplierWeb.Codes.Mvc;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    public partial class UserController : BaseController
    {
        /// <summary>
        /// 添加内部人员
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="accountPassWord"></param>
        /// <param name="accountRealName"></param>
        /// <param name="AccountPhone"></param>
        /// <param name="STAFFID"></param>
        /// <param name="data"></param>
        /// <param name="RoleId"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost, Route("addIntenel")]
        public ActionResult addIntenel(
                string accountName,
      string accountPassWord,
      string accountRealName,
      string AccountPhone,
      string STAFFID,
      [FromBody]dynamic data,
      int RoleId = 2
            )
        {
            // With a body present, each of these fields comes from the body, even when the body
            // value is null; RoleId still comes from binding and defaults to 2.
            if (data != null)
            {
                accountName = data.accountName;
                if (accountName == null)
                {
                    // With only MOBILE in the body, accountName and AccountPhone both end up as
                    // the mobile number.
                    accountName = data.MOBILE;
                }
                accountPassWord = data.AccountPassWord;
                accountRealName = data.accountRealName;
                if (accountRealName == null)
                {
                    accountRealName = data.STAFFNAME;
                }
                AccountPhone = data.AccountPhone;
                if (AccountPhone == null)
                {
                    AccountPhone = data.MOBILE;
                }
                STAFFID = data.STAFFID;
            }

            string phoneExistsSql = @"Select Id From  sup_Account Where AccountName=@AccountPhone";

            string sql = @"Select Id From  sup_Account Where PurStaffId=@PurStaffId";
            string err;
            object phoneAccountId, staffAccountId;
            // Both lookups are built from this same list. The AccountPhone entry carries
            // accountName, so the name check compares the account name, not AccountPhone.
            List<List<object>> p_list = new List<List<object>>();
            if (accountName != null)
                p_list.Add(new List<object> { "AccountPhone", accountName });
            p_list.Add(new List<object> { "PurStaffId", STAFFID });
            DataAccess.GetOneValue(phoneExistsSql, DataAccess.ToParameters(p_list), out phoneAccountId, out err);
            DataAccess.GetOneValue(sql, DataAccess.ToParameters(p_list), out staffAccountId, out err);
            // A null result from either lookup is taken as no match.
            if (phoneAccountId != null || staffAccountId != null)
            {
                // When both lookups match, the phone message is the one returned.
                return Json(new { code = 0, msg = phoneAccountId != null ? "手机号已存在" : "账户已绑定" });
            }
            string sqlText = @"INSERT INTO sup_Account
                        (accountname,accountpassword,accountrealname,accountphone,
                        roleid,isdelete,PurStaffId)
                        VALUES
                        (@accountname,@accountpassword,@accountrealname,@accountphone,
                        @roleid,@isdelete,@PurStaffId)";

            List<List<object>> para_list = new List<List<object>>();
            para_list.Add(new List<object> { "accountname", accountName });
            para_list.Add(new List<object> { "accountpassword", accountPassWord });
            para_list.Add(new List<object> { "accountrealname", accountRealName });
            para_list.Add(new List<object> { "accountphone", AccountPhone });
            para_list.Add(new List<object> { "roleid", RoleId });
            // New accounts are always inserted with isdelete set to 0.
            para_list.Add(new List<object> { "isdelete", 0 });
            para_list.Add(new List<object> { "PurStaffId", STAFFID });
            List<SqlParameter> para = DataAccess.ToParameters(para_list);
            string strErr;
            int c = DataAccess.ExecuteCommand(sqlText, para, out strErr);
            // The value from ExecuteCommand is returned unchanged as code, while the duplicate
            // branch always returns code 0.
            return Json(new { code = c });
        }
    }

}
