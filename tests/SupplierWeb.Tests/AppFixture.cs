/*
 * Starts the web program in-process through WebApplicationFactory and gives tests shared helpers
 * around it. The static Exec and Query run SQL directly through DataAccess and fail the test on a
 * database error. Grant and TokenFor seed permissions and issue a token inside the running host.
 * Send, Json and Refused then call endpoints with that token in the Sso-Token header. NewId
 * supplies increasing numbers so rows inserted by different tests and runs get distinct keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using CoreEntity.Entity;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelnoNia.PublicLibrary;
using Xunit;

namespace SupplierWeb.Tests
{
    /// <summary>The program as it starts, on the database stand-in.</summary>
    public class AppFixture : WebApplicationFactory<Program>
    {
        /// <summary>
        /// FindRoot climbs from the test binaries' folder to the first ancestor holding
        /// BackEnd.sln; if none does, Parent reaches null and type initialization throws.
        /// </summary>
        public static readonly string Root = FindRoot();

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "BackEnd.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseContentRoot(Path.Combine(Root, "002_SupplierWeb"));
        }

        public AppFixture()
        {
            CreateClient();
        }

        /// <summary>A unique number for the rows a test inserts.</summary>
        public static int NewId() => Interlocked.Increment(ref _seq);
        /// <summary>
        /// Ticks mod 100000000, scaled by 10: 12345678 gives 123456780, so the first NewId returns
        /// 123456781. The largest seed, 999999990, still fits an int, and Interlocked keeps
        /// parallel callers from getting the same number.
        /// </summary>
        private static int _seq = (int)(DateTime.Now.Ticks % 100000000) * 10;

        public static int Exec(string sql, params object[] nameValues)
        {
            var pairs = new List<List<object>>();
            // Arguments alternate name and value: (sql, "p", "T1", "n", 3) binds p to T1 and n to
            // 3; an odd count indexes past the end and throws.
            for (int i = 0; i < nameValues.Length; i += 2) pairs.Add(new List<object> { nameValues[i], nameValues[i + 1] });
            int rows = DataAccess.ExecuteCommand(sql, pairs.ToParameters(), out string err);
            // A negative row count marks failure, and the test fails with the error text.
            Assert.True(rows >= 0, err);
            return rows;
        }

        public static DataTable Query(string sql)
        {
            DataTable dt = null;
            string err = "";
            // Takes no parameters, so callers splice values into the SQL text themselves.
            Assert.True(DataAccess.GetValues(sql, ref dt, null, ref err), err);
            return dt;
        }

        /// <summary>A token the way the program issues it, for an account already in sup_Account.</summary>
        public string TokenFor(int accountId)
        {
            var account = Common.Model.ModelConvertHelper<Account>.ConvertToModel(Query("select * from sup_Account where Id=" + accountId));
            // This is the host's own cache, so what genAndSaveToken stores is visible to requests
            // sent through this fixture.
            var cache = Services.GetRequiredService<IMemoryCache>();
            return SupplierWeb.Codes.Auth.Token.genAndSaveToken(account, cache, out _).StaffId.ToString();
        }

        /// <summary>Lets the role through [AuthPermission] on these paths (the filter's key, the first three segments as the
        /// request spells them), the way the program reads it: an 'O' sup_Permission row per path, added once, linked to the role.
        /// Call it before TokenFor: the token carries the role's permissions of its issue time.</summary>
        public static void Grant(int roleId, params string[] paths)
        {
            foreach (string url in paths)
            {
                // Returns the first Id whose URL in column 1 equals the path exactly under C#
                // comparison, or null. This drops rows the SQL equality matched despite differing
                // in case or trailing spaces.
                string Held(string sql) => Query(sql + "PermissionUrl='" + url + "'").Rows.Cast<DataRow>().Where(r => (string)r[1] == url).Select(r => r[0].ToString()).FirstOrDefault();
                // The path is already linked to this role, so repeated paths and repeated calls
                // add nothing.
                if (Held("select P.Id, P.PermissionUrl from sup_Permission P join sup_RoleRelatePermission B on B.PermissionId=P.Id where B.IsDelete=0 and P.AuthType='O' and P.IsDelete=0 and B.RoleId=" + roleId + " and ") != null) continue;
                const string rows = "select Id, PermissionUrl from sup_Permission where AuthType='O' and IsDelete=0 and ";
                if (Held(rows) == null) Exec("insert into sup_Permission (PermissionName, PermissionUrl, AuthType, ParentId, IsDelete, Sort) values (@u, @u, 'O', 0, 0, 0)", "u", url);
                Exec("insert into sup_RoleRelatePermission (RoleId, PermissionId, IsDelete) values (@r, @p, 0)", "r", roleId, "p", int.Parse(Held(rows)));
            }
        }

        public HttpResponseMessage Send(HttpMethod method, string url, string token = null, object body = null)
        {
            var request = new HttpRequestMessage(method, url);
            if (token != null) request.Headers.Add("Sso-Token", token);
            if (body != null) request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            // Uses a new client with redirects off, so a redirect comes back as the response
            // itself and Refused can read its Location.
            return CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false }).SendAsync(request).GetAwaiter().GetResult();
        }

        public JToken Json(HttpMethod method, string url, string token = null, object body = null)
        {
            var response = Send(method, url, token, body);
            string text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            Assert.True(response.StatusCode == System.Net.HttpStatusCode.OK, response.StatusCode + " " + response.Headers.Location + " " + text);
            return JToken.Parse(text);
        }

        /// <summary>A call [AuthPermission] turns away: the action does not run (no body); returns where it redirects.</summary>
        public string Refused(HttpMethod method, string url, string token = null, object body = null)
        {
            var response = Send(method, url, token, body);
            Assert.Equal(System.Net.HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("", response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            return response.Headers.Location.ToString();
        }
    }

    /// <summary>
    /// Test classes marked [Collection("app")] share this one fixture, and xUnit runs them one
    /// after another rather than in parallel.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
