/*
 * Keeps one record's values in a serializable object whose properties each store and return a
 * single private field, with no checks and no links between fields. Only BillNo is an int, and it
 * reads 0 until set. All other fields are strings that read null when unassigned, including the
 * date, time and flag fields, which are kept as text rather than parsed.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// GspOutMT:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class GspOutMT
	{
		/// <summary>
		/// The empty constructor leaves every field at its default, so an instance can be filled
		/// through its property setters in any order.
		/// </summary>
		public GspOutMT()
		{}
		#region Model
		private int _billno;
		private string _entid;
		private string _billcode;
		private string _ruleid;
		private string _dates;
		private string _ontime;
		private string _sysdates;
		private string _clientid;
		private string _salesmanid;
		private string _acceptid;
		private string _inspectorid;
		private string _attnid;
		private string _deptid;
		private string _orgid;
		private string _caozy;
		private string _summaries;
		private string _remark;
		private string _isdone;
		private string _isqadone;
		private string _k_billcode;
		private string _source;

        /// <summary>
        /// These three fields carry trailing notes, but like the rest they are plain strings. The
        /// class never fills them itself or derives them from AcceptId, DeptId or any other id.
        /// </summary>
        private string _StaffName;                      //验收人姓名
        private string _Contact;                        //受订部门
        private string _OppContact;                     //送货人

        public string StaffName { get => _StaffName; set => _StaffName = value; }
        public string Contact { get => _Contact; set => _Contact = value; }
        public string OppContact { get => _OppContact; set => _OppContact = value; }
        /// <summary>
        /// BillNo is block-bodied while the three properties above are expression-bodied. Both
        /// forms give the same get and set behaviour.
        /// </summary>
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
		public string ClientId
		{
			set{ _clientid=value;}
			get{return _clientid;}
		}
		public string SalesmanId
		{
			set{ _salesmanid=value;}
			get{return _salesmanid;}
		}
		public string AcceptId
		{
			set{ _acceptid=value;}
			get{return _acceptid;}
		}
		public string InspectorId
		{
			set{ _inspectorid=value;}
			get{return _inspectorid;}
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
		public string IsDone
		{
			set{ _isdone=value;}
			get{return _isdone;}
		}
		public string IsQADone
		{
			set{ _isqadone=value;}
			get{return _isqadone;}
		}
		public string K_BillCode
		{
			set{ _k_billcode=value;}
			get{return _k_billcode;}
		}
		public string Source
		{
			set{ _source=value;}
			get{return _source;}
		}
		#endregion Model

	}
}
