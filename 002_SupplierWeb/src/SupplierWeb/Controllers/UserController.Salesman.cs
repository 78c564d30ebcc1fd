/*
 * Lists and deletes accounts with role 3. The list turns client filters, the company isolation
 * rule and a sort field into one SQL table expression. It runs that expression once for the
 * requested page and again for the total count. Role names are filled from a role map that the
 * controller shares. The delete clears contact links and then removes the account in one batch of
 * commands, and both steps are limited by the same isolation rule.
 */
using Common.Model;
using LigerRM.Common;
using CoreEntity.DAL;
using CoreEntity.Entity;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using SupplierWeb.Codes;
using SupplierWeb.Codes.Mvc;
using System.Linq.Expressions;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using PublicLibrary.Model;
using System.Text.RegularExpressions;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    public partial class UserController : BaseController
    {
        /// <summary>
        /// 业务员列表
        /// </summary>
        /// <returns></returns>
        [AuthPermission, HttpPost, Route("salesman")]
        public JsonResult Salesmanp(QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields, [FromBody]dynamic data)
        {
            // Without a logged-in user, the action returns code 1 before any query runs.
            string userId = getStaff("userid");
            string roleId = getStaff("roleid");
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { code = 1, msg = "没有登陆" });
            }
            // When a JSON body is posted, its values replace all the bound arguments, so the body
            // wins over query-string values.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }
            List<SqlParameter> lstParam = new List<SqlParameter>();
            string s_where = QueryFilter.getFilterSqlParam(filters, out lstParam, new Account(), "A.");
            // The filter builder prefixes every field with "A.", so fields that come from joined
            // tables are renamed to their real aliases here.
            s_where = s_where.Replace("A.Creater", "B.AccountRealName");
            s_where = s_where.Replace("A.StaffName", "K.StaffName");
            // The list projects a composite Pk column, so sorting by Pk is mapped to Id.
            sortField = (sortField ?? "").Replace("Pk", "Id");//解决主键重复问题
            // The sort field is concatenated into the SQL text, so anything that is not a plain
            // identifier falls back to Id.
            if (!Regex.IsMatch(sortField, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                sortField = "Id";
            }
            DataTable accountTable = new DataTable();
            string errmsg = string.Empty;
            // sortDirection 1 sorts descending; any other value, including 0, sorts ascending.
            string sortStr = " desc ";
            if (sortDirection != 1)
            {
                sortStr = " asc";
            }
            // Rows are numbered from 1. For example, pageIndex 2 and pageSize 10 give start 10 and
            // end 21, and the strict bounds in the query keep rownum 11 to 20.
            int start = (pageIndex - 1) * pageSize;
            int end = start + 1 + pageSize;
            string ruleSql = LigerRM.Common.FilterTranslator.ruleSqlStr();//公司之间隔离，不能看到别的公司的单
            string sql = "select * from ";
            // The joins to contacts and salesmen can repeat an account, so rn restarts per account
            // id and rn = 1 keeps one row each. The outer row_number then numbers these rows for
            // paging. The filter clause is also appended to the salesman join condition, with
            // K.SaleManId rewritten to the subquery's a.SaleManId, and both copies use the same
            // parameters.
            string str_table = "(select AA.*,row_number() over (order by AA." + sortField + " " + sortStr + " )  as rownum  from (select distinct K.StaffName,concat(A.Id,K.StaffName) as Pk,A.*,B.AccountRealName As Creater,isnull(A1.OrgId,'') as OrgId,row_number() over( partition by A.id   order by  " + ("A." + sortField).Replace("A.Creater", "B.AccountRealName").Replace("A.StaffName", "K.StaffName").Replace("A.OrgId", "A1.OrgId") + " " + sortStr + " )  as rn  from sup_Account A  left join OrgDoc A1 on A1.K_UserId = A.Id and A1.EntId='YOUR_ENT_ID'  left join sup_Account B on A.CreationPerson = B.id left join  ContactDoc D  on D.UserId = A.Id  left join (select distinct a.ContactId,a.SaleManId,b.StaffName from K_ContactSP a left join StaffDoc b on b.STAFFID = a.SaleManId ) K on K.ContactId = D.ContactId " + s_where.Replace("K.SaleManId", "a.SaleManId") + " where A.roleid = 3 " + ruleSql + s_where + ")AA where AA.rn = 1)AAA ";
            string str_query = " where 1 = 1 and AAA.rownum>" + start + " and AAA.rownum<" + end + " ";
            DataAccess.GetValues(sql + str_table + str_query, ref accountTable, lstParam.ToArray(), ref errmsg);
            IList<Account> accounts = new List<Account>();
            if (accountTable != null && accountTable.Rows.Count > 0)
            {
                accounts = ModelConvertHelper<Account>.ConvertToModel(accountTable, false);
            }
            var roles = RoleDAL.GetRoles();
            // The role map is refilled only when it holds fewer entries than the role table, and
            // TryAdd skips ids that are already present.
            if (roleMap.Count < roles.Count)
            {
                foreach (var item in roles)
                {
                    roleMap.TryAdd(item.Id, item);
                }
            }
            // Accounts whose RoleId is not in the map keep the RoleName they already had.
            foreach (var item in accounts)
            {
                Role role;
                if (roleMap.TryGetValue(item.RoleId, out role))
                {
                    item.RoleName = role.RoleRemark;
                }
            }
            string otherErrInfo = null;
            // The count reuses the unpaged table expression and its parameters, so the total
            // counts every matching account rather than only the current page.
            long totalCount = DataAccess.GetRowCountDefine("select count(1) from " + str_table, lstParam.ToArray(), ref otherErrInfo);

            // Serializing with this converter and then parsing the result back makes the dates in
            // the response use this text format.
            IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
            timeConverter.DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss";
            string result = JsonConvert.SerializeObject(accounts, timeConverter);
            // sumFields is always returned as an empty object.
            return Json(new { rows = JsonConvert.DeserializeObject(result), sumFields = new JObject(), total = totalCount, errmsg, otherErrInfo });
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        [AuthPermission, HttpPost, Route("delete")]
        public JsonResult Delete(int Id)
        {
            List<DataAccessCommand> lstCmds = new List<DataAccessCommand>(2);
            // The exists check limits both statements to an account that passes the company
            // isolation rule.
            string ruleSql = " and exists (select 1 from sup_Account A where A.Id = @Id" + LigerRM.Common.FilterTranslator.ruleSqlStr() + ")";//公司之间隔离，同列表
            // Contacts are cleared first. Their exists check looks up the account row, so if the
            // delete ran earlier the check would find nothing and the contacts would stay linked.
            string str_sql = "UPDATE ContactDoc SET UserId='',focusMicNo='' WHERE UserId = @Id" + ruleSql;
            List<List<object>> lstParams = new List<List<object>>();
            lstParams.Add(new List<object>() { "Id", Id });
            List<SqlParameter> lstSqlParams = DataAccess.ToParameters(lstParams);
            lstCmds.Add(new DataAccessCommand(str_sql, lstSqlParams, CommandType.Text, false));
            string str_sql2 = "DELETE FROM sup_Account WHERE Id = @Id" + ruleSql;
            List<List<object>> psm2 = new List<List<object>>();
            psm2.Add(new List<object>() { "Id", Id });
            string err2Msg = "";
            List<SqlParameter> lstSqlParams2 = DataAccess.ToParameters(psm2);
            lstCmds.Add(new DataAccessCommand(str_sql2, lstSqlParams2, CommandType.Text, true));
            // The result reports the batch outcome, and err2Msg carries any error text.
            bool res = DataAccess.ExecuteBatchCommands(lstCmds, out err2Msg, null, null, true);
            return Json(new { success = res, msg = err2Msg, result = res });
        }

    }
}
