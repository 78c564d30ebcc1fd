/*
 * Holds one contact record as a plain serializable bag of values. Each property has its own
 * private backing field; its setter stores the value unchanged and its getter returns it. No
 * member checks, converts or derives anything, so identifiers, dates, times and yes/no-style flags
 * go in and come out as raw strings, and any format rules belong to the code that fills the
 * object. Only a few members are numeric (one decimal and several ints), and they read as zero
 * until set. ContactDocExt builds on this type by adding a business name.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// [Serializable] lets field-based formatters such as BinaryFormatter copy the private fields
	/// below, so their names and types are part of the serialized shape. Renaming or retyping a
	/// field changes how previously serialized data maps back onto the object.
	/// </summary>
	[Serializable]
	public class ContactDoc
	{
		/// <summary>
		/// The empty parameterless constructor leaves every string null and every number zero.
		/// Callers and serializers can create a blank instance and then assign properties one by
		/// one.
		/// </summary>
		public ContactDoc()
		{}
		#region Model
		/// <summary>
		/// Backing fields come in the same order as the properties below; each is the property name
		/// lower-cased with a leading underscore, e.g. BusinessId is backed by _businessid.
		/// </summary>
		private string _contactid;
		private string _entid;
		private string _businessid;
		private string _groupid;
		private string _contactcode;
		private string _contact;
		private string _logogram;
		private string _idcard;
		private string _telephone;
		private string _fax;
		private string _mobile;
		private string _address;
		private string _postcode;
		private string _email;
		private string _birthday;
		private string _gender;
		private string _bgdesc;
		private string _favorite;
		private string _skill;
		private string _jiaszh;
		private string _shenlrq;
		private string _jshzhyxrq;
		private string _zhjcx;
		private string _xylevel;
		/// <summary>
		/// _koul is the only decimal in the record; like the ints below it starts at 0, so an unset
		/// value cannot be told apart from an explicit zero.
		/// </summary>
		private decimal _koul;
		private string _isyw;
		private string _ishy;
		private string _levelid;
		private string _isfreeze;
		private string _islsgk;
		private string _isfwdx;
		private string _directorid;
		private string _positions;
		private string _islxr;
		private string _quanzh;
		private string _jiechms;
		private string _gerfx;
		private string _beactive;
		/// <summary>
		/// _doclevid is an int, unlike most identifiers here, which are strings; 0 serves both as a
		/// real value and as the unset value.
		/// </summary>
		private int _doclevid;
		private string _createrid;
		private string _createrinfo;
		private string _remark;
		private string _lastmodifytime;
		private string _createtime;
		private string _deltime;
		private string _expautorg;
		private string _resautorg;
		private string _deluserid;
		private string _sources;
		/// <summary>
		/// _period and _contype are ints with no allowed range enforced, so a negative value such
		/// as -1 is stored exactly as given.
		/// </summary>
		private int _period;
		private string _isvalid;
		private string _busintype;
		private string _foreignname;
		private string _shortname;
		private string _conscert;
		private string _conscertdate;
		private string _consmandate;
		private int _contype;
		private string _conscope;
		private string _attachid;
		private string _qq;
		private string _fetionadd;
		private string _credulity;
		private string _microinfo;
		private string _consmanno;
		private string _bbsuserid;
		private int _shopid;
		private string _focusmicno;
		private string _userid;
		private string _iscrm;
		private string _isstudent;
		private string _ispatients;
		private string _firstorder;
		private string _ispickupman;
		private string _syncid;
		/// <summary>
		/// _agefrom and _ageto are separate ints and nothing orders them, e.g. AgeFrom 40 with
		/// AgeTo 30 is stored without complaint.
		/// </summary>
		private int _agefrom;
		private int _ageto;
		private string _isreceman;
		private string _introdid;
		private string _servmanid;
		/// <summary>
		/// _yearbirth is an int held apart from the string _birthday; setting one never updates the
		/// other, so the two can disagree.
		/// </summary>
		private int _yearbirth;
		private string _salemanid;
		private string _cusnatid;
		private string _cussubid;
		private string _issaledelegate;
		private string _isregister;
		/// <summary>
		/// ContactId is a string key, and ContactRelateAccount.ContactDocId is also a string, so
		/// the two can be compared without any conversion.
		/// </summary>
		public string ContactId
		{
			set{ _contactid=value;}
			get{return _contactid;}
		}
		public string EntId
		{
			set{ _entid=value;}
			get{return _entid;}
		}
		public string BusinessId
		{
			set{ _businessid=value;}
			get{return _businessid;}
		}
		public string GroupId
		{
			set{ _groupid=value;}
			get{return _groupid;}
		}
		public string ContactCode
		{
			set{ _contactcode=value;}
			get{return _contactcode;}
		}
		public string Contact
		{
			set{ _contact=value;}
			get{return _contact;}
		}
		public string Logogram
		{
			set{ _logogram=value;}
			get{return _logogram;}
		}
		public string IdCard
		{
			set{ _idcard=value;}
			get{return _idcard;}
		}
		public string Telephone
		{
			set{ _telephone=value;}
			get{return _telephone;}
		}
		public string Fax
		{
			set{ _fax=value;}
			get{return _fax;}
		}
		public string Mobile
		{
			set{ _mobile=value;}
			get{return _mobile;}
		}
		public string Address
		{
			set{ _address=value;}
			get{return _address;}
		}
		public string PostCode
		{
			set{ _postcode=value;}
			get{return _postcode;}
		}
		public string Email
		{
			set{ _email=value;}
			get{return _email;}
		}
		/// <summary>
		/// Birthday is a plain string and nothing parses it here, so text that is not a valid date
		/// is stored as given; any failure shows up only where other code parses it.
		/// </summary>
		public string Birthday
		{
			set{ _birthday=value;}
			get{return _birthday;}
		}
		public string Gender
		{
			set{ _gender=value;}
			get{return _gender;}
		}
		public string BgDesc
		{
			set{ _bgdesc=value;}
			get{return _bgdesc;}
		}
		public string Favorite
		{
			set{ _favorite=value;}
			get{return _favorite;}
		}
		public string Skill
		{
			set{ _skill=value;}
			get{return _skill;}
		}
		public string jiaszh
		{
			set{ _jiaszh=value;}
			get{return _jiaszh;}
		}
		public string shenlrq
		{
			set{ _shenlrq=value;}
			get{return _shenlrq;}
		}
		public string jshzhyxrq
		{
			set{ _jshzhyxrq=value;}
			get{return _jshzhyxrq;}
		}
		public string zhjcx
		{
			set{ _zhjcx=value;}
			get{return _zhjcx;}
		}
		public string xylevel
		{
			set{ _xylevel=value;}
			get{return _xylevel;}
		}
		public decimal koul
		{
			set{ _koul=value;}
            get { return _koul; }
		}
		public string isyw
		{
			set{ _isyw=value;}
			get{return _isyw;}
		}
		public string ishy
		{
			set{ _ishy=value;}
			get{return _ishy;}
		}
		public string LevelId
		{
			set{ _levelid=value;}
			get{return _levelid;}
		}
		/// <summary>
		/// IsFreeze, like the other Is-prefixed members, is a string rather than a bool, so it can
		/// hold null, an empty string or any text; every reader has to agree on which values it
		/// tests for.
		/// </summary>
		public string IsFreeze
		{
			set{ _isfreeze=value;}
			get{return _isfreeze;}
		}
		public string islsgk
		{
			set{ _islsgk=value;}
			get{return _islsgk;}
		}
		public string isfwdx
		{
			set{ _isfwdx=value;}
			get{return _isfwdx;}
		}
		public string DirectorId
		{
			set{ _directorid=value;}
			get{return _directorid;}
		}
		public string Positions
		{
			set{ _positions=value;}
			get{return _positions;}
		}
		public string islxr
		{
			set{ _islxr=value;}
			get{return _islxr;}
		}
		public string quanzh
		{
			set{ _quanzh=value;}
			get{return _quanzh;}
		}
		public string jiechms
		{
			set{ _jiechms=value;}
			get{return _jiechms;}
		}
		public string gerfx
		{
			set{ _gerfx=value;}
			get{return _gerfx;}
		}
		public string Beactive
		{
			set{ _beactive=value;}
			get{return _beactive;}
		}
		public int DocLevId
		{
			set{ _doclevid=value;}
			get{return _doclevid;}
		}
		public string CreaterId
		{
			set{ _createrid=value;}
			get{return _createrid;}
		}
		public string CreaterInfo
		{
			set{ _createrinfo=value;}
			get{return _createrinfo;}
		}
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		/// <summary>
		/// LastModifyTime, CreateTime and DelTime are strings too, and nothing fills them in
		/// automatically when other properties change; the caller sets them.
		/// </summary>
		public string LastModifyTime
		{
			set{ _lastmodifytime=value;}
			get{return _lastmodifytime;}
		}
		public string CreateTime
		{
			set{ _createtime=value;}
			get{return _createtime;}
		}
		public string DelTime
		{
			set{ _deltime=value;}
			get{return _deltime;}
		}
		public string ExpAutOrg
		{
			set{ _expautorg=value;}
			get{return _expautorg;}
		}
		public string ResAutOrg
		{
			set{ _resautorg=value;}
			get{return _resautorg;}
		}
		public string DelUserID
		{
			set{ _deluserid=value;}
			get{return _deluserid;}
		}
		public string Sources
		{
			set{ _sources=value;}
			get{return _sources;}
		}
		public int Period
		{
			set{ _period=value;}
			get{return _period;}
		}
		public string IsValid
		{
			set{ _isvalid=value;}
			get{return _isvalid;}
		}
		public string businType
		{
			set{ _busintype=value;}
			get{return _busintype;}
		}
		public string ForeignName
		{
			set{ _foreignname=value;}
			get{return _foreignname;}
		}
		public string ShortName
		{
			set{ _shortname=value;}
			get{return _shortname;}
		}
		public string ConsCert
		{
			set{ _conscert=value;}
			get{return _conscert;}
		}
		public string ConsCertDate
		{
			set{ _conscertdate=value;}
			get{return _conscertdate;}
		}
		public string ConsManDate
		{
			set{ _consmandate=value;}
			get{return _consmandate;}
		}
		public int ConType
		{
			set{ _contype=value;}
			get{return _contype;}
		}
		public string ConScope
		{
			set{ _conscope=value;}
			get{return _conscope;}
		}
		public string AttachId
		{
			set{ _attachid=value;}
			get{return _attachid;}
		}
		public string QQ
		{
			set{ _qq=value;}
			get{return _qq;}
		}
		public string FetionAdd
		{
			set{ _fetionadd=value;}
			get{return _fetionadd;}
		}
		public string credulity
		{
			set{ _credulity=value;}
			get{return _credulity;}
		}
		public string MicroInfo
		{
			set{ _microinfo=value;}
			get{return _microinfo;}
		}
		public string ConsManNo
		{
			set{ _consmanno=value;}
			get{return _consmanno;}
		}
		public string BbsUserId
		{
			set{ _bbsuserid=value;}
			get{return _bbsuserid;}
		}
		/// <summary>
		/// ShopId is an int while EntId, BusinessId and UserId are strings, so a shop value
		/// defaults to 0 rather than null.
		/// </summary>
		public int ShopId
		{
			set{ _shopid=value;}
			get{return _shopid;}
		}
		public string FocusMicNo
		{
			set{ _focusmicno=value;}
			get{return _focusmicno;}
		}
		public string UserId
		{
			set{ _userid=value;}
			get{return _userid;}
		}
		public string IsCrm
		{
			set{ _iscrm=value;}
			get{return _iscrm;}
		}
		public string IsStudent
		{
			set{ _isstudent=value;}
			get{return _isstudent;}
		}
		public string IsPatients
		{
			set{ _ispatients=value;}
			get{return _ispatients;}
		}
		public string FirstOrder
		{
			set{ _firstorder=value;}
			get{return _firstorder;}
		}
		public string IsPickUpMan
		{
			set{ _ispickupman=value;}
			get{return _ispickupman;}
		}
		public string SyncId
		{
			set{ _syncid=value;}
			get{return _syncid;}
		}
		public int AgeFrom
		{
			set{ _agefrom=value;}
			get{return _agefrom;}
		}
		public int AgeTo
		{
			set{ _ageto=value;}
			get{return _ageto;}
		}
		public string IsReceMan
		{
			set{ _isreceman=value;}
			get{return _isreceman;}
		}
		public string IntrodId
		{
			set{ _introdid=value;}
			get{return _introdid;}
		}
		public string ServManId
		{
			set{ _servmanid=value;}
			get{return _servmanid;}
		}
		public int YearBirth
		{
			set{ _yearbirth=value;}
			get{return _yearbirth;}
		}
		public string SaleManId
		{
			set{ _salemanid=value;}
			get{return _salemanid;}
		}
		public string CusNatId
		{
			set{ _cusnatid=value;}
			get{return _cusnatid;}
		}
		public string CusSubId
		{
			set{ _cussubid=value;}
			get{return _cussubid;}
		}
		public string IsSaleDelegate
		{
			set{ _issaledelegate=value;}
			get{return _issaledelegate;}
		}
		public string IsRegister
		{
			set{ _isregister=value;}
			get{return _isregister;}
		}
		#endregion Model

	}
}
