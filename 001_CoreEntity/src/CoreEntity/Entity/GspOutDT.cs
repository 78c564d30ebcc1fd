/*
 * Holds one row of values in a serializable object with no behaviour. Each property reads and
 * writes only its own private field, so assignments can happen in any order and no property
 * changes another. Six extra string fields (StaffName, OppContact, Contact, GoodsName, ApprovalNo,
 * PK) use expression-bodied properties but behave like the rest. Numeric values are int or decimal
 * and default to zero, while dates and flags are plain strings.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// GspOutDT:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class GspOutDT
	{
		/// <summary>
		/// The empty constructor sets nothing. The seven int fields read 0, the three decimal
		/// fields read 0m, and every string field reads null until assigned.
		/// </summary>
		public GspOutDT()
		{}
		#region Model
		private int _billno;
		private int _billsn;
		private string _entid;
		private int _billsort;
		private string _goodsid;
		/// <summary>
		/// GSPResults is a plain int, so any value, including a negative one, is kept as given; the
		/// class does not limit it to a set of codes.
		/// </summary>
		private int _gspresults;
		private string _angleid;
		private string _appearance;
		private string _packdesc;
		private string _secacceptid;
		/// <summary>
		/// AcceptDate is a string, so the text is stored without any date parsing or format check.
		/// </summary>
		private string _acceptdate;
		private decimal _checknum;
		private string _standard;
		private string _situation;
		private string _opinion;
		private string _groupop;
		private string _deptop;
		private string _factory;
		private string _importregno;
		private int _rfbillno;
		private int _rfbillsn;
		private string _rfbillcode;
		private string _remark;
		private string _checkcode;
		private string _packid;
		private string _unit;
		/// <summary>
		/// Meas, BaseNum and Num are independent fields, and setting one never updates the others.
		/// Any relation a caller expects among them has to be set by that caller.
		/// </summary>
		private int _meas;
		private decimal _basenum;
		private decimal _num;
		private string _rfruleid;
		/// <summary>
		/// IsUnqa, IsRefused, IsReview, IsDone and IsDouChk are strings, not bools. They hold
		/// whatever text is assigned and read null when unset.
		/// </summary>
		private string _isunqa;
		private string _isrefused;
		private string _ownerid;
		private string _whorgid;
		private string _whid;
		private string _locatid;
		private string _isreview;
		private string _isdone;
		private string _isdouchk;

        private string _StaffName;
        private string _OppContact;
        private string _Contact;
        private string _GoodsName;
        private string _ApprovalNo;
        /// <summary>
        /// _PK is a plain string like the rest. Nothing in the class fills it from BillNo and
        /// BillSn or checks that it is unique.
        /// </summary>
        private string _PK;

        public string StaffName { get => _StaffName; set => _StaffName = value; }
        public string OppContact { get => _OppContact; set => _OppContact = value; }
        public string Contact { get => _Contact; set => _Contact = value; }
        public string GoodsName { get => _GoodsName; set => _GoodsName = value; }
        public string ApprovalNo { get => _ApprovalNo; set => _ApprovalNo = value; }
        public string PK { get => _PK; set => _PK = value; }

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
		public string GoodsId
		{
			set{ _goodsid=value;}
			get{return _goodsid;}
		}
		public int GSPResults
		{
			set{ _gspresults=value;}
			get{return _gspresults;}
		}
		public string AngleId
		{
			set{ _angleid=value;}
			get{return _angleid;}
		}
		public string Appearance
		{
			set{ _appearance=value;}
			get{return _appearance;}
		}
		public string PackDesc
		{
			set{ _packdesc=value;}
			get{return _packdesc;}
		}
		public string SecAcceptId
		{
			set{ _secacceptid=value;}
			get{return _secacceptid;}
		}
		public string AcceptDate
		{
			set{ _acceptdate=value;}
			get{return _acceptdate;}
		}
		public decimal CheckNum
		{
			set{ _checknum=value;}
			get{return _checknum;}
		}
		public string Standard
		{
			set{ _standard=value;}
			get{return _standard;}
		}
		public string Situation
		{
			set{ _situation=value;}
			get{return _situation;}
		}
		public string Opinion
		{
			set{ _opinion=value;}
			get{return _opinion;}
		}
		public string GroupOp
		{
			set{ _groupop=value;}
			get{return _groupop;}
		}
		public string DeptOp
		{
			set{ _deptop=value;}
			get{return _deptop;}
		}
		public string Factory
		{
			set{ _factory=value;}
			get{return _factory;}
		}
		public string ImportRegNo
		{
			set{ _importregno=value;}
			get{return _importregno;}
		}
		public int RfBillNo
		{
			set{ _rfbillno=value;}
			get{return _rfbillno;}
		}
		public int RfBillSn
		{
			set{ _rfbillsn=value;}
			get{return _rfbillsn;}
		}
		public string RfBillCode
		{
			set{ _rfbillcode=value;}
			get{return _rfbillcode;}
		}
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		public string CheckCode
		{
			set{ _checkcode=value;}
			get{return _checkcode;}
		}
		public string PackId
		{
			set{ _packid=value;}
			get{return _packid;}
		}
		public string unit
		{
			set{ _unit=value;}
			get{return _unit;}
		}
		public int Meas
		{
			set{ _meas=value;}
			get{return _meas;}
		}
		public decimal BaseNum
		{
			set{ _basenum=value;}
			get{return _basenum;}
		}
		public decimal Num
		{
			set{ _num=value;}
			get{return _num;}
		}
		public string RfRuleId
		{
			set{ _rfruleid=value;}
			get{return _rfruleid;}
		}
		public string IsUnqa
		{
			set{ _isunqa=value;}
			get{return _isunqa;}
		}
		public string IsRefused
		{
			set{ _isrefused=value;}
			get{return _isrefused;}
		}
		public string OwnerId
		{
			set{ _ownerid=value;}
			get{return _ownerid;}
		}
		public string WHOrgId
		{
			set{ _whorgid=value;}
			get{return _whorgid;}
		}
		public string WHId
		{
			set{ _whid=value;}
			get{return _whid;}
		}
		public string LocatId
		{
			set{ _locatid=value;}
			get{return _locatid;}
		}
		public string IsReview
		{
			set{ _isreview=value;}
			get{return _isreview;}
		}
		public string IsDone
		{
			set{ _isdone=value;}
			get{return _isdone;}
		}
		public string IsDouChk
		{
			set{ _isdouchk=value;}
			get{return _isdouchk;}
		}
		#endregion Model

	}
}
