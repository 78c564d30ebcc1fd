/*
 * Holds one department record as a serializable bag of values: each upper-case property reads and
 * writes a same-named lower-case private field, with no checks or conversions. Almost everything
 * is a string, including times and flags, so the code that fills the object decides the formats.
 * Only DOCLEVID and BIANZH are ints, and they read 0 until assigned. Several names, such as ENTID,
 * DOCLEVID, CREATERID, EXPAUTORG, RESAUTORG and SYNCID, match members of ContactDoc, but no code
 * here links the two types.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// [Serializable] makes the private fields the serialized form, so renaming or retyping one
	/// changes how previously serialized data maps back onto the object.
	/// </summary>
	[Serializable]
	public class DeptDoc
	{
		public DeptDoc()
		{}
		#region Model
		/// <summary>
		/// Backing fields follow property order; each is the property name lower-cased with an
		/// underscore prefix, e.g. DEPTID uses _deptid.
		/// </summary>
		private string _deptid;
		private string _orgid;
		private string _catcode;
		private string _deptcode;
		private string _department;
		private string _foreignname;
		private string _logogram;
		private string _templetid;
		private string _deptinfo;
		private string _duty;
		private string _telephone;
		private string _fax;
		private string _email;
		private string _remark;
		private string _depdesc;
		private string _beactive;
		private string _lastmodifytime;
		private string _createtime;
		private int _doclevid;
		private string _createrid;
		private string _createrinfo;
		private string _deltime;
		private string _deluserid;
		private string _directorid;
		private string _entid;
		/// <summary>
		/// _bianzh is an int, so zero and negative values are stored unchanged, and 0 is also what
		/// an unset instance reports.
		/// </summary>
		private int _bianzh;
		private string _depttype;
		/// <summary>
		/// _superior is a string like _deptid, and nothing checks what it refers to.
		/// </summary>
		private string _superior;
		private string _expautorg;
		private string _resautorg;
		private string _ispers;
		private string _currencyid;
		private string _istgxssp;
		private string _istgfwcp;
		private string _isopenmb;
		/// <summary>
		/// _gpsadd, _ing and _lat are strings; no numeric parsing or range check happens here, so
		/// any text is accepted.
		/// </summary>
		private string _gpsadd;
		private string _ing;
		private string _lat;
		private string _syncid;
		private string _isddfoffice;
		public string DEPTID
		{
			set{ _deptid=value;}
			get{return _deptid;}
		}
		public string ORGID
		{
			set{ _orgid=value;}
			get{return _orgid;}
		}
		public string CATCODE
		{
			set{ _catcode=value;}
			get{return _catcode;}
		}
		public string DEPTCODE
		{
			set{ _deptcode=value;}
			get{return _deptcode;}
		}
		public string DEPARTMENT
		{
			set{ _department=value;}
			get{return _department;}
		}
		public string FOREIGNNAME
		{
			set{ _foreignname=value;}
			get{return _foreignname;}
		}
		public string LOGOGRAM
		{
			set{ _logogram=value;}
			get{return _logogram;}
		}
		public string TEMPLETID
		{
			set{ _templetid=value;}
			get{return _templetid;}
		}
		public string DEPTINFO
		{
			set{ _deptinfo=value;}
			get{return _deptinfo;}
		}
		public string DUTY
		{
			set{ _duty=value;}
			get{return _duty;}
		}
		public string TELEPHONE
		{
			set{ _telephone=value;}
			get{return _telephone;}
		}
		public string FAX
		{
			set{ _fax=value;}
			get{return _fax;}
		}
		public string EMAIL
		{
			set{ _email=value;}
			get{return _email;}
		}
		public string REMARK
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		public string DEPDESC
		{
			set{ _depdesc=value;}
			get{return _depdesc;}
		}
		public string BEACTIVE
		{
			set{ _beactive=value;}
			get{return _beactive;}
		}
		public string LASTMODIFYTIME
		{
			set{ _lastmodifytime=value;}
			get{return _lastmodifytime;}
		}
		public string CREATETIME
		{
			set{ _createtime=value;}
			get{return _createtime;}
		}
		public int DOCLEVID
		{
			set{ _doclevid=value;}
			get{return _doclevid;}
		}
		public string CREATERID
		{
			set{ _createrid=value;}
			get{return _createrid;}
		}
		public string CREATERINFO
		{
			set{ _createrinfo=value;}
			get{return _createrinfo;}
		}
		public string DELTIME
		{
			set{ _deltime=value;}
			get{return _deltime;}
		}
		public string DELUSERID
		{
			set{ _deluserid=value;}
			get{return _deluserid;}
		}
		public string DIRECTORID
		{
			set{ _directorid=value;}
			get{return _directorid;}
		}
		public string ENTID
		{
			set{ _entid=value;}
			get{return _entid;}
		}
		public int BIANZH
		{
			set{ _bianzh=value;}
			get{return _bianzh;}
		}
		public string DEPTTYPE
		{
			set{ _depttype=value;}
			get{return _depttype;}
		}
		public string SUPERIOR
		{
			set{ _superior=value;}
			get{return _superior;}
		}
		public string EXPAUTORG
		{
			set{ _expautorg=value;}
			get{return _expautorg;}
		}
		public string RESAUTORG
		{
			set{ _resautorg=value;}
			get{return _resautorg;}
		}
		public string ISPERS
		{
			set{ _ispers=value;}
			get{return _ispers;}
		}
		public string CURRENCYID
		{
			set{ _currencyid=value;}
			get{return _currencyid;}
		}
		public string ISTGXSSP
		{
			set{ _istgxssp=value;}
			get{return _istgxssp;}
		}
		public string ISTGFWCP
		{
			set{ _istgfwcp=value;}
			get{return _istgfwcp;}
		}
		public string ISOPENMB
		{
			set{ _isopenmb=value;}
			get{return _isopenmb;}
		}
		public string GPSADD
		{
			set{ _gpsadd=value;}
			get{return _gpsadd;}
		}
		public string ING
		{
			set{ _ing=value;}
			get{return _ing;}
		}
		public string LAT
		{
			set{ _lat=value;}
			get{return _lat;}
		}
		public string SYNCID
		{
			set{ _syncid=value;}
			get{return _syncid;}
		}
		/// <summary>
		/// ISDDFOFFICE, like the other IS-prefixed properties, is a string rather than a bool, so
		/// null and an empty string are both possible values alongside whatever flags callers use.
		/// </summary>
		public string ISDDFOFFICE
		{
			set{ _isddfoffice=value;}
			get{return _isddfoffice;}
		}
		#endregion Model

	}
}
