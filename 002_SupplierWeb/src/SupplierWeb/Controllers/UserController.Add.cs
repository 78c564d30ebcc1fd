/*
 * Inserts one row into sup_Account from the account fields and returns the affected-row count as
 * result. All six values go in as SQL parameters, not as SQL text.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using Common;
using CoreEntity;
using log4net;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using SupplierWeb.Codes.Mvc;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    public partial class UserController : BaseController
    {
        #region 添加账户
        [AuthPermission]
        [HttpPost]
        [Route("add")]
        public JsonResult addp(string accountName, string accountPassWord, string accountRealName,
            string AccountPhone, int RoleId, string callback, [FromBody] dynamic data, int IsDelete = 0)
        {
	        // When a JSON body is sent, its AccountName, AccountPassWord, AccountRealName,
	        // AccountPhone, RoleId and IsDelete replace the query or form arguments.
	        if (data != null)
	        {
		        accountName = data.AccountName;
		        accountPassWord = data.AccountPassWord;
		        accountRealName = data.AccountRealName;
		        AccountPhone = data.AccountPhone;
		        RoleId = data.RoleId;
		        // A body without IsDelete, or with IsDelete null, stores 0.
		        IsDelete = data.IsDelete == null ? 0 : data.IsDelete;
	        }
	        string insertSql = @"INSERT INTO sup_Account (accountname,accountpassword,accountrealname,accountphone,roleid,isdelete) VALUES (@accountname,@accountpassword,@accountrealname,@accountphone,@roleid,@isdelete)";
	        string msg;
	        List<List<object>> insertParams = new List<List<object>>();
	        insertParams.Add(new List<object> { "accountname", accountName });
	        insertParams.Add(new List<object> { "accountpassword", accountPassWord });
	        insertParams.Add(new List<object> { "accountrealname", accountRealName });
	        insertParams.Add(new List<object> { "accountphone", AccountPhone });
	        insertParams.Add(new List<object> { "roleid", RoleId });
	        insertParams.Add(new List<object> { "isdelete", IsDelete });
	        // Each pair holds a parameter name and its value, matching the @ names in insertSql.
	        List<SqlParameter> sqlParams = TelnoNia.PublicLibrary.DataAccess.ToParameters(insertParams);
	        var affected = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(insertSql, sqlParams, out msg);
	        return Json(new { result = affected });
        }
        #endregion
    }
}
