namespace CoreEntity.Entity
{
    /// <summary>
    /// UC_PurInMt
    /// </summary>
    public class PurInMt
    {
        #region Model
        /// <summary>
        /// 
        /// </summary>
        public int BillNo { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string EntId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string BillCode { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string RuleId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string Dates { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string OnTime { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string SysDates { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string IsVAT { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string SuppliersId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string AccptId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string SaleManId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string caozy { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string OrgId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string DeptId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string ContractCode { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string Invoice { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string Delivery { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string PayType { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string OlderNo { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public decimal? Amount { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public decimal? Tax { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public decimal? TaxAmount { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public decimal? RetailAmt { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public decimal? CostAmt { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public decimal? Profit { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string Summaries { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string PayOrgId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CurrencyId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public decimal? paijia { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public decimal? DedRate { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string IsInvoice { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string IsDone { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string CurCode { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string OppContId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string IsPrepay { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public decimal? PrepayAmt { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string WareManId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string isch { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string ischwc { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string K_DFBillCode { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string K_BillCode { get; set; }
        /// <summary>
        /// 业务员
        /// </summary>
        public string AcceptId { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string K_IsLS { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string K_IsTQ { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public string K_IsYXD { get; set; }
        #endregion Model
    }
}
