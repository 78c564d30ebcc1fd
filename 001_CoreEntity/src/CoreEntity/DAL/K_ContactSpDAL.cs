/*
 * Reads and writes K_ContactSp rows, which tie a supplier contact and a goods item to a salesman
 * along with purchase prices. addKContactSp inserts one row stamped with the current date and
 * time. getKContactorByNewGood reads the rows that carry a salesman for a contact, optionally
 * narrowed to one goods item. UpdateKContactSp rewrites the prices of existing rows in one batch.
 * The insert and the update share one pricing rule: a zero actual price falls back to the list
 * price for PurP. All three go through DataAccess with named parameters and never pass its error
 * message back to the caller.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Common.Model;
using TelnoNia.PublicLibrary;
using System.Runtime.CompilerServices;

namespace CoreEntity.DAL
{
    public class K_ContactSpDAL
    {
        /// <summary>
        /// 添加供应商上架记录
        /// </summary>
        /// <returns></returns>
        public static int addKContactSp(CoreEntity.Entity.NewGood entity)
        {
            string sql = "insert into K_ContactSp (EntId,ContactId, GoodsId, SuppliersId,MaxPurP,MinPurP,k_lastprice , PushFlag, K_Price, PurP ,SaleManId,Dates,OnTime) values (@EntId,@ContactId, @GoodsId, @SuppliersId,@MaxPurP,@MinPurP, @k_lastprice,@PushFlag,@K_Price,@PurP,@SaleManId,@Dates,@OnTime)";
            List<SqlParameter> ps = new List<SqlParameter>();
            // EntId is always this fixed literal and is not taken from the entity.
            ps.Add(new SqlParameter("EntId", "E1WB67UEYPG"));
            ps.Add(new SqlParameter("ContactId", entity.ContactId));
            ps.Add(new SqlParameter("GoodsId", entity.goodsId));
            // A null SuppliersId is stored as an empty string, while the price bounds below start
            // at zero and PushFlag starts at N.
            ps.Add(new SqlParameter("SuppliersId", entity.SuppliersId == null ? "" : entity.SuppliersId));
            ps.Add(new SqlParameter("MaxPurP", "0"));
            ps.Add(new SqlParameter("MinPurP", "0"));
            ps.Add(new SqlParameter("k_lastprice", entity.PurPrice));
            ps.Add(new SqlParameter("PushFlag", 'N'));
            // PurP falls back to the list price when no actual price is set: ActPrice 0 with Price
            // 12.5 stores 12.5, while ActPrice 10 stores 10.
            decimal purP = entity.ActPrice.Equals(0) ? entity.Price : entity.ActPrice;
            ps.Add(new SqlParameter("PurP", purP));
            ps.Add(new SqlParameter("K_Price", entity.Price));
            ps.Add(new SqlParameter("SaleManId", entity.SaleManId));
            // Date and time are stored as text: a yyyy-MM-dd date and the current culture's long
            // time pattern.
            ps.Add(new SqlParameter("Dates", DateTime.Now.ToString("yyyy-MM-dd")));
            ps.Add(new SqlParameter("OnTime", DateTime.Now.ToString("T")));
            // Returns the int from ExecuteCommand, and the error message is discarded.
            return DataAccess.ExecuteCommand(sql, ps, out var exMessage);
        }
        /// <summary>
        /// 默认采购员
        /// </summary>
        /// <param name="ContactId">供应商档案ID</param>
        /// <param name="GoodsId">商品编码档案ID</param>
        /// <returns></returns>
        public static List<Entity.K_Contactsp> getKContactorByNewGood(string ContactId, string GoodsId = "", string filter = "")
        {
            string goodsFilter = "";
            List<List<object>> cols = new List<List<object>>();
            // The goods condition is added only for a non-empty GoodsId, so the default lists
            // every goods item of the contact.
            if (GoodsId != "")
            {
                goodsFilter = " and GoodsId = @GoodsId ";
                cols.Add(new List<object> { "GoodsId", GoodsId });
            }
            //代购员指的就是采购员
            string strSQL = "Select * From K_ContactSp  Where ContactId=@ContactId " + goodsFilter + " and SaleManId is not null and SaleManId!='' " + filter;
            DataTable dt = new DataTable();
            string exMessage = "";
            List<Entity.K_Contactsp> list = null;
            // A null ContactId or GoodsId skips the query and returns null.
            if (ContactId != null && GoodsId != null)
            {
                cols.Add(new List<object> { "ContactId", ContactId });
                // The success flag is not looked at; the result depends only on rows in dt, and
                // null comes back when there are none.
                if (DataAccess.GetValues(strSQL, ref dt, DataAccess.ToParameters(cols).ToArray(),ref exMessage))
                {
                }
            }
            else
                return null;
            if (dt != null && dt.Rows.Count > 0)
            {
                list = ModelConvertHelper<CoreEntity.Entity.K_Contactsp>.ConvertToModel(dt, false).ToList();
            }
            return list;
        }

        /// <summary>
        /// 修改供应商上架记录 采购价
        /// </summary>
        /// <param name="KContactSps"></param>
        /// <returns></returns>
        public static bool UpdateKContactSp(List<CoreEntity.Entity.K_Contactsp> KContactSps)
        {
            List<DataAccessCommand> ds = new List<DataAccessCommand>();
            foreach (var info in KContactSps)
            {
                // Rows are matched on contact, goods and salesman together, so every row with that
                // triple gets the new prices.
                string strSQL = "update K_ContactSp set K_Price=@K_Price,PurP=@PurP Where ContactId=@ContactId and GoodsId=@GoodsId and SaleManId=@SaleManId ";
                List<List<object>> cols = new List<List<object>>(5);
                cols.Add(new List<object> { "K_Price", info.K_Price });
                // This is the same fallback as the insert: a zero PurP is written as K_Price.
                decimal purP = info.PurP.Equals(0) ? info.K_Price : info.PurP;
                cols.Add(new List<object> { "PurP", purP });
                cols.Add(new List<object> { "ContactId", info.ContactId });
                cols.Add(new List<object> { "GoodsId", info.GoodsId });
                cols.Add(new List<object> { "SaleManId", info.SaleManId });
                ds.Add(new DataAccessCommand(strSQL, DataAccess.ToParameters(cols), CommandType.Text,false));
            }
            // All updates go to DataAccess as one batch, and only its bool comes back.
            return DataAccess.ExecuteBatchCommands(ds, out var exMessage);
        }

    }
}
