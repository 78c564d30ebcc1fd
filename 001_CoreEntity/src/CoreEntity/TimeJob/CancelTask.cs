/*
 * Cancels one push record, then its still-open feedback lines. The record update runs first and is
 * guarded by IsCancel = 0 and state null, 0 or 2, so a repeated or late call stops there and
 * returns false. Only after it succeeds are feedback lines marked cancelled and each contact's
 * push flag set back to "N".
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using CoreEntity.DAL;
using CoreEntity.Entity;
using JCSoft.WX.Framework.Api;
using TelnoNia.PublicLibrary;

namespace CoreEntity.TimeJob
{
    /// <summary>
    /// 推送单超时作废
    /// </summary>
    public class CancelTask
    {
        /// <summary>
        /// 作废未应答的推送单及其反馈明细，并恢复联系人品种的推送标记
        /// </summary>
        /// <param name="RecordId">推送单Id</param>
        /// <param name="Result">处理结果</param>
        /// <param name="_client">微信接口（作废不发消息）</param>
        public static bool CancelRecord(string RecordId, out string Result, IApiClient _client)
        {
            Guid id;
            // A malformed id returns before any SQL runs.
            if (!Guid.TryParse(RecordId, out id))
            {
                Result = "推送单号不正确:" + RecordId;
                return false;
            }

            //作废推送单（未开始）
            string sql = "UPDATE sup_PushRecord SET CancelTime = @CancelTime, IsCancel = 1 " +
                         " WHERE Id = @RecordId " +
                         " and (State IS NULL or State = 0 or State in(2)) and IsCancel = 0 ";
            var plist = new List<List<object>>
            {
                new List<object>{ "CancelTime", DateTime.Now },
                new List<object>{ "RecordId", id }
            };
            string err;
            int n = DataAccess.ExecuteCommand(sql, DataAccess.ToParameters(plist), out err);
            // ExecuteCommand gives -1 with err set on a database error and 0 when no row matched;
            // an empty err therefore means the record was already answered or cancelled.
            if (n < 1)
            {
                Result = string.IsNullOrEmpty(err) ? "推送单" + RecordId + "已应答或已作废" : err;
                return false;
            }

            //作废未应答的反馈明细，恢复推送标记
            int lines = 0;
            // Feedback lines in state null, 0, 5 or 6 still count as open.
            List<PushFeedbackExt> feedbacks = PushFeedBackDAL.GetFeedbacks(RecordId, " and IsCancel = 0 and (State IS NULL or State = 0 or State in(5,6)) ");
            foreach (PushFeedbackExt fb in feedbacks)
            {
                // lines adds up what MarkCancelFeedback returns, so three feedbacks marking one
                // row each report "明细3条".
                lines += PushFeedBackDAL.MarkCancelFeedback(fb.Id.ToString());
                ContactDAL.UpdatePushContactState(fb.GoodsId, fb.ContactId, fb.SuppliersId, "N", null, "");
            }
            Result = "推送单" + RecordId + "已作废，明细" + lines + "条";
            return true;
        }
    }
}
