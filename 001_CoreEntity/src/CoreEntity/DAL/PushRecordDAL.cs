/*
 * Reads and writes push-related tables through DataAccess: stock limits and shortfalls, push
 * records, per-goods feedback rows, confirmation rows, purchase plan headers and details, and
 * feedback submission state. AddOrUpdatePushFeedBack is the central flow. It may cancel an
 * existing feedback, reuses or creates the push record for a PushCode and account through
 * GetRecordByPushCode and AddPushRecord, inserts a feedback and logs a confirm row. AddPlan writes
 * a plan header and returns a number from BaseDAL.GetId, which a caller can pass to AddPlanDT as
 * the detail's BillNo. Write methods return dictionaries holding the counts and error text that
 * DataAccess reports.
 */
using CoreEntity.Entity;
using PublicLibrary.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using TelnoNia.PublicLibrary;
using CoreEntity.BAL;
using Common.Model;
namespace CoreEntity.DAL
{
    /// <summary>
    /// All members are static, so the option lists below are process-wide state shared by every
    /// caller.
    /// </summary>
    public class PushRecordDAL
    {
        public const string orgid = "O24LK4F259B";

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal in the raw
        /// filter strings built below; for example O'Neil becomes O''Neil. Null comes back as null,
        /// and concatenating that null into a filter yields an empty literal ''.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the sup_PushStorLimit rows matching filterstr. The filter is appended after
        /// "where 1=1", so it must start with a connective such as " and goodsId='...'", and an
        /// empty filter returns all rows. No parameters are bound, so values in the filter must
        /// already be quoted and escaped, as AddOrUpdatePushFeedBack does with EscapeSqlValue. When
        /// no rows come back, the freshly created empty list is returned.
        /// </summary>
        public static IList<PushStorLimit> GetPushLimit(string filterstr = "")
        {
            DataTable dbReturnDT = new DataTable();
            string errInfo = null;
            List<SqlParameter> parList = new List<SqlParameter>();

            bool bGetData = DataAccess.GetValues("select * from sup_PushStorLimit where 1=1 " + filterstr, ref dbReturnDT, parList.ToArray(), ref errInfo);
            IList<PushStorLimit> list = new List<PushStorLimit>();
            if (dbReturnDT != null && dbReturnDT.Rows.Count > 0)
            {
                list = ModelConvertHelper<PushStorLimit>.ConvertToModel(dbReturnDT);
            }
            return list;
        }

        /// <summary>
        /// Computes, per GoodsId, the summed StorMin minus the summed stock as PurLowLimitMinNum
        /// and maps it onto PushStorLimit. A goods with no stock row counts as 0 stock because of
        /// the LEFT JOIN and ISNULL. For one GORELAT row with StorMin 10 and one matching EGBALANCE
        /// row with StorNum 8 the result is 2; with no balance row it is 10. filterstr is spliced
        /// between the WHERE condition and GROUP BY, so it can refer to the A and B aliases.
        /// </summary>
        public static IList<PushStorLimit> GetStoreMinGap(string filterstr = "")
        {
            DataTable dbReturnDT = new DataTable();
            string errInfo = null;
            List<SqlParameter> parList = new List<SqlParameter>();

            bool bGetData = DataAccess.GetValues(@" select sum(A.StorMin)-sum(ISNULL(B.StorNum,0)) AS PurLowLimitMinNum, A.GoodsId from GORELAT A LEFT JOIN EGBALANCE B on B.EntId = 'E1WB67UEYPG'and(A.GoodsId = B.GoodsId)where A.EntId = 'E1WB67UEYPG' " + filterstr + @"GROUP BY A.GoodsId ", ref dbReturnDT, parList.ToArray(), ref errInfo);
            IList<PushStorLimit> list = new List<PushStorLimit>();
            if (dbReturnDT != null && dbReturnDT.Rows.Count > 0)
            {
                list = ModelConvertHelper<PushStorLimit>.ConvertToModel(dbReturnDT);
            }
            return list;
        }

