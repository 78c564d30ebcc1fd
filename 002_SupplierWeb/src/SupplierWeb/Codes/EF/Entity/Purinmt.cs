/*
 * Entity class for a bill header row keyed by BillNo together with EntId. Dates and times are kept
 * as plain strings, so no date parsing or validation happens here. Money figures are nullable
 * decimals, so a missing value stays distinct from zero. Flag-like fields such as IsVat, IsDone
 * and IsPrepay are strings, not booleans, and hold whatever text the table stores.
 */
using System.ComponentModel.DataAnnotations;
using TelnoNia.PublicLibrary;

namespace SupplierWeb.Codes.EF
{
    public class Purinmt
    {
        #region PROPERTY
        /// <summary>
        /// Both BillNo and EntId carry [Key], so a row is identified by the pair; the same BillNo
        /// may appear under different EntId values.
        /// </summary>
        [Key]
        public int BillNo { get; set; }

        [Key]
        public string EntId { get; set; }
        public string BillCode { get; set; }
        public string RuleId { get; set; }
        public string Dates { get; set; }
        public string OnTime { get; set; }
        public string SysDates { get; set; }
        public string IsVat { get; set; }
        public string SuppliersId { get; set; }
        public string Address { get; set; }
        public string AccptId { get; set; }
        public string SaleManId { get; set; }
        public string Caozy { get; set; }
        public string OrgId { get; set; }
        public string DeptId { get; set; }
        public string ContractCode { get; set; }
        public string Invoice { get; set; }
        public string Delivery { get; set; }
        public string PayType { get; set; }
        public string OlderNo { get; set; }
        /// <summary>
        /// Amount, Tax and TaxAmount are separate nullable columns. No relation between them is
        /// computed or enforced here.
        /// </summary>
        public decimal? Amount { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? RetailAmt { get; set; }
        public decimal? CostAmt { get; set; }
        public decimal? Profit { get; set; }
        public string Summaries { get; set; }
        public string Remark { get; set; }
        public string PayOrgId { get; set; }
        public string CurrencyId { get; set; }
        public decimal? Paijia { get; set; }
        public decimal? DedRate { get; set; }
        public string IsInvoice { get; set; }
        public string IsDone { get; set; }
        public string CurCode { get; set; }
        public string OppContId { get; set; }
        public string IsPrepay { get; set; }
        /// <summary>
        /// PrepayAmt is nullable independently of the IsPrepay string, so the two are not kept
        /// consistent by this class.
        /// </summary>
        public decimal? PrepayAmt { get; set; }
        public string WareManId { get; set; }
        public string Isch { get; set; }
        public string Ischwc { get; set; }
        public string K_DFBillCode { get; set; }
        public string K_BillCode { get; set; }
        public string AcceptId { get; set; }
        public string K_IsLS { get; set; }
        public string K_IsTQ { get; set; }
        public string K_IsYXD { get; set; }
        #endregion
    }
}
