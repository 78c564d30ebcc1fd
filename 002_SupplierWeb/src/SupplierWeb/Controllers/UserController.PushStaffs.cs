using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CoreEntity.Entity;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SupplierWeb.Codes.mvc;
using PublicLibrary.Model;

namespace SupplierWeb.Controllers
{
    /// <summary>
    /// 员工
    /// </summary>
    public partial class UserController : BaseController
    {
        #region 供应链的员工管理

        [AuthPermission]
        [HttpPost, Route("pushstaffs")]
        public JsonResult PushStaffs(
            QueryFilter[] filters, int pageIndex, int pageSize, string sortField, int sortDirection, string[] sumFields,
            [FromBody] dynamic data
        )
        {
            if (data != null)
            {
                filters         = data.filters.ToObject<QueryFilter[]>();
                pageIndex       = data.pageIndex;
                pageSize        = data.pageSize;
                sortField       = data.sortField;
                sortDirection   = data.sortDirection;
                sumFields       = data.sumFields.ToObject<string[]>();
            }
            DataTable result    = new DataTable();
            var       strMsg    = string.Empty;
            string    strOederBy=" desc ";
            if (sortDirection != 1) strOederBy = " asc";
            int iCurrPageCount=(pageIndex - 1) * pageSize;
            int iNextPageCount = iCurrPageCount + 1 + pageSize;
            List<System.Data.SqlClient.SqlParameter> param = new List<System.Data.SqlClient.SqlParameter>();
            var strWereHouse = QueryFilter.getFilterSqlParam(filters, out param, new StaffDoc(),"");
            strWereHouse= strWereHouse.Replace("and ", "and C.");
            var strOrder = "select * from (";
            var strWhere = $"select C.*, row_number() over(" +
                               $"  order by C.StaffId {strOederBy}"
                               +
                               $" )  as rownum  from StaffDOC C  where 1=1 {strWereHouse})AAA";
            var strPage= " where AAA.rownum>" + iCurrPageCount + " and AAA.rownum<" + iNextPageCount + " ";
            bool boolean = TelnoNia.PublicLibrary.DataAccess.GetValues(strOrder + strWhere + strPage, ref result, param.ToArray(), ref strMsg);
            IList<StaffDoc> model = new List<StaffDoc>();
            if (result!=null&&result.Rows.Count > 0)
            {
                model = Common.Model.ModelConvertHelper<StaffDoc>.ConvertToModel(result, false);
                foreach (var item in model)
                {
                    item.AccountPassWord = PublicLibrary.Common.RandHelper.GenerateRandomCode(5);
                }
            }
            var timeConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss" };
            var modelstr = JsonConvert.SerializeObject(model, timeConverter);
            string strCountMsg = null;
            long total   = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine("select count(*) from (" + strWhere, param.ToArray(), ref strCountMsg);
            return Json(new
            {
                rows   = JsonConvert.DeserializeObject(modelstr),
                footer = new { },
                total
            });
        }
        #endregion
    }
}
