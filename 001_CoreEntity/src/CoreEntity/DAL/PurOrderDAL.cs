/*
 * Builds and writes purchase-order rows for the PurOrderMT header table and the PurOrderDT detail
 * table, and marks push feedback and push records as ordered. AddOrder allocates the order's
 * record number and a numbered bill code. AddOrderDT takes that BillNo as OrderBillNo, so detail
 * rows carry the header's number. Each writer either runs its SQL at once and reports the outcome,
 * or, when a command list is passed, only appends DataAccessCommand entries so the caller can run
 * header, details and state updates together. UpdateOrderState moves a feedback from state 3 to
 * state 4 once the order exists.
 */
using CoreEntity.BAL;
using CoreEntity.Entity;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using Common.Model;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
	
    public class PurOrderDAL
    {
		/// <summary>
		/// Stored as RuleId on every header row that AddOrder writes.
		/// </summary>
		public const string ruleid = "5x80rrxrb24q2ktt";


        /// <summary>
        /// 写入采购订单（主表）
        /// </summary>
        public static IDictionary<string, object> AddOrder(string PushAccountId, string PlanBillNo, string EntId, int ReceiptMd, int CentPayMd, string OrgId, string DeptId, string Summaries, string Remark, string GoodsId, string SuppliersId, string BusinessId, string BusinessCode, string StaffDocId, string RequestDate, string ContactId, out int BillNo, out int OrderBillCodeNo, decimal PrepayAmt, string IsPrepay, string OppContId, List<DataAccessCommand> listcmd = null)
        {

			// Stays empty whenever the method returns early or runs in batch mode. Only the
			// direct-execution branch fills successRecord, resultRecord, OrderBillNo and
			// OrderCode, so batch callers must read BillNo and OrderBillCodeNo from the out
			// parameters.
			IDictionary<string, object> dictResult = new Dictionary<string, object>(6);

            // A missing contact is looked up from the pushing account and the business first, so
            // K_ContactId and the supplier fallback below can use it.
            if (string.IsNullOrEmpty(ContactId))
                ContactId = AccountDAL.getContactor(PushAccountId, BusinessId);

            string Address = "";

			// The passed SuppliersId is always replaced by BusinessId. Only when BusinessId is
			// null or empty does the contact's ContactId become the supplier.
			SuppliersId = BusinessId;

            string Result;

            if (SuppliersId == "" || SuppliersId == null)
            {
				// dc is null when no contact document is found, which leaves SuppliersId empty or
				// null in the insert.
				CoreEntity.Entity.ContactDoc dc = DAL.ContactDAL.getContactor(ContactId);
				if (dc != null)
					SuppliersId = dc.ContactId;
            }

            // Every column except source is bound by parameter, so the list built below must
            // supply one entry for each @ placeholder.
            string InsertStr = "INSERT INTO PurOrderMT (BillNo,EntId,BillCode,RuleId,Dates,OnTime,SysDates,IsVAT,ExpectDate,SuppliersId,Address,AccptId,CurrencyId,SaleManId,caozy,OrgId,DeptId,ContractCode,Delivery,PayType,OlderNo,IsEnd,IsDone,Summaries,Remark,PayOrgId,ReqDate,BillState,OppContId,IsPrepay,PrepayAmt,IsDefray,IsSuppOut,SuppOutDate,GoodsGList,K_IsBillClose,K_CloseStaffId,K_CloseTime,K_CloseRemark,K_AutoTbbl,K_IsLS,K_IsYXD,K_yfkye,K_yfye,K_ye,ReBillNo,K_ContactId,source,K_HsOrgId) VALUES (@BillNo,@EntId,@BillCode,@RuleId,@Dates,@OnTime,@SysDates,@IsVAT,@ExpectDate,@SuppliersId,@Address,@AccptId,@CurrencyId,@SaleManId,@caozy,@OrgId,@DeptId,@ContractCode,@Delivery,@PayType,@OlderNo,@IsEnd,@IsDone,@Summaries,@Remark,@PayOrgId,@ReqDate,@BillState,@OppContId,@IsPrepay,@PrepayAmt,@IsDefray,@IsSuppOut,@SuppOutDate,@GoodsGList,@K_IsBillClose,@K_CloseStaffId,@K_CloseTime,@K_CloseRemark,@K_AutoTbbl,@K_IsLS,@K_IsYXD,@K_yfkye,@K_yfye,@K_ye,@ReBillNo,@K_ContactId,'coop.portal.example',@K_HsOrgId)";

			List<List<object>> MTlistParams = new List<List<object>>();


            // The record number is drawn first. A value of 0 is treated as allocation failure and
            // returns the empty dictionary before any SQL is built.
            int OrderBillNo = Convert.ToInt32(IDHelper.GetRecNo());
            // Assigned before either early return, because out parameters must be set on every
            // path.
            OrderBillCodeNo = 0;

			BillNo = OrderBillNo;

			if (BillNo == 0)
			{
				return dictResult;
			}

			// The per-enterprise bill-code counter is drawn only after BillNo succeeded. A value
			// of 0 aborts again, although BillNo has already been set.
			OrderBillCodeNo = Convert.ToInt32(IDHelper.GetBillCodeRecNo(EntId));
			if (OrderBillCodeNo == 0)
			{
				return dictResult;
			}

            string BillCodeNo = OrderBillCodeNo.ToString();
            StringBuilder strBillcode = new StringBuilder("");

            // Left-pads the counter with zeros to eight digits, e.g. 1234 becomes 00001234. Values
            // of eight or more digits are used as they are.
            if (BillCodeNo.Length < 8)
            {
                for (int i = 0; i < 8 - BillCodeNo.Length; i++)
                {
                    strBillcode.Append('0');
                }
            }
            strBillcode.Append(BillCodeNo);

            string OrgNo = OrgDAL.GetOrgNo(OrgId, EntId);
            // Example: an OrgNo of A1 with counter 1234 gives PDDA100001234.
            string BillCode = "PDD" + OrgNo + strBillcode.ToString();

			MTlistParams.Add(new List<object> { "BillNo", OrderBillNo });
			MTlistParams.Add(new List<object> { "EntId", EntId });

			MTlistParams.Add(new List<object> { "BillCode", BillCode});
			MTlistParams.Add(new List<object> { "RuleId", ruleid });

			// Dates and SysDates use the same yyyy-MM-dd text from separate clock reads. OnTime
			// uses the long time pattern of the current culture.
			MTlistParams.Add(new List<object> { "Dates", DateTime.Now.ToString("yyyy-MM-dd") });
			MTlistParams.Add(new List<object> { "OnTime", DateTime.Now.ToString("T") });
			MTlistParams.Add(new List<object> { "SysDates", DateTime.Now.ToString("yyyy-MM-dd") });

			MTlistParams.Add(new List<object> { "IsVAT", 'Y' });				
			MTlistParams.Add(new List<object> { "ExpectDate", ""});
							
			MTlistParams.Add(new List<object> { "SuppliersId", SuppliersId});
			MTlistParams.Add(new List<object> { "Address", Address });
			MTlistParams.Add(new List<object> { "AccptId", "" });
			MTlistParams.Add(new List<object> { "CurrencyId", "CNY" });
			MTlistParams.Add(new List<object> { "SaleManId", StaffDocId });
			MTlistParams.Add(new List<object> { "caozy", StaffDocId });
			MTlistParams.Add(new List<object> { "OrgId", OrgId });
			MTlistParams.Add(new List<object> { "DeptId", DeptId });

			MTlistParams.Add(new List<object> { "ContractCode", "" });
			MTlistParams.Add(new List<object> { "Delivery", ReceiptMd });

            Option op = null;
            // CentPayMd is mapped to its option label. An unmapped code leaves op null, and the
            // fixed default label is stored instead.
            PushRecordDAL.OptionCentPayMap.TryGetValue(CentPayMd, out op);
            string paytype = "月结公账";
            if (op != null)
                paytype = op.label;

			MTlistParams.Add(new List<object> { "PayType", paytype });
			MTlistParams.Add(new List<object> { "OlderNo", "" });

			MTlistParams.Add(new List<object> { "IsEnd", 'Y' });
			MTlistParams.Add(new List<object> { "IsDone", 'N' });

			MTlistParams.Add(new List<object> { "Summaries", "采购订单" });
			MTlistParams.Add(new List<object> { "Remark", Remark });

			MTlistParams.Add(new List<object> { "PayOrgId", OrgId });
			MTlistParams.Add(new List<object> { "ReqDate", RequestDate });
			MTlistParams.Add(new List<object> { "BillState", 0 });

			MTlistParams.Add(new List<object> { "OppContId", OppContId });
			MTlistParams.Add(new List<object> { "PrepayAmt", PrepayAmt });
			MTlistParams.Add(new List<object> { "IsPrepay", IsPrepay });
			MTlistParams.Add(new List<object> { "IsDefray", 'N' });
			MTlistParams.Add(new List<object> { "IsSuppOut", 'N' });
			MTlistParams.Add(new List<object> { "SuppOutDate", "" });
			MTlistParams.Add(new List<object> { "GoodsGList", "" });


			MTlistParams.Add(new List<object> { "k_IsBillClose", 'N' });
			MTlistParams.Add(new List<object> { "K_CloseStaffId", "" });
			MTlistParams.Add(new List<object> { "K_CloseTime", "" });

			MTlistParams.Add(new List<object> { "K_CloseRemark", "" });
			MTlistParams.Add(new List<object> { "K_AutoTbbl", 0 });
			MTlistParams.Add(new List<object> { "K_IsLS", 'Y' });
			MTlistParams.Add(new List<object> { "K_IsYXD", 'N' });
			MTlistParams.Add(new List<object> { "K_yfkye", null });

			MTlistParams.Add(new List<object> { "K_yfye", null });
			MTlistParams.Add(new List<object> { "K_ye", null });

			// ReBillNo stores PlanBillNo, which ties the header to that plan bill.
			MTlistParams.Add(new List<object> { "ReBillNo", PlanBillNo});

			MTlistParams.Add(new List<object> { "K_ContactId", ContactId });

			// K_HsOrgId is a fixed value, not derived from OrgId or EntId. The queued formreview
			// row below uses the same value.
			string K_HsOrgId = "O2M67J6MPI3";
			MTlistParams.Add(new List<object> { "K_HsOrgId", K_HsOrgId });

			List<SqlParameter> allMTparas = MTlistParams.ToParameters();

            // In batch mode nothing runs here, so the caller must execute listcmd. The header
            // insert is queued before the formreview row that carries OrderBillNo.
            if (listcmd != null)
            {
                listcmd.Add(new DataAccessCommand(InsertStr, allMTparas));

                // This review row is queued only in batch mode; the direct branch does not write
                // it.
                string sql1 = "insert into formreview values('1j9a9fbzdwi5w633','" + OrderBillNo + "','E1WB67UEYPG','00000000000','2k7rp7e252ww5bkn','O2M67J6MPI3')";
                listcmd.Add(new DataAccessCommand(sql1, null));
            }
            else
            {
                // Direct mode runs only the header insert. It reports the affected-row count, the
                // library's result text, the new number and the bill code.
                int isSuccessed = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(InsertStr, allMTparas, out Result);
                dictResult.Add("successRecord", isSuccessed);
                dictResult.Add("resultRecord", Result);
                dictResult.Add("OrderBillNo", OrderBillNo);
                dictResult.Add("OrderCode", BillCode);
            }


			return dictResult;
        }


		 
        /// <summary>
        /// 写入采购订单（明细表）
        /// </summary>
        public static IDictionary<string, object> AddOrderDT(int OrderBillNo, int BillSn, int PlanBillNo, int PlanBillSn, string PlanBillCode, string GoodsId, string GoodsSpec, decimal GoodsGapNum, decimal LastPrice, decimal K_Price, string Remark, string EntId, string OrgId, string BusinessId, string BusinessCode, string SuppliersId, decimal PurchaseTotalNum, int SafeDays, string LoginAccountId, List<DataAccessCommand> listcmd = null)
        {
			// As in AddOrder, the dictionary is filled only when the insert runs directly; in
			// batch mode it comes back empty.
			IDictionary<string, object> dictResult = new Dictionary<string, object>(6);

			string InsertStr = "INSERT INTO PurOrderDT (BillNo,BillSn,EntId,BillSort,OwnerId,GoodsId,PackId,Meas,AngleId,BatchCode,ProduceDate,ValDate,BaseNum,Num,Price,Taxprice,DedRate,Amount,Rate,Tax,TaxAmount,RetailP,IsFree,RfBillNo,RfBillSn,ReBillNo,ReBillSn,Remark,WHOrgId,IsDone,BasePrice,BaseTaxprice,RfBillCode,ReBillCode,ExecNum,CancelNum,RfRuleId,ReRuleId,unit,ContractId,APID,SterilCode,K_LastInTaxP,K_Price,K_LastPrice,K_IsBillClose,K_CloseStaffId,K_CloseTime,K_CloseRemark,K_Ispfsale,K_PFYLSL,K_EntNuM,K_LsNum) VALUES (@BillNo,@BillSn,@EntId,@BillSort,@OwnerId,@GoodsId,@PackId,@Meas,@AngleId,@BatchCode,@ProduceDate,@ValDate,@BaseNum,@Num,@Price,@Taxprice,@DedRate,@Amount,@Rate,@Tax,@TaxAmount,@RetailP,@IsFree,@RfBillNo,@RfBillSn,@ReBillNo,@ReBillSn,@Remark,@WHOrgId,@IsDone,@BasePrice,@BaseTaxprice,@RfBillCode,@ReBillCode,@ExecNum,@CancelNum,@RfRuleId,@ReRuleId,@unit,@ContractId,@APID,@SterilCode,@K_LastInTaxP,@K_Price,@K_LastPrice,@K_IsBillClose,@K_CloseStaffId,@K_CloseTime,@K_CloseRemark,@K_Ispfsale,@K_PFYLSL,@K_EntNuM,@K_LsNum)";

            string Result;

            // Pack data for the goods supplies PackId, Meas and unit. With no match, PackId
            // becomes an empty string while Meas and unit are passed as null.
            CoreEntity.Entity.PGPrice packdoc = IDHelper.GetPackId(GoodsId, EntId);

            string packid = "";
            if (packdoc != null)
                packid = packdoc.PackId;

            List<List<object>> DTlistParams = new List<List<object>>();

			DTlistParams.Add(new List<object> { "BillNo",  OrderBillNo});
			DTlistParams.Add(new List<object> { "BillSn",  BillSn});
			DTlistParams.Add(new List<object> { "EntId", EntId});

			// The line's sort order repeats its sequence number.
			DTlistParams.Add(new List<object> { "BillSort", BillSn });			
			DTlistParams.Add(new List<object> { "OwnerId", OrgId });
			DTlistParams.Add(new List<object> { "GoodsId", GoodsId });

			DTlistParams.Add(new List<object> { "PackId", packid });
			DTlistParams.Add(new List<object> { "Meas", packdoc?.Meas });
			DTlistParams.Add(new List<object> { "AngleId", ""  });
			DTlistParams.Add(new List<object> { "BatchCode", "" });

			DTlistParams.Add(new List<object> { "ProduceDate", "" });
			DTlistParams.Add(new List<object> { "ValDate", "" });
			// The gap quantity fills both BaseNum and Num, and LastPrice fills every price column
			// below.
			DTlistParams.Add(new List<object> { "BaseNum", GoodsGapNum });
			DTlistParams.Add(new List<object> { "Num", GoodsGapNum });

			DTlistParams.Add(new List<object> { "Price", LastPrice });
			DTlistParams.Add(new List<object> { "Taxprice", LastPrice });
			DTlistParams.Add(new List<object> { "DedRate", 100 });

			// Example: LastPrice 12.5 and GoodsGapNum 4 give Amount 50. With Rate and Tax both 0,
			// TaxAmount is the same 50.
			decimal Amount = LastPrice * GoodsGapNum;

			DTlistParams.Add(new List<object> { "Amount", Amount });
			DTlistParams.Add(new List<object> { "Rate", 0 });
			DTlistParams.Add(new List<object> { "Tax", 0 }); 
			DTlistParams.Add(new List<object> { "TaxAmount", Amount });

			DTlistParams.Add(new List<object> { "RetailP", 0 });
			DTlistParams.Add(new List<object> { "IsFree", 'N' });
			DTlistParams.Add(new List<object> { "RfBillNo", 0 });
			DTlistParams.Add(new List<object> { "RfBillSn", 0 });

			// ReBillNo, ReBillSn and ReBillCode tie the line to its plan line, while the RfBill
			// fields stay zero or empty.
			DTlistParams.Add(new List<object> { "ReBillNo", PlanBillNo});
			DTlistParams.Add(new List<object> { "ReBillSn", PlanBillSn });
			DTlistParams.Add(new List<object> { "Remark",  Remark });
			DTlistParams.Add(new List<object> { "WHOrgId", OrgId });
			DTlistParams.Add(new List<object> { "IsDone", 'N' });

			DTlistParams.Add(new List<object> { "BasePrice", LastPrice });
			DTlistParams.Add(new List<object> { "BaseTaxprice", LastPrice });
			DTlistParams.Add(new List<object> { "RfBillCode", "" });
			DTlistParams.Add(new List<object> { "ReBillCode", PlanBillCode });

			DTlistParams.Add(new List<object> { "ExecNum", 0});
			DTlistParams.Add(new List<object> { "CancelNum", 0 });
			DTlistParams.Add(new List<object> { "RfRuleId", "" });
			DTlistParams.Add(new List<object> { "ReRuleId", "" });

			DTlistParams.Add(new List<object> { "unit", packdoc?.unit });
			DTlistParams.Add(new List<object> { "ContractId", "" });

			DTlistParams.Add(new List<object> { "APID", "" });
			DTlistParams.Add(new List<object> { "SterilCode", "" });
			DTlistParams.Add(new List<object> { "K_LastInTaxP", 0 });
			DTlistParams.Add(new List<object> { "K_Price", K_Price });

			DTlistParams.Add(new List<object> { "K_LastPrice", 0 });
			DTlistParams.Add(new List<object> { "K_IsBillClose", 'N' });

			DTlistParams.Add(new List<object> { "K_CloseStaffId", "" });
			DTlistParams.Add(new List<object> { "K_CloseTime", "" });

			DTlistParams.Add(new List<object> { "K_CloseRemark", "" });
			DTlistParams.Add(new List<object> { "K_Ispfsale", 'N' });

			DTlistParams.Add(new List<object> { "K_PFYLSL", null });
			DTlistParams.Add(new List<object> { "K_EntNuM", null });
			DTlistParams.Add(new List<object> { "K_LsNum", null });

			List<SqlParameter> allDTparas = DTlistParams.ToParameters();

            // Direct mode returns the row count and the result text. Batch mode only appends the
            // insert to listcmd.
            if (listcmd == null)
            {
				int isSuccessed = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(InsertStr, allDTparas, out Result);
				dictResult.Add("successRecord", isSuccessed);
				dictResult.Add("resultRecord", Result);
			}
			else
			{
                listcmd.Add(new DataAccessCommand(InsertStr, allDTparas));
			}
			return dictResult;
        }
		
		/// <summary>
		/// Moves a feedback row from State 3 to State 4 and sets HasOrder, but only when the row
		/// belongs to PushAccountId. A feedback in any other state is left untouched. Guid.Parse
		/// throws on a FeedbackId that is not a GUID.
		/// </summary>
		public static int UpdateOrderState(string FeedbackId, string RecordId,int PushAccountId,List<DataAccessCommand> listcmd) 
        {		
            // PushAccountId is an int appended to the SQL text, while ConfirmOrderPerson binds the
            // same value as a parameter.
            string updateSql = @"UPDATE sup_PushFeedback  SET HasOrder = @HasOrder , State = 4,  ConfirmOrderTime = @ConfirmOrderTime, ConfirmOrderPerson = @ConfirmOrderPerson WHERE Id= @FeedbackId   AND State = 3  AND PushAccountId="+PushAccountId;

            string Result;
            List<List<object>> dataParams = new List<List<object>>();
			dataParams.Add(new List<object> { "FeedbackId", Guid.Parse(FeedbackId) });
			dataParams.Add(new List<object> { "HasOrder", 1 });
			dataParams.Add(new List<object> { "ConfirmOrderTime", DateTime.Now });
			dataParams.Add(new List<object> { "ConfirmOrderPerson", PushAccountId });

			List<SqlParameter> allParams = dataParams.ToParameters();

            if (listcmd == null)
            {
                int rc = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(updateSql, allParams, out Result);
                // Returns 1 if at least one row changed and 0 otherwise, e.g. when the feedback
                // was not in State 3.
                if (rc > 0) return 1; else return 0;
            }
            else
            {
                listcmd.Add(new DataAccessCommand(updateSql, allParams));
				// Batch mode returns 1 before anything has run, so a 1 here does not mean that the
				// row matched.
				return 1;
            }
        }

		/// <summary>
		/// Sets HasOrder on the push record and returns the raw affected-row count. It always
		/// executes immediately and has no batch mode.
		/// </summary>
		public static int UpdateRecordOrderState(string RecordId, string LoginAccountId)
		{

			string updateSql = "UPDATE sup_PushRecord  SET HasOrder = @HasOrder  WHERE Id= @RecordId ";
			string Result;
			List<List<object>> dataParams = new List<List<object>>();
			dataParams.Add(new List<object> { "RecordId", Guid.Parse(RecordId) });
			dataParams.Add(new List<object> { "HasOrder", 1 });
			
			List<SqlParameter> allParams = dataParams.ToParameters();

			int rc = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(updateSql, allParams, out Result);

			return rc;
		}

	}
}
