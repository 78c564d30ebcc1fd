/*
 * Holds one record's values in a serializable object with no behaviour; each of its 32 properties
 * reads and writes only its own backing field. TaxAmount, Amount, Tax and BillAmt are separate
 * decimals, and none is computed from another. The date fields Dates, OnTime, SysDates and
 * InvoiceDate are strings kept without parsing. BillState and SaleInvoSrc are ints that read 0
 * until set.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// InvoiceMT:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class InvoiceMT
	{
		/// <summary>
		/// The empty constructor leaves the three int fields at 0, the four decimal fields at 0m
		/// and the rest null, so a caller has to assign each value it needs.
		/// </summary>
		public InvoiceMT()
		{}
		#region Model
		private int _billno;
		private string _entid;
		private string _billcode;
		private string _ruleid;
		private string _dates;
		private string _ontime;
		private string _sysdates;
		/// <summary>
		/// InvoiceCode, InvoiceRail and TaxNo are strings, so leading zeros and letters are kept
		/// exactly as assigned.
		/// </summary>
		private string _invoicecode;
		private string _invoicerail;
		private string _rfid;
		private string _rftype;
		private decimal _taxamount;
		private decimal _amount;
		private decimal _tax;
		private string _caozy;
		private string _deptid;
		private string _orgid;
		/// <summary>
		/// IsEnd and IsOut are strings rather than bools. They read null when unset, so code that
		/// tests them has to handle null as well as any set text.
		/// </summary>
		private string _isend;
		private string _summaries;
		private string _remark;
		private string _invoicetype;
		private decimal _billamt;
		private string _isout;
		private string _payorgid;
		private string _currencyid;
		private string _directorid;
		/// <summary>
		/// BillState is an int with no range check, so any value, including a negative one, is
		/// stored as given.
		/// </summary>
		private int _billstate;
		private string _invoicecat;
		private string _invoicehead;
		private string _taxno;
		/// <summary>
		/// SaleInvoSrc reads 0 when never assigned, which cannot be told apart from an explicit 0.
		/// </summary>
		private int _saleinvosrc;
		private string _invoicedate;
		public int BillNo
		{
			set{ _billno=value;}
			get{return _billno;}
		}
		public string EntId
		{
			set{ _entid=value;}
			get{return _entid;}
		}
		public string BillCode
		{
			set{ _billcode=value;}
			get{return _billcode;}
		}
		public string RuleId
		{
			set{ _ruleid=value;}
			get{return _ruleid;}
		}
		public string Dates
		{
			set{ _dates=value;}
			get{return _dates;}
		}
		public string OnTime
		{
			set{ _ontime=value;}
			get{return _ontime;}
		}
		public string SysDates
		{
			set{ _sysdates=value;}
			get{return _sysdates;}
		}
		public string InvoiceCode
		{
			set{ _invoicecode=value;}
			get{return _invoicecode;}
		}
		public string InvoiceRail
		{
			set{ _invoicerail=value;}
			get{return _invoicerail;}
		}
		public string RfId
		{
			set{ _rfid=value;}
			get{return _rfid;}
		}
		public string RfType
		{
			set{ _rftype=value;}
			get{return _rftype;}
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
		public string caozy
		{
			set{ _caozy=value;}
			get{return _caozy;}
		}
		public string DeptId
		{
			set{ _deptid=value;}
			get{return _deptid;}
		}
		public string OrgId
		{
			set{ _orgid=value;}
			get{return _orgid;}
		}
		public string IsEnd
		{
			set{ _isend=value;}
			get{return _isend;}
		}
		public string Summaries
		{
			set{ _summaries=value;}
			get{return _summaries;}
		}
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		public string InvoiceType
		{
			set{ _invoicetype=value;}
			get{return _invoicetype;}
		}
		public decimal BillAmt
		{
			set{ _billamt=value;}
			get{return _billamt;}
		}
		public string IsOut
		{
			set{ _isout=value;}
			get{return _isout;}
		}
		public string PayOrgId
		{
			set{ _payorgid=value;}
			get{return _payorgid;}
		}
		public string CurrencyId
		{
			set{ _currencyid=value;}
			get{return _currencyid;}
		}
		public string DirectorId
		{
			set{ _directorid=value;}
			get{return _directorid;}
		}
		public int BillState
		{
			set{ _billstate=value;}
			get{return _billstate;}
		}
		public string InvoiceCat
		{
			set{ _invoicecat=value;}
			get{return _invoicecat;}
		}
		public string InvoiceHead
		{
			set{ _invoicehead=value;}
			get{return _invoicehead;}
		}
		public string TaxNo
		{
			set{ _taxno=value;}
			get{return _taxno;}
		}
		public int SaleInvoSrc
		{
			set{ _saleinvosrc=value;}
			get{return _saleinvosrc;}
		}
		public string InvoiceDate
		{
			set{ _invoicedate=value;}
			get{return _invoicedate;}
		}
		#endregion Model

	}
}
