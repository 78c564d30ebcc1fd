/*
 * Reads purchase-plan header and detail rows linked to push records and feedback, and moves push
 * records, feedback and plans to later states. The readers fetch rows with SELECT * and map them
 * onto PurPlanMT and PurPlanDT models. They return an empty list when no key is given or nothing
 * matches. Each update is conditional on the current state, so a repeated call changes no rows.
 * UpdatePlanDelete can be queued in a caller's command list instead of being run.
 */
using CoreEntity.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
    public class PurPlanDAL
    {

        /// <summary>
        /// Returns the plan detail rows that match both the feedback id and the plan BillNo. A null
        /// PushFeedbackId skips the query and yields an empty list.
        /// </summary>
        public static List<PurPlanDT> GetPlanDT(int BillNo, string PushFeedbackId)
        {

            string sql = "Select * From  PurPlanDT Where PushFeedbackId = @PushFeedbackId  and BillNo = @BillNo";
            string Result = "";
            DataTable tbl = new DataTable();

            List<PurPlanDT> details = new List<PurPlanDT>();

            List<List<object>> dataParams = new List<List<object>>();
            if (PushFeedbackId != null)
            {
                dataParams.Add(new List<object> { "PushFeedbackId", PushFeedbackId });
                dataParams.Add(new List<object> { "BillNo", BillNo });

                DataAccess.GetValues(sql, ref tbl, dataParams.ToParameters().ToArray(), ref Result);
            }
            if (tbl != null && tbl.Rows.Count > 0)
            {
                details = Common.Model.ModelConvertHelper<PurPlanDT>.ConvertToModel(tbl);
            }
            return details;

        }


        /// <summary>
        /// Reads header plans for a push record, an account stored as PurObj, and a supplier.
        /// billstateFilter is spliced into the SQL text, so it must be empty or begin with a
        /// connective such as and; the default keeps only BillState 0. UPDLOCK takes update locks
        /// on the rows it reads, and these last until the caller's transaction ends.
        /// </summary>
        public static List<PurPlanMT> GetPlanMT(string PushRecordId, string PushFeedbackId, Int32 PushAccountId, string SuppliersId, string billstateFilter = " and BillState = 0 ")
        {

            string sql = "Select * From  PurPlanMT    WITH (UPDLOCK)   Where PushRecordId = @PushRecordId " + billstateFilter + " and PurObj = @PushAccountId and SuppliersId = @SuppliersId ";
            string Result = "";
            DataTable tbl = new DataTable();
            List<PurPlanMT> details = new List<PurPlanMT>(0);
            List<List<object>> dataParams = new List<List<object>>();
            if (PushRecordId != null)
            {
                dataParams.Add(new List<object> { "PushRecordId", Guid.Parse(PushRecordId) });             
                dataParams.Add(new List<object> { "PushAccountId", PushAccountId });
                dataParams.Add(new List<object> { "SuppliersId", SuppliersId });
                DataAccess.GetValues(sql, ref tbl, dataParams.ToParameters().ToArray(), ref Result);
            }
            if (tbl != null && tbl.Rows.Count > 0)
            {
                details = Common.Model.ModelConvertHelper<PurPlanMT>.ConvertToModel(tbl);
            }
            return details;

        }


        /// <summary>
        /// Marks a push record complete, stamps the time and the confirming account, and sets State
        /// 3. It does this only if IsComplete is null or 0, so a second call updates nothing and
        /// returns 0. A non-numeric LoginAccountId makes Convert.ToInt32 throw.
        /// </summary>
        public static int UpdateRecordPlanState(string RecordId, string LoginAccountId, out string resultState)
        {
            int AccountId = Convert.ToInt32(LoginAccountId);

            DateTime ConfirmPuchaseTime = DateTime.Now;
            string updateSql = @"UPDATE sup_PushRecord  SET IsComplete = @IsComplete,   ConfirmPuchaseTime = @ConfirmPuchaseTime,  ConfirmPuchaser = @ConfirmPuchaser, State = 3  WHERE Id= @RecordId AND (IsComplete IS NULL OR IsComplete = 0 ) ";

            string Result;
            List<List<object>> dataParams = new List<List<object>>();
            dataParams.Add(new List<object> { "RecordId", Guid.Parse(RecordId) });
            dataParams.Add(new List<object> { "IsComplete", 1 });
            dataParams.Add(new List<object> { "ConfirmPuchaseTime", ConfirmPuchaseTime });
            dataParams.Add(new List<object> { "ConfirmPuchaser", AccountId });

            List<SqlParameter> allParams = dataParams.ToParameters();

            int rc = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(updateSql, allParams, out Result);
            resultState = Result;
            return rc;
        }

        /// <summary>
        /// Confirms a feedback in State 1 or 2 by moving it to State 3. Returns 1 or 0 according to
        /// whether a row changed.
        /// </summary>
        public static int UpdatePlanState(string FeedbackId, string RecordId, string LoginAccountId, out string result,string fieldExt = "")
        {
            int AccountId = Convert.ToInt32(LoginAccountId);

            DateTime ConfirmPuchaseTime = DateTime.Now;

            // fieldExt sits between two assignments, so it must be empty or made of one or more
            // column = value pairs, each followed by a comma.
            string updateSql = @"UPDATE sup_PushFeedback  SET    IsComplete = @IsComplete,   ConfirmPuchaseTime = @ConfirmPuchaseTime,  ConfirmPuchaser = @ConfirmPuchaser,"+ fieldExt + "  State = 3  WHERE Id= @FeedbackId AND State in(1,2) ";


            string Result;
            List<List<object>> dataParams = new List<List<object>>();
            dataParams.Add(new List<object> { "FeedbackId", Guid.Parse(FeedbackId) });
            dataParams.Add(new List<object> { "IsComplete", 1 });
            dataParams.Add(new List<object> { "ConfirmPuchaseTime", ConfirmPuchaseTime });
            dataParams.Add(new List<object> { "ConfirmPuchaser", AccountId });

            List<SqlParameter> allParams = dataParams.ToParameters();

            int rc = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(updateSql, allParams, out Result);
            result = Result;
            if (rc > 0) return 1; else return 0;
        }



        /// <summary>
        /// Sets BillState 1 on the still-open (BillState 0) plans for the record, supplier and
        /// account. The preceding SELECT with UPDLOCK locks those rows first, in the same batch.
        /// RecordId is bound as a string here rather than parsed as a Guid.
        /// </summary>
        public static int UpdatePlanDelete(string SuppliersId, string RecordId,Int32 PushAccountId,List<DataAccessCommand> listcmd = null)
        {
            string sql = "Select * From  PurPlanMT    WITH (UPDLOCK)   Where PushRecordId = @RecordId  and BillState = 0  and PurObj = @PurObj and SuppliersId = @SuppliersId ;UPDATE  PurPlanMT  SET  BillState = @BillState  WHERE PushRecordId= @RecordId and SuppliersId= @SuppliersId  AND (BillState = 0)  and PurObj = @PurObj ";

            string Result;
            List<List<object>> dataParams = new List<List<object>>();
            dataParams.Add(new List<object> { "RecordId", RecordId });
            dataParams.Add(new List<object> { "SuppliersId", SuppliersId });
            dataParams.Add(new List<object> { "BillState", 1 });
            dataParams.Add(new List<object> { "PurObj", PushAccountId });

            List<SqlParameter> allParams = dataParams.ToParameters();

            if (listcmd == null)
            {
                int rc = DataAccess.ExecuteCommand(sql, allParams, out Result);
                if (rc > 0) return 1; else return 0;
            }
            else
            {
                listcmd.Add(new DataAccessCommand(sql, allParams,CommandType.Text,true));
                // Queued mode reports 1 without running anything.
                return 1;
            }


        }


    }
}
