/*
 * Reads all settlement detail lines of one bill number as PurOrderDTEx objects, enriched with the
 * salesperson's name, goods data, approval number and business name.
 */
using CoreEntity.Entity;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
    public class PushPaidBackMsgDAL
    {
        /// <summary>
        /// 根据回款单查询回款明细
        /// </summary>
        /// <param name="BillNo"></param>
        /// <returns></returns>
        public static List<PurOrderDTEx> GetPaidBackMsgDT(int BillNo)
        {
            // Left joins keep every settledt row even when a lookup finds nothing, leaving those
            // columns null; the salesperson comes from the header's SaleManId, and the business
            // name is joined only when the header's RfType is 0.
            string sql = "select A.*,B.AccountRealName as Contact,C.GoodsName,C.GoodsSpec,C.GoodsCode,C.Manufacturer,D.ApprovalNo," +
                "E.BusinessName " +
                "from settledt A " +
                " left join settlemt A1 on A1.BillNo = A.BillNo " +
                " left join sup_Account B on B.PurStaffId = A1.SaleManId " +
                " left join GoodsDoc C on C.EntId = A.EntId and C.GoodsId = A.GoodsId " +
                " left join GoodsAttr D on D.GoodsId = C.GoodsId and D.EntId = C.EntId " +
                " left join BusinessDoc E on  E.BusinessId = A1.RfId and A1.RfType=0 and E.EntId = A1.EntId " +
                " where A.BillNo = @BillNo ";
            List<SqlParameter> prams = new List<SqlParameter>(1);
            prams.Add(new SqlParameter("BillNo", BillNo));
            string errmsg;
            return DataAccess.GetValues<PurOrderDTEx>(sql, prams, out errmsg);
        }
    }
}
