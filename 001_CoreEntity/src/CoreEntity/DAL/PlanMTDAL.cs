/*
 * Creates a purchase payment plan for a set of payable bills (APGoodsMT) as one batch of SQL
 * commands. It first refuses bills that are already settled or already referenced by a plan line.
 * It then loads each bill's detail lines, totals the bills' tax amounts, and builds a new BillNo
 * and a zero-padded BillCode. The batch inserts a formreview row, a PlanMT header, one PlanBillDT
 * line per bill and one PlanGoodsDT line per detail. It also records planned amounts on the source
 * bills and details and flags the bills as applied for payment. The connection and transaction
 * from the duplicate check are carried to the final batch call, and each early return commits and
 * closes them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection.Emit;
using System.Text;
using CoreEntity.BAL;
using CoreEntity.Entity;
using System.Data.SqlClient;
using Common.Model;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
    public class PlanMTDAL
    {
        /// <summary>
        /// This rule id is written into every PlanMT header this method creates.
        /// </summary>
        private const string RULEID = "6wfq837d3f6vfdxd";
        /// <summary>
        /// Returns true only when the final batch reports success; result carries either a failure
        /// text set here or whatever the batch reports. The PTaxAmount passed in is ignored and
        /// recomputed.
        /// </summary>
        public static bool addPayPlan(string SaleManId, string ContactId,string K_ContactId, string SuppliersId, decimal PTaxAmount, string Remark, string PayType, List<APGoodsMT> apgoodsmt, out string result, string entid, string orgid, string depid,string payorgid)
        {
            // conn and tran start null and are passed by ref to the plan lookup, so whatever it
            // hands back is reused by the final batch or closed on an early return.
            SqlConnection conn = null;
            #region 数据库事物
            SqlTransaction tran = null;
            #endregion
            string billNos = "";
            foreach (CoreEntity.Entity.APGoodsMT info in apgoodsmt)
            {
                billNos = billNos + info.BillNo + ",";
            }
            // Drops the trailing comma, so bills 101 and 102 give "101,102". An empty list makes
            // Substring(0, -1) throw ArgumentOutOfRangeException, so at least one bill is
            // required.
            billNos = billNos.Substring(0, billNos.Length - 1);
            //是否已经结算，已经结算直接插入失败
            string sqlSelect = "select BillNo from APGoodsMT where IsSettle ='Y' and BIllNo in (" + billNos + ")";
            DataAccess.GetOneValue(sqlSelect, out object existBillNo, out string exMessage);
            string sqlSelect2 = "select BillNo from PlanBillDT where RfBIllNo in (" + billNos + ")";
            object planBillNo = null;
            string planExMessage = null;
            DataAccess.GetOneValue(sqlSelect2, new SqlParameter[] { }, ref planBillNo, ref planExMessage, ref conn, ref tran, true);
            // A value from either lookup means a bill is settled or already in a plan. Nothing has
            // been written yet, so the method sets the repeat message, ends the transaction and
            // returns false.
            if (existBillNo != null || planBillNo != null)
            {
                result = "已经申请付款的不能重复申请付款";
                tran?.Commit();
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
                return false;
            }
            else
            {
                int num = 0;
                string billNoList = "";
                string detailErr = "";
                // Rebuilds the same comma-separated list without a trailing comma, for the detail
                // query.
                foreach (CoreEntity.Entity.APGoodsMT info in apgoodsmt)
                {
                    if (num == apgoodsmt.Count - 1)
                        billNoList += info.BillNo;
                    else
                        billNoList += info.BillNo + ",";
                    num++;
                }
                DataTable dtb = new DataTable();
                DataAccess.GetValues("select * from APGoodsDT where BillNo in (" + billNoList + ")", ref dtb, new SqlParameter[] { },ref detailErr);
                // The caller's PTaxAmount is discarded and becomes the sum of the bills'
                // TaxAmount, e.g. 300 + 200 = 500, but only when detail rows were found; otherwise
                // it stays 0.
                PTaxAmount = 0;
                List<CoreEntity.Entity.APGoodsDT> goodsDetails = new List<CoreEntity.Entity.APGoodsDT>();
                if (dtb != null && dtb.Rows.Count > 0)
                {
                    //将DataTable转换成List类型
                    goodsDetails = ModelConvertHelper<CoreEntity.Entity.APGoodsDT>.ConvertToModel(dtb, false).ToList();

                    //List转换Lookup类型
                    ILookup<int, CoreEntity.Entity.APGoodsDT> detailsByBillNo = goodsDetails.ToLookup(x => x.BillNo, x => x);
                    foreach (CoreEntity.Entity.APGoodsMT info in apgoodsmt)
                    {
                        // GoodsList is replaced only in this branch; if no details came back, each
                        // header keeps the list the caller gave it, and the insert loop below
                        // iterates that list.
                        info.GoodsList = new List<CoreEntity.Entity.APGoodsDT>(5);
                        if (detailsByBillNo.Contains(info.BillNo))
                        {
                            info.GoodsList.AddRange(detailsByBillNo[info.BillNo]);
                        }
                        PTaxAmount += info.TaxAmount;
                    }
                }
                string strBillNo = "";
                string strBillCode = "";
                long recno = IDHelper.GetRecNo();
                strBillNo = recno.ToString();
                // A zero record number counts as failure, and as above the transaction is
                // committed and the connection closed before returning.
                if (recno == 0)
                {
                    result = "获取billno失败";
                    tran?.Commit();
                    conn?.Close();
                    return false;
                }
                long RNO = IDHelper.GetPlanBillCodeRecNo(entid);//获取当前表的流水号
                if (RNO == 0)
                {
                    result = "获取billcode失败";
                    tran?.Commit();
                    conn?.Close();
                    return false;
                }
                string strRno = RNO.ToString();
                StringBuilder sbr = new StringBuilder("");
                // Left-pads the serial to 8 digits, so RNO 42 becomes 00000042, while a longer
                // serial is kept whole.
                if (strRno.Length < 8)
                {
                    for (int i = 0; i < 8 - strRno.Length; i++)
                    {
                        sbr.Append('0');
                    }
                }
                sbr.Append(strRno);
                string orgno = OrgDAL.GetOrgNo(orgid, entid);
                // BillCode is PJH, then the organization number, then the padded serial: org 01
                // with serial 42 gives PJH0100000042, and an unknown org gives PJH00000042.
                strBillCode = "PJH" + orgno + sbr.ToString();
                #region 构造付款计划命令
                // The capacity is only a size hint; the real count is 2, plus 2 commands per bill,
                // plus 2 per detail line.
                List<DataAccessCommand> ds = new List<DataAccessCommand>(1 + apgoodsmt.Count * 8);
                // The formreview row is queued first and is keyed only by the new BillNo; its
                // other values are fixed literals.
                string sql0 = "insert into formreview values('104zg0aq7ar4ot8y',@BillNo,'E1WB67UEYPG','00000000000','3zixs461auu33v1r','O2M67J6MPI3')";
                List<SqlParameter> ps0 = new List<SqlParameter>(0);
                ps0.Add(new SqlParameter("@BillNo", strBillNo));
                ds.Add(new DataAccessCommand(sql0, ps0, CommandType.Text, true));
                string sql = "INSERT INTO  PlanMT (BillNo,EntId,BillCode,RuleId,PayOrgId,OrgId,DeptId,SaleManId,caozy,Dates,OnTime,SysDates,RfId,RfType,PTaxAmount,PayDdate,PlanPayType,IsEnd,IsSettle,jiesje,Summaries,Remark,BillState,PayType,K_IsXTBill,K_ContactId) VALUES (@BillNo,@EntId,@BillCode,@RuleId,@PayOrgId,@OrgId,@DeptId,@SaleManId,@caozy,@Dates,@OnTime,@SysDates,@RfId,@RfType,@PTaxAmount,@PayDdate,@PlanPayType,@IsEnd,@IsSettle,@jiesje,@Summaries,@Remark,@BillState,@PayType,@K_IsXTBill,@K_ContactId)";
                List<SqlParameter> ps = new List<SqlParameter>();
                ps.Add(new SqlParameter("@BillNo", strBillNo));
                ps.Add(new SqlParameter("@EntId", entid));
                ps.Add(new SqlParameter("@BillCode", strBillCode));
                ps.Add(new SqlParameter("@RuleId", RULEID));
                ps.Add(new SqlParameter("@PayOrgId", payorgid));
                ps.Add(new SqlParameter("@OrgId", orgid));
                ps.Add(new SqlParameter("@DeptId", depid));
                ps.Add(new SqlParameter("@SaleManId", SaleManId));
                ps.Add(new SqlParameter("@caozy", SaleManId));
                ps.Add(new SqlParameter("@Dates", DateTime.Now.ToString("yyyy-MM-dd")));
                ps.Add(new SqlParameter("@OnTime", DateTime.Now.ToString("T")));
                ps.Add(new SqlParameter("@SysDates", DateTime.Now.ToString("yyyy-MM-dd")));
                // The supplier id is stored as the header's reference id, with reference type 0.
                ps.Add(new SqlParameter("@RfId", SuppliersId));
                ps.Add(new SqlParameter("@RfType", '0'));
                ps.Add(new SqlParameter("@PTaxAmount", PTaxAmount));
                ps.Add(new SqlParameter("@PayDdate", ""));
                // Zero-valued parameters are built with an explicit type and get their Value
                // afterwards, because new SqlParameter(name, 0) would bind the literal 0 to the
                // SqlDbType constructor instead of to a value.
                SqlParameter ps_PlanPayType = new SqlParameter("@PlanPayType", SqlDbType.Int); ps_PlanPayType.Value = 0;
                ps.Add(ps_PlanPayType);
                ps.Add(new SqlParameter("@IsEnd", 'N'));
                ps.Add(new SqlParameter("@IsSettle", 'N'));
                SqlParameter ps_jiesje = new SqlParameter("@jiesje", SqlDbType.Decimal); ps_jiesje.Value = 0;
                ps.Add(ps_jiesje);
                ps.Add(new SqlParameter("@Summaries", "采购付款计划"));
                ps.Add(new SqlParameter("@Remark", Remark));
                SqlParameter ps_BillState = new SqlParameter("@BillState", SqlDbType.Int); ps_BillState.Value = 0;
                ps.Add(ps_BillState);
                ps.Add(new SqlParameter("@PayType", PayType));
                ps.Add(new SqlParameter("@K_IsXTBill", 'Y'));
                ps.Add(new SqlParameter("@K_ContactId", K_ContactId));
                ds.Add(new DataAccessCommand(sql, ps, CommandType.Text, true));
                // num1 numbers PlanBillDT lines per bill, while num2 numbers PlanGoodsDT lines
                // across all bills without resetting: bills with 2 and 3 details give BillSn 1-2
                // and 1-5.
                int num1 = 1;
                int num2 = 1;

                foreach (CoreEntity.Entity.APGoodsMT info in apgoodsmt)
                {
                    //先插付款计划单身
                    string strInsert = "INSERT INTO  PlanBillDT (BillNo,EntId,BillSn,BillSort,RfBillNo,TaxAmount,PtaxAmount,PayDDate,IsSettle,jiesje,Remark) VALUES (@BillNo,@EntId,@BillSn,@BillSort,@RfBillNo,@TaxAmount,@PtaxAmount,@PayDDate,@IsSettle,@jiesje,@Remark)";
                    List<SqlParameter> ps1 = new List<SqlParameter>();
                    ps1.Add(new SqlParameter("@BillNo", strBillNo));
                    ps1.Add(new SqlParameter("@EntId", entid));
                    ps1.Add(new SqlParameter("@BillSn", num1));
                    ps1.Add(new SqlParameter("@BillSort", num1));
                    ps1.Add(new SqlParameter("@RfBillNo", info.BillNo));
                    ps1.Add(new SqlParameter("@TaxAmount", info.TaxAmount));
                    // Each bill line plans its full TaxAmount.
                    ps1.Add(new SqlParameter("@PtaxAmount", info.TaxAmount));
                    ps1.Add(new SqlParameter("@PayDDate", ""));
                    ps1.Add(new SqlParameter("@IsSettle", 'N'));
                    SqlParameter ps1_jiesje = new SqlParameter("@jiesje", SqlDbType.Decimal); ps1_jiesje.Value = 0;
                    ps1.Add(ps1_jiesje);
                    ps1.Add(new SqlParameter("@Remark", info.Remark == null ? "" : info.Remark));
                    ds.Add(new DataAccessCommand(strInsert, ps1, CommandType.Text, true));
                    num1++;
                    foreach (CoreEntity.Entity.APGoodsDT gInfo in info.GoodsList)
                    {
                        //付款计划清单
                        string strInsert2 = "INSERT INTO  PlanGoodsDT (BillNo,EntId,BillSn,BillSort,RfBillNo,RfBillSn,TaxAmount,PtaxAmount,PayDDate,IsSettle,jiesje,Remark) VALUES (@BillNo,@EntId,@BillSn,@BillSort,@RfBillNo,@RfBillSn,@TaxAmount,@PtaxAmount,@PayDDate,@IsSettle,@jiesje,@Remark)";
                        List<SqlParameter> ps2 = new List<SqlParameter>();
                        ps2.Add(new SqlParameter("@BillNo", strBillNo));
                        ps2.Add(new SqlParameter("@EntId", entid));
                        ps2.Add(new SqlParameter("@BillSn", num2));
                        ps2.Add(new SqlParameter("@BillSort", num2));
                        ps2.Add(new SqlParameter("@RfBillNo", gInfo.BillNo));
                        ps2.Add(new SqlParameter("@RfBillSn", gInfo.BillSn));
                        ps2.Add(new SqlParameter("@TaxAmount", gInfo.TaxAmount));
                        ps2.Add(new SqlParameter("@PtaxAmount", gInfo.TaxAmount));
                        ps2.Add(new SqlParameter("@PayDDate", ""));
                        ps2.Add(new SqlParameter("@IsSettle", 'N'));
                        SqlParameter ps2_jiesje = new SqlParameter("@jiesje", SqlDbType.Decimal); ps2_jiesje.Value = 0;
                        ps2.Add(ps2_jiesje);
                        ps2.Add(new SqlParameter("@Remark", gInfo.Remark == null ? "" : gInfo.Remark));
                        ds.Add(new DataAccessCommand(strInsert2, ps2, CommandType.Text, true));
                        num2++;
                        //修改明细表勾稽金额
                        string strUpdate = "Update APGoodsDT set  PtaxAmount=@PtaxAmount   Where BillNo=@BillNo and BillSn=@BillSn;";
                        List<SqlParameter> ps3 = new List<SqlParameter>();
                        ps3.Add(new SqlParameter("BillNo", info.BillNo));
                        ps3.Add(new SqlParameter("BillSn", gInfo.BillSn));
                        ps3.Add(new SqlParameter("PtaxAmount", gInfo.TaxAmount));
                        ds.Add(new DataAccessCommand(strUpdate, ps3, CommandType.Text, true));
                    }
                    //修改主单的付款字段
                    string strUpdate1 = "Update APGoodsMT set K_IsApplyP = 'Y',PtaxAmount=@PtaxAmount   Where BillNo=@BillNo ;";
                    List<SqlParameter> ps4 = new List<SqlParameter>();
                    ps4.Add(new SqlParameter("BillNo", info.BillNo));
                    ps4.Add(new SqlParameter("PtaxAmount", info.TaxAmount));
                    ds.Add(new DataAccessCommand(strUpdate1, ps4, CommandType.Text, true));
                }
                // All queued commands run through the connection and transaction from the lookup;
                // the batch's bool is returned and its message fills result.
                return DataAccess.ExecuteBatchCommands(ds, out result, conn, tran, true);
                #endregion
            }
        }
    }
}
