/*
 * Looks up one ContactId in CONTACTDOC for a given user id and business id, using a parameterized
 * query run through DataAccess.GetOneValue. A missing input or a missing row both give an empty
 * string.
 */
using System.Collections.Generic;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
    public class AccountDAL
    {
        /// <summary>
        /// 获取我的联系人编号
        /// </summary>
        /// <param name="PushAccountId">我的UserId</param>
        /// <param name="BusinessId">项目</param>
        /// <returns>联系人编号</returns>
        public static string getContactor(string PushAccountId, string BusinessId)
        {
            string sql = "Select ContactId From CONTACTDOC Where UserId=@Id and BusinessId = @BusinessId";


            string sErr = default;

            object ret = null;
            string ContactId = string.Empty;
            // Both ids must be non-null. Otherwise no query runs, ret stays null and the method
            // returns an empty string.
            if (PushAccountId != null && BusinessId != null)
            {
                List<List<dynamic>> pars = new List<List<dynamic>>();
                // Each parameter is a name/value pair, and the name "Id" binds to @Id in the SQL
                // text.
                pars.Add(new List<dynamic>() { "Id", PushAccountId });
                pars.Add(new List<dynamic>() { "BusinessId", BusinessId });
                DataAccess.GetOneValue(sql, DataAccess.ToParameters(pars), out ret, out sErr);
            }

            if (ret != null)
            {
                ContactId = (string)ret;
            }
            return ContactId;
        }
    }
}
