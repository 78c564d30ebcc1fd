/*
 * AllPushJob runs the one-click restock push: when its trigger fires, it reads the account, role,
 * three filter strings and the WeChat client from its job data, passes them to PushBAL.Push and
 * logs the result text. TimedProgram.RunProgram schedules that job once a day at the given second,
 * minute and hour. It replaces any earlier schedule of the same job, so a new time takes effect.
 */
using CoreEntity.BAL;
using JCSoft.WX.Framework.Api;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using Quartz.Impl.Triggers;
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace CoreEntity.TimedTask
{
    /// <summary>
    /// 定时一键补货推送
    /// </summary>
    public class AllPushJob : IJob
    {
        public Task Execute(IJobExecutionContext context)
        {
            JobDataMap parameter = context.JobDetail.JobDataMap;
            string LoginAccountId = parameter.GetString("LoginAccountId");
            string RoleId = parameter.GetString("RoleId");
            string FilterLimit = parameter.GetString("FilterLimit");
            string FilterCont = parameter.GetString("FilterCont");
            string FilterOut = parameter.GetString("FilterOut");
            IApiClient _client = parameter.Get("Client") as IApiClient;
            string Result;
            bool res = PushBAL.Push(LoginAccountId, RoleId, FilterLimit, FilterCont, FilterOut, out Result, _client);
            return Console.Out.WriteLineAsync("Greetings from AllPushJob!:" + Result);
        }
    }

    public class TimedProgram
    {
        public static async Task RunProgram(string second, string minute, string hour, string RoleId, string LoginAccountId, string FilterLimit, string FilterCont, string FilterOut, IApiClient _client)
        {
            try
            {
                NameValueCollection props = new NameValueCollection { { "quartz.serializer.type", "binary" } };
                StdSchedulerFactory factory = new StdSchedulerFactory(props);
                IScheduler scheduler = await factory.GetScheduler();
                await scheduler.Start();
                string key = "job_AllPush";
                // The client object goes in through a JobDataMap because the UsingJobData
                // overloads take only simple values such as strings and numbers.
                IJobDetail job = JobBuilder.Create<AllPushJob>()
                    .WithIdentity(key, "adminPushGroup")
                    .UsingJobData("LoginAccountId", LoginAccountId)
                    .UsingJobData("RoleId", RoleId)
                    .UsingJobData("FilterLimit", FilterLimit)
                    .UsingJobData("FilterCont", FilterCont)
                    .UsingJobData("FilterOut", FilterOut)
                    .UsingJobData(new JobDataMap { { "Client", _client } })
                    .Build();
                // The three parts fill a Quartz cron expression for every day, so "0", "30" and
                // "2" give "0 30 2 * * ?", which fires at 02:30:00 each day.
                CronTriggerImpl trigger =
                TriggerBuilder.Create().WithIdentity("trigger" + key)
               .StartAt(DateTime.Now).ForJob(key, "adminPushGroup").WithCronSchedule(second + " " + minute + " " + hour + " * * ?").Build() as CronTriggerImpl;
                //替换原有的定时推送
                GroupMatcher<JobKey> groupMatcher = GroupMatcher<JobKey>.GroupEquals("adminPushGroup");
                // The factory hands back a scheduler already running in this process, so an
                // earlier job_AllPush would still be registered and ScheduleJob would fail on the
                // duplicate key. Deleting the old job also removes its old trigger.
                var jobkeys = await scheduler.GetJobKeys(groupMatcher);
                foreach (var jobKey in jobkeys)
                {
                    if (jobKey.Name == key)
                    {
                        await scheduler.DeleteJob(jobKey);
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
