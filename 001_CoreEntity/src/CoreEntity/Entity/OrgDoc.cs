/*
 * Holds one organization record as a flat set of values with no behaviour: 83 private fields, each
 * read and written through a public property named after the field in capitals. Nothing is
 * validated, converted or derived between fields. Identifiers, flags, dates and times are all
 * strings, so their format is whatever the code filling the object writes. Only the fields
 * declared int or decimal hold numbers. A fresh instance has null strings and zero numbers, so a
 * reader cannot tell an unset number from a real 0. Because of [Serializable], runtime serializers
 * that work on fields record these private field names, so renaming a field changes the stored
 * shape even when the property name stays the same.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// Sys_4S
	/// </summary>
	[Serializable]
	public class OrgDoc
	{
		/// <summary>
		/// Parameterless and empty, so the type can be built with an object initializer or by any
		/// code that needs new OrgDoc(). Every field keeps its default until a setter runs.
		/// </summary>
		public OrgDoc()
		{}
        #region Model
		/// <summary>
		/// Null until assigned. Nothing here makes it unique, non-empty or trimmed, so any key rule
		/// has to be checked before the record is saved or compared.
		/// </summary>
		private string _orgid;
		/// <summary>
		/// Stored exactly as given, so "A1" and "a1 " remain two different values for any later
		/// comparison.
		/// </summary>
		private string _entid;
		private string _catcode;
		private string _orgno;
		private string _orgcode;
		private string _orgname;
		private string _foreignname;
		private string _logogram;
		private string _duty;
		private string _templetid;
		private string _address;
		private string _postcode;
		private string _contact;
		private string _telephone;
		private string _url;
		private string _fax;
		/// <summary>
		/// First int field. A record built without setting DOCLEVID returns 0 from the getter, the
		/// same as one set to 0 on purpose.
		/// </summary>
		private int _doclevid;
		private string _createrid;
		private string _createrinfo;
		/// <summary>
		/// Times are plain text here. Sorting them as strings only follows time order when every
		/// value uses the same fixed-width layout: "9:05" sorts after "10:00" as text.
		/// </summary>
		private string _createtime;
		/// <summary>
		/// Any text is accepted for this flag. A check against one literal treats null, other
		/// casing or other spellings as "not that value".
		/// </summary>
		private string _beactive;
		private string _lastmodifytime;
		/// <summary>
		/// _deltime and _deluserid are independent fields. Setting one does not set or clear the
		/// other.
		/// </summary>
		private string _deltime;
		private string _deluserid;
		private string _orgtype;
		private string _isbusiness;
		private string _email;
		private string _directorid;
		/// <summary>
		/// Accepts any int, including negatives, because no range check exists.
		/// </summary>
		private int _licensecount;
		private string _costorgid;
		private string _attachid;
		private string _joinorgid;
		private string _istally;
		private string _iscost;
		private string _financeorgid;
		private string _currencyid;
		private string _countryid;
		private string _iscorporate;
		/// <summary>
		/// Plain int with default 0. There is no enum or list of allowed values, so any int can be
		/// stored.
		/// </summary>
		private int _managemode;
		private string _zoneid;
		private string _isadm;
		private string _expautorg;
		private string _resautorg;
		private string _legalrep;
		private string _idcard;
		private string _ecotype;
		private string _opendate;
		private string _startdate;
		private string _enddate;
		private string _taxtype;
		/// <summary>
		/// A decimal keeps base-10 digits exactly, so 0.1 plus 0.2 stays 0.3 here, unlike with
		/// double.
		/// </summary>
		private decimal _shareper;
		private string _businesscont;
		private string _zhxid;
		private string _isorgalone;
		private string _taxno;
		private string _subbranch;
		/// <summary>
		/// Kept as text, so leading zeros survive: "007" stays "007", whereas an int would hold 7.
		/// </summary>
		private string _bankaccount;
		private string _arrschid;
		private string _eleccode;
		private string _introduce;
		/// <summary>
		/// _routeid and _routeorder are separate ints with default 0. Nothing keeps the order
		/// unique within a route.
		/// </summary>
		private int _routeid;
		private int _routeorder;
		/// <summary>
		/// A decimal and an int field with no relation enforced between them. Each must be set on
		/// its own.
		/// </summary>
		private decimal _xinded;
        private int _xindts;
		/// <summary>
		/// _area and _rent are independent decimals. Neither is computed from the other.
		/// </summary>
		private decimal _area;
		private decimal _rent;
		/// <summary>
		/// Treated like every other field. Nothing is marked [NonSerialized], so its value is
		/// written out whenever the object is serialized.
		/// </summary>
		private string _eleckeypass;
		private int _elecenttype;
		private string _gpsadd;
		/// <summary>
		/// _ing and _lat are text, so any numeric use needs parsing. Culture-dependent parsing of
		/// "31.5" gives different results under a culture that uses a comma as its decimal
		/// separator.
		/// </summary>
		private string _ing;
		private string _lat;
		private int _salevol;
		private string _isown;
		private string _ownurl;
		private string _iswh;
		private string _whorgid;
		private string _syncid;
		private string _citycodes;
		private string _isoto;
		private string _isbtb;
		private string _isonshop;
		/// <summary>
		/// Decimal with default 0. No upper or lower bound is applied when it is set.
		/// </summary>
		private decimal _maxstoramt;
		private string _orgcardid;
		/// <summary>
		/// 
		/// </summary>
		public string ORGID
		{
			// Every setter in this class stores the incoming reference as is, with no null check
			// or copy. Strings are immutable, so the stored value cannot change under the object
			// afterwards.
			set{ _orgid=value;}
			// Getters return the field directly, so reading twice without a set in between gives
			// the same value.
			get{return _orgid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ENTID
		{
			set{ _entid=value;}
			get{return _entid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string CATCODE
		{
			set{ _catcode=value;}
			get{return _catcode;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ORGNO
		{
			set{ _orgno=value;}
			get{return _orgno;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ORGCODE
		{
			set{ _orgcode=value;}
			get{return _orgcode;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ORGNAME
		{
			set{ _orgname=value;}
			get{return _orgname;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string FOREIGNNAME
		{
			set{ _foreignname=value;}
			get{return _foreignname;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string LOGOGRAM
		{
			set{ _logogram=value;}
			get{return _logogram;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string DUTY
		{
			set{ _duty=value;}
			get{return _duty;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string TEMPLETID
		{
			set{ _templetid=value;}
			get{return _templetid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ADDRESS
		{
			set{ _address=value;}
			get{return _address;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string POSTCODE
		{
			set{ _postcode=value;}
			get{return _postcode;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string CONTACT
		{
			set{ _contact=value;}
			get{return _contact;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string TELEPHONE
		{
			set{ _telephone=value;}
			get{return _telephone;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string URL
		{
			set{ _url=value;}
			get{return _url;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string FAX
		{
			set{ _fax=value;}
			get{return _fax;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public int DOCLEVID
		{
			// Stores any int. A negative value is kept as given.
			set{ _doclevid=value;}
			get{return _doclevid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string CREATERID
		{
			set{ _createrid=value;}
			get{return _createrid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string CREATERINFO
		{
			set{ _createrinfo=value;}
			get{return _createrinfo;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string CREATETIME
		{
			set{ _createtime=value;}
			get{return _createtime;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string BEACTIVE
		{
			set{ _beactive=value;}
			get{return _beactive;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string LASTMODIFYTIME
		{
			set{ _lastmodifytime=value;}
			get{return _lastmodifytime;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string DELTIME
		{
			set{ _deltime=value;}
			get{return _deltime;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string DELUSERID
		{
			set{ _deluserid=value;}
			get{return _deluserid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ORGTYPE
		{
			set{ _orgtype=value;}
			get{return _orgtype;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISBUSINESS
		{
			set{ _isbusiness=value;}
			get{return _isbusiness;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string EMAIL
		{
			set{ _email=value;}
			get{return _email;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string DIRECTORID
		{
			set{ _directorid=value;}
			get{return _directorid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public int LICENSECOUNT
		{
			set{ _licensecount=value;}
			get{return _licensecount;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string COSTORGID
		{
			set{ _costorgid=value;}
			get{return _costorgid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ATTACHID
		{
			set{ _attachid=value;}
			get{return _attachid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string JOINORGID
		{
			set{ _joinorgid=value;}
			get{return _joinorgid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISTALLY
		{
			set{ _istally=value;}
			get{return _istally;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISCOST
		{
			set{ _iscost=value;}
			get{return _iscost;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string FINANCEORGID
		{
			set{ _financeorgid=value;}
			get{return _financeorgid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string CURRENCYID
		{
			set{ _currencyid=value;}
			get{return _currencyid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string COUNTRYID
		{
			set{ _countryid=value;}
			get{return _countryid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISCORPORATE
		{
			set{ _iscorporate=value;}
			get{return _iscorporate;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public int MANAGEMODE
		{
			set{ _managemode=value;}
			get{return _managemode;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ZONEID
		{
			set{ _zoneid=value;}
			get{return _zoneid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISADM
		{
			set{ _isadm=value;}
			get{return _isadm;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string EXPAUTORG
		{
			set{ _expautorg=value;}
			get{return _expautorg;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string RESAUTORG
		{
			set{ _resautorg=value;}
			get{return _resautorg;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string LEGALREP
		{
			set{ _legalrep=value;}
			get{return _legalrep;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string IDCARD
		{
			set{ _idcard=value;}
			get{return _idcard;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ECOTYPE
		{
			set{ _ecotype=value;}
			get{return _ecotype;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string OPENDATE
		{
			set{ _opendate=value;}
			get{return _opendate;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string STARTDATE
		{
			set{ _startdate=value;}
			get{return _startdate;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ENDDATE
		{
			set{ _enddate=value;}
			get{return _enddate;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string TAXTYPE
		{
			set{ _taxtype=value;}
			get{return _taxtype;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public decimal SHAREPER
		{
			set{ _shareper=value;}
			get{return _shareper;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string BUSINESSCONT
		{
			set{ _businesscont=value;}
			get{return _businesscont;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ZHXID
		{
			set{ _zhxid=value;}
			get{return _zhxid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISORGALONE
		{
			set{ _isorgalone=value;}
			get{return _isorgalone;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string TAXNO
		{
			set{ _taxno=value;}
			get{return _taxno;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string SUBBRANCH
		{
			set{ _subbranch=value;}
			get{return _subbranch;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string BANKACCOUNT
		{
			set{ _bankaccount=value;}
			get{return _bankaccount;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ARRSCHID
		{
			set{ _arrschid=value;}
			get{return _arrschid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ELECCODE
		{
			set{ _eleccode=value;}
			get{return _eleccode;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string INTRODUCE
		{
			set{ _introduce=value;}
			get{return _introduce;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public int ROUTEID
		{
			set{ _routeid=value;}
			get{return _routeid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public int ROUTEORDER
		{
			set{ _routeorder=value;}
			get{return _routeorder;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public decimal XINDED
		{
			set{ _xinded=value;}
			get{return _xinded;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public int XINDTS
		{
			set{ _xindts=value;}
			get{return _xindts;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public decimal AREA
		{
			set{ _area=value;}
			get{return _area;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public decimal RENT
		{
			set{ _rent=value;}
			get{return _rent;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ELECKEYPASS
		{
			set{ _eleckeypass=value;}
			get{return _eleckeypass;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public int ELECENTTYPE
		{
			set{ _elecenttype=value;}
			get{return _elecenttype;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string GPSADD
		{
			set{ _gpsadd=value;}
			get{return _gpsadd;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ING
		{
			set{ _ing=value;}
			get{return _ing;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string LAT
		{
			set{ _lat=value;}
			get{return _lat;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public int SALEVOL
		{
			set{ _salevol=value;}
			get{return _salevol;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISOWN
		{
			set{ _isown=value;}
			get{return _isown;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string OWNURL
		{
			set{ _ownurl=value;}
			get{return _ownurl;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISWH
		{
			set{ _iswh=value;}
			get{return _iswh;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string WHORGID
		{
			set{ _whorgid=value;}
			get{return _whorgid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string SYNCID
		{
			set{ _syncid=value;}
			get{return _syncid;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string CITYCODES
		{
			set{ _citycodes=value;}
			get{return _citycodes;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISOTO
		{
			set{ _isoto=value;}
			get{return _isoto;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISBTB
		{
			set{ _isbtb=value;}
			get{return _isbtb;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ISONSHOP
		{
			set{ _isonshop=value;}
			get{return _isonshop;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public decimal MAXSTORAMT
		{
			set{ _maxstoramt=value;}
			get{return _maxstoramt;}
		}        
        /// <summary>
		/// 
		/// </summary>
		public string ORGCARDID
		{
			// Last property in the region. A new column needs both a private field and a matching
			// property placed here, or it will not be reachable from outside.
			set{ _orgcardid=value;}
			get{return _orgcardid;}
		}        
		#endregion Model
	}
}
