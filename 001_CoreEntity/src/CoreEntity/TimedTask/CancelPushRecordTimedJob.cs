/*
 * Schedules a one-time cancellation of a record. CancelPushRecord adds a job that fires after the
 * given number of hours, and CancelJob then passes the stored RecordId to CancelTask.CancelRecord
 * and logs the result text.
 */
using CoreEntity.BAL;
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using JCSoft.WX.Framework.Api;
using CoreEntity.TimeJob;

namespace CoreEntity.TimedTask
{
    public class CancelPushRecordTimedJob
    {
        public const int HoursToCancel = 12;  //单据超12小时自动作废
        /// <summary>
        /// async void returns to the caller at the first await, so callers cannot wait for it or
        /// see its errors; scheduling the same RecordId twice before the first job fires raises
        /// ObjectAlreadyExistsException, a SchedulerException, which is caught and logged.
        /// </summary>
        public static async void CancelPushRecord(string RecordId, DateTime start, int hour)
        {
            try
            {
                NameValueCollection props = new NameValueCollection { { "quartz.serializer.type", "binary" } };
                StdSchedulerFactory factory = new StdSchedulerFactory(props);
                IScheduler scheduler = await factory.GetScheduler();
                await scheduler.Start();
                string key = "job_" + RecordId;
                //启动单据作废任务
                IJobDetail job = JobBuilder.Create<CancelJob>().WithIdentity(key, "CancelRecord").UsingJobData("RecordId", RecordId).Build();
                // Called at 09:00 with hour 12, the trigger fires once at 21:00; this simple
                // trigger has no repeat.
                ISimpleTrigger trigger = (ISimpleTrigger)TriggerBuilder.Create().WithIdentity("trigger_" + key).StartAt(DateBuilder.FutureDate(hour, IntervalUnit.Hour)).ForJob(key, "CancelRecord").Build();
                await scheduler.ScheduleJob(job, trigger);
            }
            catch (SchedulerException se)
            {
                await Console.Error.WriteLineAsync(se.ToString());
            }
        }
        public class CancelJob : IJob
        {
            public Task Execute(IJobExecutionContext context)
            {
                JobDataMap parameter = context.JobDetail.JobDataMap;
                string RecordId = parameter.GetString("RecordId");
                string Result;
                CancelTask.CancelRecord(RecordId, out Result, null);
                return Console.Out.WriteLineAsync("Greetings from CacncelJob!--" + Result);
            }
        }
    }
}
