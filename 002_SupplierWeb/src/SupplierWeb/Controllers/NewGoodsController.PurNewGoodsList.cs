/*
 * Serves the purchasing platform a paged, filtered list of submitted new-goods rows (state 1),
 * joined with the supplier's business name and a last price. The handler resolves the staff user
 * and reads paging and filter settings from the posted body. It builds a parameterized WHERE
 * clause and a rule fragment that share one parameter list. Then it runs a windowed row query and
 * a count over the same inner query, and returns the rows with the total.
 */
namespace SupplierWeb.Controllers;

using Common.Model;


using CoreEntity.DAL;

using Newtonsoft.Json;

using Npoi.Mapper;

using NPOI.SS.Formula.Functions;

using PublicLibrary;
using PublicLibrary.Model;

using Supplier.Common;

using SupplierWeb.Codes;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Principal;
using Microsoft.AspNetCore.Mvc;
using SupplierWeb.Codes.Mvc;

using TelnoNia;

using static SupplierWeb.Controllers.NewGoodsController;

/// <summary>
/// <see cref="sup_NEWGOOD"/> 供应商新品
/// </summary>
public partial class NewGoodsController : BaseController
{

	/// <summary>
	/// 采购平台-收到供应商的新品提交的请求
	/// </summary>
	/// <param name="staffid"></param>
	/// <param name="data"></param>
	/// <returns></returns>
	[AuthPermission]
	[HttpPost("getPurNewGoodsList")]
	public JsonResult GetPurNewGoodsList(string staffid, [FromBody] dynamic data)
	{
		var userId = getStaffUserid(staffid);

		// An empty user id returns a permission-denied error before any query runs.
		if (string.IsNullOrEmpty(userId)) return Json(APIHelper.error("没有登陆", APIExtension.STATE_PERMISSION_DENY));
		List<QueryFilter> queryFilter = new List<QueryFilter>();
		int pageIndex = 1;
		int pageSize = 15;
		string sortField;
		int sortDirection = 0;
		// With a null body the defaults stay in place: page 1, 15 rows and no filters.
		if (data == null)
		{
		}
		else
		{
			if (data.filters.Count > 0)
			{
				queryFilter = JsonConvert.DeserializeObject<List<QueryFilter>>(JsonConvert.SerializeObject(data.filters));
			}
			pageIndex = data.pageIndex;
			pageSize = data.pageSize;
			sortField = data.sortField;
			sortDirection = data.sortDirection;
			string[] sums = data.sumFields.ToObject<string[]>();
		}


		var isAsc = sortDirection == 0;
		var strWhere = string.Empty; //查询语句

		List<SqlParameter> listSp = new List<SqlParameter>();
		// Window example: page 2 with size 15 gives startRow 15 and endRow 31, so the strict
		// "rowNum > 15 and rowNum < 31" keeps rows 16 to 30.
		int startRow = (pageIndex - 1) * pageSize;
		int endRow = startRow + 1 + pageSize;
		DataTable dt = new System.Data.DataTable();
		if (queryFilter != null)
		{
			strWhere = QueryFilter.getFilterSqlParam(queryFilter.ToArray(), out listSp, new NewGood2(), "B.");
			// Filters on Suppliers are redirected to the joined B1.BusinessName column, because
			// the Suppliers alias is not visible inside the inner WHERE.
			strWhere = strWhere.Replace("B.Suppliers", "B1.BusinessName");
		}
		
		// listSp is passed by ref, so the rule fragment can add its own parameters to the list
		// used by both queries.
		var ruleSql = LigerRM.Common.FilterTranslator.ruleSql(ref listSp);
		
		string sql = "select * from ";
		string sql1 = "(select B1.BusinessName  as Suppliers , case when B.PurPrice is not null " +
				" then B.PurPrice else  D.PurP end as LastPrice, ID ,B.GoodsName ,B.GoodsSpec ,B.Manufacturer ,B.ApprovalNo ,  Cnum ,  Price,  UserId,UserName, " +
				" B.CreateDate,  State,  B.GoodsCode,  LastModifyDate,LastModifyUser,Comment4sup,Comment4pur,SuppliersId, " +
				"row_number() over (order by id desc) " +
				"as rowNum from sup_NEWGOOD B  left join BUSINESSDOC B1 on B1.BusinessId=B.SuppliersId and B1.EntId='E1WB67UEYPG' " +
				"left join GoodsDoc C on convert(varchar,B.GoodsCode)=C.GoodsCode  and C.EntId='E1WB67UEYPG' left join GOODSATTR D on C.GoodsId=D.GoodsId  and D.EntId = C.EntId " +
				" where 1 = 1 and state = 1 " + strWhere + " " + ruleSql + ") R";
		string sql2 = string.Format(" where rowNum > {0} and rowNum < {1}", startRow, endRow);
		string resMsg = "";
		TelnoNia.PublicLibrary.DataAccess.GetValues(sql + sql1 + sql2, ref dt, listSp.ToArray(), ref resMsg);

		//转换
		IList<NewGood2> list = new List<NewGood2>();
		// Conversion runs only when rows came back; otherwise an empty list is returned.
		if (dt != null && dt.Rows.Count > 0)
		{
			list = Common.Model.ModelConvertHelper<NewGood2>.ConvertToModel(dt, false);
		}

		//获取数据条数
		string countSql = "select count(1) from " + sql1;
		string resMsg2 = "";

		// The count wraps sql1 without the rowNum window, so the total covers every matching row,
		// not just the current page.
		long total = TelnoNia.PublicLibrary.DataAccess.GetRowCountDefine(countSql, listSp.ToArray(), ref resMsg2);

		return Json(APIHelper.succ3<IList<NewGood2>, dynamic>(list, SumFields.Init(), total));
	}
}
