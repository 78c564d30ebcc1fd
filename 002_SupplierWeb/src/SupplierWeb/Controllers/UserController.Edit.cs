/*
 * Handles a POST that edits a supplier account. It reads the caller's id and takes field values
 * from a JSON body when one is sent. It rejects the edit if another account already uses the
 * account name, then runs two updates in one batch: the first rewrites the account row, the second
 * relinks the contact entries matching the phone number. Early rejections answer with code 0 and a
 * message, while the batch answers with success and its error text.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JCSoft.WX.Framework;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using SupplierWeb.Codes.Mvc;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    public partial class UserController : BaseController
    {
        [Route("edit")]
        [AuthPermission]
        [HttpPost]
        public JsonResult editp(int Id, string accountName, string accountPassWord, string accountRealName, string AccountPhone, int RoleId, string callback, [FromBody]dynamic data, int IsDelete, string WxOpenId)
        {
            string UserId = getStaff("userid");
            // Nothing is read or written unless a staff user id is found.
            if (string.IsNullOrEmpty(UserId)) { return Json(new { code = 0, msg = "没有登陆", Messages = 1 }); }
            // A JSON body overrides every query or form value, including ones the body leaves out.
            if (data != null)
            {
                Id = data.Id;
                accountName = data.AccountName;
                accountPassWord = data.AccountPassWord;
                accountRealName = data.AccountRealName;
                AccountPhone = data.AccountPhone;
                RoleId = data.RoleId;
                // A missing IsDelete in the body becomes 0, so the account is stored as not
                // deleted.
                IsDelete = data.IsDelete == null ? 0 : data.IsDelete;
                WxOpenId = data.WxOpenId;
            }

            //开始检查
            string check = "Select Id From  sup_Account Where AccountName=@AccountPhone and Id <> @Id";
            string error = "";
            object id;

            var ckcon = new List<List<object>>();
            if (accountName != null) { ckcon.Add(new List<object> { "AccountPhone", accountName }); }
            else { return Json(new { code = 0, msg = "请填账户名" }); }
            ckcon.Add(new List<object> { "Id", Id });

            DataAccess.GetOneValue(check,DataAccess.ToParameters(ckcon),out id,out error);
            // Any row found means the name is taken, and nothing is written.
            if (id != null) { return Json(new { code = 0, msg = "手机号已存在" }); }

            List<DataAccessCommand> cmds = new List<DataAccessCommand>(2);

            // Binding the values through the derived table A lets coalesce keep an existing column
            // when its parameter is null; account name, isdelete and WxOpenId are overwritten even
            // then.
            string sql = "UPDATE sup_Account  SET accountname = accountname1,accountpassword = coalesce(accountpassword1, accountpassword),accountrealname = coalesce(accountrealname1, accountrealname),accountphone = coalesce(accountphone1, accountphone),roleid = coalesce(roleid1, roleid) ,isdelete = isdelete1,WxOpenId=WxOpenId1,LastModifiedPerson =@LastModifiedPerson,LastModified =getdate()  FROM  (SELECT @accountname as accountname1,@accountpassword as accountpassword1,@accountrealname as accountrealname1,@accountphone as accountphone1,@roleid as roleid1,@isdelete as isdelete1,@WxOpenId as WxOpenId1) A WHERE id= @Id";
            string errMsg;
            var con = new List<List<object>>();
            if (accountName != null) con.Add(new List<object> { "accountname", accountName });
            con.Add(new List<object> { "accountpassword", accountPassWord });
            con.Add(new List<object> { "accountrealname", accountRealName });
            con.Add(new List<object> { "accountphone", AccountPhone });
            // A RoleId of 0 is sent as null, so coalesce keeps the existing role.
            con.Add(new List<object> { "roleid", RoleId != 0 ? (object)RoleId : null });
            con.Add(new List<object> { "isdelete", IsDelete });
            con.Add(new List<object> { "WxOpenId", WxOpenId });
            con.Add(new List<object> { "Id", Id });
            con.Add(new List<object> { "LastModifiedPerson", UserId });
            var parms = DataAccess.ToParameters(con);
            cmds.Add(new DataAccessCommand(sql, parms, CommandType.Text, true));

            //删除通讯录中对应的员工关联或修改
            string sql1 = "UPDATE ContactDoc  SET  focusMicNo=@WxOpenId, UserId= @UserId WHERE Mobile = @Mobile";
            var con1 = new List<List<object>>();
            con1.Add(new List<object> { "WxOpenId", WxOpenId });
            con1.Add(new List<object> { "UserId", Id });
            con1.Add(new List<object> { "Mobile", AccountPhone });
            var parms1 = DataAccess.ToParameters(con1);
            cmds.Add(new DataAccessCommand(sql1, parms1, CommandType.Text, true));

            // Both commands are sent in one call, and res reports the outcome of the whole batch.
            bool res = DataAccess.ExecuteBatchCommands(cmds, out errMsg, null, null, true);

            return Json(new { success = res, msg = errMsg });
        }
    }
}
