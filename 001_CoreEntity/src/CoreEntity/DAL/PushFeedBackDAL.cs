/*
 * Reads, deletes and cancel-marks rows of the sup_PushFeedback table. The two string-keyed list
 * queries turn their keys into name/value pairs plus an extra WHERE fragment, then pass both to
 * the general GetFeedbacks overload, which runs the select and converts the resulting table into
 * PushFeedbackExt models. GetFeedback fetches a single row by Id, and the two change methods each
 * run one parameterized command and return the integer from DataAccess.ExecuteCommand.
 */
using Common.Model;
using CoreEntity.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
    public class PushFeedBackDAL
    {
        #region 查询

        /// <summary>
        /// Guid.Parse throws a FormatException when PushRecordId is not a GUID, so the query is
        /// never run for such input; filterstr is appended after the record clause, so it has to
        /// continue the WHERE, e.g. " and IsCancel = 0".
        /// </summary>
        public static List<PushFeedbackExt> GetFeedbacks(string PushRecordId, string filterstr = "")
        {
            List<List<object>> Params = new List<List<object>>();
            Params.Add(new List<object> { "PushRecordId", Guid.Parse(PushRecordId) });
            return GetFeedbacks(DataAccess.ToParameters(Params), " and PushRecordId = @PushRecordId " + filterstr);
        }

        public static List<PushFeedbackExt> GetFeedbacksIn(string Id, string filterstr = "")
        {
            List<List<object>> Params = new List<List<object>>();
            List<string> names = new List<string>();
            foreach (string one in Id.Split(','))
            {
                // The name is built from the count before the add, so numbering starts at 0, and
                // the next line reads back the name just added.
                names.Add("@Id" + names.Count);
                Params.Add(new List<object> { names[names.Count - 1], one.Trim() });
            }
            return GetFeedbacks(DataAccess.ToParameters(Params), " and Id in (" + string.Join(",", names) + ") " + filterstr);
        }


        /// <summary>
        /// "where 1=1" lets every caller's fragment start with " and"; WITH (UPDLOCK) takes update
        /// locks on the rows read, and a null or empty table yields an empty list, never null.
        /// </summary>
        public static List<PushFeedbackExt> GetFeedbacks(List<SqlParameter> prams, string filterstr = "")
        {
            DataTable table = new DataTable();
            string sql = "Select * From sup_PushFeedback  WITH (UPDLOCK)  where 1=1 " + filterstr;
            string errmsg = null;
            DataAccess.GetValues(sql, ref table, prams.ToArray(), ref errmsg);

            if (table != null && table.Rows.Count > 0)
            {
                return ModelConvertHelper<PushFeedbackExt>.ConvertToModel(table, false);
            }
            return new List<PushFeedbackExt>(0);
        }
        /// <summary>
        /// Unlike the list query this select takes no UPDLOCK; it returns the first converted row,
        /// or null when no row has that Id.
        /// </summary>
        public static PushFeedbackExt GetFeedback(string PushFeedbackId)
        {
            DataTable table = new DataTable();
            string sql = "Select * From sup_PushFeedback where Id = @PushFeedbackId ";
            string errmsg = null;
            List<List<object>> Params = new List<List<object>>();
            Params.Add(new List<object> { "PushFeedbackId", Guid.Parse(PushFeedbackId) });
            DataAccess.GetValues(sql, ref table, Params.ToParameters().ToArray(), ref errmsg);
            if (table != null && table.Rows.Count > 0)
            {
                List<PushFeedbackExt> rs = ModelConvertHelper<PushFeedbackExt>.ConvertToModel(table, false);
                return rs.ToArray()[0];
            }
            return null;
        }

        #endregion

        #region 修改

        public static int DeleteFeedback(string Id)
        {
            string sql = "DELETE FROM sup_PushFeedback WHERE Id = @Id";
            List<List<object>> Params = new List<List<object>>();
            Params.Add(new List<object> { "Id", Guid.Parse(Id) });
            string errmsg = "";
            List<SqlParameter> prams = Params.ToParameters();
            return DataAccess.ExecuteCommand(sql, prams, out errmsg);
        }

        public static int MarkCancelFeedback(string Id)
        {
            // The IsCancel = 0 condition makes the update apply only to rows not yet cancelled, so
            // a second call for the same Id changes nothing.
            string sql = "UPDATE sup_PushFeedback SET IsCancel = 1 WHERE Id = @Id AND IsCancel = 0 ";
            List<List<object>> Params = new List<List<object>>();
            Params.Add(new List<object> { "Id", Guid.Parse(Id) });
            string errmsg = "";
            List<SqlParameter> prams = Params.ToParameters();
            return DataAccess.ExecuteCommand(sql, prams, out errmsg);
        }
        #endregion
    }
}
