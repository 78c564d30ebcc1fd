/*
 * Handles a supplier's response to a push record in two steps: saving per-line stock feedback,
 * then either turning confirmed lines into purchase orders or sending them back for revision. Both
 * actions read the logged-in user id through getStaff, let a JSON body replace the bound
 * arguments, and refuse records that are cancelled or already finished. Each action queues
 * parameterized SQL commands, plus commands appended by DAL helpers, into one list. That list goes
 * to a single ExecuteBatchCommands call at the end, and its success flag and message come back as
 * JSON. Commands queued before an early return are dropped without being passed to the batch.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Claims;
using JCSoft.WX.Framework.Api;
using log4net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc; 
using TelnoNia.PublicLibrary;
using CoreEntity.DAL;
using CoreEntity.Entity;
using Common;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Http;
using SupplierWeb.Codes.Mvc;
using SupplierWeb.Codes;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// All actions sit under web/supplypush. The cache and API client only go to BaseController,
    /// which supplies getStaff.
    /// </summary>
    [Route("web/supplypush")]
    public class SupplyPushController : BaseController
    {
        public SupplyPushController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {

        }

        #region  信息反馈-》编辑【提交、暂时保存】
        /// <summary>
        /// Saves a supplier's feedback for one push record. It marks the record as submitted and,
        /// for each feedback line, writes the quantity, text and state to both sup_PushFeedBack and
        /// sup_PushConfirmRecord.
        /// </summary>
        [AuthPermission]
        [HttpPost("editfeedback")]
        public JsonResult EditFeedback(string Id, PushFeedback[] pfbs, [FromBody]dynamic data)
        {
            // An empty session value returns isLogin = 1 so the client can send the user back to
            // login. A non-numeric value makes Convert.ToInt32 throw a FormatException.
            var staff = getStaff("userid");
            if (String.IsNullOrEmpty(staff))
                return Json(new { staffResult = 0, staffMsg = "timeout 登陆超时", isLogin = 1 });
            int userId = Convert.ToInt32(staff);
            // When a body is sent, its Id and pfbs replace the bound arguments, and the body must
            // then contain pfbs.
            if (data != null)
            {
                Id = data.Id;
                pfbs = data.pfbs.ToObject<PushFeedback[]>();
            }
            
            string PushRecordId = Id;
            // A missing record passes both checks below. The record UPDATE's WHERE clause then
            // simply matches no row.
            PushRecord record = PushRecordDAL.GetRecord(Id);
            if (record != null && record.IsCancel == 1)
                return Json(new { result = 0, resultmsg = "已经超过" + CoreEntity.TimedTask.CancelPushRecordTimedJob.HoursToCancel + "小时订单已取消，请联系采购员!" });
            else if (record != null && record.State == (int)EnumPushState.SuppReceipted)
                return Json(new { result = 0, resultmsg = "已经提交过!" });
            List<DataAccessCommand> commands = new List<DataAccessCommand>();
            {

                // Only a record still at state 0 or NULL and owned by the current user moves to
                // state 1. PushRecordId and Id carry the same value, so a record already
                // submitted, or belonging to another account, is left unchanged.
                string sql = @"UPDATE sup_PushRecord 
SET SubmitTime = @SubmitTime, 
 SubmitPerson = @SubmitPerson, 
 State = 1 
WHERE Id = @PushRecordId 
 and PushAccountId = @PushAccountId 
 and (state IS NULL or state = 0) and Id = @Id ";
                List<List<object>> pms = new List<List<object>>();

                pms.Add(new List<object>() { "SubmitTime", DateTime.Now });
                pms.Add(new List<object>() { "SubmitPerson", userId });
                pms.Add(new List<object>() { "PushRecordId", PushRecordId });
                pms.Add(new List<object>() { "PushAccountId", userId });
                pms.Add(new List<object>() { "Id", Id });
                List<SqlParameter> paras = DataAccess.ToParameters(pms);

                commands.Add(new DataAccessCommand(sql, paras, System.Data.CommandType.Text, true));
            }
            // Each feedback line queues two commands. With an empty array, only the record update
            // runs.
            foreach (PushFeedback pfb in pfbs)
            {
                int stateValue = (int)EnumPushState.SuppReceipted;
                // For example, StoreGapNum 5 with PurchaseTotalNum 10 gives state 2, while 10 with
                // 10 keeps SuppReceipted.
                if (pfb.StoreGapNum < pfb.PurchaseTotalNum)//库存小于上限
                {
                    stateValue = 2;
                }
                {
                    // Only lines at state 0, NULL, 5 or 6 are overwritten, so lines already at 2
                    // or 3 keep their earlier values. IsCancel is reset to 0. The state is
                    // concatenated into the SQL as an integer, while every other value is a
                    // parameter.
                    string sql = @"UPDATE sup_PushFeedBack 
SET  StoreGapNum = @StoreGapNum, 
 Feedback = @Feedback, 
 SubmitTime = @SubmitTime, 
 SubmitPerson = @SubmitPerson, 
 SuppliersId = @SuppliersId, 
 BusinessId = @BusinessId, 
 BusinessCode = @BusinessCode, 
 BusinessName = @BusinessName, 
 ContactId = @ContactId, 
 State = " + stateValue + @", IsCancel = 0 
WHERE PushRecordId = @PushRecordId 
 and Id = @PushFeedbackId 
 and PushAccountId = @PushAccountId 
  and (state IS NULL or state = 0 or state in(5,6))";
                    List<List<object>> pms = new List<List<object>>();

                    pms.Add(new List<object>(2) { "StoreGapNum", pfb.StoreGapNum });
                    pms.Add(new List<object>(2) { "Feedback", pfb.Feedback });
                    pms.Add(new List<object>(2) { "SubmitTime", DateTime.Now });
                    pms.Add(new List<object>(2) { "SubmitPerson", userId });
                    pms.Add(new List<object>(2) { "SuppliersId", pfb.SuppliersId });
                    pms.Add(new List<object>(2) { "BusinessId", pfb.BusinessId });
                    pms.Add(new List<object>(2) { "BusinessCode", pfb.BusinessCode });
                    pms.Add(new List<object>(2) { "BusinessName", pfb.BusinessName });
                    pms.Add(new List<object>(2) { "ContactId", pfb.ContactId });
                    pms.Add(new List<object>(2) { "PushRecordId", PushRecordId });
                    pms.Add(new List<object>(2) { "PushFeedbackId", pfb.Id });
                    pms.Add(new List<object>(2) { "PushAccountId", pfb.PushAccountId });
                    List<SqlParameter> paras = DataAccess.ToParameters(pms);

                    commands.Add(new DataAccessCommand(sql, paras, System.Data.CommandType.Text, true));
                }
                {
                    // Copies the same quantity, feedback and state into the confirmation row for
                    // this record and feedback id. This row has no state filter, so it is updated
                    // even when the feedback UPDATE above matched nothing.
                    string sql = @"UPDATE sup_PushConfirmRecord 
SET  SupplyNum = @StoreGapNum, 
 Feedback = @Feedback, 
 SubmitTime = @SubmitTime, 
 SubmitPerson = @SubmitPerson, 
 Status = " + stateValue + @", IsCancel = 0 
WHERE PushRecordId = @PushRecordId 
 and PushFeedbackId = @PushFeedbackId ";
                    List<List<object>> pms = new List<List<object>>();
                    pms.Add(new List<object>() { "StoreGapNum", pfb.StoreGapNum });
                    pms.Add(new List<object>() { "Feedback", pfb.Feedback });
                    pms.Add(new List<object>() { "SubmitTime", DateTime.Now });
                    pms.Add(new List<object>() { "SubmitPerson", userId });
                    pms.Add(new List<object>() { "PushRecordId", PushRecordId });
                    pms.Add(new List<object>() { "PushFeedbackId", pfb.Id });
                    List<SqlParameter> paras = DataAccess.ToParameters(pms);

                    commands.Add(new DataAccessCommand(sql, paras, System.Data.CommandType.Text, false));
                }

            }

            string errMsg;
            // errMsg comes back together with the bool and is returned as resultmsg.
            bool result = DataAccess.ExecuteBatchCommands(commands, out errMsg, null, null);
            return Json(new { result = result, resultmsg = errMsg });
        }
        #endregion

        #region 信息反馈-》操作【确认提交、退回修改】

        /// <summary>
        /// State in the route picks the action: AddPOrder builds purchase orders grouped by
        /// supplier, and SpReject undoes the plans and puts the lines back for editing. Any other
        /// value only runs the checks and sends an empty batch.
        /// </summary>
        [AuthPermission]
        [HttpPost("confirmfeedback/{staffId}/{State:int}")]
        public JsonResult ConfirmFeedback(string Id, int State, PushFeedbackExt[] pfbs, string staffId, [FromBody]dynamic data)
        {
            var staff = getStaff("userid");
            if (String.IsNullOrEmpty(staff))
                return Json(new { staffResult = 0, staffMsg = "登陆超时", isLogin = 1 });
            int userId = Convert.ToInt32(staff);
            if (data != null)
            {
                Id = data.Id;
                // Unlike EditFeedback, a missing pfbs becomes an empty array. The stored lines are
                // then used without client overrides.
                pfbs = data.pfbs != null ? data.pfbs.ToObject<PushFeedbackExt[]>() : new PushFeedbackExt[0];
            }

            PushRecord record = PushRecordDAL.GetRecord(Id);
            if (record != null && record.IsCancel == 1)
                return Json(new { result = 0, resultmsg = "已经超过" + CoreEntity.TimedTask.CancelPushRecordTimedJob.HoursToCancel + "小时订单已取消，请联系采购员!" });
            else if (record != null && record.HasOrder == 1)
                return Json(new { result = 0, resultmsg = "已经全部生成采购订单!" });
            // Quantities for orders come from stored lines at state 2 or 3 for this user. The
            // client's lines only add ReceiptMd and RequestDate here, and supply new quantities
            // when rejecting.
            List<PushFeedbackExt> pfbList = PushFeedBackDAL.GetFeedbacks(Id, @" and state in (3,2) and PushAccountId = " + userId);//已确认或者已反馈的传给采购员

            Dictionary<string, List<PushFeedbackExt>> dicFBeds = new Dictionary<string, List<PushFeedbackExt>>();
            // For each stored line, the client's receipt mode and request date are copied over it.
            // OppContId is filled from the business's opposite contact when blank. SuppliersId is
            // replaced by the contact's business when that contact exists, and BusinessId is set
            // to the same value. The line is then grouped.
            foreach (PushFeedbackExt pfb in pfbList)
            {
                foreach (PushFeedbackExt pfbx in pfbs)
                {
                    if (pfbx.Id.Equals(pfb.Id))
                    {
                        pfb.ReceiptMd = pfbx.ReceiptMd;
                        pfb.RequestDate = pfbx.RequestDate;
                    }
                }
                if (String.IsNullOrEmpty(pfb.OppContId))
                {
                    ContactDoc oppContactor = ContactDAL.getOppContactor(pfb.BusinessId);
                    pfb.OppContId = oppContactor != null ? oppContactor.ContactId : "";
                }
                ContactDoc contactor = ContactDAL.getContactor(pfb.ContactId);
                string suppliersId = pfb.SuppliersId;
                if (contactor != null)
                    suppliersId = contactor.BusinessId;
                pfb.SuppliersId = suppliersId;
                pfb.BusinessId = suppliersId;
                // Lines are grouped per account and supplier, for example PushAccountId 7 and
                // SuppliersId "S01" give the key "7_S01". Each group becomes one order.
                string key = pfb.PushAccountId + "_" + pfb.SuppliersId;
                if (dicFBeds.ContainsKey(key))
                {
                    List<PushFeedbackExt> pfbTMPs;
                    dicFBeds.TryGetValue(key, out pfbTMPs);
                    pfbTMPs.Add(pfb);
                    dicFBeds.Remove(key);
                    dicFBeds.Add(key, pfbTMPs);
                }
                else
                {
                    List<PushFeedbackExt> pfbTMPs = new List<PushFeedbackExt>();
                    pfbTMPs.Add(pfb);
                    dicFBeds.Add(key, pfbTMPs);
                }
            }
            // This validation pass runs before any command is queued and for both State values. A
            // group with any positive StoreGapNum must still have an open plan header (BillState
            // 0), otherwise the supplier id is returned in the error.
            foreach (string key in dicFBeds.Keys)
            {
                List<PushFeedbackExt> pfbTMPs;
                dicFBeds.TryGetValue(key, out pfbTMPs);
                PushFeedbackExt[] fbArray = pfbTMPs.ToArray();
                // A group always holds at least one line, because the list is created on the first
                // add. The first line's fields stand for the whole group.
                PushFeedbackExt firstPFBack = fbArray[0];
                {
                    PurPlanMT[] planMTs = PurPlanDAL.GetPlanMT(Id, null, userId, firstPFBack.SuppliersId, " and BillState = 0 ").ToArray();

                    bool hasorder = false;
                    foreach (PushFeedbackExt p in pfbTMPs)
                    {
                        if (p.StoreGapNum > 0)
                            hasorder = true;
                    }

                    if (hasorder && (planMTs == null || planMTs.Count() == 0))
                        return Json(new { result = 0, resultmsg = "采购计划意外关闭，请联系管理员!" + firstPFBack.SuppliersId });
                }
            }

            List<DataAccessCommand> commands = new List<DataAccessCommand>();
            // This second pass queues the commands, group by group.
            foreach (string key in dicFBeds.Keys)
            {
                List<PushFeedbackExt> pfbTMPs;
                dicFBeds.TryGetValue(key, out pfbTMPs);
                PushFeedbackExt[] fbArray = pfbTMPs.ToArray();
                PushFeedbackExt firstPFBack = fbArray[0];
                bool hasorder = false;
                foreach (PushFeedbackExt p in pfbTMPs)
                {
                    if (p.StoreGapNum > 0)
                        hasorder = true;
                }
                PurPlanMT planMT = null;
                int billNo = 0;
                int orderBillCodeNo = 0;
                {
                    if (State == (int)EnumPushState.AddPOrder)
                    {
                        // A group with no positive quantity gets no order header. continue also
                        // skips its per-line loop, so none of its contract states change.
                        if (!hasorder)
                            continue;
                        // This lookup also passes the first line's id. If it finds no plan, the
                        // group is skipped without an error.
                        PurPlanMT[] planMTs = PurPlanDAL.GetPlanMT(Id, firstPFBack.Id.ToString(), userId, firstPFBack.SuppliersId, " and BillState = 0 ").ToArray();
                        if (planMTs == null || planMTs.Count() == 0)
                        {
                            continue;
                        }
                        planMT = planMTs[0];
                        //获取到采购总金额
                        decimal PrepayAmt = planMT.PrepayAmt;
                        //判断是否预付款
                        string IsPrepay = planMT.IsPrepay;
                        {
                            // UPDLOCK on the matching open plan rows holds them against concurrent
                            // updates while their receipt mode and end date are set in the same
                            // command.
                            string checkRowsql = @"Select * From  PurPlanMT    WITH (UPDLOCK)   Where PushRecordId = @RecordId  and BillState = 0  and PurObj = @PurObj and SuppliersId = @SuppliersId ;UPDATE  PurPlanMT 
SET  ReceiptMd = @ReceiptMd, 
 EndDate = @EndDate 
WHERE PushRecordId= @RecordId and SuppliersId= @SuppliersId and BillState= 0 and PurObj = @PurObj ";
                            List<List<object>> pms = new List<List<object>>();
                            pms.Add(new List<object>() { "ReceiptMd", firstPFBack.ReceiptMd });
                            pms.Add(new List<object>() { "EndDate", firstPFBack.RequestDate.ToString("yyyy-MM-dd") });
                            pms.Add(new List<object>() { "RecordId", firstPFBack.PushRecordId });
                            pms.Add(new List<object>() { "SuppliersId", firstPFBack.SuppliersId });
                            pms.Add(new List<object>() { "PurObj", userId });
                            List<SqlParameter> paras = DataAccess.ToParameters(pms);
                            commands.Add(new DataAccessCommand(checkRowsql, paras));
                        }
                        //生成订单并写入订单主表信息
                        PurOrderDAL.AddOrder(userId.ToString(), planMT.BillNo.ToString(), firstPFBack.EntId, firstPFBack.ReceiptMd, planMT.CentPayMd,
                            planMT.OrgId, planMT.DeptId, "", "合作商备注:" + firstPFBack.Feedback + " 采购员备注:" + firstPFBack.Remark, firstPFBack.GoodsId,
                            firstPFBack.SuppliersId, firstPFBack.BusinessId, firstPFBack.BusinessCode, planMT.SaleManId,
                            firstPFBack.RequestDate.ToString("yyyy-MM-dd"), firstPFBack.ContactId, out billNo, out orderBillCodeNo,
                            PrepayAmt, IsPrepay, firstPFBack.OppContId, commands);

                        // AddOrder returns the new bill number and order code number through out
                        // parameters and appends its own commands. A zero in either stops the
                        // action before the batch runs, and staffMsg names which counter failed.
                        if (billNo == 0 || orderBillCodeNo == 0)
                        {
                            return Json(new { staffResult = 0, staffMsg = billNo == 0 ? "获取billno自增失败" : "获取OrderBillCodeNo自增失败" });
                        }
                    }
                    //退回修改
                    else if (State == (int)EnumPushState.SpReject)
                    {
                        // When rejecting, UpdatePlanDelete queues commands for this supplier's
                        // open plans only if at least one exists.
                        List<PurPlanMT> list = PurPlanDAL.GetPlanMT(Id, "", userId, firstPFBack.SuppliersId, " and BillState = 0 ");
                        if (list.Count > 0)
                        {
                            PurPlanDAL.UpdatePlanDelete(firstPFBack.SuppliersId, Id, userId, commands);
                        }
                    }
                }
                // billSn starts at 1 in each group and rises for every line, including lines that
                // get no detail row. For example, three lines where only the second is at SpAccept
                // give that detail row sequence 2.
                int billSn = 1;
                foreach (PushFeedbackExt pfb in fbArray)
                {
                    //退回修改
                    if (State == (int)EnumPushState.SpReject)
                    {
                        // Client lines are matched to stored lines by Id. Stored lines with no
                        // matching client line are left unchanged.
                        foreach (PushFeedbackExt pfback in pfbs)
                        {
                            if (pfback.Id.Equals(pfb.Id))
                            {
                                // A returned quantity of zero queues a contract state change to
                                // "Y" for this goods, contact and supplier.
                                if (pfback.StoreGapNum == 0)
                                {
                                    ContactDAL.UpdatePushContactState(pfback.GoodsId, pfback.ContactId, pfback.SuppliersId.Trim(), "Y", commands);
                                }
                                int stateValue = (int)EnumPushState.SuppReceipted;
                                if (pfback.StoreGapNum < pfback.PurchaseTotalNum)//库存小于上限
                                {
                                    stateValue = 2;
                                }
                                // When both the client's quantity and the stored quantity are
                                // zero, no feedback update is queued. Otherwise the line is reset
                                // to IsComplete 0 with the client's values and recomputed state,
                                // but only while it is still at state 2 or 3.
                                if (pfback.StoreGapNum == 0 && pfb.StoreGapNum == 0)
                                {
                                }
                                else
                                {
                                    string sql = @"UPDATE sup_PushFeedBack 
SET  IsComplete = 0, 
 StoreGapNum = @StoreGapNum, 
 Feedback = @Feedback, 
 SubmitTime = @SubmitTime, 
 SubmitPerson = @SubmitPerson, 
 State = " + stateValue + @"
WHERE PushRecordId = @PushRecordId 
 and Id = @PushFeedbackId 
 and PushAccountId = @PushAccountId 
  and (state in(3,2))";
                                    List<List<object>> pms = new List<List<object>>();
                                    pms.Add(new List<object>() { "StoreGapNum", pfback.StoreGapNum });
                                    pms.Add(new List<object>() { "Feedback", pfback.Feedback });
                                    pms.Add(new List<object>() { "SubmitTime", DateTime.Now });
                                    pms.Add(new List<object>() { "SubmitPerson", userId });
                                    pms.Add(new List<object>() { "PushRecordId", pfback.PushRecordId });
                                    pms.Add(new List<object>() { "PushFeedbackId", pfback.Id });
                                    pms.Add(new List<object>() { "PushAccountId", pfback.PushAccountId });
                                    List<SqlParameter> paras = DataAccess.ToParameters(pms);
                                    commands.Add(new DataAccessCommand(sql, paras, System.Data.CommandType.Text, true));
                                }
                            }
                        }
                    }
                    //确认提单
                    else if (State == (int)EnumPushState.AddPOrder)
                    {
                        string newContactId = pfb.ContactId.Trim();
                        // Contracts for this goods and contact still flagged 'Y' are set to "N".
                        ContactDAL.UpdatePushContactState(pfb.GoodsId, newContactId, pfb.SuppliersId.Trim(), "N", commands, " and PushFlag='Y' ");//将过期的推送合同标记为过期
                        // Only the first minimum-limit row returned for the goods is looked at.
                        IList<PushStorLimit> smgs = PushRecordDAL.GetStoreMinGap(" and A.GoodsID='" + pfb.GoodsId + "' ");
                        bool needUpdateGap = true;

                        if (smgs != null && smgs.Count > 0)
                        {
                            // For example, PurLowLimitMinNum 10 with StoreGapNum 4 gives 6, which
                            // keeps needUpdateGap false. StoreGapNum 12 gives -2, which leaves it
                            // true.
                            if ((smgs[0].PurLowLimitMinNum - pfb.StoreGapNum) > 0)
                            {
                                needUpdateGap = false;
                            }
                        }


                        //检查库存是否够
                        if (needUpdateGap)
                        {
                            // This call passes an empty contact id, unlike the call above, which
                            // passes the line's contact.
                            ContactDAL.UpdatePushContactState(pfb.GoodsId, "", pfb.SuppliersId.Trim(), "N", commands);
                        }

                        //订单详细表生成
                        if (pfb.State == (int)EnumPushState.SpAccept)
                        {
                            // Only lines at SpAccept get detail rows. planMT is set here because
                            // the AddPOrder branch continues when no plan is found. The first plan
                            // detail row for this line is used, and its absence throws an index
                            // error.
                            PurPlanDT planDT = PurPlanDAL.GetPlanDT(planMT.BillNo, pfb.Id.ToString()).ToArray()[0];
                            PurOrderDAL.AddOrderDT(billNo, billSn, planMT.BillNo, planDT.BillSn, planMT.BillCode, pfb.GoodsId, pfb.GoodsSpec, pfb.StoreGapNum, pfb.ActPrice, pfb.PurPrice,
                                pfb.Remark, planMT.EntId, planMT.OrgId, pfb.BusinessId, pfb.BusinessCode, pfb.SuppliersId, pfb.PurchaseTotalNum, planDT.SafeDays, planMT.SaleManId, commands);

                            // The order state update is keyed by the feedback id, the record id
                            // and the user.
                            PurOrderDAL.UpdateOrderState(pfb.Id.ToString(), Id, userId, commands);
                        }


                    }
                    billSn++;
                }
            }
            // Queued after all group commands. The record becomes HasOrder 1 and AddPOrder only if
            // it is still at SpAccept and belongs to this user. Otherwise the UPDATE matches
            // nothing while the group commands still run.
            if (State == (int)EnumPushState.AddPOrder)
            {
                int state = (int)EnumPushState.AddPOrder;
                string sql = @"UPDATE sup_PushRecord 
SET ConfirmOrderTime =  @ConfirmOrderTime, 
 ConfirmOrderPerson = @ConfirmOrderPerson, 
 HasOrder = 1, 
 State = @state 
WHERE id= @Id 
 AND State = " + (int)EnumPushState.SpAccept + @" 
 AND PushAccountId=" + userId;

                List<List<object>> pms = new List<List<object>>();
                pms.Add(new List<object>() { "ConfirmOrderTime", DateTime.Now });
                pms.Add(new List<object>() { "ConfirmOrderPerson", userId });
                pms.Add(new List<object>() { "state", state });
                pms.Add(new List<object>() { "Id", Id });
                List<SqlParameter> paras = DataAccess.ToParameters(pms);

                commands.Add(new DataAccessCommand(sql, paras));
            }
            if (State == (int)EnumPushState.SpReject)
            {
                int state = (int)EnumPushState.SpReject;
                // Rejection resets IsComplete and sets SpReject from state 0, NULL, 2, 3, 5 or 6,
                // for the user's own record only.
                string sql = @"UPDATE sup_PushRecord 
SET  IsComplete = 0, 
 State = @state
WHERE Id= @Id 
 AND ((State = 0 OR State IS NULL) OR  State in(5,6,3,2)) 
 AND PushAccountId=" + userId;

                List<List<object>> pms = new List<List<object>>();
                pms.Add(new List<object>() { "state", state });
                pms.Add(new List<object>() { "Id", Id });
                List<SqlParameter> paras = DataAccess.ToParameters(pms);

                commands.Add(new DataAccessCommand(sql, paras));
            }
            string retMsg;
            // Every command queued above, from both this method's SQL and the DAL helpers, is
            // passed in this one call. The outcome is returned as staffResult and staffMsg.
            bool rResult = DataAccess.ExecuteBatchCommands(commands, out retMsg, null, null);
            return Json(new { staffResult = rResult, staffMsg = retMsg });
        }
        #endregion

    }
}
