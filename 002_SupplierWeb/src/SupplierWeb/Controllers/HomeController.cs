/*
 * Counts sup_pushfeedback rows per state with one aggregate query and returns the counts as JSON
 * at GET api/home, together with any error text. The query's column aliases match the
 * PushFeedbackCounts property names, and the single result row is converted into that type.
 */
using Common.Model;
using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Npoi.Mapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 首页统计
    /// </summary>
    [Route("api/home")]
    [ApiController]
    public class HomeController : BaseController
    {
        public HomeController(IMemoryCache cache, IApiClient client) : base(cache, client)
        {
        }
        /// <summary>
        /// 统计数字
        /// </summary>
        [HttpGet]
        public JsonResult Index()
        {
            // Each count(case ...) counts only rows with that state (1 fill, 0 unfill, 2 lessthan,
            // 3 genpro, 4 genord); rows with any other state fall into no column.
            string sqlcmd = $" select count(case when u.state=1 then 1 end)  fill, count(case when u.state=0 then 1 end) unfill, count(case when u.state=2 then 1 end) lessthan, " +
               $" count(case when u.state = 3 then 1 end) genpro, count(case when u.state = 4 then 1 end) genord from sup_pushfeedback u ";
            DataTable dt = new DataTable();
            List<SqlParameter> sqlPm = new List<SqlParameter>() { };
            string exception = string.Empty;
            // Passing exception by ref lets the call hand back error text alongside the table.
            DataAccess.GetValues(sqlcmd, ref dt, sqlPm.ToArray(), ref exception);
            IList<PushFeedbackCounts> entity = new List<PushFeedbackCounts>();
            // With a null or empty table, entity stays an empty list, so data is returned as an
            // empty array.
            if (dt != null && dt.Rows.Count > 0)
                entity = ModelConvertHelper<PushFeedbackCounts>.ConvertToModel(dt);
            return Json(new { data = entity, error = exception });
        }
        /// <summary>
        /// 用于处理返回的实体类
        /// </summary>
        public class PushFeedbackCounts
        {
            public int fill { get; set; }
            public int unfill { get; set; }
            public int lessthan { get; set; }
            public int genpro { get; set; }
            public int genord { get; set; }
        }
    }
}