        /// <summary>
        /// Inserts one sup_PushRecord under a fresh Guid, stamped with the current local time.
        /// IsComplete, HasOrder and IsCancel start at 0, and every later-stage time and person
        /// starts as null. ConfirmPerson is stored as CreationPerson. Returns successRecord,
        /// resultRecord and PushRecordId as a Guid, which AddOrUpdatePushFeedBack reads back to
        /// link its feedback.
        /// </summary>
        public static Dictionary<string, object> AddPushRecord(string PushCode, int PushAccountId, string ContactId, string Remark, string ConfirmPerson, string SaleManId)
        {
            var re = new Dictionary<string, object>(6);
            string sqlRecord1 = "INSERT INTO sup_PushRecord (PushCode,Id,PushTime,PushAccountId,ContactId,PushFeedBackTime,IsComplete,CompleteTime,HasOrder,OrderTime,ConfirmPuchaseTime,ConfirmPuchaser,ConfirmOrderTime,ConfirmOrderPerson,IsCancel,CancelTime,Remark,CreationPerson,SaleManId) VALUES (@PushCode,@Id,@PushTime,@PushAccountId,@ContactId,@PushFeedBackTime,@IsComplete,@CompleteTime,@HasOrder,@OrderTime,@ConfirmPuchaseTime,@ConfirmPuchaser,@ConfirmOrderTime,@ConfirmOrderPerson,@IsCancel,@CancelTime,@Remark,@CreationPerson,@SaleManId)";
            string errInfo;
            var PushRecordId = Guid.NewGuid();
            List<List<object>> paramRecord1 = new List<List<object>>();


            // Each inner list is a name/value pair for DataAccess.ToParameters; the names must
            // match the @ placeholders in sqlRecord1, and the null entries are the columns left
            // empty until later stages.
            paramRecord1.Add(new List<object>(2) { "PushCode", PushCode });
            paramRecord1.Add(new List<object>(2) { "Id", PushRecordId });
            paramRecord1.Add(new List<object>(2) { "PushTime", DateTime.Now });
            paramRecord1.Add(new List<object>(2) { "PushAccountId", PushAccountId });
            paramRecord1.Add(new List<object>(2) { "ContactId", ContactId });
            paramRecord1.Add(new List<object>(2) { "PushFeedBackTime", null });
            paramRecord1.Add(new List<object>(2) { "IsComplete", 0 });
            paramRecord1.Add(new List<object>(2) { "CompleteTime", null });
            paramRecord1.Add(new List<object>(2) { "HasOrder", 0 });
            paramRecord1.Add(new List<object>(2) { "OrderTime", null });
            paramRecord1.Add(new List<object>(2) { "ConfirmPuchaseTime", null });
            paramRecord1.Add(new List<object>(2) { "ConfirmPuchaser", null });
            paramRecord1.Add(new List<object>(2) { "ConfirmOrderTime", null });
            paramRecord1.Add(new List<object>(2) { "ConfirmOrderPerson", null });
            paramRecord1.Add(new List<object>(2) { "IsCancel", 0 });
            paramRecord1.Add(new List<object>(2) { "CancelTime", null });
            paramRecord1.Add(new List<object>(2) { "Remark", Remark });
            paramRecord1.Add(new List<object>(2) { "CreationPerson", ConfirmPerson });
            paramRecord1.Add(new List<object>(2) { "SaleManId", SaleManId });
            List<SqlParameter> parList1 = DataAccess.ToParameters(paramRecord1);
            // successRecord is whatever ExecuteCommand returns and errInfo its error text; both go
            // back to the caller unchecked, and PushRecordId is added either way.
            int successRecord = DataAccess.ExecuteCommand(sqlRecord1, parList1, out errInfo);
            re.Add("successRecord", successRecord);
            re.Add("resultRecord", errInfo);
            re.Add("PushRecordId", PushRecordId);
            return re;
        }
        /// <summary>
        /// Records a confirmation for one goods line under a push record, creating a feedback row
        /// when needed. A null or empty PushRecordId writes nothing and returns an empty
        /// dictionary. Without a FeedbackId, a new feedback is inserted. If the given feedback's
        /// account and supplier still match, only the confirm row is added. If either changed, the
        /// old feedback is handled by its state, business fields are refreshed, the push record is
        /// reused or created, and a new feedback is inserted. Every non-empty case writes a
        /// sup_PushConfirmRecord row.
        /// </summary>
        public static System.Collections.Generic.IDictionary<string, object> AddOrUpdatePushFeedBack(string PushCode,
            string PushRecordId, string FeedbackId, int PushAccountId, string ContactId,
            string GoodsId, string GoodsCode, string GoodsName, decimal StoreGapNum, string GoodsSpec,
            string Manufacturer, string BusinessId, string BusinessCode, string BusinessName, string SuppliersId,
            string BrandName, string BrandId, string EntId, string Remark, string ConfirmPerson,
            decimal PurPrice, decimal ActPrice, decimal PurchaseTotalNum, string SaleManId)
        {
            var re = new Dictionary<string, object>(4);
            // Generated up front so the same id can go into the feedback insert and into the
            // confirm row's PushFeedbackId.
            var newFeedbackId = Guid.NewGuid();
            string err;
            // Stays 0 unless a branch for a changed account or supplier sets it; it becomes both
            // the new feedback's State and the confirm row's Status.
            int state = 0;
            if (PushRecordId != null && PushRecordId != "")
            {
                // True means the caller's FeedbackId is superseded by a newly inserted feedback
                // row.
                bool needCreateMy = false;
                if (FeedbackId != null && FeedbackId != "")
                {
                    // 更新
                    var fs = PushFeedBackDAL.GetFeedbacks(PushRecordId, " and Id='" + EscapeSqlValue(FeedbackId) + "'");
                    // Takes the first feedback returned for this record and id; an empty result
                    // makes the [0] index throw IndexOutOfRangeException.
                    var feedback = fs.ToArray()[0];
                    // judege change
                    if (feedback.PushAccountId != PushAccountId || feedback.SuppliersId != SuppliersId)
                    {
                        // destory my
                        if (!(feedback.State != (int)EMyPushFeedbackType.无应答 && feedback.State != (int)EMyPushFeedbackType.取消) || feedback.State == (int)EMyPushFeedbackType.订单确认)
                        {
                            // This branch runs when the old state is 无应答, 取消 or 订单确认, because the
                            // negated pair of != tests reduces to the first two. The old feedback
                            // is marked cancelled, and the replacement starts as 取消.
                            state = (int)EMyPushFeedbackType.取消;
                            PushFeedBackDAL.MarkCancelFeedback(FeedbackId);
                            // Passes this goods' stock limits and a raw filter on the new account,
                            // contact and supplier to ContactBAL.GetPushContactWithGoods; only the
                            // first returned row is used.
                            var storLimits = GetPushLimit(" and goodsId='" + EscapeSqlValue(GoodsId) + "'");
                            // PushAccountId is an int and is not escaped; the string fields go
                            // through EscapeSqlValue because the filter is raw SQL text.
                            string filterstr = " and UserId = '" + PushAccountId + "' and ContactId = '" + EscapeSqlValue(ContactId) + "' and SuppliersId = '" + EscapeSqlValue(SuppliersId) + "'";
                            Dictionary<string, PushStorLimit> contactDIC;
                            string fromClause;

                            var contactlistresult = ContactBAL.GetPushContactWithGoods(filterstr, "", ",t1.ContactId,t1.SuppliersId", storLimits, out contactDIC, out fromClause);
                            // When no contact row comes back, the fallback carries the caller's
                            // own business and supplier values, so the four reassignments below
                            // leave them unchanged.
                            var targetmode = contactlistresult.FirstOrDefault() ?? new PushContactWithGoods { BusinessId = BusinessId, BusinessCode = BusinessCode, BusinessName = BusinessName, SuppliersId = SuppliersId };
                            BusinessId = targetmode.BusinessId;
                            BusinessCode = targetmode.BusinessCode;
                            BusinessName = targetmode.BusinessName;

                            SuppliersId = targetmode.SuppliersId;


                            // The feedback must belong to a push record owned by the new account.
                            // An existing record with the same PushCode and account is reused;
                            // otherwise AddPushRecord creates one with an empty remark and its id
                            // is read back from the dictionary.
                            PushRecord oldrecord = GetRecordByPushCode(PushCode, PushAccountId);
                            if (oldrecord != null)
                                PushRecordId = oldrecord.Id.ToString();
                            else
                            {
                                var adddict = AddPushRecord(PushCode, PushAccountId, ContactId, "", ConfirmPerson, SaleManId);
                                object PushRecordId0;
                                adddict.TryGetValue("PushRecordId", out PushRecordId0);
                                // The unbox succeeds because AddPushRecord always stores
                                // PushRecordId as a Guid, even when its insert reported a failure.
                                PushRecordId = ((Guid)PushRecordId0).ToString();
                            }

                        }
                        else if (feedback.State == (int)EMyPushFeedbackType.待处理)
                        {
                            // For a 待处理 feedback, the old row is left as it is and the replacement
                            // starts as 订单确认. The contact lookup and record allocation below
                            // repeat the cancel branch step for step.
                            state = (int)EMyPushFeedbackType.订单确认;
                            var storLimits = GetPushLimit(" and goodsId='" + EscapeSqlValue(GoodsId) + "'");
                            string filterstr = " and UserId = '" + PushAccountId + "' and ContactId = '" + EscapeSqlValue(ContactId) + "' and SuppliersId = '" + EscapeSqlValue(SuppliersId) + "'";
                            Dictionary<string, PushStorLimit> contactDIC;
                            string fromClause;
                            var contactlistresult = ContactBAL.GetPushContactWithGoods(filterstr, "", ",t1.ContactId,t1.SuppliersId", storLimits, out contactDIC, out fromClause);
                            var targetmode = contactlistresult.FirstOrDefault() ?? new PushContactWithGoods { BusinessId = BusinessId, BusinessCode = BusinessCode, BusinessName = BusinessName, SuppliersId = SuppliersId };
                            BusinessId = targetmode.BusinessId;
                            BusinessCode = targetmode.BusinessCode;
                            BusinessName = targetmode.BusinessName;

                            SuppliersId = targetmode.SuppliersId;

                            // allocate record
                            var record = GetRecordByPushCode(PushCode, PushAccountId);
                            if (record != null)
                                PushRecordId = record.Id.ToString();
                            else
                            {
                                var adddict = AddPushRecord(PushCode, PushAccountId, ContactId, "", ConfirmPerson, SaleManId);
                                object PushRecordIdobj;
                                adddict.TryGetValue("PushRecordId", out PushRecordIdobj);
                                PushRecordId = ((Guid)PushRecordIdobj).ToString();
                            }
                        }
                        // Set for every account or supplier change, including old states matched
                        // by neither branch; there state stays 0 and PushRecordId and the business
                        // fields remain the caller's.
                        needCreateMy = true;
                    }
                }
                // Inserts the feedback as a first submission or as the replacement decided above.
                // When FeedbackId is given and nothing changed, this is skipped and no
                // successRecord key is returned.
                if ((FeedbackId == null || FeedbackId == "") || needCreateMy)
                {
                    // 重新申报
                    string sqlRecord2 = "INSERT INTO sup_PushFeedback (Id,PushRecordId,PushAccountId,ContactId,GoodsId,GoodsCode,GoodsName,StoreGapNum,GoodsSpec,Manufacturer,BusinessId,BusinessCode,BusinessName,SuppliersId,BrandName,BrandId,EntId,Remark,CertiNo,PurPrice,ActPrice,PurchaseTotalNum,State,PushCode,CreationPerson,SaleManId) VALUES (@Id,@PushRecordId,@PushAccountId,@ContactId,@GoodsId,@GoodsCode,@GoodsName,@StoreGapNum,@GoodsSpec,@Manufacturer,@BusinessId,@BusinessCode,@BusinessName,@SuppliersId,@BrandName,@BrandId,@EntId,@Remark,@CertiNo,@PurPrice,@ActPrice,@PurchaseTotalNum,@State,@PushCode,@CreationPerson,@SaleManId)";
                    List<List<object>> paramRecord2 = new List<List<object>>();
                    paramRecord2.Add(new List<object>() { "Id", newFeedbackId });
                    // This may be the replacement record chosen above rather than the caller's
                    // PushRecordId.
                    paramRecord2.Add(new List<object>() { "PushRecordId", PushRecordId });
                    paramRecord2.Add(new List<object>() { "PushAccountId", PushAccountId });
                    paramRecord2.Add(new List<object>() { "ContactId", ContactId });
                    paramRecord2.Add(new List<object>() { "GoodsId", GoodsId });
                    paramRecord2.Add(new List<object>() { "GoodsCode", GoodsCode });
                    paramRecord2.Add(new List<object>() { "GoodsName", GoodsName });
                    // The column is written as 0 whatever the StoreGapNum argument holds;
                    // PurchaseTotalNum is stored as passed.
                    paramRecord2.Add(new List<object>() { "StoreGapNum", 0 });
                    paramRecord2.Add(new List<object>() { "GoodsSpec", GoodsSpec });
                    paramRecord2.Add(new List<object>() { "Manufacturer", Manufacturer });
                    paramRecord2.Add(new List<object>() { "BusinessId", BusinessId });
                    paramRecord2.Add(new List<object>() { "BusinessCode", BusinessCode });
                    paramRecord2.Add(new List<object>() { "BusinessName", BusinessName });
                    paramRecord2.Add(new List<object>() { "SuppliersId", SuppliersId });
                    paramRecord2.Add(new List<object>() { "BrandName", BrandName });
                    paramRecord2.Add(new List<object>() { "BrandId", BrandId });
                    paramRecord2.Add(new List<object>() { "EntId", EntId });
                    paramRecord2.Add(new List<object>() { "Remark", Remark });
                    paramRecord2.Add(new List<object>() { "CertiNo", "" });
                    paramRecord2.Add(new List<object>() { "PurPrice", PurPrice });
                    paramRecord2.Add(new List<object>() { "ActPrice", ActPrice });
                    paramRecord2.Add(new List<object>() { "PurchaseTotalNum", PurchaseTotalNum });
                    paramRecord2.Add(new List<object>() { "State", state });
                    paramRecord2.Add(new List<object>() { "PushCode", PushCode });
                    paramRecord2.Add(new List<object>() { "CreationPerson", ConfirmPerson });
                    paramRecord2.Add(new List<object>() { "SaleManId", SaleManId });
                    List<SqlParameter> parList2 = DataAccess.ToParameters(paramRecord2);
                    // err is reused by the confirm insert below, so resultRecord keeps this
                    // insert's text only because it is added to re first.
                    int successRecord0 = DataAccess.ExecuteCommand(sqlRecord2, parList2, out err);
                    re.Add("successRecord", successRecord0);
                    re.Add("resultRecord", err);
                }

                // Written on every path with a non-empty PushRecordId, logging who confirmed,
                // when, with which status and prices.
                string sqlRecord1 = "INSERT INTO sup_PushConfirmRecord (Id,PushRecordId,PushFeedbackId,ConfirmTime,ConfirmPerson,Status,GoodsId,ContactId,SupplyNum,TotalGapNum,PurPrice,ActPrice) VALUES (@Id,@PushRecordId,@PushFeedbackId,@ConfirmTime,@ConfirmPerson,@Status,@GoodsId,@ContactId,@SupplyNum,@TotalGapNum,@PurPrice,@ActPrice)";

                List<List<object>> paramRecord1 = new List<List<object>>();
                paramRecord1.Add(new List<object>(2) { "Id", Guid.NewGuid() });
                paramRecord1.Add(new List<object>(2) { "PushRecordId", PushRecordId });
                // Points at the feedback just inserted when one was created; otherwise the
                // caller's FeedbackId is parsed and reused. For example, FeedbackId "" picks
                // newFeedbackId, and a non-Guid id makes Guid.Parse throw FormatException.
                paramRecord1.Add(new List<object>(2) { "PushFeedbackId", (FeedbackId == null || FeedbackId == "") || needCreateMy ? newFeedbackId : Guid.Parse(FeedbackId) });
                paramRecord1.Add(new List<object>(2) { "ConfirmTime", DateTime.Now });
                paramRecord1.Add(new List<object>(2) { "ConfirmPerson", ConfirmPerson });
                paramRecord1.Add(new List<object>(2) { "Status", state });
                paramRecord1.Add(new List<object>(2) { "GoodsId", GoodsId });
                paramRecord1.Add(new List<object>(2) { "ContactId", ContactId });
                // SupplyNum starts at 0, and TotalGapNum records the requested PurchaseTotalNum.
                paramRecord1.Add(new List<object>(2) { "SupplyNum", 0 });
                paramRecord1.Add(new List<object>(2) { "TotalGapNum", PurchaseTotalNum });
                paramRecord1.Add(new List<object>(2) { "PurPrice", PurPrice });
                paramRecord1.Add(new List<object>(2) { "ActPrice", ActPrice });
                List<SqlParameter> parList1 = DataAccess.ToParameters(paramRecord1);
                int successRecord = DataAccess.ExecuteCommand(sqlRecord1, parList1, out err);
                // Uses keys distinct from the feedback insert so both results can sit in one
                // dictionary.
                re.Add("successRecordRelate", successRecord);
                re.Add("resultRecordRelate", err);
            }
            return re;
        }
        /// <summary>
        /// Returns one sup_PushContact row per goods: the one with the lowest LastPrice, found by a
        /// ROW_NUMBER partitioned by GoodsId, ordered ascending and kept at RNUM = 1. With notexist
        /// true, the rows are for goods outside storLimits; otherwise they are for goods inside it.
        /// Rows that tie on LastPrice may be picked in any order.
        /// </summary>
        public static IList<PushContact> GetPushContact(IList<PushStorLimit> storLimits, bool notexist = true)
        {
            string notstr = "";
            if (notexist)
            {
                notstr = "not";
            }
            // Builds one named parameter per limit so goods ids are bound rather than spliced; two
            // limits give "@GoodsId0,@GoodsId1". The IN list needs at least one entry to be valid
            // T-SQL, so storLimits should not be empty.
            var goodsIdParamNames = new List<string>(0);
            List<SqlParameter> sqlPams = new List<SqlParameter>();
            foreach (var storLimit in storLimits)
            {
                goodsIdParamNames.Add("@GoodsId" + goodsIdParamNames.Count);
                sqlPams.Add(new SqlParameter(goodsIdParamNames[goodsIdParamNames.Count - 1], storLimit.GoodsId));
            }
            var goodsIdParams = string.Join(",", goodsIdParamNames.ToArray());
            DataTable dtReturn = new DataTable();
            string errInfo = null;

            // The EXISTS(SELECT 1 WHERE t1.GoodsId IN (...)) tests each row's own GoodsId; an
            // empty notstr makes it a plain membership test.
            string strSQL = "SELECT * " +
                    "FROM" +
                    "(SELECT" +
                            "    ROW_NUMBER() OVER(PARTITION " +
                            " BY t1.GoodsId ORDER BY t1.LastPrice ASC) AS RNUM, * FROM" +
                        "      sup_PushContact t1  WHERE " + notstr + " exists ( " +
                            "SELECT 1 WHERE t1.GoodsId IN (" + goodsIdParams + "))) " +
                    "AS T  WHERE T.RNUM = 1  ";
            bool bGetData = DataAccess.GetValues(strSQL, ref dtReturn, sqlPams.ToArray(), ref errInfo);

            IList<PushContact> goodsList = new List<PushContact>();
            if (dtReturn != null && dtReturn.Rows.Count > 0)
            {
                goodsList = ModelConvertHelper<PushContact>.ConvertToModel(dtReturn);
            }
            return goodsList;
        }

