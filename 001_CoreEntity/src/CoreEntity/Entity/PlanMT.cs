/*
 * Holds one plan header record: 28 private fields, each exposed by a read-write property that
 * stores and returns the value unchanged. BillNo and EntId also appear on PlanBillDT and
 * PlanGoodsDT, but nothing in these classes checks that their values agree. Dates, times, flags
 * and pay details are strings. BillNo, PlanPayType and BillState are ints with default 0, and
 * PTaxAmount and jiesje are decimals. The last two fields use expression-bodied properties, but
 * they behave the same as the older style.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// UC_PlanMT
	/// </summary>
	[Serializable]
	public class PlanMT
	{
		public PlanMT()
		{}
		#region Model
		private int _billno;
		private string _entid;
		private string _billcode;
		private string _ruleid;
		private string _payorgid;
		private string _orgid;
		private string _deptid;
		private string _salemanid;
		/// <summary>
		/// Name kept as it is. It is a string like the other id fields and is null until set.
		/// </summary>
		private string _caozy;
		/// <summary>
		/// Dates, OnTime and SysDates are separate strings. None is filled from the current time
		/// here.
		/// </summary>
		private string _dates;
		private string _ontime;
		private string _sysdates;
		private string _rfid;
		private string _rftype;
		/// <summary>
		/// PTaxAmount and jiesje are independent decimals. The header does not total any detail
		/// rows.
		/// </summary>
		private decimal _ptaxamount;
		private string _payddate;
		/// <summary>
		/// Any int is accepted. 0 is both the default and a storable value.
		/// </summary>
		private int _planpaytype;
		/// <summary>
		/// IsEnd and IsSettle are text flags with no fixed set of allowed values.
		/// </summary>
		private string _isend;
		private string _issettle;
		private decimal _jiesje;
		private string _summaries;
		private string _remark;
		/// <summary>
		/// Any int can be stored, and state changes are not checked for order.
		/// </summary>
		private int _billstate;
		private string _paytype;
		/// <summary>
		/// Pay details are held as text, so leading zeros and separators stay as typed.
		/// </summary>
		private string _subbranch;
		private string _bankaccount;
        /// <summary>
        /// These two fields use capitalised names, unlike the rest. Serializers that read fields
        /// will record "_Contact" and "_StaffName" exactly.
        /// </summary>
        private string _Contact;
        private string _StaffName;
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
        public string EntId
		{
			set{ _entid=value;}
			get{return _entid;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string BillCode
		{
			set{ _billcode=value;}
			get{return _billcode;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string RuleId
		{
			set{ _ruleid=value;}
			get{return _ruleid;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string PayOrgId
		{
			set{ _payorgid=value;}
			get{return _payorgid;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string OrgId
		{
			set{ _orgid=value;}
			get{return _orgid;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string DeptId
		{
			set{ _deptid=value;}
			get{return _deptid;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string SaleManId
		{
			set{ _salemanid=value;}
			get{return _salemanid;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string caozy
		{
			set{ _caozy=value;}
			get{return _caozy;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string Dates
		{
			set{ _dates=value;}
			get{return _dates;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string OnTime
		{
			set{ _ontime=value;}
			get{return _ontime;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string SysDates
		{
			set{ _sysdates=value;}
			get{return _sysdates;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string RfId
		{
			set{ _rfid=value;}
			get{return _rfid;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string RfType
		{
			set{ _rftype=value;}
			get{return _rftype;}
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
        public int PlanPayType
		{
			set{ _planpaytype=value;}
			get{return _planpaytype;}
		}
		/// <summary>
		/// 
		/// </summary>
        public string IsEnd
		{
			set{ _isend=value;}
			get{return _isend;}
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
			set{ _jiesje=value;}
			get{return _jiesje;}
		}
		/// <summary>
		/// 
		/// </summary>
		public string Summaries
		{
			set{ _summaries=value;}
			get{return _summaries;}
		}
		/// <summary>
		/// 
		/// </summary>
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		/// <summary>
		/// 
		/// </summary>
        public int BillState
		{
			set{ _billstate=value;}
			get{return _billstate;}
		}
		/// <summary>
		/// 
		/// </summary>
		public string PayType
		{
			set{ _paytype=value;}
			get{return _paytype;}
		}
		/// <summary>
		/// 
		/// </summary>
		public string Subbranch
		{
			set{ _subbranch=value;}
			get{return _subbranch;}
		}
		/// <summary>
		/// 
		/// </summary>
		public string BankAccount
		{
			set{ _bankaccount=value;}
			get{return _bankaccount;}
		}

        /// <summary>
        /// Expression-bodied accessors that read and write the field directly, with no check, the
        /// same as the block-bodied properties above.
        /// </summary>
        public string Contact { get => _Contact; set => _Contact = value; }
        public string StaffName { get => _StaffName; set => _StaffName = value; }
        #endregion Model

    }
}
