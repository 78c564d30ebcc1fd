/*
 * Starts the supplier web site: Main runs a generic host with Startup. Startup creates the log4net
 * repository once, copies connection, token and courier settings from configuration into static
 * holders, registers MVC and a single WeChat client, and builds the request pipeline in Configure.
 * Configure then schedules four timed jobs, each with its own second, minute, hour and filter from
 * the TimedTasks section plus the shared RoleId and LoginAccountId, all using the same client.
 */
using CoreEntity.TimedTask;
using JCSoft.WX.Framework.Api;
using log4net;
using log4net.Repository;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using SupplierWeb.Codes;

namespace SupplierWeb
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Run blocks until the host shuts down.
            Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(web => web.UseStartup<Startup>())
                .Build()
                .Run();
        }
    }

    public class Startup
    {
        public static ILoggerRepository Repository { get; set; }

        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
            // 同一进程内再次启动（如测试）沿用已建的日志库
            if (Repository == null)
            {
                Repository = LogManager.CreateRepository("SupplierWeb");
                log4net.Config.BasicConfigurator.Configure(Repository);
            }
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            // Data access and token code read these static settings later, so they must be set
            // here before any request is served.
            TelnoNia.PublicLibrary.DataAccess.ConnectionString = Configuration.GetConnectionString("EVVIBEX");
            Common.Config.TokenConfig.ExpireTime = Configuration.GetValue<int>("Token:ExpireTime");
            Common.Config.TokenConfig.SecretKey = Configuration["Token:SecretKey"];
            PublicLibrary.KuaiDi100.Url = Configuration["KuaiDi100:Url"];

            services.AddControllersWithViews()
                .AddNewtonsoftJson()
                .ConfigureApiBehaviorOptions(options => options.SuppressInferBindingSourcesForParameters = true);
            services.AddMemoryCache();
            services.AddSession();
            services.AddHttpContextAccessor();
            // This one client writes to the configured message log path and is shared by the
            // controllers and, through Configure's client parameter, by the timed jobs.
            services.AddSingleton<IApiClient>(new ApiClient(Configuration["WeChat:MessageLog"]));
            services.AddSingleton<IPageHandlerMethodSelector, MySelector>();
        }

        public void Configure(IApplicationBuilder app, IApiClient client)
        {
            LigerRM.Common.FilterTranslator.HttpContextAccessor = app.ApplicationServices.GetService<IHttpContextAccessor>();

            app.UseStaticFiles();
            app.UseRouting();
            // UseSession sits between routing and endpoints so that controller actions see the
            // session.
            app.UseSession();
            app.UseEndpoints(endpoints => endpoints.MapControllers());

            // 定时任务
            IConfigurationSection timedTasks = Configuration.GetSection("TimedTasks");
            // Each RunProgram is waited on synchronously, so startup finishes scheduling one job
            // before starting the next.
            OrderConfirmTimedProgram.RunProgram(timedTasks["OrderConfirm:Second"], timedTasks["OrderConfirm:Minute"], timedTasks["OrderConfirm:Hour"], timedTasks["RoleId"], timedTasks["LoginAccountId"], timedTasks["OrderConfirm:Filter"], client).GetAwaiter().GetResult();
            ClosedOrderTimedProgram.RunProgram(timedTasks["ClosedOrder:Second"], timedTasks["ClosedOrder:Minute"], timedTasks["ClosedOrder:Hour"], timedTasks["RoleId"], timedTasks["LoginAccountId"], timedTasks["ClosedOrder:Filter"], client).GetAwaiter().GetResult();
            PaidBackMsgTimedProgram.RunProgram(timedTasks["PaidBackMsg:Second"], timedTasks["PaidBackMsg:Minute"], timedTasks["PaidBackMsg:Hour"], timedTasks["RoleId"], timedTasks["LoginAccountId"], timedTasks["PaidBackMsg:Filter"], client).GetAwaiter().GetResult();
            CancelPushRcRepeatProgram.RunProgram(timedTasks["CancelPushRcRepeat:Second"], timedTasks["CancelPushRcRepeat:Minute"], timedTasks["CancelPushRcRepeat:Hour"], timedTasks["RoleId"], timedTasks["LoginAccountId"], timedTasks["CancelPushRcRepeat:Filter"], client).GetAwaiter().GetResult();
        }
    }
}
