/*
 * Looks up OrgDoc records for an enterprise. GetOrgNo returns a single organization number, and
 * getOrg returns the whole matching list. Both run a parameterized query through DataAccess and
 * map rows to OrgDoc entities, but they signal no match differently: an empty string versus null.
 */
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Common.Model;
using TelnoNia.PublicLibrary;
using System.Runtime.CompilerServices;

namespace CoreEntity.DAL
{
    public class OrgDAL
    {
        /// <summary>
        /// Returns the OrgNo of the first row matching both ids, or an empty string when none
        /// match.
        /// </summary>
        public static string GetOrgNo(string OrgId, string EntId)
        {
            string OrgNo = "";
            string strSQL = "Select OrgNo From  OrgDoc Where OrgId=@OrgId and EntId=@EntId";
            string exMessage = "";
            DataTable dtbCompany = new DataTable();
            List<List<object>> cols = new List<List<object>>();
            cols.Add(new List<object> { "OrgId", OrgId });
            cols.Add(new List<object> { "EntId", EntId });
            bool flag = DataAccess.GetValues(strSQL, ref dtbCompany, DataAccess.ToParameters(cols).ToArray(),ref exMessage);
            List<CoreEntity.Entity.OrgDoc> orgs = new List<CoreEntity.Entity.OrgDoc>(0);
            if (dtbCompany != null && dtbCompany.Rows.Count > 0)
            {
                //将DataTable转换成List类型
                orgs = ModelConvertHelper<CoreEntity.Entity.OrgDoc>.ConvertToModel(dtbCompany, false).ToList();
                // Only the first row counts if several match.
                CoreEntity.Entity.OrgDoc info = orgs.ToArray()[0];
                OrgNo = info.ORGNO;
            }
            return OrgNo;
        }

        /// <summary>
        /// 查所有公司
        /// </summary>
        /// <returns></returns>
        public static List<CoreEntity.Entity.OrgDoc> getOrg(string EntId = "E1WB67UEYPG", string filter = "")
        {
            DataTable dt = new DataTable();
            // EntId defaults to a fixed literal, and filter is appended verbatim, so it must be
            // SQL that can follow the EntId condition.
            string strSql = "Select * From OrgDoc where EntId=@EntId " + filter;
            string exMessage = "";
            List<List<object>> cols = new List<List<object>>(1);
            cols.Add(new List<object> { "EntId", EntId });
            DataAccess.GetValues(strSql, ref dt, DataAccess.ToParameters(cols).ToArray(), ref exMessage);
            if (dt != null && dt.Rows.Count > 0)
            {
                return ModelConvertHelper<CoreEntity.Entity.OrgDoc>.ConvertToModel(dt, false).ToList();
            }
            // No rows returns null rather than an empty list, so callers must check for null.
            return null;
        }

    }
}
