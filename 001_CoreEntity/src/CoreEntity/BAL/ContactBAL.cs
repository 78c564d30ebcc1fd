/*
 * Builds and runs a ranked query over sup_PushContactWithGoods that numbers rows per GoodsId, plus
 * any extra partition columns, by lowest LastPrice, then K_JsType, then SysDates1, and maps the
 * rows it returns to PushContactWithGoods objects. It also indexes the given stock limits by
 * GoodsId for the caller and returns the FROM/WHERE part of the SQL through CommandStr, so the
 * caller can reuse it with its own select list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using CoreEntity.Entity;
using CoreEntity.DAL;
using TelnoNia.PublicLibrary;

namespace CoreEntity.BAL
{
    public class ContactBAL
    {

        public static List<PushContactWithGoods> GetPushContactWithGoods(string filterstr, string filterout,
            string partitionstr, IList<PushStorLimit> storLimits, out Dictionary<string, PushStorLimit> storLimitByGoodsId
            ,out string CommandStr
            ,bool notexist=true
            ,string filterPre=null
            ,string filterPost=null
            ,SqlParameter[] param = null
            )
        {
            // A null partitionstr becomes empty so it adds nothing to PARTITION BY; when it is
            // empty the RNUM = 1 filter is also left out, so every ranked row is returned.
            if (partitionstr == null) partitionstr = "";
            List<string> lst = new List<string>(0);
            storLimitByGoodsId = new Dictionary<string, PushStorLimit>();
            foreach (PushStorLimit item in storLimits)
            {
                // Single quotes are doubled because the ids are spliced into a quoted IN list,
                // e.g. ab'c becomes 'ab''c'.
                lst.Add(item.GoodsId?.Replace("'", "''"));
                // Dictionary.Add throws on a repeated or null GoodsId, so callers must pass
                // distinct, non-null ids.
                storLimitByGoodsId.Add(item.GoodsId, item);
            }
            // Joined with "','" and wrapped in quotes below, ids A and B become IN ('A','B').
            string strGoodsIds = string.Join("','", lst.ToArray());

            DataTable dt = new DataTable();

            SqlParameter[] _sqlparameters = param!=null? param: new SqlParameter[0];


            string filterPrestr = (filterPre != null) ? filterPre : "SELECT * ";

            // With no stock limits the IN clause is dropped, so goods are not filtered. filterstr
            // is applied inside the subquery and changes which row gets RNUM 1; filterout is
            // applied after ranking. filterPost is not part of CommandStr.
            CommandStr = "FROM( "
                             + "SELECT    ROW_NUMBER() OVER(PARTITION  BY t1.GoodsId" + partitionstr + " ORDER BY t1.LastPrice ASC,t1.K_JsType asc,t1.SysDates1 ASC) AS RNUM, *  "
                             + "FROM      sup_PushContactWithGoods t1 "
                             + "WHERE  1 = 1 "
                             +(storLimits.Count==0?"":(" and t1.GoodsId IN ('" + strGoodsIds + "')"))
                             + filterstr
                             + " ) AS T "
                             + " WHERE 1=1 "
                             +((partitionstr != null && partitionstr != "") ? " and T.RNUM = 1 " : "")
                             + filterout;

            string strErrMsg = "";
            // The success flag and error text are not checked; a failed or empty read yields an
            // empty list.
            bool _success = DataAccess.GetValues(filterPrestr + CommandStr + filterPost, ref dt, _sqlparameters, ref strErrMsg);
            IList<PushContactWithGoods> lstResult = new List<PushContactWithGoods>();
            if (dt != null && dt.Rows.Count > 0)
            {
                lstResult = Common.Model.ModelConvertHelper<PushContactWithGoods>.ConvertToModel(dt, false);
            }
            return (List<PushContactWithGoods>)lstResult;
        }



    }

}
