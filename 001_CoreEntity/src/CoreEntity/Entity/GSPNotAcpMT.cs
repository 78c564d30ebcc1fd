/*
 * Holds one record's values in a mutable, serializable object with no logic. Each public property
 * reads and writes only its own private field, so no property affects another and values can be
 * assigned in any order. The class holds no reference to any other type, and values such as Dates
 * and OnTime are kept as strings exactly as set.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// GSPNotAcpMT:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class GSPNotAcpMT
	{
		/// <summary>
		/// The empty constructor sets nothing, so both int fields read 0 and every string field
		/// reads null until assigned. A new instance with BillNo 0 therefore looks the same as one
		/// whose BillNo was explicitly set to 0.
		/// </summary>
		public GSPNotAcpMT()
		{}
		#region Model
		private int _billno;
		private string _entid;
		private string _billcode;
		private string _ruleid;
		private string _dates;
		private string _ontime;
		private string _sysdates;
		private string _supplyid;
		private string _salesmanid;
		private string _attnid;
		private string _deptid;
		private string _orgid;
		private string _caozy;
		private string _isend;
		private int _rfbillno;
		private string _rfbillcode;
		private string _summaries;
		private string _remark;

        /// <summary>
        /// These three fields are reached through expression-bodied properties below, which behave
        /// the same as the block-bodied ones: the value is stored and returned unchanged.
        /// </summary>
        private string _StaffName;
        private string _OppContact;
        private string _Contact;

        public string StaffName { get => _StaffName; set => _StaffName = value; }
        public string OppContact { get => _OppContact; set => _OppContact = value; }
        public string Contact { get => _Contact; set => _Contact = value; }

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
		public string SupplyId
		{
			set{ _supplyid=value;}
			get{return _supplyid;}
		}
		public string SalesmanId
		{
			set{ _salesmanid=value;}
			get{return _salesmanid;}
		}
		public string AttnId
		{
			set{ _attnid=value;}
			get{return _attnid;}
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
		public string caozy
		{
			set{ _caozy=value;}
			get{return _caozy;}
		}
		public string IsEnd
		{
			set{ _isend=value;}
			get{return _isend;}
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
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		#endregion Model

	}
}
