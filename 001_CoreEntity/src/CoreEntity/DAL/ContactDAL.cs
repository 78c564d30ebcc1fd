/*
 * Reads and updates contact rows. One method sets PushFlag on k_contactsp, either at once or by
 * queuing a command for the caller's batch. Three readers load CONTACTDOC rows by user id, contact
 * id or business id. They bind values as SQL parameters and map DataTable rows to models through
 * ModelConvertHelper. The single-record readers return the first matching row or null. The
 * multi-row reader returns null only when the user id is null.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoNia.PublicLibrary;
using Common.Model;
using CoreEntity.Entity;
using System.Data.SqlClient;
using System.Data;
namespace CoreEntity.DAL
{
    public class ContactDAL
    {
        /// <summary>
        /// 修改联系商品关系状态
        /// </summary>
        /// <param name="GoodsId">商品编码</param>
        /// <param name="ContactId">联系人编码</param>
        /// <param name="State">状态[Y:已产生推送,F:处理中]</param> 
        /// <returns>执行状态</returns>
        public static Dictionary<string, object> UpdatePushContactState(string GoodsId, string ContactId, string SuppliersId, string State = "Y", List<DataAccessCommand> listcmd = null, string filter = "")
        {
            // Capacity 2 fits the "success" and "result" keys. When a command list is passed in,
            // the dictionary is returned empty.
            Dictionary<string, object> ret = new Dictionary<string, object>(2);
            // Where 1=1 lets every optional clause start with "and". filter is appended as raw SQL
            // after a space and gets no parameters of its own, so it should begin with a keyword,
            // e.g. " and PushFlag='F'".
            string sql = "Update k_contactsp set PushFlag = @State " +
                "  Where 1=1 " +
                " and GoodsId=@GoodsId " + (ContactId != null && ContactId != "" ? " and ContactId=@ContactId " : "") + filter;
            string result;
            List<List<dynamic>> parsk = new List<List<dynamic>>();
            parsk.Add(new List<dynamic>() { "State", State });
            parsk.Add(new List<dynamic>() { "GoodsId", GoodsId });
            // This uses the same null-or-empty test as the SQL text, so @ContactId exists exactly
            // when its clause does. With ContactId "", every row for the GoodsId is updated,
            // subject only to filter.
            if (ContactId != null && ContactId != "")
                parsk.Add(new List<dynamic>() { "ContactId", ContactId });
            List<DataAccessCommand> lstSql = new List<DataAccessCommand>();
            // Without a caller list, the update runs at once as a one-command batch. With one, the
            // command is only appended and runs when the caller executes that list, so several
            // updates can share one batch.
            if (listcmd == null)
            {
                lstSql.Add(new DataAccessCommand(sql, DataAccess.ToParameters(parsk), CommandType.Text));
                bool bret = DataAccess.ExecuteBatchCommands(lstSql, out result);
                ret.Add("success", bret);
                ret.Add("result", result);
            }
            else
            {
                listcmd.Add(new DataAccessCommand(sql, DataAccess.ToParameters(parsk), CommandType.Text));
            }
            return ret;
        }


        /// <summary>
       /// 获取我的联系人编号 ,返回多个
       /// </summary>
       /// <param name="PushAccountId">我的UserId</param>
       /// <returns>联系人编号</returns>
        public static List<ContactDocExt> getContactorByAccountId(string PushAccountId, string filter = "")
        {
            // filter is concatenated as raw SQL after the @Id test, e.g. " and BusinessId='x'",
            // and binds no parameters.
            string sql = "Select ContactId From CONTACTDOC Where UserId=@Id "+ filter;

            DataTable ret = new DataTable();
            string errinfo =string.Empty;
            bool ret1;
            List<ContactDocExt> contactDocExts = new List<ContactDocExt>(0);
            // A null user id returns null rather than a list. With an id but no rows, the empty
            // list created above is returned.
            if (PushAccountId != null)
            {
                List<List<dynamic>> pars = new List<List<dynamic>>();
                pars.Add(new List<dynamic>() { "Id", PushAccountId });
                ret1 = DataAccess.GetValues(sql, ref ret, DataAccess.ToParameters(pars).ToArray(), ref errinfo);
            }
            else
                return null;

            if (ret != null && ret.Rows.Count > 0)
            {
                // Only the ContactId column is selected, so that is the only column in the table
                // handed to the converter.
                contactDocExts = ModelConvertHelper<ContactDocExt>.ConvertToModel(ret);             
            }

            return contactDocExts;
        }

        /// <summary>
        /// 获取我的联系人
        /// </summary>
        /// <param name="ContactId">联系人编码</param>
        /// <returns>联系人</returns>
        public static ContactDoc getContactor(string ContactId)
        {
            // All columns are read, but at most the first row becomes the result.
            string sql = "Select * From CONTACTDOC Where ContactId=@ContactId ";


            string sErr = default;

            DataTable dt = new DataTable();

            List<ContactDoc> contactDocs;
            // A null ContactId skips the query. dt then stays an empty table, so the method
            // returns null.
            if (ContactId != null)
            {
                List<List<dynamic>> pars = new List<List<dynamic>>();
                pars.Add(new List<dynamic>() { "ContactId", ContactId });
                bool bok = DataAccess.GetValues(sql,ref dt, DataAccess.ToParameters(pars).ToArray(),ref sErr);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                contactDocs = ModelConvertHelper<ContactDoc>.ConvertToModel(dt);
                // If several rows match, only the first converted one is returned. No ORDER BY is
                // given, so which row comes first is up to the query.
                return contactDocs.ToArray()[0];
            }
            return null;
        }
        /// <summary>
        /// 获取我的联系人(按照项目)
        /// </summary>
        /// <param name="BusinessId">项目</param>
        /// <returns>联系人</returns>
        public static ContactDoc getOppContactor(string BusinessId)
        {
            // Only rows with isyw 'Y' and IsSaleDelegate 'N' qualify. As in getContactor, the
            // first match is returned.
            string sql = "Select * From CONTACTDOC Where BusinessId=@BusinessId and isyw='Y' and IsSaleDelegate='N'";


            string sErr = default;

            DataTable dt = new DataTable();

            List<ContactDoc> contactDocs;
            // A null BusinessId skips the query and leads to a null result.
            if (BusinessId != null)
            {
                List<List<dynamic>> pars = new List<List<dynamic>>();
                pars.Add(new List<dynamic>() { "BusinessId", BusinessId });
                bool bok = DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(pars).ToArray(), ref sErr);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                contactDocs = ModelConvertHelper<ContactDoc>.ConvertToModel(dt);
                return contactDocs.ToArray()[0];
            }
            return null;
        }
    }
}