        /// <summary>
        /// Backing fields for the public option lists; the static constructor fills them, and the
        /// public setters can replace them for every caller.
        /// </summary>
        private static List<Option> _optionReceipt;
        private static List<Option> _optionCentPay;
        public static List<Option> OptionReceipt
        {
            get
            {
                return _optionReceipt;
            }

            set
            {
                _optionReceipt = value;
            }
        }
        public static List<Option> OptionCentPay
        {
            get
            {
                return _optionCentPay;
            }

            set
            {
                _optionCentPay = value;
            }
        }
        /// <summary>
        /// Returns the same list instance as OptionReceipt, so a change made through either one is
        /// visible through both.
        /// </summary>
        public static List<Option> getOptionReceipt()
        {
            return _optionReceipt;
        }
        /// <summary>
        /// Returns the same instance as OptionCentPay.
        /// </summary>
        public static List<Option> getOptionCentPay()
        {
            return _optionCentPay;
        }
        /// <summary>
        /// Maps the integer pay-mode code to the same Option objects held in OptionCentPay;
        /// replacing OptionCentPay through its setter leaves this map untouched.
        /// </summary>
        public static Dictionary<int, Option> OptionCentPayMap;
        /// <summary>
        /// Runs once, before the class is first used. Receipt options get the values "1" to "3",
        /// and pay options get "1" to "6", in that order. Each pay option's value string matches
        /// its integer key in OptionCentPayMap.
        /// </summary>
        static PushRecordDAL()
        {
            OptionReceipt = new List<Option>();
            Option o1 = new Option();
            o1.label = "自提";
            o1.value = "1";
            Option o2 = new Option();
            o2.label = "配送";
            o2.value = "2";
            Option o3 = new Option();
            o3.label = "托运";
            o3.value = "3";
            OptionReceipt.Add(o1);
            OptionReceipt.Add(o2);
            OptionReceipt.Add(o3);


            OptionCentPay = new List<Option>();
            OptionCentPayMap = new Dictionary<int, Option>();
            Option option1 = new Option();
            option1.label = "月结公账";
            option1.value = "1";
            OptionCentPayMap.Add(1, option1);
            Option option2 = new Option();
            option2.label = "代销公账";
            option2.value = "2";
            OptionCentPayMap.Add(2, option2);
            Option option3 = new Option();
            option3.label = "货到公账";
            option3.value = "3";
            OptionCentPayMap.Add(3, option3);
            Option option4 = new Option();
            option4.label = "银行承兑";
            option4.value = "4";
            OptionCentPayMap.Add(4, option4);
            Option option5 = new Option();
            option5.label = "预付公账";
            option5.value = "5";
            OptionCentPayMap.Add(5, option5);
            Option option6 = new Option();
            option6.label = "其他";
            option6.value = "6";
            OptionCentPayMap.Add(6, option6);

            OptionCentPay.Add(option1);
            OptionCentPay.Add(option2);
            OptionCentPay.Add(option3);
            OptionCentPay.Add(option4);
            OptionCentPay.Add(option5);
            OptionCentPay.Add(option6);
        }
        /// <summary>
        /// Appends a PurPlanMt header insert after any commands already in listcmds, runs them as
        /// one batch, then reads a plan number from BaseDAL.GetId("PurPlanMT"). The dictionary
        /// holds successRecord as a bool, resultRecord as the error text and PlanBillNo as the plan
        /// number.
        /// </summary>
        public static System.Collections.Generic.IDictionary<string, object> AddPlan(string RecordId,string FeedbackId,int PushAccountId,string EntId, int ReceiptMd,
            int CentPayMd,string OrgId,string DeptId,string Summaries,string Remark,string GoodsId,string SuppliersId,
            string BusinessId, string BusinessCode,
        string LoginStaffDocId, DateTime RequestDate, decimal PrepayAmt,string IsPrepay, string OppContId, string K_ContactId,List <DataAccessCommand> listcmds = null)
        {
            var re = new Dictionary<string, object>(6);
            // SuppliersId falls back to BusinessId only when both business fields are non-empty
            // and SuppliersId is null; an empty SuppliersId is kept as is.
            if (BusinessCode != null && BusinessCode != "" &&
                   BusinessId != null && BusinessId != "")
            {
                if (SuppliersId == null)
                {
                    SuppliersId = BusinessId;
                }
            }

            // 采购计划单
            string sqlRecord0 = "Select * From sup_PushRecord   WITH (UPDLOCK)  Where Id = @PushRecordId ;" +
                "INSERT INTO PurPlanMt (EntId,BillCode,RuleId,Dates,OnTime,SysDates,PurOrgId,ReceiptMd,CentPayMd,PayOrgId,SaleManId,caozy,OrgId,DeptId,IsEnd,PurPlanType,PurObj,StartDate,EndDate,IsDone,BillState,Summaries,Remark,SuppliersId,GoodsId,PushFeedbackId,PushRecordId,PrepayAmt,IsPrepay,OppContId,K_ContactId) VALUES (@EntId,@BillCode,@RuleId,@Dates,@OnTime,@SysDates,@PurOrgId,@ReceiptMd,@CentPayMd,@PayOrgId,@SaleManId,@caozy,@OrgId,@DeptId,@IsEnd,@PurPlanType,@PurObj,@StartDate,@EndDate,@IsDone,@BillState,@Summaries,@Remark,@SuppliersId,@GoodsId,@PushFeedbackId,@PushRecordId,@PrepayAmt,@IsPrepay,@OppContId,@K_ContactId)";
            string err0;
            List<List<object>> paramRecord0 = new List<List<object>>();
            paramRecord0.Add(new List<object>() { "EntId", EntId });
            paramRecord0.Add(new List<object>() { "BillCode", RandHelper.GenerateRandomCode(20) });
            paramRecord0.Add(new List<object>() { "RuleId", "" });
            // Dates are stored as "yyyy-MM-dd" text, and OnTime uses the current culture's long
            // time pattern ("T"). StartDate is today, and EndDate is the requested date.
            paramRecord0.Add(new List<object>() { "Dates", DateTime.Now.ToString("yyyy-MM-dd") });
            paramRecord0.Add(new List<object>() { "OnTime", DateTime.Now.ToString("T") });
            paramRecord0.Add(new List<object>() { "SysDates", DateTime.Now.ToString("yyyy-MM-dd") });
            paramRecord0.Add(new List<object>() { "PurOrgId", OrgId });
            paramRecord0.Add(new List<object>() { "ReceiptMd", ReceiptMd });
            paramRecord0.Add(new List<object>() { "CentPayMd", CentPayMd });
            paramRecord0.Add(new List<object>() { "PayOrgId", "O2IR7T92J72" });
            paramRecord0.Add(new List<object>() { "SaleManId", LoginStaffDocId });
            paramRecord0.Add(new List<object>() { "caozy", LoginStaffDocId });
            paramRecord0.Add(new List<object>() { "OrgId", OrgId });
            paramRecord0.Add(new List<object>() { "DeptId", DeptId });
            paramRecord0.Add(new List<object>() { "IsEnd", 'N' });
            paramRecord0.Add(new List<object>() { "PurPlanType", 0 });
            paramRecord0.Add(new List<object>() { "PurObj", PushAccountId });
            paramRecord0.Add(new List<object>() { "StartDate", DateTime.Now.ToString("yyyy-MM-dd")});
            paramRecord0.Add(new List<object>() { "EndDate", RequestDate.ToString("yyyy-MM-dd") });
            paramRecord0.Add(new List<object>() { "IsDone", 'N' });
            paramRecord0.Add(new List<object>() { "BillState", 0 });
            paramRecord0.Add(new List<object>() { "Summaries", Summaries});
            paramRecord0.Add(new List<object>() { "Remark", Remark });
            paramRecord0.Add(new List<object>() { "SuppliersId", SuppliersId });
            paramRecord0.Add(new List<object>() { "GoodsId", GoodsId });
            paramRecord0.Add(new List<object>() { "PushFeedbackId", FeedbackId });
            paramRecord0.Add(new List<object>() { "PushRecordId", RecordId });
            paramRecord0.Add(new List<object>() { "PrepayAmt", PrepayAmt });
            paramRecord0.Add(new List<object>() { "IsPrepay", IsPrepay });
            paramRecord0.Add(new List<object>() { "OppContId", OppContId });
            paramRecord0.Add(new List<object>() { "K_ContactId", K_ContactId });
            // One parameter list serves both statements in sqlRecord0: @PushRecordId drives the
            // UPDLOCK read of sup_PushRecord and also fills the header's PushRecordId column.
            List<SqlParameter> parList0 = DataAccess.ToParameters(paramRecord0);

            // A null listcmds gets a fresh list; a supplied list is appended to in place, so the
            // caller's list also holds the header command afterwards.
            if (listcmds == null) listcmds=new List<DataAccessCommand>(0);
            listcmds.Add(new DataAccessCommand(sqlRecord0,parList0));
            
            bool successRecord = DataAccess.ExecuteBatchCommands( listcmds, out err0);
            
            re.Add("successRecord", successRecord);
            re.Add("resultRecord", err0);
            // Requested after the batch whatever its outcome; the number is not read from the
            // insert itself.
            int PlanBillNo = BaseDAL.GetId("PurPlanMT");
            re.Add("PlanBillNo", PlanBillNo);

            return re;
        }
        /// <summary>
        /// Inserts one PurPlanDT line under PlanBillNo, with BillSn as both line number and sort
        /// order. All price fields take LastPrice and tax is 0, so Amount and TaxAmount are both
        /// LastPrice × GoodsGapNum; for example, 12.50 with 4 units gives 50.00. BaseNum, Num and
        /// ExecNum all equal GoodsGapNum, while LackNum records PurchaseTotalNum.
        /// </summary>
        public static System.Collections.Generic.IDictionary<string, object> AddPlanDT(string PushFeedbackId, int PlanBillNo, int BillSn,   string GoodsId, string GoodsSpec, int GoodsGapNum, decimal LastPrice,
            string Remark, string EntId, string BusinessId, string BusinessCode,
            string SuppliersId,
            int PurchaseTotalNum,int SafeDays,
            string LoginStaffDocId, DateTime RequestDate)
        {
            var re = new Dictionary<string, object>(6);
            // Same supplier fallback as AddPlan, so LastSupp below gets the resolved value as
            // well.
            if (BusinessCode != null && BusinessCode != "" &&
                   BusinessId != null && BusinessId != "")
            {
                if (SuppliersId == null)
                {
                    SuppliersId = BusinessId;
                }
            }
            // insert detail
            string sqlDetail = "INSERT INTO PurPlanDT (BillNo,BillSn,EntId,BillSort,SuppliersId,GoodsId,PackId,unit,Meas,BaseNum,Num,ExecNum,CancelNum,Price,Taxprice,BasePrice,BaseTaxprice,DedRate,Amount,Rate,Tax,TaxAmount,RetailP,RetailAmt,IsFree,IsDone,Remark,DayTTNum,DaySTNum,DayNTNum,DayHENum,MinTaxPrice,LastTaxPrice,LastSupp,PlaceNum,PurSuppNum,LackNum,songhts,SafeDays,PONum,PushFeedbackId) VALUES (@BillNo,@BillSn,@EntId,@BillSort,@SuppliersId,@GoodsId,@PackId,@unit,@Meas,@BaseNum,@Num,@ExecNum,@CancelNum,@Price,@Taxprice,@BasePrice,@BaseTaxprice,@DedRate,@Amount,@Rate,@Tax,@TaxAmount,@RetailP,@RetailAmt,@IsFree,@IsDone,@Remark,@DayTTNum,@DaySTNum,@DayNTNum,@DayHENum,@MinTaxPrice,@LastTaxPrice,@LastSupp,@PlaceNum,@PurSuppNum,@LackNum,@songhts,@SafeDays,@PONum,@PushFeedbackId)";

            string err;

            // PackId comes from IDHelper.GetPackId for this goods and entity; when that returns
            // null, the column gets an empty string.
            var pgPrice = IDHelper.GetPackId(GoodsId, EntId);
            string PackId = "";
            if (pgPrice != null) PackId = pgPrice.PackId;

            List<List<object>> param = new List<List<object>>();
            param.Add(new List<object>() { "BillNo", PlanBillNo });
            param.Add(new List<object>() { "BillSn", BillSn });
            param.Add(new List<object>() { "EntId", EntId });
            param.Add(new List<object>() { "BillSort", BillSn });
            param.Add(new List<object>() { "SuppliersId", SuppliersId });
            param.Add(new List<object>() { "GoodsId", GoodsId });
            param.Add(new List<object>() { "PackId", PackId });
            param.Add(new List<object>() { "unit", GoodsSpec });
            param.Add(new List<object>() { "Meas", 1 });
            param.Add(new List<object>() { "BaseNum", GoodsGapNum });
            param.Add(new List<object>() { "Num", GoodsGapNum });
            param.Add(new List<object>() { "ExecNum", GoodsGapNum });
            param.Add(new List<object>() { "CancelNum", 0 });
            param.Add(new List<object>() { "Price", LastPrice });
            param.Add(new List<object>() { "Taxprice", LastPrice });
            param.Add(new List<object>() { "BasePrice", LastPrice });
            param.Add(new List<object>() { "BaseTaxprice", LastPrice });
            param.Add(new List<object>() { "DedRate", 0 });
            param.Add(new List<object>() { "Amount", LastPrice * GoodsGapNum });
            param.Add(new List<object>() { "Rate", 0 });
            param.Add(new List<object>() { "Tax", 0 });
            param.Add(new List<object>() { "TaxAmount", LastPrice * GoodsGapNum });
            param.Add(new List<object>() { "RetailP", 0 });
            param.Add(new List<object>() { "RetailAmt", 0 });
            param.Add(new List<object>() { "IsFree", 'N' });
            param.Add(new List<object>() { "IsDone", 'N' });
            param.Add(new List<object>() { "Remark", Remark });
            param.Add(new List<object>() { "DayTTNum", 0 });
            param.Add(new List<object>() { "DaySTNum", 0 });
            param.Add(new List<object>() { "DayNTNum", 0 });
            param.Add(new List<object>() { "DayHENum", 0 });
            param.Add(new List<object>() { "MinTaxPrice", 0 });
            param.Add(new List<object>() { "LastTaxPrice", 0 });
            param.Add(new List<object>() { "LastSupp", SuppliersId });
            param.Add(new List<object>() { "PlaceNum", 0 });
            param.Add(new List<object>() { "PurSuppNum", 0 });
            param.Add(new List<object>() { "LackNum", PurchaseTotalNum });
            param.Add(new List<object>() { "songhts", 0 });
            param.Add(new List<object>() { "SafeDays", SafeDays });
            param.Add(new List<object>() { "PONum", 0 });
            param.Add(new List<object>() { "PushFeedbackId", PushFeedbackId });
            List<SqlParameter> parList = DataAccess.ToParameters(param);
            int successRecord = DataAccess.ExecuteCommand(sqlDetail, parList, out err);
            re.Add("successRecord", successRecord);
            re.Add("resultRecord", err);
            return re;
        }

