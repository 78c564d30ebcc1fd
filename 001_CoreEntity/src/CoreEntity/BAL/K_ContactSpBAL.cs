/*
 * Upserts the price record that links a contact to a goods item. If K_Contactsp rows already exist
 * for the pair, they get the new prices; otherwise a new row is added, carrying the sales person
 * from the contact's earliest record.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using CoreEntity.Entity;
using CoreEntity.DAL;
using TelnoNia.PublicLibrary;
using Common;

namespace CoreEntity.BAL
{
    public class K_ContactSpBAL
    {
        /// <summary>
        /// Returns 1 or 0 for the update's success, or whatever addKContactSp returns on the insert
        /// path.
        /// </summary>
        public static int saveOrUpdate(NewGood entity) {
            int result = 0;
            List<K_Contactsp > list = K_ContactSpDAL.getKContactorByNewGood(entity.ContactId,entity.goodsId,"");

            if (list != null && list.Count > 0)
            {
                foreach (K_Contactsp spe in list) {
                    // Every matched row gets K_Price from entity.Price and PurP from
                    // entity.ActPrice before a single batch update.
                    spe.K_Price = entity.Price;
                    spe.PurP = entity.ActPrice;
                }


               result = K_ContactSpDAL.UpdateKContactSp(list)?1:0;

            }
            else { 
                string saleManId = "";
               
                // Passes no goods id and a suffix that orders by Dates and fetches one row, so the
                // lookup yields at most the oldest row. If nothing comes back, SaleManId is set to
                // an empty string.
                List<K_Contactsp> LstKCSP=K_ContactSpDAL.getKContactorByNewGood(entity.ContactId, "", " order by Dates asc OFFSET 0 ROW FETCH NEXT 1 rows only  ");
                if(LstKCSP != null && LstKCSP.Count>0)
                {
                    saleManId = LstKCSP[0].SaleManId;
                }

                entity.SaleManId = saleManId;
                result = K_ContactSpDAL.addKContactSp(entity);
            }

            return result;
        }

    }
}
