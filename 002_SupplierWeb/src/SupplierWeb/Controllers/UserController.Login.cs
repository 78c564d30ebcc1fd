/*
 * Handles a password change for a logged-in staff account, along with two fallback endpoints.
 * ModifyPwd resolves the staff id to an account id and reads the stored password from sup_Account.
 * It compares that password with the supplied old password and, only on a match, writes the new
 * password back. login returns a fixed JSON not-logged-in result, and noauth renders its view.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TelnoNia.PublicLibrary;
using PublicLibrary.Model;
using SupplierWeb.Codes;
using SupplierWeb.Codes.Mvc;

namespace SupplierWeb.Controllers
{
    public partial class UserController : BaseController
    {
        

        [AuthPermission]
        [HttpPost,Route("modifypwd")]
        public JsonResult ModifyPwd(string staffid,[FromBody]ModifyPwdRequest data)
        {
            // getStaffUserid turns the staff id into the account id; an empty result ends the
            // request before any database access.
            string userid = getStaffUserid(staffid);
            if(string.IsNullOrEmpty(userid))
                return Json(new { state = false, msg = "没有登陆" });
            string sql="select * from sup_Account where id = @userid";
            List<System.Data.SqlClient.SqlParameter> pars = new List<System.Data.SqlClient.SqlParameter>();
            // int.Parse throws if the resolved id is not numeric, so the lookup depends on
            // getStaffUserid returning digits.
            pars.Add(new System.Data.SqlClient.SqlParameter("userid",int.Parse(userid)));
            System.Data.DataTable tb = new DataTable();
            string err = null;
            DataAccess.GetValues(sql,ref tb,pars.ToArray(),ref err);

            // When no account row is found, opass stays empty and the comparison below runs
            // against that empty string.
            string opass="";
            if(tb!=null && tb.Rows.Count>0)
                opass = tb.Rows[0]["AccountPassWord"].ToString();
            if(data.OldPass !=opass)
                return Json(new { state = false, msg = "原密码不正确" });
            
            string updatesql = "update sup_Account set AccountPassWord=@AccountPassWord where Id=@Id";
            List<System.Data.SqlClient.SqlParameter> pars2 = new List<System.Data.SqlClient.SqlParameter>();
            pars2.Add(new System.Data.SqlClient.SqlParameter("AccountPassWord",data.NewPass));
            pars2.Add(new System.Data.SqlClient.SqlParameter("Id",userid));
            // A count above zero is treated as success; anything else falls through to the failure
            // response.
            if(DataAccess.ExecuteCommand(updatesql,pars2,out err)>0)
                return Json(new { state = true });
            return Json(new { state = false, msg = "修改失败" });
        }
        
        /// <summary>
        /// Bound from the JSON body of modifypwd; ModifyPwd compares OldPass with the stored value
        /// and saves NewPass.
        /// </summary>
        public class ModifyPwdRequest
        {
            public string ConfirmPass {get;set;}
            public string NewPass {get;set;}
            public string OldPass {get;set;}
        }

        /// <summary>
        /// Answers with code 1 and a not-logged-in message as JSON instead of a page.
        /// </summary>
        [HttpGet,Route("login")]
        public JsonResult login()
        {
            return Json(new { msg = "没有登陆", code = 1 });
        }

        [HttpGet,Route("noauth")]
        public ActionResult noauth()
        {
            return View();
        }

    }
}