        /// <summary>
        /// Loads one sup_PushRecord by its Guid. In SQL Server, the UPDLOCK hint holds its lock
        /// past this statement only inside an open outer transaction. A null id skips the query and
        /// returns null, and a malformed id makes Guid.Parse throw FormatException. When any row is
        /// found, the first mapped one is returned.
        /// </summary>
        public static PushRecord GetRecord(string PushRecordId)
        {
            string sqlRecord0 = "Select * From sup_PushRecord   WITH (UPDLOCK)  Where Id = @PushRecordId";
            string err0 = null;
            var dbReturnDT = new DataTable();
            List<List<object>> paramRecord0 = new List<List<object>>();
            if (PushRecordId != null)
            {
                paramRecord0.Add(new List<object>() { "PushRecordId", Guid.Parse(PushRecordId) });

                bool dbReturnValue0 = DataAccess.GetValues(sqlRecord0, ref dbReturnDT, (DataAccess.ToParameters(paramRecord0)).ToArray(), ref err0);

            }
            if (dbReturnDT != null && dbReturnDT.Rows.Count > 0)
            {
                var recordList = ModelConvertHelper<PushRecord>.ConvertToModel(dbReturnDT);
                return recordList.ToArray()[0];
            }
            return null;
        }
        /// <summary>
        /// Finds the push record for a PushCode and account, letting AddOrUpdatePushFeedBack reuse
        /// a record instead of adding another. A null PushCode returns null without querying; if
        /// several rows match, the first mapped one wins.
        /// </summary>
        public static PushRecord GetRecordByPushCode(string PushCode, int PushAccountId)
        {
            string sqlRecord0 = "Select * From sup_PushRecord Where PushCode = @PushCode and PushAccountId = @PushAccountId";
            string err0 = null;
            var dbReturnDT = new DataTable();
            List<List<object>> paramRecord0 = new List<List<object>>();
            if (PushCode != null)
            {
                paramRecord0.Add(new List<object>() { "PushCode", PushCode });
                paramRecord0.Add(new List<object>() { "PushAccountId", PushAccountId });
                bool dbReturnValue0 = DataAccess.GetValues(sqlRecord0, ref dbReturnDT, (DataAccess.ToParameters(paramRecord0)).ToArray(), ref err0);
            }
            if (dbReturnDT != null && dbReturnDT.Rows.Count > 0)
            {
                var recordList = ModelConvertHelper<PushRecord>.ConvertToModel(dbReturnDT);
                return recordList.ToArray()[0];
            }
            return null;
        }
        /// <summary>
        /// 获取订单汇总表
        /// </summary>
        /// <returns></returns>
        public static IList<PushSupplyTotal> GetPushSupTotal(string filterstr = "")
        {
            // filterstr is appended raw after "where 1=1", as in GetPushLimit, and the empty
            // parameter list binds nothing.
            DataTable dbReturnDT = new DataTable();
            string errInfo = null;
            List<SqlParameter> parList = new List<SqlParameter>(0);

            bool bGetData = DataAccess.GetValues("select * from sup_PushSupplyTotal where 1=1 "+filterstr, ref dbReturnDT, parList.ToArray(), ref errInfo);
            IList<PushSupplyTotal> list = new List<PushSupplyTotal>();

            if (dbReturnDT != null && dbReturnDT.Rows.Count > 0)
            {
                list = ModelConvertHelper<PushSupplyTotal>.ConvertToModel(dbReturnDT);
            }
            return list;
        }
        public static int SubmitState(string PushAccountId, string Id)
        {
            //更新状态
            string strUpdateFeedBackSqlfrom = "UPDATE sup_PushFeedback " +
                " SET SubmitTime = SubmitTime1, " +
                " SubmitPerson = SubmitPerson1, " +
                " State = 1 " +
                "  FROM " +
                 " (SELECT @SubmitTime as SubmitTime1,@SubmitPerson as SubmitPerson1 ) A WHERE id= @PushFeedbackId AND PushAccountId = @SubmitPerson";
            string errInfo;
            List<List<object>> paramRecord =new List<List<object>>();
            paramRecord.Add(new List<object>() { "SubmitTime", DateTime.Now });

            paramRecord.Add(new List<object>() { "SubmitPerson", PushAccountId });
            paramRecord.Add(new List<object>() { "PushFeedbackId", Id });
            List<SqlParameter> parList = DataAccess.ToParameters(paramRecord);
            return DataAccess.ExecuteCommand(strUpdateFeedBackSqlfrom,parList, out errInfo);
        }
    }
}
