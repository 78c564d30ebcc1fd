/*
 * Serves HTTP endpoints that list, add, edit and delete purchase-demand records in
 * sup_PurchaseDemand, and keeps their attachment rows in sup_UPLOADFILES linked to them.
 * Attachments are tied to a demand by RelativeId, the fixed RelativeTable value
 * 'sup_PurchaseDemand' and an InUse flag. GetData, Add and Edit first resolve the caller through
 * the base controller's getStaffUserid and return state 0 when no user id comes back; Delete and
 * GetLatestData rely on the AuthPermission attribute alone. All SQL runs through a static
 * data-access helper with SqlParameter lists, and rows read back are mapped onto the nested
 * PurchaseDemandRow class and returned as anonymous JSON objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Hosting;
using log4net;
using SupplierWeb.Codes.Mvc;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// Every action sits under web/supdemand. ApiController requires attribute routing and lets
    /// simple parameters such as Delete's id bind from the query string.
    /// </summary>
    [Route("web/supdemand")]
    [ApiController]
    public class SupDemandController : BaseController
    {
        /// <summary>
        /// Kept from the constructor, but Delete takes its own IHostingEnvironment through
        /// FromServices rather than reading this field.
        /// </summary>
        private readonly IHostingEnvironment _hostingEnvironment;
        /// <summary>
        /// Logger in the repository named by Startup.Repository; in this controller only Delete
        /// writes to it.
        /// </summary>
        ILog log = LogManager.GetLogger(Startup.Repository.Name, typeof(SupDemandController));
        /// <summary>
        /// The cache and API client are handed to BaseController, which getStaffUserid presumably
        /// relies on; this class does not use them directly.
        /// </summary>
        public SupDemandController(IHostingEnvironment hostingEnvironment, IMemoryCache cache, IApiClient client) : base(cache, client)
        {
            _hostingEnvironment = hostingEnvironment;
        }

        /// <summary>
        /// Returns one page of demands plus the filtered total, shaped as rows, footer and total
        /// for a paged grid. The body may carry filters, pageIndex, pageSize, sortField,
        /// sortDirection and sumFields. Without a body it falls back to page 1 with 15 rows and no
        /// filters.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("getdata")]
        public JsonResult GetData(string staffid, [FromBody]dynamic data)
        {
            // A null or empty result means the staffid maps to no signed-in user, so nothing is
            // queried.
            var userid = getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { state = 0, resultmsg = "没有登陆", platform = 1 });
            }
            // Starts empty so that the filter loop below adds no clauses when the body has no
            // filters.
            List<PublicLibrary.Model.QueryFilter> filters = new List<PublicLibrary.Model.QueryFilter>();
            int pageIndex = 1;
            int pageSize = 15;
            int sortDirection = 0;

            string[] sumFields = null;//汇总项
            if (data != null)
            {
                if (data.filters.Count > 0)
                {
                    // Serializing the dynamic filters back to JSON text and parsing it again
                    // converts them into typed QueryFilter objects.
                    filters = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PublicLibrary.Model.QueryFilter>>(Newtonsoft.Json.JsonConvert.SerializeObject(data.filters));
                }
                pageIndex = data.pageIndex;//页码
                pageSize = data.pageSize;//每页显示记录数
                string sortField = data.sortField;//排序属性
                sortDirection = data.sortDirection;//排序方式
                sumFields = data.sumFields.ToObject<string[]>();//统计的字段


            }

            // sortDirection 0 counts as ascending.
            var asc = sortDirection == 0;

            string whereClause = string.Empty;
            List<System.Data.SqlClient.SqlParameter> para = new List<System.Data.SqlClient.SqlParameter>();
            //计算每页显示的起始位置
            int start = (pageIndex - 1) * pageSize;
            // Worked example: pageIndex 2 and pageSize 15 give start 15 and end 31. The query
            // keeps rowNum > 15 and rowNum < 31, which is rows 16 to 30, exactly 15 rows.
            int end = start + 1 + pageSize;

            System.Data.DataTable dt = new System.Data.DataTable();

            if (filters != null)
            {
                foreach (var item in filters)
                {
                    // A filter is used only when it has a non-empty value and its field is a plain
                    // identifier: a letter or underscore, followed by letters, digits or
                    // underscores. The field text is concatenated into the SQL and also becomes
                    // the parameter name, so the pattern limits it to a bare column name. Filters
                    // that fail either test are skipped silently.
                    if (!string.IsNullOrEmpty(item.value) && System.Text.RegularExpressions.Regex.IsMatch(item.field ?? string.Empty, "^[A-Za-z_][A-Za-z0-9_]*$"))
                    {
                        // Each known operator appends " and field op @field". These clauses AND
                        // together after the "where 1=1" in both queries below. An unrecognised
                        // operator adds nothing.
                        switch (item.operate)
                        {
                            case "equal":
                                whereClause += " and " + item.field + "=@" + item.field + " ";
                                para.Add(new System.Data.SqlClient.SqlParameter(item.field, item.value));
                                break;
                            case "notequal":
                                whereClause += " and " + item.field + "<>@" + item.field + " ";
                                para.Add(new System.Data.SqlClient.SqlParameter(item.field, item.value));
                                break;
                            case "less":
                                whereClause += " and " + item.field + "<@" + item.field + " ";
                                para.Add(new System.Data.SqlClient.SqlParameter(item.field, item.value));
                                break;
                            case "lessorequal":
                                whereClause += " and " + item.field + "<=@" + item.field + " ";
                                para.Add(new System.Data.SqlClient.SqlParameter(item.field, item.value));
                                break;
                            case "greater":
                                whereClause += " and " + item.field + ">@" + item.field + " ";
                                para.Add(new System.Data.SqlClient.SqlParameter(item.field, item.value));
                                break;
                            // The client has to send exactly this key to get a >= comparison.
                            case "greateroreeuqal":
                                whereClause += " and " + item.field + ">=@" + item.field + " ";
                                para.Add(new System.Data.SqlClient.SqlParameter(item.field, item.value));
                                break;
                            // The three LIKE cases wrap the value in wildcards. With the value
                            // "abc", contains binds "%abc%", startswith binds "abc%" and endswith
                            // binds "%abc".
                            case "contains":
                                whereClause += " and " + item.field + " like @" + item.field + " ";
                                para.Add(new System.Data.SqlClient.SqlParameter("@" + item.field, "%" + item.value + "%"));
                                break;
                            case "startswith":
                                whereClause += " and " + item.field + " like @" + item.field + " ";
                                para.Add(new System.Data.SqlClient.SqlParameter("@" + item.field, item.value + "%"));
                                break;
                            case "endswith":
                                whereClause += " and " + item.field + " like @" + item.field + " ";
                                para.Add(new System.Data.SqlClient.SqlParameter("@" + item.field, "%" + item.value));
                                break;
                            default:
                                break;
                        }

                    }
                }
            }

            // The inner query numbers every matching demand by ID descending. It adds a files
            // column in which FOR XML PATH joins the paths of the demand's in-use attachments as
            // ",a,b", and STUFF removes the first character to give "a,b"; a demand with no
            // attachments gets null. The outer query keeps the page window. Only whereClause and
            // the two integers are formatted into the text; filter values travel as parameters.
            string sql = string.Format(@"select * from (select *,row_number() over (order by ID desc) as rowNum,(stuff((select ',' + path from sup_UPLOADFILES where RelativeId = c.id and RelativeTable = 'sup_PurchaseDemand' and InUse = 1 FOR xml PATH('')), 1, 1, '')) as files from sup_PurchaseDemand C where 1=1  {0}) R where rowNum > {1} and rowNum < {2}", whereClause, start, end);

            string err = string.Empty;
            // Fills dt by reference and reports any error text through err.
            TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref dt, para.ToArray(), ref err);

            IList<PurchaseDemandRow> list = new List<PurchaseDemandRow>();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Maps each DataTable row onto a PurchaseDemandRow; the list stays empty when the
                // page has no rows.
                list = Common.Model.ModelConvertHelper<PurchaseDemandRow>.ConvertToModel(dt, false);
            }

            //建立查询语句
            string sql_count = "select count(1) from (select * from sup_PurchaseDemand C where 1=1  " + whereClause + ") R";

            var reocrdcount = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(sql_count, para.ToArray(), ref err);
            // footer is always an empty object; total is what the client pages against.
            return Json(new { rows = list, footer = new { }, total = reocrdcount });
        }

        /// <summary>
        /// Inserts a demand owned by the caller and then links its attachments. The body must
        /// supply title and content; state defaults to "0" when the body omits it.
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("add")]
        public JsonResult Add(string staffid, [FromBody]dynamic entity)
        {
            var userid = getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { state = 0, resultmsg = "没有登陆" });
            }
            var state = "0";
            if (entity != null)
            {
                //检验要素
                if (entity.state != null)
                {
                    // Kept as text and bound as text to the State column.
                    state = entity.state.ToString();
                }
            }

            // Looks up the caller's real name so it can be stamped as both CreatorName and
            // LastModifier; it stays empty if sup_Account has no row for the id.
            string sql_user = "select * from sup_Account where id = @userid";
            List<System.Data.SqlClient.SqlParameter> paras_user = new List<System.Data.SqlClient.SqlParameter>();
            // int.Parse throws if the resolved user id is not numeric.
            paras_user.Add(new System.Data.SqlClient.SqlParameter("userid", int.Parse(userid)));
            System.Data.DataTable dt_user = new System.Data.DataTable();
            string userErr = string.Empty;
            TelnoNia.PublicLibrary.DataAccess.GetValues(sql_user, ref dt_user, paras_user.ToArray(), ref userErr);
            string username = string.Empty;
            if (dt_user != null && dt_user.Rows.Count > 0)
            {
                username = dt_user.Rows[0]["AccountRealName"].ToString();
            }


            // SCOPE_IDENTITY runs in the same batch as the insert, so it returns the identity of
            // this new row rather than one generated elsewhere.
            string sql2 = "insert into sup_PurchaseDemand (Title, Content, CreatorID, CreatorName, CreateDate, State, LastModifier, LastModifierID, LastModifyDate) values (@Title, @Content, @CreatorID, @CreatorName, @CreateDate, @State, @LastModifier, @LastModifierID, @LastModifyDate);SELECT SCOPE_IDENTITY() as newid";
            List<System.Data.SqlClient.SqlParameter> paras = new List<System.Data.SqlClient.SqlParameter>();
            paras.Add(new System.Data.SqlClient.SqlParameter("Title", entity.title.ToString()));
            paras.Add(new System.Data.SqlClient.SqlParameter("Content", entity.content.ToString()));
            paras.Add(new System.Data.SqlClient.SqlParameter("CreatorID", userid));
            paras.Add(new System.Data.SqlClient.SqlParameter("CreatorName", username));
            paras.Add(new System.Data.SqlClient.SqlParameter("CreateDate", DateTime.Now));
            paras.Add(new System.Data.SqlClient.SqlParameter("State", state));
            paras.Add(new System.Data.SqlClient.SqlParameter("LastModifier", username));
            paras.Add(new System.Data.SqlClient.SqlParameter("LastModifierID", userid));
            paras.Add(new System.Data.SqlClient.SqlParameter("LastModifyDate", DateTime.Now));
            object id = null;
            string errMsg = string.Empty;
            // GetOneValue reads the first column of the result into id. SCOPE_IDENTITY yields a
            // numeric value, which is why id is unboxed as decimal before being converted to int
            // below.
            TelnoNia.PublicLibrary.DataAccess.GetOneValue(sql2, paras.ToArray(), ref id, ref errMsg);

            // Re-parsing the body as a JObject allows TryGetValue to test for an optional files
            // key.
            dynamic json = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(Newtonsoft.Json.JsonConvert.SerializeObject(entity));

            //插入文件附件表的附件关联
            int rid = decimal.ToInt32((decimal)id);
            bool res = true;
            // files is a comma-separated list of upload paths. Each path has backslashes turned
            // into forward slashes before it is matched against sup_UPLOADFILES.path.
            if (json.TryGetValue("files", out Newtonsoft.Json.Linq.JToken files))
            {
                var files_ = files.ToString().Split(',');
                //将之前的文件置为不在使用


                var err = string.Empty;
                List<System.Data.SqlClient.SqlParameter> paras_ = new List<System.Data.SqlClient.SqlParameter>();
                // First marks every attachment of this demand as not in use, then re-enables only
                // the listed paths. A path left out of the list keeps its row but drops out of the
                // files column in GetData. For a freshly inserted id this first update usually
                // matches no rows.
                string sql_ = @"update sup_UPLOADFILES set InUse =0 where RelativeId= @RelativeId and RelativeTable='sup_PurchaseDemand';";
                paras_.Add(new System.Data.SqlClient.SqlParameter("RelativeId", rid));
                var count_ = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql_, paras_.ToArray(), out err);
                if (count_ < 1)
                {
                    res = false;
                }

                foreach (var item in files_)
                {
                    var err2 = string.Empty;
                    List<System.Data.SqlClient.SqlParameter> paras2 = new List<System.Data.SqlClient.SqlParameter>();
                    // Matches on path alone, so an upload row that belonged to another record is
                    // moved onto this demand.
                    string sql2_ = @"update sup_UPLOADFILES set RelativeTable='sup_PurchaseDemand' ,RelativeId= @RelativeId,InUse=1 where path=@path";
                    paras2.Add(new System.Data.SqlClient.SqlParameter("RelativeId", rid));
                    paras2.Add(new System.Data.SqlClient.SqlParameter("path", item.Replace("\\", "/")));
                    var count2_ = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql2_, paras2.ToArray(), out err2);
                    if (count2_ < 1)
                    {
                        res = false;
                    }
                }
            }
            // resultmsg carries whatever error text the insert reported.
            return Json(new { state = true, resultmsg = errMsg });
        }

        /// <summary>
        /// Deletes a demand given by the id query value. The attachment files are removed from disk
        /// first, and then the demand row and its attachment rows are deleted in a single batch
        /// call.
        /// </summary>
        [AuthPermission]

        [HttpPost]
        [Route("delete")]
        public JsonResult Delete([FromServices]IHostingEnvironment env, int id)
        {
            // Capacity 2 matches the two delete commands added below.
            List<TelnoNia.PublicLibrary.DataAccessCommand> cmdlist = new List<TelnoNia.PublicLibrary.DataAccessCommand>(2);
            // Reads every linked path whatever its InUse flag, so files that were unlinked by an
            // edit are deleted from disk as well.
            var sqlPath = "select Path from sup_UPLOADFILES where RelativeId = @RelativeId  and RelativeTable='sup_PurchaseDemand';";
            List<System.Data.SqlClient.SqlParameter> paras11 = new List<System.Data.SqlClient.SqlParameter>();
            paras11.Add(new System.Data.SqlClient.SqlParameter("RelativeId", id));
            System.Data.DataTable dt = new System.Data.DataTable();
            string errMsg = string.Empty;
            string err = string.Empty;
            TelnoNia.PublicLibrary.DataAccess.GetValues(sqlPath, ref dt, paras11.ToArray(), ref err);
            var path = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    path = dt.Rows[i]["Path"].ToString();
                    log.Info("env.WebRootPath:" + env.WebRootPath);
                    // Builds the disk path by plain concatenation after swapping '/' for the
                    // platform separator, so stored paths must begin with a separator. For
                    // example, web root "/srv/www" and path "/upload/a.pdf" give
                    // "/srv/www/upload/a.pdf". The files are removed before the database batch
                    // runs, so they are already gone even if the batch then fails.
                    System.IO.File.Delete(env.WebRootPath + path.Replace('/', System.IO.Path.DirectorySeparatorChar));
                }

            }
            string sql = "delete sup_PurchaseDemand where ID = @ID";
            List<System.Data.SqlClient.SqlParameter> paras1 = new List<System.Data.SqlClient.SqlParameter>();
            paras1.Add(new System.Data.SqlClient.SqlParameter("ID", id));
            // The demand row delete is queued first and the attachment rows delete second; both
            // are sent through one ExecuteBatchCommands call.
            cmdlist.Add(new TelnoNia.PublicLibrary.DataAccessCommand(sql, paras1, System.Data.CommandType.Text, true));

            List<System.Data.SqlClient.SqlParameter> paras2 = new List<System.Data.SqlClient.SqlParameter>();
            string sql2 = @"delete sup_UPLOADFILES where RelativeId= @RelativeId and RelativeTable='sup_PurchaseDemand';";
            paras2.Add(new System.Data.SqlClient.SqlParameter("RelativeId", id));
            cmdlist.Add(new TelnoNia.PublicLibrary.DataAccessCommand(sql2, paras2, System.Data.CommandType.Text, false));

            // success and errMsg come straight from the batch helper and are passed back to the
            // client.
            var success = TelnoNia.PublicLibrary.DataAccess.ExecuteBatchCommands(cmdlist, out errMsg, null, null, true);
            return Json(new { state = success, resultmsg = errMsg });
        }

        /// <summary>
        /// Overwrites the title, content, comment and state of the demand named by the body's id,
        /// stamps the caller as last modifier, and then relinks attachments the same way Add does.
        /// The body must include title, content, comment, state and id.
        /// </summary>
        [AuthPermission]

        [HttpPost]
        [Route("edit")]
        public JsonResult Edit(string staffid, [FromBody]dynamic entity)
        {
            var userid = getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { state = 0, resultmsg = "没有登陆" });
            }
            string sql_user = "select * from sup_Account where id = @userid";
            List<System.Data.SqlClient.SqlParameter> paras_user = new List<System.Data.SqlClient.SqlParameter>();
            paras_user.Add(new System.Data.SqlClient.SqlParameter("userid", int.Parse(userid)));
            System.Data.DataTable dt_user = new System.Data.DataTable();
            string err = string.Empty;
            // err is reused: the ExecuteCommand call below overwrites it through its out
            // parameter, so the response reports the update's error text, not this lookup's.
            TelnoNia.PublicLibrary.DataAccess.GetValues(sql_user, ref dt_user, paras_user.ToArray(), ref err);
            string username = string.Empty;
            if (dt_user != null && dt_user.Rows.Count > 0)
            {
                username = dt_user.Rows[0]["AccountRealName"].ToString();
            }

            string sql = "update sup_PurchaseDemand set Title=@Title, Content=@Content,Comment=@Comment, State=@State ,LastModifier=@LastModifier, LastModifierID=@LastModifierID, LastModifyDate=@LastModifyDate where ID = @ID";
            List<System.Data.SqlClient.SqlParameter> paras = new List<System.Data.SqlClient.SqlParameter>();
            paras.Add(new System.Data.SqlClient.SqlParameter("Title", entity.title.ToString()));
            paras.Add(new System.Data.SqlClient.SqlParameter("Content", entity.content.ToString()));
            paras.Add(new System.Data.SqlClient.SqlParameter("Comment", entity.comment.ToString()));
            paras.Add(new System.Data.SqlClient.SqlParameter("State", entity.state.ToString()));
            paras.Add(new System.Data.SqlClient.SqlParameter("ID", entity.id.ToString()));
            paras.Add(new System.Data.SqlClient.SqlParameter("LastModifier", username));
            paras.Add(new System.Data.SqlClient.SqlParameter("LastModifierID", userid));
            paras.Add(new System.Data.SqlClient.SqlParameter("LastModifyDate", DateTime.Now));
            TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql, paras, out err);

            dynamic json = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(Newtonsoft.Json.JsonConvert.SerializeObject(entity));

            //插入文件附件表的附件关联
            bool res = true;
            // Uses the same two-step relink as Add: all links for entity.id are set to InUse 0,
            // then each listed path is pointed at this demand with InUse 1.
            if (json.TryGetValue("files", out Newtonsoft.Json.Linq.JToken files))
            {
                var files_ = files.ToString().Split(',');
                //将之前的文件置为不在使用


                var err2 = string.Empty;
                List<System.Data.SqlClient.SqlParameter> paras_ = new List<System.Data.SqlClient.SqlParameter>();
                string sql_ = @"update sup_UPLOADFILES set InUse =0 where RelativeId= @RelativeId and RelativeTable='sup_PurchaseDemand';";
                // The JSON id token is cast to int here, while the main update above binds it as
                // text.
                paras_.Add(new System.Data.SqlClient.SqlParameter("RelativeId", (int)entity.id));
                var count_ = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql_, paras_.ToArray(), out err2);
                if (count_ < 1)
                {
                    res = false;
                }

                foreach (var item in files_)
                {
                    var err3 = string.Empty;
                    List<System.Data.SqlClient.SqlParameter> paras2 = new List<System.Data.SqlClient.SqlParameter>();
                    string sql2_ = @"update sup_UPLOADFILES set RelativeTable='sup_PurchaseDemand' ,RelativeId= @RelativeId,InUse=1 where path=@path";
                    paras2.Add(new System.Data.SqlClient.SqlParameter("RelativeId", (int)entity.id));
                    paras2.Add(new System.Data.SqlClient.SqlParameter("path", item.Replace("\\", "/")));
                    var count2_ = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(sql2_, paras2.ToArray(), out err3);
                    if (count2_ < 1)
                    {
                        res = false;
                    }
                }
            }
            return Json(new { state = true, resultmsg = err });
        }

        //读取最新的五条进行机会简报
        [AuthPermission]

        [HttpGet]
        [Route("getlatestdata")]
        public JsonResult GetLatestData()
        {
            // Feeds a five-item summary: the five demands with State 1, most recently modified
            // first. There is no paging and no filter, so the parameter list stays empty.
            string sql = "select top 5 * from sup_PurchaseDemand where State =1 order by LastModifyDate desc ";
            List<System.Data.SqlClient.SqlParameter> paras = new List<System.Data.SqlClient.SqlParameter>();
            System.Data.DataTable dt = new System.Data.DataTable();
            string errMsg = string.Empty;
            TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref dt, paras.ToArray(), ref errMsg);
            IList<PurchaseDemandRow> list = new List<PurchaseDemandRow>();
            if (dt != null && dt.Rows.Count > 0)
            {
                list = Common.Model.ModelConvertHelper<PurchaseDemandRow>.ConvertToModel(dt, false);
            }

            // Uses result and success as keys instead of the rows and total used by GetData.
            return Json(new { result = list, success = true });
        }
        /// <summary>
        /// Row shape that ModelConvertHelper fills from query results and that is serialized back
        /// to the client. Columns the queries return without a matching property are not exposed.
        /// </summary>
        public class PurchaseDemandRow
        {
            private string files;
            /// <summary>
            /// ID
            /// </summary>		
            public int ID { get; set; }
            /// <summary>
            /// GoodsName
            /// </summary>		
            public string GoodsName { get; set; }
            /// <summary>
            /// Number
            /// </summary>		
            public int Number { get; set; }
            /// <summary>
            /// CreatorID
            /// </summary>		
            public int CreatorID { get; set; }
            /// <summary>
            /// CreatorName
            /// </summary>		
            public string CreatorName { get; set; }
            /// <summary>
            /// CreateDate
            /// </summary>		
            public DateTime CreateDate { get; set; }
            /// <summary>
            /// Comment
            /// </summary>		
            public string Comment { get; set; }
            /// <summary>
            /// State
            /// </summary>		
            public bool State { get; set; }
            /// <summary>
            /// LastModifyDate
            /// </summary>		
            public DateTime LastModifyDate { get; set; }
            /// <summary>
            /// LastModifierID
            /// </summary>		
            public int LastModifierID { get; set; }
            /// <summary>
            /// LastModifier
            /// </summary>		
            public string LastModifier { get; set; }
            /// <summary>
            /// Title
            /// </summary>		
            public string Title { get; set; }
            /// <summary>
            /// Content
            /// </summary>		
            public string Content { get; set; }
            /// <summary>
            /// Returns "" instead of null. That covers rows with no in-use attachments in GetData,
            /// where STUFF yields null, and every row from GetLatestData, whose query has no files
            /// column.
            /// </summary>
            public string Files { get { if (string.IsNullOrEmpty(files)) return ""; else return files; } set { files = value; } }

        }

    }
}
