/*
 * Reads one SUPPLYDOC record, either by its gysbh code or through the ContactDoc row that links a
 * contact to a business id. It returns the first matching row as a SupplyDoc, or null when none is
 * found.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using CoreEntity.Entity;
using TelnoNia.PublicLibrary;
using Common;
using Common.Model;

namespace CoreEntity.DAL
{
    class SupplyDAL
    {
        /// <summary>
        /// Only SuppliersId and DftAddress are selected. With a null code no query runs, dt stays
        /// empty, and null is returned.
        /// </summary>
        public static SupplyDoc getSupply(string BusinessCode)
        {
            string strsql = @"Select SuppliersId,DftAddress From SUPPLYDOC  Where gysbh=@BusinessCode";
            DataTable dt = new DataTable();
            string errmsg = default(string);
            List<List<object>> parameters = new List<List<object>>();
            if (BusinessCode != null)
            {
                parameters.Add(new List<object>() { "BusinessCode", BusinessCode});
                DataAccess.GetValues(strsql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref errmsg);
            }
            // dt is created above and never replaced by null here, so Rows is always safe to read;
            // a failed read just leaves it empty.
            if (dt.Rows.Count > 0)
            {
                List<SupplyDoc> lst = ModelConvertHelper<SupplyDoc>.ConvertToModel(dt, false);
                SupplyDoc[] pga = lst.ToArray();
                return pga[0];
            }
            else return null;
        }

        /// <summary>
        /// Selects every SUPPLYDOC column for suppliers whose id appears as a BusinessId of the
        /// contact. A null ContactId skips the query and returns null.
        /// </summary>
        public static SupplyDoc getSupplyByContactId(string ContactId)
        {
            string strsql = @"Select * From SUPPLYDOC  Where SuppliersId in (select BusinessId from ContactDoc where ContactId = @ContactId)";
            DataTable dt = new DataTable();
            string errmsg = default(string);
            List<List<object>> parameters = new List<List<object>>();
            if (ContactId != null)
            {
                parameters.Add(new List<object>() { "ContactId", ContactId });
                DataAccess.GetValues(strsql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref errmsg);
            }
            // When several suppliers match, the first row is returned. The query has no ORDER BY,
            // so which row comes first is not fixed.
            if (dt.Rows.Count > 0)
            {
                List<SupplyDoc> lst = ModelConvertHelper<SupplyDoc>.ConvertToModel(dt, false);
                SupplyDoc[] pga = lst.ToArray();
                return pga[0];
            }
            else return null;
        }



    }


}
