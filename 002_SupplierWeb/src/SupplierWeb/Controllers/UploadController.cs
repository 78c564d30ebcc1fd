/*
 * Stores supplier file uploads under the site's web root and records them in sup_uploadfiles. It
 * pages through sup_NEWGOOD rows along with their attached file paths, re-links files to a row on
 * update, and sends files back for download. The upload insert sets no RelativeTable or
 * RelativeId; update later sets both to attach files to a sup_NEWGOOD row, and deletes from disk
 * any of that row's files left with InUse = 0. The two query actions build the same row_number
 * paging SQL. getdata limits rows to the caller's UserId, while getalldata limits them by the rule
 * condition from FilterTranslator. getdata, getalldata and update first resolve staffid to a user
 * id through the base controller and return a "not logged in" payload when it is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using LigerRM.Common;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json.Linq;
using PublicLibrary.Model;
using SupplierWeb.Codes.Mvc;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// Routes combine with the constant below, so the actions answer at web/upload/uploadprofile,
    /// web/upload/getdata and so on.
    /// </summary>
    [Route(_BaseHandleUrl)]
    [ApiController]
    public class UploadController : BaseController
    {

        /// <summary>
        /// Supplies WebRootPath for upload and download; update takes its own environment through
        /// [FromServices].
        /// </summary>
        private readonly IHostingEnvironment _hostingEnvironment;

        public UploadController(IHostingEnvironment hostingEnvironment, Microsoft.Extensions.Caching.Memory.IMemoryCache cache,
            JCSoft.WX.Framework.Api.IApiClient client) : base(cache, client)
        {
            _hostingEnvironment = hostingEnvironment;
        }

        private const string _BaseHandleUrl = "web/upload";

        [HttpPost]
        [Route("uploadprofile")]
        public JsonResult UploadProfile()
        {

        
            // Only the first file that passes the extension check is stored, because the loop
            // returns inside its body. The false result comes back when there are no files or
            // every file is skipped.
            IFormFileCollection files = Request.Form.Files;
            foreach (var file in files)
            {
                // The client-sent name is used only for its extension; quotes around it in the
                // header are trimmed.
                var fileName =
                    ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"');
                var filePath = _hostingEnvironment.WebRootPath;
                // The UploadFiles folder under the web root is created on first use.
                if (!System.IO.Directory.Exists(filePath + Path.DirectorySeparatorChar + "UploadFiles" + Path.DirectorySeparatorChar))
                {
                    System.IO.Directory.CreateDirectory(filePath + Path.DirectorySeparatorChar + "UploadFiles" + Path.DirectorySeparatorChar);
                }
                // Lowercasing the extension makes ".HTML" or ".Svg" match too.
                if (new[] { ".htm", ".html", ".shtml", ".xhtml", ".svg", ".js", ".xml" }.Contains(Path.GetExtension(fileName).ToLowerInvariant()))
                {
                    continue;//网页、脚本类文件不保存（会在站点下被当作页面打开）
                }
                // Example: "photo.JPG" gives FileType "JPG" with its case kept, and a stored name
                // such as "<guid>.JPG".
                var fileType = Path.GetExtension(fileName).TrimStart('.');
                fileName = Guid.NewGuid() + Path.GetExtension(fileName);//生成新的文件名 防止重复

                // relFilePath begins with "/", so appending it to WebRootPath yields a path inside
                // the root. The same relative string is stored in Path and returned to the client,
                // and update later matches files by it.
                var relFilePath = "/UploadFiles/" + fileName;
                var saveFilePath = filePath + relFilePath;
                using (var fs = System.IO.File.Create(saveFilePath))
                    {

                        file.CopyTo(fs);
                        fs.Flush();
                    }
                    //数据库插入语句
                    string  strSql = @"insert into sup_uploadfiles (FileName, FileType, Path, UploadDate, Comment,InUse) values (@FileName, @FileType, @Path, @UploadDate, @Comment,1);"+ "select SCOPE_IDENTITY()";
                    List<System.Data.SqlClient.SqlParameter> listSqlParams = new List<System.Data.SqlClient.SqlParameter>();
                    listSqlParams.Add(new System.Data.SqlClient.SqlParameter("FileName", fileName));
                    listSqlParams.Add(new System.Data.SqlClient.SqlParameter("FileType", fileType));
                    listSqlParams.Add(new System.Data.SqlClient.SqlParameter("Path", relFilePath));
                    listSqlParams.Add(new System.Data.SqlClient.SqlParameter("UploadDate", DateTime.Now));
                    listSqlParams.Add(new System.Data.SqlClient.SqlParameter("Comment", string.Empty));
                    object result = null;
                    string error = "";
                    // SCOPE_IDENTITY makes the query return the new row's identity into result.
                    DataAccess.GetOneValue(strSql, listSqlParams.ToArray(), ref result, ref error);

                return new JsonResult(new { success = true, FileName = relFilePath });
            }

            return new JsonResult(new { success = false, FileName = string.Empty });
        }


        /// <summary>
        /// 查询
        /// </summary>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("getdata")]

        public JsonResult getdata(string staffid,[FromBody]dynamic entity)
        {
            // getStaffUserid comes from BaseController; an empty result is treated as no logged-in
            // user.
            string userId = getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userId))
            {
                return new JsonResult(new { ErrorNumber = 0, Data = "没有登陆" });
            }

            // Paging defaults to page 1 with 15 rows; body values replace them whenever a body is
            // sent.
            List<QueryFilter> filters = new List<QueryFilter>();
            int pageIndex = 1;
            int pageSize = 15;
            string sortField = string.Empty;
            int sortDirection = 0;
            if (entity != null)
            {
                if (entity.filters != null)
                {
                    if (entity.filters.Count>0)
                    {
                       // Round-tripping through JSON turns the dynamic filter array into typed
                       // QueryFilter objects.
                       var objStr= Newtonsoft.Json.JsonConvert.SerializeObject(entity.filters);
                        filters= Newtonsoft.Json.JsonConvert.DeserializeObject<List<QueryFilter>>(objStr);
                    }
                }
                pageIndex = entity.pageIndex;
                pageSize = entity.pageSize;
                sortField = entity.sortField;
                sortDirection = entity.sortDirection;//0降序
            }
            
            string strCondition = string.Empty;
            List<System.Data.SqlClient.SqlParameter> pars = new List<System.Data.SqlClient.SqlParameter>();
            // Example: pageIndex 2 and pageSize 15 give intBegin 15 and intEnd 31. The outer
            // filter rowNum > 15 and rowNum < 31 then keeps rows 16 through 30.
            int intBegin = (pageIndex - 1) * pageSize;
            int intEnd = intBegin + 1 + pageSize;
            DataTable resultData = new DataTable();
            if (filters != null)
            {
                // getFilterSqlParam replaces pars through its out parameter, so StaffUserId has to
                // be added afterwards, as the next line does. The empty prefix leaves the filter
                // columns unqualified inside derived table R.
                strCondition = QueryFilter.getFilterSqlParam(filters.ToArray(), out pars, new NewGoodRow(), "");
            }
            pars.Add(new System.Data.SqlClient.SqlParameter("StaffUserId", userId));
            // For each row, the inner FOR XML PATH('') joins its in-use file paths as ",p1,p2",
            // and STUFF drops the leading comma to give field_file "p1,p2". Rows are numbered by
            // id ascending after filtering, and paging is applied only then.
            string strSql = @"select * from(select row_number() over(order by id) as rowNum, * from(select(select stuff((select ',' + path from sup_UPLOADFILES where RelativeId = a.ID and RelativeTable = 'newgood' and InUse = 1 FOR xml PATH('')), 1, 1, '')) as field_file, * from sup_NEWGOOD A " +
                    " where UserId = @StaffUserId) R where 1 = 1 "+ strCondition + " ) RR"
                + string.Format(" where rowNum > {0}  and rowNum< {1}", intBegin, intEnd);
            string err = string.Empty;

            DataAccess.GetValues(strSql, ref resultData, pars.ToArray(), ref err);
            IList<NewGoodRow> dataList = new List<NewGoodRow>();
            if (resultData != null && resultData.Rows.Count > 0)
            {

                // Rows are converted into NewGoodRow objects; with no rows, the empty list is
                // returned.
                dataList = Common.Model.ModelConvertHelper<NewGoodRow>.ConvertToModel(resultData);
            }
            // The count reuses the same condition and parameters without paging, so Total is the
            // full match count rather than the page size.
            string strcountsql = @"select count(1) from(select ID from sup_newgood where UserId = @StaffUserId " + strCondition + " ) R";
            long count = DataAccess.GetRowCountDefine(strcountsql, pars.ToArray(), ref err);

            return Json(new { Rows = dataList, Data = new { }, Total = count });
        }



        /// <summary>
        /// 查询
        /// </summary>
        /// <returns></returns>
        [AuthPermission]
        [HttpPost]
        [Route("getalldata")]

        public JsonResult getalldata(string staffid, [FromBody]dynamic entity)
        {
            // Here the user id only gates login; the query below is not limited to the caller's
            // own rows.
            string userId = getStaffUserid(staffid);
            string roleid = getStaff("roleid");
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { ErrorNumber = 0, Data = "没有登陆", Code = 1 });
            }

            List<QueryFilter> filters = new List<QueryFilter>();
            int pageIndex = 1;
            int pageSize = 15;
            string sortField = string.Empty;
            int sortDirection = 0;
            if (entity != null)
            {
                if (entity.filters != null)
                {
                    if (entity.filters.Count > 0)
                    {
                        var objStr = Newtonsoft.Json.JsonConvert.SerializeObject(entity.filters);
                        filters = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QueryFilter>>(objStr);
                    }
                }
                pageIndex = entity.pageIndex;
                pageSize = entity.pageSize;
                sortField = entity.sortField;
                sortDirection = entity.sortDirection;//0降序
            }

            string strCondition = string.Empty;
            List<System.Data.SqlClient.SqlParameter> pars = new List<System.Data.SqlClient.SqlParameter>();
            int intBegin = (pageIndex - 1) * pageSize;
            int intEnd = intBegin + 1 + pageSize;
            DataTable resultData = new DataTable();
            if (filters != null)
            {
                // The "R." prefix qualifies filter columns with the derived table's alias.
                strCondition = QueryFilter.getFilterSqlParam(filters.ToArray(), out pars, new NewGoodRow(), "R.");
            }
            // ruleSql receives pars by reference, so any parameters its condition needs land in
            // the same list used by both queries below. Its text goes inside the A0 subquery,
            // ahead of the user filters applied on R.
            string ruleSql = LigerRM.Common.FilterTranslator.ruleSql(ref pars);
            string strSql = @"select * from(select row_number() over(order by id) as rowNum, * from(select(select stuff((select ',' + path from sup_UPLOADFILES where RelativeId = A0.ID and RelativeTable = 'newgood' and InUse = 1 FOR xml PATH('')), 1, 1, '')) as field_file, * from sup_NEWGOOD A0 where 1=1 " + ruleSql + ") R where 1 = 1 " + strCondition + " " + string.Format(") RR where rowNum > {0}  and rowNum< {1}", intBegin, intEnd);
            string err = string.Empty;
            string countErr = string.Empty;


            DataAccess.GetValues(strSql, ref resultData, pars.ToArray(), ref err);
            IList<NewGoodRow> dataList = new List<NewGoodRow>();
            if (resultData != null && resultData.Rows.Count > 0)
            {

                dataList = Common.Model.ModelConvertHelper<NewGoodRow>.ConvertToModel(resultData);
            }
            string strcountsql = @"select count(1) from (select * from sup_newgood A0 where 1=1 " + ruleSql + ") R where 1=1 " + strCondition;
            // countErr is sent back to the client as err.
            long count = DataAccess.GetRowCountDefine(strcountsql, pars.ToArray(), ref countErr);

            return Json(new { Rows = dataList, Data = new { }, Total = count ,err=countErr});
        }


        [HttpPost]
        [Route("update")]
        public JsonResult update([FromServices]IHostingEnvironment env, string staffid,[FromBody]dynamic entity)
        {
            string userId = getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new { ErrorNumber = 0, Data = "没有登陆" });
            }

            // Serialising the dynamic body and parsing it as a JObject allows a TryGetValue check
            // for field_file. id is still read from the dynamic entity and cast to int.
            string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(entity);
            JObject jo =Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(jsonStr);
            bool isSuccess = true;
            string msg = "";
            JToken jt;
            // Without a field_file member in the body, nothing is changed and Data = true is
            // returned.
            if (jo.TryGetValue("field_file", out jt))
            {
                string[] imgs = jt.ToString().Split(',');
                List<System.Data.SqlClient.SqlParameter> sqlparams = new List<System.Data.SqlClient.SqlParameter>();
                // Every statement below carries this clause, so files of another user's
                // sup_NEWGOOD entry are neither updated nor listed for deletion.
                string strOwner = " and exists (select 1 from sup_NEWGOOD where ID = @RelativeId and UserId = @StaffUserId)";//只能改自己的报价
                // Step one marks every file of this row unused, and step two re-marks only the
                // ones still listed. Whatever stays at 0 is then removed from disk, so this order
                // is what identifies dropped attachments.
                string strSql = @"update sup_UPLOADFILES set InUse =0 where RelativeId= @RelativeId and RelativeTable='newgood'" + strOwner + ";";
                sqlparams.Add(new System.Data.SqlClient.SqlParameter("RelativeId", (int)entity.id));
                sqlparams.Add(new System.Data.SqlClient.SqlParameter("StaffUserId", userId));
                // Only a negative result counts as failure here; zero rows updated is accepted,
                // since a row may have no files yet.
                if (TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(strSql, sqlparams.ToArray(), out msg) < 0)
                {
                    isSuccess = false;
                }
                // An empty field_file skips re-linking, so all of the row's files stay unused and
                // are deleted below.
                if (jt.ToString() != "")
                {
                    foreach (string item in imgs)
                    {
                        List<System.Data.SqlClient.SqlParameter> innersqlparams = new List<System.Data.SqlClient.SqlParameter>();
                        string strSqlinner = @"update sup_UPLOADFILES set RelativeTable='newgood' ,RelativeId= @RelativeId,InUse=1 where path=@path" + strOwner;
                        innersqlparams.Add(new System.Data.SqlClient.SqlParameter("RelativeId", (int)entity.id));
                        innersqlparams.Add(new System.Data.SqlClient.SqlParameter("StaffUserId", userId));
                        // Backslashes become forward slashes so the path matches the
                        // "/UploadFiles/..." form stored at upload. Each listed path must update
                        // at least one row; a path not found or not owned marks the call as
                        // failed, but the loop carries on.
                        innersqlparams.Add(new System.Data.SqlClient.SqlParameter("path", item.Replace("\\", "/")));
                        if (TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(strSqlinner, innersqlparams.ToArray(), out msg) < 1)
                        {
                            isSuccess = false;
                        }
                    }
                }
                //删除要替换的文件
                string strSqldelete = @"select path from sup_UPLOADFILES where RelativeTable='newgood' and RelativeId= @RelativeId and InUse=0" + strOwner + ";";
                List<System.Data.SqlClient.SqlParameter> sqlparamsdelete = new List<System.Data.SqlClient.SqlParameter>();

                sqlparamsdelete.Add(new System.Data.SqlClient.SqlParameter("RelativeId", (int)entity.id));
                sqlparamsdelete.Add(new System.Data.SqlClient.SqlParameter("StaffUserId", userId));
                DataTable resultData = new DataTable();

                // msg holds the message from the most recent data call, and that is what a failure
                // response returns.
                TelnoNia.PublicLibrary.DataAccess.GetValues(strSqldelete, ref resultData, sqlparamsdelete.ToArray(), ref msg);
                if (resultData != null && resultData.Rows.Count > 0)
                {
                    for (int i = 0; i < resultData.Rows.Count; i++)
                    {
                        string sPath = (string)resultData.Rows[i]["path"];
                        // On Windows, "/UploadFiles/x.png" becomes "\UploadFiles\x.png". Its
                        // leading separator joins it to the web root.
                        sPath = sPath.Replace('/', Path.DirectorySeparatorChar);
                        // The table rows remain with InUse = 0; only the file on disk is removed.
                        System.IO.File.Delete(env.WebRootPath + (sPath));
                    }

                }
            }
            if (isSuccess)
            {
                return Json(new { Data = true });
            }
            else
                return Json(new { ErrorNumber =false, Data = msg });
        }

        

        [HttpPost]
        [Route("download")]
        public FileResult download(string filePath)
        {
            // Empty input and paths outside the web root both get an empty octet-stream body
            // rather than an error status.
            if (string.IsNullOrEmpty(filePath))
            {
                return File(new byte[0], "application/octet-stream");
            } 
                // GetFullPath resolves ".." segments first, so the prefix check below compares the
                // real target location.
                string path = Path.GetFullPath(_hostingEnvironment.WebRootPath +"/"+ filePath);
            // The root is normalised to end with exactly one separator, so a sibling folder such
            // as "wwwroot2" does not pass as inside "wwwroot". The ordinal comparison is
            // case-sensitive.
            if (!path.StartsWith(Path.GetFullPath(_hostingEnvironment.WebRootPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                return File(new byte[0], "application/octet-stream");
            }
            string fileName = " ";

            // The whole file is read into memory; a missing file makes ReadAllBytes throw.
            byte[] fileByte = System.IO.File.ReadAllBytes(path);
            return File(fileByte, "application/octet-stream", fileName);
        }



        /// <summary>
        /// Row model for sup_NEWGOOD query results, also handed to getFilterSqlParam as the model
        /// instance. Alongside the row columns, it declares paging and file properties.
        /// </summary>
        public class NewGoodRow
        {

            private string _field_file;

            public int ID { get; set; }

            public string FileId { get; set; }


            public string GoodsId { get; set; }


            public string Contact { get; set; }


            public int UserId { get; set; }

            public string GoodsName { get; set; }

            public string ApprovalNo { get; set; }


          
            public int pageIndex { get; set; }

            public string sortField { get; set; }

            public int pageSize { get; set; }

            public int sortDirection { get; set; }

            /// <summary>
            /// A null value reads back as "", so rows without in-use files report an empty
            /// field_file rather than null.
            /// </summary>
            public string field_file { get => _field_file == null ? "" : _field_file; set => _field_file = value; }
            public string name { get; set; }
            public string path { get; set; }
            public bool state { get; set; }

            public string UserName { get; set; }

        }
    }
}
