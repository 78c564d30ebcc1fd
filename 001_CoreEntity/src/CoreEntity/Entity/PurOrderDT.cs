namespace CoreEntity.Entity
{
	/// <summary>
	/// UC_PurOrderDT
	/// </summary>
	public class PurOrderDT
	{
		/// <summary>
		/// Unlike the Plan classes, this type has no [Serializable] attribute. Binary serialization
		/// of it, or of any graph containing it, throws SerializationException.
		/// </summary>
		public PurOrderDT()
		{}
		#region Model

		/// <summary>
		/// 
		/// </summary>
		public int BillNo
		{
			set;get;
		}
        /// <summary>
		/// 
		/// </summary>
		public int BillSn
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string EntId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public int? BillSort
		{
			// Most numbers here are nullable, so null means "not set" and stays distinct from 0.
			// This differs from the non-nullable fields in PGPrice and the Plan classes.
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string OwnerId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string GoodsId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string PackId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public int? Meas
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string AngleId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string BatchCode
		{
			set;get;
		}
        /// <summary>
        /// 
        /// </summary>
        public string ProduceDate
        {
            set; get;
        }
        /// <summary>
		/// 
		/// </summary>
		public string ValDate
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? BaseNum
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? Num
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? Price
		{
			// Arithmetic on nullable decimals yields null when any operand is null, so Num 3 times
			// a null Price is null, not 0. Comparisons with null are false both ways, so null > 0
			// and null < 0 are both false.
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? Taxprice
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? DedRate
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? Amount
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? Rate
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? Tax
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? TaxAmount
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? RetailP
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string IsFree
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public int? RfBillNo
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public int? RfBillSn
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public int? ReBillNo
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public int? ReBillSn
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string Remark
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string WHOrgId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string IsDone
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? BasePrice
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? BaseTaxprice
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string RfBillCode
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string ReBillCode
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? ExecNum
		{
			// Num, ExecNum and CancelNum are independent. Nothing here keeps ExecNum plus
			// CancelNum within Num.
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? CancelNum
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string RfRuleId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string ReRuleId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string unit
		{
			// The property name is lower-case. Callers bind to "unit" as written.
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string ContractId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string APID
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string SterilCode
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? K_LastInTaxP
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? K_Price
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? K_LastPrice
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string K_IsBillClose
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string K_CloseStaffId
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string K_CloseTime
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string K_CloseRemark
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public string K_Ispfsale
		{
			set;get;
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal? K_PFYLSL
		{
			set;get;
		}
    #endregion Model

}
}
