/*
 * Serves the push endpoints under web/pushall. Pushes of goods to suppliers are scheduled and
 * sent, and their feedback rows become purchase plans. Pushes can be cancelled, restored or
 * deleted, and the page gets its lookup lists from here. Actions that take a dynamic JSON body
 * read their inputs from it and overwrite the bound parameters. Several actions first look up the
 * logged-in staff and return early when there is none. Multi-table writes are queued as
 * DataAccessCommand objects and run together by DataAccess.ExecuteBatchCommands, so every read
 * they depend on happens before any queued write runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Common;
using Common.Model;
using CoreEntity;
using CoreEntity.BAL;
using CoreEntity.DAL;
using CoreEntity.Entity;
using JCSoft.WX.Framework.Api;
using LigerRM.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Npoi.Mapper;
using SupplierWeb.Codes.Mvc;
using PublicLibrary.Model;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 推送通知
    /// </summary>
    [Route("web/pushall")]
    public class PushController : BaseController
    {
        /// <summary>
        /// Cache of roles keyed by role Id, filled in PermissionRole whenever it holds fewer
        /// entries than RoleDAL.GetRoles returns. Because TryAdd skips Ids already present,
        /// refilling never overwrites a cached Role.
        /// </summary>
        private ConcurrentDictionary<int, Role> roleMap = new ConcurrentDictionary<int, Role>();

        /// <summary>
        /// The client handed to the base class is what this controller later uses as _client for
        /// the scheduling, push and plan-message calls.
        /// </summary>
        public PushController(IMemoryCache cache, IApiClient client)
            : base(cache, client)
        {
        }


        /// <summary>
        /// 查询权限对应的角色
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="permissions"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost,Route("permissionRole")]
        public JsonResult PermissionRole(QueryFilter[] filters, string permissions, [FromBody] dynamic data)
        {
            string errMsg = null;
            string roleIds = "";
            // When a JSON body is present, its filters and its temp value replace the bound
            // filters and permissions arguments; without a body the query-string values are used
            // as they are.
            if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                permissions = data.temp;
            }

            DataTable dt = new DataTable();
            IList<Permission> pms = new List<Permission>(0);
             
            List<SqlParameter> parmsAll = new List<SqlParameter>();
            // getFilterSqlParam turns the filters into a WHERE fragment prefixed with "A." and
            // returns the matching SqlParameters through parmsAll. The fragment is appended after
            // "where 1=1", so an empty fragment selects every permission row.
            var where = QueryFilter.getFilterSqlParam(filters, out parmsAll, new Permission(), "A.");
            DataAccess.GetValues("select A.* from sup_Permission A where 1=1 " + where, ref dt, parmsAll.ToArray(), ref errMsg);

            if (dt != null && dt.Rows.Count > 0)
            {
                pms = ModelConvertHelper<Permission>.ConvertToModel(dt);

                //查询角色信息
                IList<Role> roles = RoleDAL.GetRoles();
                // Only refills when the cache is smaller than the current role list, so a role
                // added since the last fill gets cached on the next call; existing entries keep
                // their first-seen values.
                if (roleMap.Count < roles.Count)
                {
                    foreach (var role in roles)
                    {
                        roleMap.TryAdd(role.Id, role);
                    }
                } 

                // Drops the last character of permissions, so the caller is expected to send a
                // trailing separator, e.g. "3,7," becomes "3,7" and then the ids 3 and 7. The
                // string must hold at least one character for Substring to succeed.
                string perString = permissions.Substring(0, permissions.Length - 1);
                List<string> perNames = new List<string>();
                // Each id becomes its own numbered parameter: "3, 7" yields @PermissionId0 = "3"
                // and @PermissionId1 = "7" (values trimmed). These are appended to the same list
                // that already holds the filter parameters, and the whole list is passed to the
                // second query.
                foreach (var per in perString.Split(','))
                {
                    var perName = "@PermissionId" + perNames.Count;
                    perNames.Add(perName);
                    parmsAll.Add(new SqlParameter(perName, per.Trim()));
                }

                // Selects role ids linked through sup_RoleRelatePermission to the listed
                // permissions, keeping only permissions that are not deleted and whose AuthType is
                // A or O.
                string sql = @"select RP.roleId as roleId from sup_Permission A,sup_RoleRelatePermission RP  WHERE 1=1 AND A.isdelete = '0' AND A.AuthType in('A','O') and A.id = RP.PermissionId and A.id in ("+ string.Join(",", perNames) + ")";

                DataAccess.GetValues(sql, ref dt, parmsAll.ToArray(), ref errMsg);
                if (dt != null && dt.Rows.Count > 0)
                {
                    IList<RoleRelatePermission> roleRelatePermissions = ModelConvertHelper<RoleRelatePermission>.ConvertToModel(dt);
                    List<int> roleIdList = new List<int>(0);
                    foreach (var roleRelatePermission in roleRelatePermissions)
                    {
                        roleIdList.Add(roleRelatePermission.RoleId);
                    }
                    // Role ids are joined in row order without removing repeats, e.g. role 4
                    // linked to two listed permissions and role 9 to one gives "4,4,9". When
                    // nothing matches, roleIds stays "".
                    roleIds = String.Join(",", roleIdList.ToArray());
                }

            }

            // Serializing with this converter and then parsing the JSON back makes dates reach the
            // client as "yyyy-MM-dd HH:mm:ss" strings instead of the default date format.
            var iso = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var json = JsonConvert.SerializeObject(pms, iso);

            // rows carries the permissions matched by the filters, and the errors property carries
            // the comma-joined role ids rather than an error message. The pms list stays empty
            // when the filter query returns nothing.
            return Json(new
            {
                rows = JsonConvert.DeserializeObject(json),
                page = new { },
                errors = roleIds
            });
        }

        /// <summary>
        /// 保存推送信息
        /// </summary>
        /// <param name="start"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost,Route("saveandpush")]
        public ActionResult SaveAndPush(DateTime start, [FromBody] dynamic data)
        {
            // Both values come from the logged-in staff session; an empty userid ends the request
            // with row = 0 before any scheduling or push happens.
            var accountid = getStaff("userid");
            var staffRole = getStaff("roleid");
            if (string.IsNullOrEmpty(accountid)) { return Json(new { row = 0, message = "没有登陆" }); }

            string[] goodsIds = null;
            PushContactWithGoods[] contactws = null;
            bool checkAll = false;
            if (data != null)
            {
                goodsIds = data.goodsIds.ToObject<string[]>();
                contactws = data.contactws.ToObject<PushContactWithGoods[]>();
                // checkAll is true only when the body sends it; a missing body or a null checkAll
                // leaves it false, which means the goodsIds list restricts the push.
                checkAll = data.checkAll == null ? false : data.checkAll;
            }

            string filterLimit = "";
            string filterCont = "";

            // When checkAll is true, or no goods ids are sent, filterLimit stays empty and the
            // push is not narrowed to specific goods. filterCont is passed along but is always
            // empty here.
            if (!checkAll)
            {
                if (goodsIds != null && goodsIds.Length > 0)
                {
                    // Single quotes are doubled before the ids go into the IN list, e.g. ids a and
                    // b'c give " and GoodsId in ('a','b''c') ".
                    var gdIds = string.Join("','", goodsIds.Select(g => g?.Replace("'", "''")));
                    filterLimit = " and GoodsId in ('" + gdIds + "') ";
                }
            }

            // The rule SQL is computed once and shared by the scheduled job and the immediate
            // push, so both use the same data-rule restriction.
            string rulesql = FilterTranslator.ruleSqlStr();

            // A start time is only scheduled when the caller sent one; the job is registered from
            // its second, minute and hour, and the async call is waited on synchronously before
            // the immediate push runs.
            if (start != default(DateTime))
            {
                CoreEntity.TimedTask.TimedProgram.RunProgram(start.Second.ToString(), start.Minute.ToString(), start.Hour.ToString(), staffRole, accountid, filterLimit, filterCont, rulesql, _client).GetAwaiter().GetResult();
            }

            bool result = false;
            var desc = "";

            try
            {
                // PushBAL.Push does the actual push for this account and role and reports a
                // description through desc, which becomes the response message.
                result = PushBAL.Push(accountid, staffRole, filterLimit, filterCont, rulesql, out desc, _client);
            }
            catch (JCSoft.WX.Framework.Models.Exceptions.WXApiException wXApiException)
            {
                // A WXApiException is logged with its content and whatever desc the failed call
                // had assigned. Push is then called exactly once more; if that retry throws, the
                // exception leaves the action.
                Log log = new Log(AppDomain.CurrentDomain.BaseDirectory + "/push/log/Log.txt");
                log.log("推送发生异常：" + wXApiException.Content + " result :" + desc);
                result = PushBAL.Push(accountid, staffRole, filterLimit, filterCont, rulesql, out desc, _client);
            }                        

            // row is the boolean result of the last Push call and message its description.
            return Json(new { row = result, message = desc });
        }


        #region 重新推送
        /// <summary>
        /// 所有品种重新推送
        /// </summary>
        /// <param name="start"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost,Route("push")]
        public ActionResult Push(DateTime start, [FromBody] dynamic data)
        {
            var accountid = getStaff("userid");
            var staffRole = getStaff("roleid");

            if (string.IsNullOrEmpty(accountid)) { return Json(new { row = 0, message = "没有登陆" }); }

            string[] goodsIds = null;
            PushContactWithGoods[] contactws = null;

            bool checkAll = false;

            if (data != null)
            {
                // The body's start replaces the bound start, so when a body is present the
                // schedule always follows the body value.
                start = data.start;

                goodsIds = data.goodsIds.ToObject<string[]>();
                contactws = data.contactws.ToObject<PushContactWithGoods[]>();

                checkAll = data.checkAll == null ? false : data.checkAll;
            }

            string filterLimit = "";
            string filterCont = "";

            if (!checkAll)
            {
                if (goodsIds != null && goodsIds.Length > 0)
                {
                    var gdIds = string.Join("','", goodsIds.Select(g => g?.Replace("'", "''")));
                    filterLimit = " and GoodsId in ('" + gdIds + "') ";
                }
            }

            string rulesql = FilterTranslator.ruleSqlStr();

            // Unlike SaveAndPush, the job is registered unconditionally. A start left at its
            // default becomes second, minute and hour 0.
            CoreEntity.TimedTask.TimedProgram.RunProgram(start.Second.ToString(), start.Minute.ToString(), start.Hour.ToString(), staffRole, accountid, filterLimit, filterCont, rulesql, _client).GetAwaiter().GetResult();

            //保存计划任务
            var sqlstr = "DELETE FROM sup_TimeTask WHERE JobKey='AllPush' AND Type='PushSupRecord';INSERT INTO sup_TimeTask (Second,Minute,Hour,JobKey,Type,Hours,Extentsion,CreationPerson) VALUES (@Second,@Minute,@Hour,@JobKey,@Type,@Hours,@Extentsion,@CreationPerson)";
            // Each inner list is a parameter name and value pair for DataAccess.ToParameters. The
            // Extentsion value packs the role, the account and the filter strings into one
            // "key=value;" text, e.g.
            // "RoleId=2;LoginAccountId=15;filterlimit=...;filtercont=;filterlimit=...".
            var mlist = new List<List<object>>() {
                new List<object>(2){ @"Second", start.Second.ToString() },
                new List<object>(2){ @"Minute", start.Minute.ToString() },
                new List<object>(2){ @"Hour", start.Hour.ToString() },
                new List<object>(2){ @"JobKey", "AllPush"},
                    new List<object>(2){ @"Type", "PushSupRecord"},
                    new List<object>(2){ @"Hours", 0},
                    new List<object>(3){ @"Extentsion", "RoleId="+ staffRole+ ";LoginAccountId="+ accountid + ";filterlimit="+ filterLimit+ ";filtercont="+ filterCont+ ";filterlimit="+ filterLimit+ @"" },
                new List<object>(2){ @"CreationPerson",accountid}
            };
            var Parameters = DataAccess.ToParameters(mlist);
            // The statement text first deletes any existing AllPush/PushSupRecord task and then
            // inserts the new one, so at most one such schedule row is left after a successful
            // run.
            var successRecord = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sqlstr, Parameters, out string errorMessage);
            return Json(new { row = successRecord, message = errorMessage });
        }
        /// <summary>
        /// 并保存到采购计划
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost,Route("savetoplan")]
        [AuthPermission]
        public ActionResult SaveToPlan(string Id,string LoginAccountId, PushFeedbackExt[] pfbs, string EntId, string OrgId, string DeptId, [FromBody] dynamic data)
        {
            //查询推送
            if (data != null)
            {
                // Id and LoginAccountId come from the body when present; the EntId argument is
                // never read from the body.
                Id = data.Id;
                LoginAccountId= data.LoginAccountId;

                // A missing pfbs in the body becomes an empty array, so the merge loop below
                // changes nothing and the stored feedback values are used as they are.
                pfbs = data.pfbs == null ? new PushFeedbackExt[0] : data.pfbs.ToObject<PushFeedbackExt[]>();

                OrgId= data.OrgId;
                DeptId = data.DeptId;

            }

            // Only feedback rows in state 1 or 2 of this push record are processed. An empty
            // result means every row was already turned into a plan, and the action returns row =
            // 0 before writing anything.
            List<PushFeedbackExt> pushFeedbackExts = PushFeedBackDAL.GetFeedbacks(Id, " and state in (1,2) ");
            // This early return is what makes a second submission of the same record a no-op.
            if (pushFeedbackExts.Count == 0)
            {
                return Json(new { row = 0, message = "不能重复提交，已经全部生成采购计划!" });
            }

            //填充推送信息
            Dictionary<string, List<PushFeedbackExt>> map = new Dictionary<string, List<PushFeedbackExt>>();
            //生成采购计划
            Dictionary<string, PushBAL.PushInfo> pushmap = new Dictionary<string, PushBAL.PushInfo>();

             // Each pass merges the client's edits into the stored feedback, groups it by account
             // and supplier, marks the contact row, and adds it to the per-account message
             // summary.
             foreach (var pushFeedbackExt in pushFeedbackExts)
            {
                foreach (var pfb in pfbs)
                {
                    // Edits are matched to stored rows by feedback Id; a client row whose Id
                    // matches no stored row is ignored.
                    if (pushFeedbackExt.Id.Equals(pfb.Id))
                    {
                        // A payment mode of 0 from the client is stored as 1, e.g. CentPayMd 0
                        // becomes 1 while 3 stays 3.
                        pushFeedbackExt.CentPayMd = pfb.CentPayMd == 0 ? 1 : pfb.CentPayMd;
                        pushFeedbackExt.ReceiptMd = pfb.ReceiptMd;
                        pushFeedbackExt.RequestDate = pfb.RequestDate;
                        pushFeedbackExt.Remark = pfb.Remark;
                        pushFeedbackExt.StoreGapNum = pfb.StoreGapNum;
                        pushFeedbackExt.PrepayAmt = pfb.PrepayAmt;
                        // IsPrepayI 1 maps to "Y"; any other value, including 0, maps to "N".
                        pushFeedbackExt.IsPrepay = pfb.IsPrepayI == 1 ? "Y" : "N";
                        pushFeedbackExt.OppContId = pfb.OppContId;
                    }
                }

                //按供应商分组
                if (pushFeedbackExt.StoreGapNum > 0)
                {

                    // The supplier defaults to the feedback's SuppliersId, but when the contact is
                    // found its BusinessId wins. Both SuppliersId and BusinessId are set to the
                    // chosen value so the plan header and lines agree.
                    ContactDoc c = ContactDAL.getContactor(pushFeedbackExt.ContactId);
                    string busid  = pushFeedbackExt.SuppliersId;
                    if(c != null)
                    {
                        busid = c.BusinessId;
                    }
                    pushFeedbackExt.SuppliersId = busid;
                    pushFeedbackExt.BusinessId = busid;
                    // Rows sharing the push account and supplier go into one plan, e.g. account 8
                    // and supplier B01 give key "8_B01". Only rows with StoreGapNum above 0 are
                    // grouped, so a row with no gap gets no plan line.
                    string mapKey = pushFeedbackExt.PushAccountId + "_" + busid;

                    // The list taken from the map is the same instance stored under the key, so
                    // after the Add the key already holds the new row; removing and re-adding the
                    // key stores that same list again.
                    if (map.ContainsKey(mapKey))
                    {
                        List<PushFeedbackExt> pushFeedbackExtlist = new List<PushFeedbackExt>();
                        map.TryGetValue(mapKey, out pushFeedbackExtlist);
                        pushFeedbackExtlist.Add(pushFeedbackExt);
                        map.Remove(mapKey);
                        map.Add(mapKey, pushFeedbackExtlist);
                    }
                    else
                    {
                        List<PushFeedbackExt> pushFeedbackExtlist = new List<PushFeedbackExt>();
                        pushFeedbackExtlist.Add(pushFeedbackExt);
                        map.Add(mapKey, pushFeedbackExtlist);
                    }
                }


                //更新是否已生成采购计划.
                var contactId = pushFeedbackExt.ContactId;

                // Both branches call UpdatePushContactState with "Y", so every processed feedback
                // marks its goods and contact pair, whatever its gap.
                if (pushFeedbackExt.StoreGapNum <= 0)
                {
                    ContactDAL.UpdatePushContactState(pushFeedbackExt.GoodsId, contactId, pushFeedbackExt.SuppliersId.Trim(), "Y", null);
                }
                else
                { 
                    ContactDAL.UpdatePushContactState(pushFeedbackExt.GoodsId, contactId, pushFeedbackExt.SuppliersId.Trim(), "Y", null); 
                }

                // pushmap collects goods names, quantities and amounts per key for the messages
                // sent after the plans are saved. Its keys are later parsed with Convert.ToInt32,
                // so they must be numeric strings.
                PushBAL.PushInfo.saveGoodsNames(pushFeedbackExt, ref pushmap);
            }

            var successsArray = new List<Object>();
            var  errorRecord = 0;
            // successPlan starts at 1 and drops to 0 on any failed header, failed line or
            // line-update error. Once 0 it never returns to 1, even if later groups succeed.
            var successPlan = 1;
            string planErrMsg = null;
            // One purchase plan header plus its detail lines is written for each account and
            // supplier group.
            foreach (var mapKey in map.Keys)
            {
                List<PushFeedbackExt> pushFeedbackExtlist = new List<PushFeedbackExt>();
                map.TryGetValue(mapKey, out pushFeedbackExtlist);
                // Header fields such as ReceiptMd, CentPayMd, Remark, RequestDate, PrepayAmt and
                // OppContId are taken from the first row in the group only.
                PushFeedbackExt pushFeedbackExt0 = pushFeedbackExtlist.ToArray()[0];
                string SaleManId = pushFeedbackExt0.SaleManId;
                // AddPlan returns a dictionary that must hold a bool under "successRecord" and an
                // int under "PlanBillNo"; the casts below fail if either is missing or has another
                // type.
                var resultDic  = PushRecordDAL.AddPlan(Id
                    , pushFeedbackExt0.Id.ToString()
                    , pushFeedbackExt0.PushAccountId
                    , pushFeedbackExt0.EntId
                    , pushFeedbackExt0.ReceiptMd
                    , pushFeedbackExt0.CentPayMd
                    , OrgId, DeptId,
                    "采购计划",
                   pushFeedbackExt0.Remark,
                    pushFeedbackExt0.GoodsId,
                    pushFeedbackExt0.SuppliersId,
                    pushFeedbackExt0.BusinessId,
                    pushFeedbackExt0.BusinessCode,
                    SaleManId,
                    pushFeedbackExt0.RequestDate,
                    pushFeedbackExt0.PrepayAmt,
                    pushFeedbackExt0.IsPrepay,
                    pushFeedbackExt0.OppContId,
                    pushFeedbackExt0.ContactId);
                var successPlanDic = new Dictionary<string, object>();
                successPlanDic.Add("successsPlan", resultDic);
                resultDic.TryGetValue("successRecord", out object successRecord);
                resultDic.TryGetValue("PlanBillNo", out object billNoObj);
                // The bill number ties every detail line below to the header just created.
                var billNo = (int)billNoObj;
                if ((bool)successRecord)
                {
                    var successsPlanDT = new List<Object>();
                    int billSn = 1;
                    foreach (PushFeedbackExt pushFeedbackExtItem in pushFeedbackExtlist)
                    {
                        decimal purPrice = pushFeedbackExtItem.PurPrice;
                        string feedback = pushFeedbackExtItem.Feedback;
                        int auditState = 0;

                        // AddPlanDT returns a dictionary whose "successRecord" entry must be an
                        // int; a value above 0 means the line was saved.
                        var resultDT = PushRecordDAL.AddPlanDT(pushFeedbackExtItem.Id.ToString(), billNo, billSn,
                       pushFeedbackExtItem.GoodsId,
                       pushFeedbackExtItem.GoodsSpec,
                       Convert.ToInt32(pushFeedbackExtItem.StoreGapNum),
                        purPrice,
                        pushFeedbackExtItem.Remark,
                        pushFeedbackExtItem.EntId,
                             pushFeedbackExtItem.BusinessId,
                             pushFeedbackExtItem.BusinessCode,
                             pushFeedbackExtItem.SuppliersId,
                             Convert.ToInt32(pushFeedbackExtItem.PurchaseTotalNum),
                             auditState,
                             SaleManId,
                             pushFeedbackExtItem.RequestDate);

                        successsPlanDT.Add(resultDT);

                        resultDT.TryGetValue("successRecord", out object planDtSaved);
                        // Only a saved line updates its feedback row. A line that was not saved
                        // sets successPlan to 0, and the loop goes on to the remaining lines.
                        if ((int)planDtSaved > 0)
                        {
                            // The last argument is a SET fragment ending in a comma that
                            // UpdatePlanState adds to its own statement. Remark and OppContId have
                            // their single quotes doubled, e.g. O'Neil becomes O''Neil.
                            var updatePlanState = PurPlanDAL.UpdatePlanState(pushFeedbackExtItem.Id.ToString(), Id, LoginAccountId, out planErrMsg
                                 ,
                             " Remark = '" + pushFeedbackExtItem.Remark?.Replace("'", "''") + "',StoreGapNum = '" + pushFeedbackExtItem.StoreGapNum + "',OppContId = '" + pushFeedbackExtItem.OppContId?.Replace("'", "''") + "',"
                             );
                            // Failure is detected by the message prefix used by the data layer,
                            // not by the returned value.
                            if (planErrMsg.StartsWith("在执行数据操作时发生错误"))
                                successPlan = 0;
                        }
                        else
                        {
                            successPlan = 0;
                        }
                        billSn++;
                    }

                    successPlanDic.Add("successsPlanDT", successsPlanDT);
                }
                else
                {
                    // A header that failed to save skips all its lines and marks the whole
                    // submission as failed.
                    successPlan = 0;
                }

                successsArray.Add(successPlanDic);
            }

            // The record-level state update and the plan messages run only when every group and
            // line succeeded.
            if (successPlan > 0)
            {
                var updateRecord = PurPlanDAL.UpdateRecordPlanState(Id, LoginAccountId, out string errMsg);
                successsArray.Add(updateRecord);
                if (errMsg.StartsWith("在执行数据操作时发生错误"))
                    errorRecord = 1;

                // Sends one plan message per pushmap key, read as an integer account id, with the
                // goods summary gathered above. Each returned message is added to the response
                // array.
                foreach (var mapKey in pushmap.Keys)
                {
                    PushBAL.PushInfo pushInfo = null;
                    pushmap.TryGetValue(mapKey, out pushInfo);
                    // The time passed to PushPlan is twelve hours after now.
                    DateTime time = DateTime.Now.AddHours(12);
                    TelnoNia.weixin.PublicAccount.Message message = CoreEntity.TimeJob.PushPlanTask.PushPlan(_client, Convert.ToInt32(mapKey), Id, pushInfo.GoodsName, pushInfo.GoodsNums, pushInfo.TotalAmount,  time);
                    var messageDic = new Dictionary<string, object>(1);
                    messageDic.Add("msg", message);
                    successsArray.Add(messageDic );
                }

            }

            // row is 1 only when all plans succeeded. pageSize is reused to report whether the
            // record-state update returned an error message (1) or not (0).
            if (successPlan > 0)
            {
                return Json(new { row = 1, array = successsArray, pageSize = errorRecord});
            }
            else
            {
                return Json(new { row = 0, array = successsArray, pageSize = errorRecord });
            }
        }

         
        #endregion 推送统计列表



        /// <summary>
        /// 未填写采购计划
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortField"></param>
        /// <param name="sortDirection"></param>
        /// <param name="sumFields"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost,Route("pendingcontacts")]
        public JsonResult PendingContacts(QueryFilter[] filters, int pageIndex, int pageSize, string sortField,
            int sortDirection, string[] sumFields, [FromBody] dynamic data)
        {

            var accountid = getStaff("userid");
            var staffRole = getStaff("roleid");

            // Without a logged-in user an empty page is returned instead of an error.
            if (string.IsNullOrEmpty(accountid)) { 
                        return Json(new
                        {
                            rows = new string[0],
                            page = new { },
                            total = 0,
                            pageCount = 1
                        });
 }


                // When a body is present, paging, sorting and filter values all come from it.
                if (data != null)
            {
                filters = data.filters.ToObject<QueryFilter[]>();
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortField = data.sortField;
                sortDirection = data.sortDirection;
                sumFields = data.sumFields.ToObject<string[]>();
            }

            DataTable dt = new DataTable();

            var sortStr = string.Empty;
            string Desc = " desc ";
            // sortDirection 1 sorts ContactCode descending; any other value sorts ascending.
            if (sortDirection != 1)
                Desc = " asc";

            // Row numbers are 1-based and both bounds are exclusive, e.g. pageIndex 2 and pageSize
            // 20 give startRow 20 and endRow 41, which keeps rows 21 to 40.
            int startRow = (pageIndex - 1) * pageSize;
            int endRow = startRow + 1 + pageSize;

            List<SqlParameter> parmsAll = new List<SqlParameter>();
            var where = QueryFilter.getFilterSqlParam(filters, out parmsAll, new PushContactWithGoods(), "");
            var filterStr = FilterTranslator.ruleSqlStr();

            IList<PushContactWithGoods> list = new List<PushContactWithGoods>();
            Int64 total = 0;
            string errorMessage = null;

            // The push limits drive the whole query. When GetPushLimit returns none, the list
            // stays empty and total is 0.
            IList<PushStorLimit> limitList = PushRecordDAL.GetPushLimit("");
            if (limitList.Count > 0)
            {
                Dictionary<string, PushStorLimit> mapLimit = new Dictionary<string, PushStorLimit>();
                // selectsql and pagingSql wrap the query built by ContactBAL in a row_number
                // window, which ContactBAL places around its own FROM part.
                var selectsql = "select * from ( select *, row_number() over (order by ContactCode " + Desc + " )  as rownum ";
                var fromSql = "";
                var pagingSql = ")AAA  where AAA.rownum>" + startRow + " and AAA.rownum<" + endRow + " ";
                list = ContactBAL.GetPushContactWithGoods(where, filterStr, null,limitList, out mapLimit, out fromSql, false, selectsql, pagingSql, parmsAll.ToArray());

                // Each row takes its gap, EntId and total purchase quantity from the limit entry
                // for its GoodsId, which GetPushContactWithGoods returns in mapLimit.
                foreach (PushContactWithGoods item in list)
                {
                    PushStorLimit pushStorLimit;
                    mapLimit.TryGetValue(item.GoodsId, out pushStorLimit);
                    item.StoreGapNum = pushStorLimit.StoreGapNum;
                    item.EntId = pushStorLimit.EntId;
                    item.PurchaseTotalNum = pushStorLimit.PurchaseTotalNum;
                }

                // The count reuses the FROM part that ContactBAL returned and the same filter
                // parameters, so total counts all matching rows, not just the current page.
                var countsql = "select count(*) " + fromSql;
                total = DataAccess.GetRowCountDefine(countsql, parmsAll.ToArray(), ref errorMessage);
            }

            var iso = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var json = JsonConvert.SerializeObject(list, iso);

            return Json(new
            {
                rows = JsonConvert.DeserializeObject(json),
                page = new { },
                total
            });

        }

        /// <summary>
        /// 取消  恢复
        /// </summary>
        /// <param name="staffId"></param>
        /// <param name="RecordId">ID</param>
        /// <param name="IsCancel">1 取消, 0  恢复</param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost, Route("cancelrecord")]
        public JsonResult CancelRecord(string staffId, string RecordId, string IsCancel, [FromBody] dynamic data)
        {
            // The staffId is turned into an account id; an empty result answers with auth = 1 so
            // the client can treat it as a session timeout.
            var accountId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(accountId))
            {
                return Json(new { row = 0, message = "登陆超时", auth = 1 });
            }
            int acid = Convert.ToInt32(accountId);

            // With a body, the record Id, PushAccountId and IsCancel all come from it; without
            // one, PushAccountId stays empty.
            if (data != null)
            {
                RecordId = data.Id;
            }

            var PushAccountId = string.Empty;
            if (data != null)
            {
                PushAccountId = data.PushAccountId;
                IsCancel = data.IsCancel;
            }

            List<DataAccessCommand> dataAccessCommands = new List<DataAccessCommand>();

            //取消推送
            string cancelRecordSql = "UPDATE sup_PushRecord  SET CancelTime = @CancelTime,  " +
                 "CancelPerson = @CancelPerson,  " +
                 "IsCancel =  @IsCancel WHERE Id = @RecordId " +
                 " and PushAccountId = @PushAccountId " +
                 " and (state IS NULL or state = 0 or state in(2))" +//未开始
                 " and IsCancel =  " + (IsCancel == "1" ? "0" : "1") + ""
                ;
            // IsCancel "1" cancels and any other value restores. The statement only matches rows
            // currently in the opposite IsCancel state and in state NULL, 0 or 2, so repeating the
            // same request changes nothing.
            var cancelRecordParams = new List<List<object>>
            {
                new List<object>{ @"CancelTime",System.DateTime.Now},
                new List<object>{ @"CancelPerson",acid},
                new List<object>{ @"IsCancel",IsCancel},
                new List<object>{ @"RecordId",RecordId},
                new List<object>{ @"PushAccountId",PushAccountId},
            };

            var cancelRecordSqlParams = DataAccess.ToParameters(cancelRecordParams);
            // The record update is queued first; nothing is written until ExecuteBatchCommands
            // runs.
            dataAccessCommands.Add(new DataAccessCommand(cancelRecordSql, cancelRecordSqlParams));

            //更新库存
            var IsPush = IsCancel == "1" ? "N" : "Y";
            // Feedback rows are read now, before any queued update runs, so the filter on the
            // opposite IsCancel value sees their pre-change state. Cancelling sets each contact's
            // PushFlag to "N" and restoring sets it to "Y".
            var feedbackList = PushFeedBackDAL.GetFeedbacks(RecordId, " and IsCancel = '"+ ((IsCancel == "1") ? "0" : "1") + "'");
            if (feedbackList != null)
            {
                foreach (var pushFeedbackExt in feedbackList)
                {
                    string updateSql = "Update k_contactsp set PushFlag = '" + IsPush + "'" +
                                "   Where 1=1  and GoodsId=@GoodsId  and ContactId=@ContactId "
                                ;

                    var mlist = new List<List<object>>
                    {
                        new List<object>{ "GoodsId",pushFeedbackExt.GoodsId},
                        new List<object>{ "ContactId",pushFeedbackExt.ContactId},
                    };
                    var Parameters = DataAccess.ToParameters(mlist);

                    // These PushFlag updates are queued with isNeedTransaction false, unlike the
                    // record and feedback updates.
                    dataAccessCommands.Add(new DataAccessCommand(updateSql, Parameters, System.Data.CommandType.Text, isNeedTransaction: false));
                }
            }

            //取消推送反馈
            string cancelFeedbackSql = "UPDATE sup_PushFeedback  SET CancelTime = @CancelTime,  " +
                 "CancelPerson = @CancelPerson,  " +
                 "IsCancel =  @IsCancel WHERE PushRecordId = @RecordId " +
                 " and PushAccountId = @PushAccountId " +
                 " and (state IS NULL or state = 0 or state in(5,6)) and IsCancel =  " + (IsCancel == "1" ? "0" : "1") + ""
                ;
            // Feedback rows change only in state NULL, 0, 5 or 6 and only when they are in the
            // opposite IsCancel state, matching the rule applied to the record.
            var cancelFeedbackParams = new List<List<object>>
            {
                new List<object>{ @"CancelTime",System.DateTime.Now},
                new List<object>{ @"CancelPerson",acid},
                new List<object>{ @"IsCancel",IsCancel},
                new List<object>{ @"RecordId",RecordId},
                new List<object>{ @"PushAccountId",PushAccountId},
            };
            var cancelFeedbackSqlParams = DataAccess.ToParameters(cancelFeedbackParams);

            dataAccessCommands.Add(new DataAccessCommand(cancelFeedbackSql, cancelFeedbackSqlParams));

            // Runs the record update, the PushFlag updates and the feedback update in the order
            // they were queued.
            var result = DataAccess.ExecuteBatchCommands(dataAccessCommands, out string errorMessage);


            return Json(new { row = result, message = errorMessage });
        }



        /// <summary>
        /// 取消推送  确认品种是否已经失效了...
        /// </summary>
        /// <param name="staffId"></param>
        /// <param name="RecordId"></param>
        /// <param name="IsCancel"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost, Route("cancelPush")]
        public JsonResult CancelPush(string staffId, string RecordId, string IsCancel, [FromBody] dynamic data)
        {
            // Same session check and body handling as CancelRecord, but this action only flips
            // PushFlag and never changes IsCancel on records or feedback.
            var accountId = getStaffUserid(staffId);
            if (string.IsNullOrEmpty(accountId))
            {
                return Json(new { row = 0, message = "登陆超时", auth = 1 });
            }
            int acid = Convert.ToInt32(accountId);

            if (data != null)
            {
                RecordId = data.Id;
            }

            var PushAccountId = string.Empty;
            if (data != null)
            {
                PushAccountId = data.PushAccountId;
                IsCancel = data.IsCancel;
            }

            List<DataAccessCommand> dataAccessCommands = new List<DataAccessCommand>();
            //更新库存
            var IsPush = IsCancel == "1" ? "N" : "Y";
            // Every feedback row of the record is used, whatever its state or cancel flag.
            var feedbackList = PushFeedBackDAL.GetFeedbacks(RecordId, "");
            foreach (PushFeedbackExt pushFeedbackExt in feedbackList)
            {
                // Besides goods and contact, the row must also match the supplier; the SuppliersId
                // is trimmed before it is compared.
                string updateSql = "Update k_contactsp set PushFlag = '" + IsPush + "'" +
                            "   Where 1=1  and GoodsId=@GoodsId  and ContactId=@ContactId " +
                            " and SuppliersId=@SuppliersId "
                            ;

                var mlist = new List<List<object>>
                {
                    new List<object>{ "GoodsId",pushFeedbackExt.GoodsId},
                    new List<object>{ "ContactId",pushFeedbackExt.ContactId},
                    new List<object>{ "SuppliersId",pushFeedbackExt.SuppliersId.Trim()}
                };
                var Parameters = DataAccess.ToParameters(mlist);

                // Each PushFlag update is queued with isNeedTransaction true.
                dataAccessCommands.Add(new DataAccessCommand(updateSql, Parameters, System.Data.CommandType.Text, isNeedTransaction: true));

            }

            // With no feedback rows the batch is empty; what ExecuteBatchCommands returns then
            // decides row.
            var result =  DataAccess.ExecuteBatchCommands(dataAccessCommands, out string errorMessage);

            return Json(new { row = result, message = errorMessage });
        }

        /// <summary>
        /// 删除  已失效的品种去确认是否错误了...
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost, Route("delete")]
        public ActionResult Delete([FromBody] dynamic data)
        {
            var selectedIds = string.Empty;
            var ID = getStaff("userid");

            // The session is checked before the body is read, and a missing user gives auth = 1.
            if (string.IsNullOrEmpty(ID)) { return Json(new { row = 0, message = "登陆超时", auth = 1 }); }

            var accountId = ID;
            if (data != null)
            {
                // data.Id may be a single id or a comma-separated list; without a body,
                // selectedIds stays "".
                selectedIds = data.Id;
            }
            
            List<DataAccessCommand> dataAccessCommands = new List<DataAccessCommand>();

            var ids = new string[0];
            // Splitting happens only when a comma appears after the first character. "5,9" gives
            // two ids, while ",5" or "" become a single id.
            if (selectedIds.IndexOf(",") > 0)
            {
                ids = selectedIds.Split(',');
            }
            else
            {
                ids = new string[] { selectedIds };
            }

            // For each record, queues its delete, resets PushFlag to "N" for each contact in its
            // feedback, and deletes its feedback rows.
            foreach (string id in ids)
            {
                //取消推送
                string deleteRecordSql = "DELETE FROM sup_PushRecord WHERE Id = @Id";

                var deleteRecordParams = new List<List<object>>
                {
                    new List<object>{ @"Id",id}
                };

                var deleteRecordSqlParams = DataAccess.ToParameters(deleteRecordParams);

                dataAccessCommands.Add(new DataAccessCommand(deleteRecordSql, deleteRecordSqlParams));
                var IsPush = "N"; 

                 // Feedback is read here before any queued delete runs, so the contacts to reset
                 // are still found.
                 var feedbackList = PushFeedBackDAL.GetFeedbacks(id, "");
                if (feedbackList != null)
                {
                    foreach (var pushFeedbackExt in feedbackList)
                    {
                        string updateSql = "Update k_contactsp set PushFlag = '" + IsPush + "'" +
                                    "   Where 1=1  and GoodsId=@GoodsId  and ContactId=@ContactId "
                                    ;

                        var mlist = new List<List<object>>
                        {
                            new List<object>{ "GoodsId",pushFeedbackExt.GoodsId},
                            new List<object>{ "ContactId",pushFeedbackExt.ContactId},
                        };
                        var Parameters = DataAccess.ToParameters(mlist);

                        dataAccessCommands.Add(new DataAccessCommand(updateSql, Parameters, System.Data.CommandType.Text, isNeedTransaction: false));
                    }
                }

                //删除反馈
                if (feedbackList != null && feedbackList.Count > 0)
                {
                    // The feedback delete is queued only when the record had feedback rows.
                    string deleteFdkSql = "DELETE FROM sup_PushFeedback WHERE PushRecordId = @Id";
                    var fdkList = new List<List<object>>
                    {
                        new List<object>{ "Id",id}
                    };
                    var fdkParameters = DataAccess.ToParameters(fdkList);

                    dataAccessCommands.Add(new DataAccessCommand(deleteFdkSql, fdkParameters));
                }
            }

            // All records in the request are removed in one batch call.
            var result= DataAccess.ExecuteBatchCommands(dataAccessCommands, out string errorMessage);
            return Json(new { row = result, message = errorMessage});
        }



        /// <summary>
        /// 删除失效 生成计品种采购计划之前
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost, Route("deleteabandon")]
        [AuthPermission]
        public ActionResult deleteAbandon( [FromBody] dynamic data)
        {
            var selectedIds = string.Empty;

            var ID = getStaff("userid");
            if (string.IsNullOrEmpty(ID)) { return Json(new { row = 0, message = "登陆超时", auth = 1 }); }
            var accountId = ID;

            if (data != null)
            {
                // Here the ids are feedback Ids, not record Ids; comma handling is the same as in
                // Delete.
                selectedIds = data.Id;
            }
            
            var ids = new string[0];
            if (selectedIds.IndexOf(",") > 0)
            {
                ids = selectedIds.Split(',');
            }
            else
            {
                ids = new string[] { selectedIds };
            }

            var dt = new DataTable();
            var Parameters = new List<SqlParameter>();
            var idNames = new List<string>();
            // Each id becomes a numbered parameter, e.g. "11,12" gives @Id0 and @Id1.
            foreach (var selectId in ids)
            {
                var idName = "@Id" + idNames.Count;
                idNames.Add(idName);
                Parameters.Add(new SqlParameter(idName, selectId));
            }
             
            // Finds push records in state 0 or 1 that own any of the selected feedback rows.
            var selectSql = "select * from  sup_PushRecord  where  state in(0,1)  and Id in(select PushRecordId from sup_PushFeedback where Id in (" + string.Join(",", idNames) + ") )";
            string selectErrMsg = null;
            DataAccess.GetValues(selectSql??"", ref dt, Parameters.ToArray(), ref selectErrMsg);

            IList<Option> options = new List<Option>();
            // If any such record exists, nothing is deleted and the caller gets a refusal message.
            if (dt != null && dt.Rows.Count > 0)
            {
                return Json(new { row = 0, message = "请选择上次生成计划不要的品种删除" });
            }

            // The capacity of twice the id count is only a starting size; each id can queue more
            // than two commands.
            List<DataAccessCommand> dataAccessCommands = new List<DataAccessCommand>(ids.Length*2);
            var errorMessage = "";
            foreach (string id in ids)
            {
                 var IsPush = "N"; 
                 // Contacts linked to this feedback are reset to PushFlag "N" before the feedback
                 // is deleted.
                 var feedbackList = PushFeedBackDAL.GetFeedbacksIn(id, "");
                foreach (var pushFeedbackExt in feedbackList)
                {
                    string updateSql = "Update k_contactsp set PushFlag = '" + IsPush + "'" +
                                "   Where 1=1  and GoodsId=@GoodsId  and ContactId=@ContactId "
                                ;

                    var mlist = new List<List<object>>
                    {
                        new List<object>{ "GoodsId",pushFeedbackExt.GoodsId},
                        new List<object>{ "ContactId",pushFeedbackExt.ContactId},
                    };
                    var Parameters1 = DataAccess.ToParameters(mlist);

                    dataAccessCommands.Add(new DataAccessCommand(updateSql, Parameters1, System.Data.CommandType.Text, isNeedTransaction: false));
                }

                //删除反馈
                var deleteFdkSql = "DELETE FROM sup_PushFeedback  WHERE Id = @Id and state in (1,2) and PushRecordId in (select Id from sup_PushRecord where Id = PushRecordId and State in (3,4))";
                // The delete removes a feedback row only if it is in state 1 or 2 and its record
                // is in state 3 or 4. The PushFlag resets above are queued whatever the outcome of
                // this condition.
                var mlist1 = new List<List<object>>
                    {
                        new List<object>{ "Id",id},
                    };
                var Parameters2 = DataAccess.ToParameters(mlist1);
                dataAccessCommands.Add(new DataAccessCommand(deleteFdkSql, Parameters2));
            }

            // The flag resets and deletes for all ids run in one batch.
            var result = DataAccess.ExecuteBatchCommands(dataAccessCommands, out errorMessage);
            return Json(new { row = result, message = errorMessage });
        }



        #region 其他


        /// <summary>
        /// 推送状态
        /// </summary>
        /// <returns></returns>
        [HttpGet,Route("getstates")]
        public JsonResult GetStates()
        {
             
            // Returns five fixed options with values "0" to "4", in that order, none disabled.
            IList<Option> options = new List<Option>();
 
            Option option0 = new Option { label = "未填写", value = "0", disabled = false };
            options.Add(option0);

            Option option1 = new Option { label = "已填写", value = "1", disabled = false };
            options.Add(option1);

            Option option2 = new Option { label = "低于缺口", value="2",disabled = false };
            options.Add(option2);

            Option option3 = new Option { label = "已生成采购计划", value = "3", disabled = false };
            options.Add(option3);

            Option option4 = new Option { label = "已生成订单", value="4", disabled = false };
            options.Add(option4);


            return Json(options);
        }



        /// <summary>
        /// 获取往来单位的业务联系人
        /// </summary>
        /// <param name="BusinessId"></param>
        /// <returns></returns>
        [HttpGet,Route("getOppContact")]
        public JsonResult getOppContact(string BusinessId)
        {

            // Trailing commas are removed first, so "12,15," becomes "12,15"; a null or empty
            // input returns an empty array without a query.
            var bussIds = string.IsNullOrEmpty(BusinessId) ? "" : BusinessId.TrimEnd(',');
            
            if (string.IsNullOrEmpty(bussIds))
                return Json(new string[0]);

            DataTable dt = new DataTable();
            List<SqlParameter> parms = new List<SqlParameter>();
            var bussNames = new List<string>();
            // Each business id becomes @BusinessId0, @BusinessId1 and so on, keeping the SQL
            // parameterized.
            foreach (var bussId in bussIds.Split(','))
            {
                var bussName = "@BusinessId" + bussNames.Count;
                bussNames.Add(bussName);
                parms.Add(new SqlParameter(bussName, bussId));
            }
            string errMsg = null;
            // Only contacts with isyw 'Y', IsSaleDelegate 'N' and BeActive 'Y' are returned.
            DataAccess.GetValues(@"select ContactId,Contact from ContactDoc where BusinessId in(" + string.Join(",", bussNames) + @")  and isyw='Y' and IsSaleDelegate='N' and BeActive='Y'", ref dt, parms.ToArray(), ref errMsg);

            IList<Option> options = new List<Option>();

            // Each contact becomes an option labelled with the Contact column, with ContactId as
            // its value.
            foreach (DataRow dataRow in dt.Rows)
            {
                Option option = new Option { label = dataRow["Contact"].ToString(), value = dataRow["ContactId"].ToString(), disabled = false };

                options.Add(option);
            }

            return Json(options);
        }

        /// <summary>
        /// 获取最近10次的采购价
        /// </summary>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost,Route("getLastPushPrice")]
        public JsonResult getLastPushPrice(string GoodsId)
        {
            // A null, empty or blank GoodsId returns an empty array without querying.
            if (string.IsNullOrEmpty(GoodsId?.Trim()))
                return Json(new string[0]);

            DataTable dt = new DataTable();
            List<SqlParameter> parms = new List<SqlParameter>(0);
            parms.Add(new SqlParameter("@GoodsId", GoodsId));
            string errMsg = null;
            // Feedback rows for the goods are numbered newest first by CreationTime, and only
            // those numbered below 10 are kept.
            DataAccess.GetValues(@"select * from(select *,row_number()over(order by CreationTime desc) rn from sup_PushFeedback where GoodsId in(@GoodsId) )rn where rn<10 ", ref dt, parms.ToArray(), ref errMsg);

            IList<PushFeedbackExt> pfbs = null;
            // The conversion sits inside the row loop but converts the whole table each time. With
            // no rows, pfbs stays null, and rows becomes an empty list with total 0.
            foreach (DataRow dataRow in dt.Rows)
            {
                pfbs = ModelConvertHelper<PushFeedbackExt>.ConvertToModel(dt);

            }


            IList<PushFeedbackExt> pfbsList = pfbs == null ? new List<PushFeedbackExt>(0) : pfbs;

            var iso = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var json = JsonConvert.SerializeObject(pfbsList, iso);

            // total is the number of rows returned, not a count over the whole table.
            return Json(new
            {
                rows = JsonConvert.DeserializeObject(json),
                page = new { },
                total = pfbs == null ? 0 : pfbs.Count
            });
        }


        /// <summary>
        /// 获取品种各供应商的报价
        /// </summary>
        /// <param name="data"></param>
        /// <param name="GoodsId"></param>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost,Route("getAltPrice")]
        public JsonResult getAlternativehPrice([FromBody] dynamic data, string GoodsId)
        {

            int pageIndex = 0;
            int pageSize = 0;
            int sortDirection = 0;

            // Paging values come only from the body; without one, pageIndex and pageSize stay 0.
            if (data != null)
            {
                pageIndex = data.pageIndex;
                pageSize = data.pageSize;
                sortDirection = data.sortDirection;
             }

            // The GoodsId check comes after the body is read but before any query runs.
            if (string.IsNullOrEmpty(GoodsId?.Trim()))
                return Json(new string[0]);

            DataTable dt = new DataTable();
            List<SqlParameter> parms = new List<SqlParameter>();
            parms.Add(new SqlParameter("@GoodsId", GoodsId));
            
            // Offers are sorted by K_Price ascending and paged by OFFSET, e.g. pageIndex 3 and
            // pageSize 10 give OFFSET 20 and FETCH NEXT 10. IsPush is 0 only when PushFlag is 'N';
            // any other value, including NULL, gives 1.
            var selectsql = @"select A.*,CASE A.PushFlag WHEN 'N' THEN 0 ELSE 1  END AS IsPush,C.BusinessName as SuppliersName,B.Contact,D.GoodsName,D.GoodsCode,E.StaffName  from K_Contactsp as A  left join ContactDoc B on B.ContactId = A.ContactId   and B.EntId = A.EntId  left join BusinessDoc C on C.BusinessId = B.BusinessId  and C.EntId = B.EntId  left join GoodsDoc D on D.GoodsId = A.GoodsId   and D.EntId = A.EntId  left join StaffDoc E on E.StaffId = A.SaleManId  and E.EntId = A.EntId  where A.GoodsId In (@GoodsId) order by K_Price asc OFFSET "+ (pageSize * (pageIndex - 1)) + "  rows FETCH NEXT "+ pageSize + " rows only ";
            string errMsg = null;
            DataAccess.GetValues(selectsql, ref dt, parms.ToArray(), ref errMsg);

            IList<K_Contactsp> kcontactsps = null;
            // As in getLastPushPrice, the list stays null when no rows come back, so total reports
            // 0.
            foreach (DataRow dataRow in dt.Rows)
            {
                kcontactsps = ModelConvertHelper<K_Contactsp>.ConvertToModel(dt);

            }


            IList<K_Contactsp> contactspList = kcontactsps == null ? new List<K_Contactsp>(0) : kcontactsps;

            var iso = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var json = JsonConvert.SerializeObject(contactspList, iso);

            return Json(new
            {
                rows = JsonConvert.DeserializeObject(json),
                page = new { },
                total = kcontactsps == null ? 0 : kcontactsps.Count
            });
        }


        /// <summary>
        /// 获取最近10次的采购订单价
        /// </summary>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost,Route("getLastOrderPrice")]
        public JsonResult getLastOrderPrice(string GoodsId)
        {
            if (string.IsNullOrEmpty(GoodsId?.Trim()))
                return Json(new string[0]);

            DataTable dt = new DataTable();
            List<SqlParameter> parms = new List<SqlParameter>(0);
            parms.Add(new SqlParameter("@GoodsId", GoodsId));
            string errMsg = null;
 
            // Each purchase order line for the goods carries its detail Price as PurPrice. Rows
            // are numbered newest first by order date, and those numbered below 10 are kept; the
            // filter on b.GoodsId drops headers with no matching line.
            DataAccess.GetValues(@"select * from(select a.*,b.Price as PurPrice,row_number()over(order by a.Dates desc) rn from PurOrderMT a left join PurOrderDT b on a.BillNO = b.BillNo where b.GoodsId in(@GoodsId) )rn where rn<10 ", ref dt, parms.ToArray(), ref errMsg);

            IList<PushFeedbackExt> pfbs = null;
            // The rows are mapped onto PushFeedbackExt so the client gets the same shape as the
            // push-price list; with no rows, total is 0.
            foreach (DataRow dataRow in dt.Rows)
            {
                pfbs = ModelConvertHelper<PushFeedbackExt>.ConvertToModel(dt);

            }

            IList<PushFeedbackExt> pfbsList = pfbs == null ? new List<PushFeedbackExt>(0) : pfbs;

            var iso = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var json = JsonConvert.SerializeObject(pfbsList, iso);
             
            return Json(new
            {
                rows = JsonConvert.DeserializeObject(json),
                page = new { },
                total = pfbs == null ? 0 : pfbs.Count
            });
        }

        #endregion

    }
}
