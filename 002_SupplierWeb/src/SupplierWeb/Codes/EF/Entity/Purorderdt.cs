/*
 * Entity class for bill detail lines, each tied to a bill by BillNo and numbered within it by
 * BillSn, with EntId alongside. No property carries [Key]. Quantities, prices and amounts are
 * nullable decimals and dates are strings, matching the header entity's style. Reference fields
 * hold links to other bills as number, line, code and rule id.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Codes.EF
{
    public class Purorderdt
    {
        #region PROPERTY
        /// <summary>
        /// BillNo with BillSn locates one line; BillSn is a non-nullable int, unlike most numeric
        /// fields.
        /// </summary>
        public int BillNo { get; set; }

        public int BillSn { get; set; }

        public string EntId { get; set; }
        /// <summary>
        /// Nullable ints such as BillSort and Meas allow missing values instead of defaulting to 0.
        /// </summary>
        public int? BillSort { get; set; }
        public string OwnerId { get; set; }
        public string GoodsId { get; set; }
        public string PackId { get; set; }
        public int? Meas { get; set; }
        public string AngleId { get; set; }
        public string BatchCode { get; set; }
        public string ProduceDate { get; set; }
        public string ValDate { get; set; }
        public decimal? BaseNum { get; set; }
        public decimal? Num { get; set; }
        public decimal? Price { get; set; }
        public decimal? Taxprice { get; set; }
        public decimal? DedRate { get; set; }
        public decimal? Amount { get; set; }
        public decimal? Rate { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? RetailP { get; set; }
        public string IsFree { get; set; }
        /// <summary>
        /// RfBillNo/RfBillSn and ReBillNo/ReBillSn each point at a line of another bill. They pair
        /// with RfBillCode/ReBillCode and RfRuleId/ReRuleId below, and any of them may be null.
        /// </summary>
        public int? RfBillNo { get; set; }
        public int? RfBillSn { get; set; }
        public int? ReBillNo { get; set; }
        public int? ReBillSn { get; set; }
        public string Remark { get; set; }
        public string WhorgId { get; set; }
        public string IsDone { get; set; }
        public decimal? BasePrice { get; set; }
        public decimal? BaseTaxprice { get; set; }
        public string RfBillCode { get; set; }
        public string ReBillCode { get; set; }
        /// <summary>
        /// ExecNum and CancelNum are nullable decimals kept apart from Num, so no remaining
        /// quantity is derived in this class.
        /// </summary>
        public decimal? ExecNum { get; set; }
        public decimal? CancelNum { get; set; }
        public string RfRuleId { get; set; }
        public string ReRuleId { get; set; }
        public string Unit { get; set; }
        public string ContractId { get; set; }
        public string Apid { get; set; }
        public string SterilCode { get; set; }
        public decimal? KLastInTaxP { get; set; }
        public decimal? KPrice { get; set; }
        public decimal? KLastPrice { get; set; }
        public string KIsBillClose { get; set; }
        public string KCloseStaffId { get; set; }
        public string KCloseTime { get; set; }
        public string KCloseRemark { get; set; }
        public string KIspfsale { get; set; }
        public decimal? KPfylsl { get; set; }
        #endregion
    }
}
