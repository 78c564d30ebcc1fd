/*
 * Quartz job that finds push records still open past the cancel deadline and cancels each one
 * through CancelTask.CancelRecord, using the client taken from the job data, while counting the
 * successes. A record is open when IsCancel is 0 and State is null, 0 or 2. It is due when
 * PushTime is at least CancelPushRecordTimedJob.HoursToCancel hours ago.
 */
using CoreEntity.TimeJob;
using JCSoft.WX.Framework.Api;
using Quartz;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using TelnoNia.PublicLibrary;

namespace CoreEntity.TimedTask
{
    /// <summary>
    /// 每天作废超时未应答的推送单（单据作废任务在重启后丢失，由此补做）
    /// </summary>
    public class CancelPushRcRepeatJob : IJob
    {
        public Task Execute(IJobExecutionContext context)
        {
            JobDataMap parameter = context.JobDetail.JobDataMap;
            string LoginAccountId = parameter.GetString("LoginAccountId");
            string RoleId = parameter.GetString("RoleId");
            string FilterLimit = parameter.GetString("FilterLimit");
            IApiClient _client = parameter.Get("Client") as IApiClient;

            // FilterLimit is appended as raw SQL after the last condition, and a null value adds
            // nothing.
            string sql = "Select Id From sup_PushRecord Where IsCancel = 0 " +
                         " and (State IS NULL or State = 0 or State in(2)) " +
                         " and PushTime <= @PushTime " + (FilterLimit ?? "");
            var plist = new List<List<object>>
            {
                new List<object>{ "PushTime", DateTime.Now.AddHours(-CancelPushRecordTimedJob.HoursToCancel) }
            };
            DataTable dt = new DataTable();
            string err = null;
            DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(plist).ToArray(), ref err);

            int count = 0;
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    string Result;
                    if (CancelTask.CancelRecord(row["Id"].ToString(), out Result, _client))
                        count++;
                }
            }
            // Logs the success count and any query error text; Quartz awaits the returned write
            // task.
            return Console.Out.WriteLineAsync("Greetings from CancelPushRcRepeatJob!:" + count + " " + err);
        }
    }
}
