using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using Common;
using CoreEntity;
using log4net;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using SupplierWeb.Codes.mvc;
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
	        if (data != null)
	        {
		        accountName = data.AccountName;
		        accountPassWord = data.AccountPassWord;
		        accountRealName = data.AccountRealName;
		        AccountPhone = data.AccountPhone;
		        RoleId = data.RoleId;
		        IsDelete = data.IsDelete == null ? 0 : data.IsDelete;
	        }
	        string validate = @"INSERT INTO sup_Account (accountname,accountpassword,accountrealname,accountphone,roleid,isdelete) VALUES (@accountname,@accountpassword,@accountrealname,@accountphone,@roleid,@isdelete)";
	        string msg;
	        List<List<object>> insertPramer = new List<List<object>>();
	        insertPramer.Add(new List<object> { "accountname", accountName });
	        insertPramer.Add(new List<object> { "accountpassword", accountPassWord });
	        insertPramer.Add(new List<object> { "accountrealname", accountRealName });
	        insertPramer.Add(new List<object> { "accountphone", AccountPhone });
	        insertPramer.Add(new List<object> { "roleid", RoleId });
	        insertPramer.Add(new List<object> { "isdelete", IsDelete });
	        List<SqlParameter> sqlpramer = TelnoNia.PublicLibrary.DataAccess.ToParameters(insertPramer);
	        var ss = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(validate, sqlpramer, out msg);
	        return Json(new { result = ss });
        }
        #endregion
    }
}
