/*
 * Carries one record's values in a serializable object with no logic; each property stores and
 * returns its own private field. The four decimal fields BillAmt, TaxAmount, Amount and Tax are
 * stored separately. For example, setting Amount to 100 and Tax to 13 leaves TaxAmount at 0 until
 * it is set too.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// InvoiceBill:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class InvoiceBill
	{
		/// <summary>
		/// The empty constructor sets nothing, so the four int fields read 0, the four decimal
		/// fields read 0m, and the strings read null.
		/// </summary>
		public InvoiceBill()
		{}
		#region Model
		private int _billno;
		private int _billsn;
		private string _entid;
		private int _billsort;
		private decimal _billamt;
		private decimal _taxamount;
		private decimal _amount;
		private decimal _tax;
		private int _rfbillno;
		private string _rfbillcode;
		private string _summaries;
		private string _rfruleid;
        /// <summary>
        /// Dates is held as text; the setter accepts any string, and nothing converts it to a date.
        /// </summary>
        private string _dates;
        private string _deptid;
        private string _salemanid;
        private string _K_BillCode;
        private string _pk;

        private string _Contact;
        private string _StaffName;

        public string StaffName { get => _StaffName; set => _StaffName = value; }
        public string Contact { get => _Contact; set => _Contact = value; }

        public int BillNo
		{
			set{ _billno=value;}
			get{return _billno;}
		}
		public int BillSn
		{
			set{ _billsn=value;}
			get{return _billsn;}
		}
		public string EntId
		{
			set{ _entid=value;}
			get{return _entid;}
		}
		public int BillSort
		{
			set{ _billsort=value;}
			get{return _billsort;}
		}
		public decimal BillAmt
		{
			set{ _billamt=value;}
			get{return _billamt;}
		}
		public decimal TaxAmount
		{
			set{ _taxamount=value;}
			get{return _taxamount;}
		}
		public decimal Amount
		{
			set{ _amount=value;}
			get{return _amount;}
		}
		public decimal Tax
		{
			set{ _tax=value;}
			get{return _tax;}
		}
		public int RfBillNo
		{
			set{ _rfbillno=value;}
			get{return _rfbillno;}
		}
		public string RfBillCode
		{
			set{ _rfbillcode=value;}
			get{return _rfbillcode;}
		}
		public string Summaries
		{
			set{ _summaries=value;}
			get{return _summaries;}
		}
		public string RfRuleId
		{
			set{ _rfruleid=value;}
			get{return _rfruleid;}
		}
        public string Dates
        {
            set { _dates = value; }
            get { return _dates; }
        }
        public string DeptId
        {
            set { _deptid = value; }
            get { return _deptid; }
        }
        public string SaleManId
        {
            set { _salemanid = value; }
            get { return _salemanid; }
        }

        /// <summary>
        /// K_BillCode and Pk are expression-bodied properties over _K_BillCode and _pk. Their
        /// setters store values unchanged, and nothing derives Pk from BillNo or BillSn.
        /// </summary>
        public string K_BillCode { get => _K_BillCode; set => _K_BillCode = value; }
        public string Pk { get => _pk; set => _pk = value; }
        #endregion Model
    }
}
