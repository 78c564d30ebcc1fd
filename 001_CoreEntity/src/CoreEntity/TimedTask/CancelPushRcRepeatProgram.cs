/*
 * Registers a daily cron job of type CancelPushRcRepeatJob in Quartz under the fixed key
 * job_CancelPushRcRepeat in group adminPushGroup. The account id, role id, filter and API client
 * go into the job's data map so the job can read them when it fires. An earlier job with the same
 * name in that group is deleted first, so calling RunProgram again replaces the schedule instead
 * of adding a second one.
 */
using CoreEntity.BAL;
using JCSoft.WX.Framework.Api;
using Newtonsoft.Json;
using PublicLibrary;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using Quartz.Impl.Triggers;
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
namespace CoreEntity.TimedTask
{
    public  class CancelPushRcRepeatProgram
    {
        public static async Task RunProgram(string second, string  minute,string hour,string RoleId, string LoginAccountId, string Filter, IApiClient _client)
        {
            try
            {
                NameValueCollection props = new NameValueCollection { { "quartz.serializer.type", "binary" } };
                StdSchedulerFactory factory = new StdSchedulerFactory(props);
                // GetScheduler returns the scheduler registered under the default name while it is
                // running, so this method and the other RunProgram methods share one scheduler.
                IScheduler scheduler = await factory.GetScheduler();
                await scheduler.Start();
                string key = "job_CancelPushRcRepeat";
                IJobDetail job = JobBuilder.Create<CancelPushRcRepeatJob>()
                    .WithIdentity(key, "adminPushGroup")
                    .UsingJobData("LoginAccountId", LoginAccountId)
                    .UsingJobData("RoleId", RoleId)
                    .UsingJobData("FilterLimit", Filter)
                    .UsingJobData(new JobDataMap { { "Client", _client } })
                    .Build();
                CronTriggerImpl trigger =
                TriggerBuilder.Create().WithIdentity("trigger" + key)
               .StartAt(DateTime.Now).ForJob(key, "adminPushGroup").WithCronSchedule(second + " " + minute + " " + hour + " * * ?").Build() as CronTriggerImpl;
                GroupMatcher<JobKey> groupMatcher = GroupMatcher<JobKey>.GroupEquals("adminPushGroup");
                var jobkeys = await scheduler.GetJobKeys(groupMatcher);
                if (jobkeys.Count > 0)
                {
                    foreach (var jobKey in jobkeys)
                    {
                        if (jobKey.Name == key)
                        {
                            await scheduler.DeleteJob(jobKey);
                        }
                    }
                }
                await scheduler.ScheduleJob(job, trigger);
            }
            catch (SchedulerException se)
            {
                await Console.Error.WriteLineAsync(se.ToString());
            }
        }
    }
}
