/*
 * Same shape as PlanBillDT, with one extra int, RfBillSn, after RfBillNo: twelve fields, each
 * behind a plain read-write property. Values are stored unchanged. Ints and decimals start at 0
 * and strings at null.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// UC_PlanGoodsDT
	/// </summary>
	[Serializable]
	public class PlanGoodsDT
	{
		public PlanGoodsDT()
		{}
		#region Model
		private int _billno;
		private int _billsn;
		private string _entid;
		private int _billsort;
		/// <summary>
		/// RfBillNo and RfBillSn are separate ints. An unset pair reads 0 and 0, which looks the
		/// same as a reference explicitly set to 0.
		/// </summary>
		private int _rfbillno;
		private int _rfbillsn;
		/// <summary>
		/// The two amount fields do not update each other.
		/// </summary>
		private decimal _taxamount;
		private decimal _ptaxamount;
		private string _payddate;
		/// <summary>
		/// Flag kept as text, so any value is accepted.
		/// </summary>
		private string _issettle;
		private decimal _jiesje;
		private string _remark;
		/// <summary>
		/// 
		/// </summary>
        public int BillNo
		{
			set{ _billno=value;}
			get{return _billno;}
		}
		/// <summary>
		/// 
		/// </summary>
        public int BillSn
		{
			set{ _billsn=value;}
			get{return _billsn;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string EntId
		{
			set{ _entid=value;}
			get{return _entid;}
		}
		/// <summary>
		/// 
		/// </summary>
        public int BillSort
		{
			set{ _billsort=value;}
			get{return _billsort;}
		}
		/// <summary>
		/// 
		/// </summary>
        public int RfBillNo
		{
			set{ _rfbillno=value;}
			get{return _rfbillno;}
		}
		/// <summary>
		/// 
		/// </summary>
        public int RfBillSn
		{
			set{ _rfbillsn=value;}
			get{return _rfbillsn;}
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal TaxAmount
		{
			set{ _taxamount=value;}
			get{return _taxamount;}
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal PTaxAmount
		{
			set{ _ptaxamount=value;}
			get{return _ptaxamount;}
		}
		/// <summary>
		/// 
		/// </summary>
		public string PayDdate
		{
			set{ _payddate=value;}
			get{return _payddate;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string IsSettle
		{
			set{ _issettle=value;}
			get{return _issettle;}
		}
		/// <summary>
		/// 
		/// </summary>
		public decimal jiesje
		{
			// Decimal with default 0. Nothing ties it to TaxAmount or PTaxAmount.
			set{ _jiesje=value;}
			get{return _jiesje;}
		}
		/// <summary>
		/// 
		/// </summary>
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		#endregion Model

	}
}
