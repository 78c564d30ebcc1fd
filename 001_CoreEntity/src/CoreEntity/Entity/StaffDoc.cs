/*
 * Holds one staff member's record as a flat, mutable set of private fields. Each field is exposed
 * through a plain get/set property with no checks, conversion or defaulting. Most values,
 * including dates, phone numbers and Y/N-style flags, are kept as strings exactly as assigned. A
 * few levels and counts are int. No property depends on another, so they can be set in any order,
 * and nothing here reads or writes a database.
 */
using System;

namespace CoreEntity.Entity
{
    /// <summary>
    /// Formatter-based serialization copies the private fields rather than the properties. Renaming
    /// or retyping a field therefore changes the serialized shape even when the property name stays
    /// the same.
    /// </summary>
    [Serializable]
    public class StaffDoc
    {

        /// <summary>
        /// Backing field for AccountPassWord. It is declared apart from the lower-case fields but,
        /// like them, is null until assigned.
        /// </summary>
        private string _AccountPassWord;
        /// <summary>
        /// Every string field starts as null, not empty. Callers comparing against "" or "N" must
        /// handle null first.
        /// </summary>
        private string  _staffid;
        private string  _userid;
        private string  _entid;
        private string  _isentcont;
        private string  _isorgcont;
        private string  _staffcode;
        private string  _staffname;
        private string  _foreignname;
        private string  _oldname;
        private string  _logogram;
        private string  _birthday;
        private string  _positions;
        private string  _userdesc;
        /// <summary>
        /// Because this is an int, an unset level reads as 0 and cannot be told apart from an
        /// explicit 0.
        /// </summary>
        private int  _importlevel;
        private string  _mobile;
        private string  _telephone;
        private string  _familyphone;
        private string  _email;
        private string  _idtype;
        private string  _idcard;
        private string  _isstation;
        private string  _bgdesc;
        private string  _workplace;
        private string  _favorite;
        private string  _beactive;
        private string  _gender;
        private string  _address;
        private string  _diploma;
        private string  _nativeplace;
        private string  _country;
        private string  _nation;
        private string  _faith;
        private string  _maritalstatus;
        private string  _clan;
        /// <summary>
        /// An int that defaults to 0. It is not checked against any list of levels.
        /// </summary>
        private int  _doclevid;
        private string  _createrid;
        private string  _createrinfo;
        private string  _createtime;
        private string  _deluserid;
        private string  _deltime;
        private string  _lastmodifytime;
        private string  _isentadmin;
        private string  _ruzhrq;
        private string  _zaizlx;
        private string  _startdate;
        private string  _enddate;
        private string  _lizlx;
        private string  _lizrq;
        private string  _speciality;
        private string  _degree;
        private string  _xuexmch;
        private string  _biyrq;
        private string  _canjgzrq;
        private string  _isjsy;
        private string  _zhjcx;
        private string  _jiaszh;
        private string  _shenlrq;
        private string  _attachid;
        private string  _postcode;
        private string  _ygzt;
        private string  _oldcode;
        private string  _keycert;
        private string  _islogin;
        private string  _expautorg;
        private string  _resautorg;
        private string  _issaleman;
        private string  _isprocurman;
        private string  _isware;
        private string  _isqa;
        private string  _ispickers;
        private string  _iscashier;
        private string  _isretail;
        private string  _isadmin;
        private string  _isallocate;
        private string  _educationid;
        private string  _isdoctor;
        private string  _isaunews;
        private string  _islock;
        private string  _certserialnum;
        private string  _isdriver;
        private string  _isdeliver;
        private string  _isreceman;
        private string  _telgroup;
        private string  _isqadir;
        private string  _techtitle;
        /// <summary>
        /// A whole-number count: fractions cannot be held, negatives are not rejected, and unset
        /// reads as 0.
        /// </summary>
        private int _prayears;
        private string  _vocqua;
        private string  _programid;
        private string  _superiorid;
        private string  _syncid;
        /// <summary>
        /// An int with default 0, stored as given with no range check.
        /// </summary>
        private int _mancat;
        private decimal _dedrateto;
        private string _bbsuserid;
        private int _indtype;
        private string _ind_acctid;
        private string _distcode;
        private string _k_istycg;

        /// <summary>
        /// The constructor does no work, so every field keeps its type default (null for strings, 0
        /// for numbers) until a setter runs.
        /// </summary>
        public StaffDoc()
        {
        }
#region 属性

        /// <summary>
        /// 系统人员编码
        /// </summary>
        public string STAFFID
        {
        	// Returns the stored value unchanged. The setter accepts any string, including null or
        	// empty, with no format check.
        	get { return _staffid; }
        	set { _staffid = value; }
        }
        /// <summary>
        /// 记录的人员登录帐号
        /// </summary>
        public string USERID
        {
        	// No link to STAFFID is kept. The two are set independently and never checked against
        	// each other.
        	get { return _userid; }
        	set { _userid = value; }
        }
        /// <summary>
        /// 系统企业编码
        /// </summary>
        public string ENTID
        {
        	get { return _entid; }
        	set { _entid = value; }
        }
        /// <summary>
        /// 是否禁止到企业情景中 [否] Y,N-N
        /// </summary>
        public string ISENTCONT
        {
        	// The N default in the comment is not applied by code. The value is null until set,
        	// and any string is accepted, not only Y or N.
        	get { return _isentcont; }
        	set { _isentcont = value; }
        }
        /// <summary>
        /// 是否禁止到组织情景 [否] Y,N-N
        /// </summary>
        public string ISORGCONT
        {
        	// Like ISENTCONT, this starts as null and takes any string. The N default is not
        	// enforced here.
        	get { return _isorgcont; }
        	set { _isorgcont = value; }
        }
        /// <summary>
        /// 职工编号
        /// </summary>
        public string STAFFCODE
        {
        	// No uniqueness or format rule is applied to the staff code.
        	get { return _staffcode; }
        	set { _staffcode = value; }
        }
        /// <summary>
        /// 职工姓名
        /// </summary>
        public string STAFFNAME
        {
        	// The name is stored verbatim, with no trimming or length limit.
        	get { return _staffname; }
        	set { _staffname = value; }
        }
        /// <summary>
        /// 英文姓名
        /// </summary>
        public string FOREIGNNAME
        {
        	get { return _foreignname; }
        	set { _foreignname = value; }
        }
        /// <summary>
        /// 曾用名
        /// </summary>
        public string OLDNAME
        {
        	get { return _oldname; }
        	set { _oldname = value; }
        }
        /// <summary>
        /// 拼音简码
        /// </summary>
        public string LOGOGRAM
        {
        	get { return _logogram; }
        	set { _logogram = value; }
        }
        /// <summary>
        /// 出生日期
        /// </summary>
        public string BIRTHDAY
        {
        	// Kept as a string, so no date parsing happens. An invalid or oddly formatted date
        	// passes through unchanged.
        	get { return _birthday; }
        	set { _birthday = value; }
        }
        /// <summary>
        /// 所属职务
        /// </summary>
        public string POSITIONS
        {
        	get { return _positions; }
        	set { _positions = value; }
        }
        /// <summary>
        /// 用户描述
        /// </summary>
        public string USERDESC
        {
        	get { return _userdesc; }
        	set { _userdesc = value; }
        }
        /// <summary>
        /// 登入级别权
        /// </summary>
        public int IMPORTLEVEL
        {
        	// Values outside any intended range are not rejected. 0 is both the default and a
        	// possible real level.
        	get { return _importlevel; }
        	set { _importlevel = value; }
        }
        /// <summary>
        /// 移动电话
        /// </summary>
        public string MOBILE
        {
        	// Phone numbers are plain strings, so leading zeros, spaces and separators are kept as
        	// given.
        	get { return _mobile; }
        	set { _mobile = value; }
        }
        /// <summary>
        /// 办公电话
        /// </summary>
        public string TELEPHONE
        {
        	// Held separately from MOBILE, FAMILYPHONE and TELGROUP. Setting one never changes the
        	// others.
        	get { return _telephone; }
        	set { _telephone = value; }
        }
        /// <summary>
        /// 家庭电话
        /// </summary>
        public string FAMILYPHONE
        {
        	get { return _familyphone; }
        	set { _familyphone = value; }
        }
        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string EMAIL
        {
        	// No address validation is done; any string is stored.
        	get { return _email; }
        	set { _email = value; }
        }
        /// <summary>
        /// 身份证件类型
        /// </summary>
        public string IDTYPE
        {
        	// IDTYPE and IDCARD are independent. Nothing ties a card number to its type or checks
        	// the pairing.
        	get { return _idtype; }
        	set { _idtype = value; }
        }
        /// <summary>
        /// 身份证件号码
        /// </summary>
        public string IDCARD
        {
        	get { return _idcard; }
        	set { _idcard = value; }
        }
        /// <summary>
        /// 是否站内用户 [否] Y,N-N
        /// </summary>
        public string ISSTATION
        {
        	// The documented N default is not applied, so the value is null until set.
        	get { return _isstation; }
        	set { _isstation = value; }
        }
        /// <summary>
        /// 备注,说明
        /// </summary>
        public string BGDESC
        {
        	get { return _bgdesc; }
        	set { _bgdesc = value; }
        }
        /// <summary>
        /// 工作地点
        /// </summary>
        public string WORKPLACE
        {
        	get { return _workplace; }
        	set { _workplace = value; }
        }
        /// <summary>
        /// 个人爱好
        /// </summary>
        public string FAVORITE
        {
        	get { return _favorite; }
        	set { _favorite = value; }
        }
        /// <summary>
        /// 启用状态
        /// </summary>
        public string BEACTIVE
        {
        	// A free string with no allowed-value check, so callers decide which values count as
        	// active.
        	get { return _beactive; }
        	set { _beactive = value; }
        }
        /// <summary>
        /// 性别
        /// </summary>
        public string GENDER
        {
        	// Stored as given; no set of codes is enforced.
        	get { return _gender; }
        	set { _gender = value; }
        }
        /// <summary>
        /// 住址
        /// </summary>
        public string ADDRESS
        {
        	get { return _address; }
        	set { _address = value; }
        }
        /// <summary>
        /// 文化程度
        /// </summary>
        public string DIPLOMA
        {
        	get { return _diploma; }
        	set { _diploma = value; }
        }
        /// <summary>
        /// 籍贯
        /// </summary>
        public string NATIVEPLACE
        {
        	get { return _nativeplace; }
        	set { _nativeplace = value; }
        }
        /// <summary>
        /// 国家
        /// </summary>
        public string COUNTRY
        {
        	get { return _country; }
        	set { _country = value; }
        }
        /// <summary>
        /// 民族
        /// </summary>
        public string NATION
        {
        	get { return _nation; }
        	set { _nation = value; }
        }
        /// <summary>
        /// 信仰
        /// </summary>
        public string FAITH
        {
        	get { return _faith; }
        	set { _faith = value; }
        }
        /// <summary>
        /// 婚姻状况
        /// </summary>
        public string MARITALSTATUS
        {
        	get { return _maritalstatus; }
        	set { _maritalstatus = value; }
        }
        /// <summary>
        /// 政治面貌
        /// </summary>
        public string CLAN
        {
        	get { return _clan; }
        	set { _clan = value; }
        }
        /// <summary>
        /// 机密级
        /// </summary>
        public int DOCLEVID
        {
        	// Defaults to 0, and any int is accepted.
        	get { return _doclevid; }
        	set { _doclevid = value; }
        }
        /// <summary>
        /// 创建人身份
        /// </summary>
        public string CREATERID
        {
        	get { return _createrid; }
        	set { _createrid = value; }
        }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CREATERINFO
        {
        	get { return _createrinfo; }
        	set { _createrinfo = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CREATETIME
        {
        	// CREATETIME, DELTIME and LASTMODIFYTIME are strings. Sorting or comparing them
        	// compares text, not time, unless callers parse them first.
        	get { return _createtime; }
        	set { _createtime = value; }
        }
        /// <summary>
        /// 操作人身份
        /// </summary>
        public string DELUSERID
        {
        	// Set independently of DELTIME; nothing here keeps the two in step.
        	get { return _deluserid; }
        	set { _deluserid = value; }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string DELTIME
        {
        	get { return _deltime; }
        	set { _deltime = value; }
        }
        /// <summary>
        /// 最后更新
        /// </summary>
        public string LASTMODIFYTIME
        {
        	// Not updated automatically when other properties change. Whoever modifies the record
        	// must set it.
        	get { return _lastmodifytime; }
        	set { _lastmodifytime = value; }
        }
        /// <summary>
        /// 是否企业管理员
        /// </summary>
        public string ISENTADMIN
        {
        	// Separate from ISADMIN. Neither flag is derived from the other.
        	get { return _isentadmin; }
        	set { _isentadmin = value; }
        }
        /// <summary>
        /// 入职日期
        /// </summary>
        public string RUZHRQ
        {
        	// Kept as a string with no date parsing.
        	get { return _ruzhrq; }
        	set { _ruzhrq = value; }
        }
        /// <summary>
        /// 在职类型
        /// </summary>
        public string ZAIZLX
        {
        	get { return _zaizlx; }
        	set { _zaizlx = value; }
        }
        /// <summary>
        /// STARTDATE and ENDDATE are plain strings with no ordering rule between them, so an end
        /// before the start is accepted.
        /// </summary>
        public string STARTDATE
        {
        	get { return _startdate; }
        	set { _startdate = value; }
        }
        /// <summary>
        /// Null until set, like the other strings.
        /// </summary>
        public string ENDDATE
        {
        	get { return _enddate; }
        	set { _enddate = value; }
        }
        /// <summary>
        /// 离职类型
        /// </summary>
        public string LIZLX
        {
        	get { return _lizlx; }
        	set { _lizlx = value; }
        }
        /// <summary>
        /// 离职日期
        /// </summary>
        public string LIZRQ
        {
        	// LIZRQ and RUZHRQ are independent strings, and no order between them is checked.
        	get { return _lizrq; }
        	set { _lizrq = value; }
        }
        /// <summary>
        /// 专业
        /// </summary>
        public string SPECIALITY
        {
        	get { return _speciality; }
        	set { _speciality = value; }
        }
        /// <summary>
        /// 学位
        /// </summary>
        public string DEGREE
        {
        	get { return _degree; }
        	set { _degree = value; }
        }
        /// <summary>
        /// 学校名称
        /// </summary>
        public string XUEXMCH
        {
        	get { return _xuexmch; }
        	set { _xuexmch = value; }
        }
        /// <summary>
        /// 毕业日期
        /// </summary>
        public string BIYRQ
        {
        	get { return _biyrq; }
        	set { _biyrq = value; }
        }
        /// <summary>
        /// 参加工作
        /// </summary>
        public string CANJGZRQ
        {
        	// Another date held as text, with no parsing or range check.
        	get { return _canjgzrq; }
        	set { _canjgzrq = value; }
        }
        /// <summary>
        /// 是否驾驶员N
        /// </summary>
        public string ISJSY
        {
        	// Separate from ISDRIVER. This class does not keep the two flags consistent.
        	get { return _isjsy; }
        	set { _isjsy = value; }
        }
        /// <summary>
        /// 职称资格等
        /// </summary>
        public string ZHJCX
        {
        	get { return _zhjcx; }
        	set { _zhjcx = value; }
        }
        /// <summary>
        /// 驾驶证号
        /// </summary>
        public string JIASZH
        {
        	// Stored whatever the ISJSY value is; no check ties them together.
        	get { return _jiaszh; }
        	set { _jiaszh = value; }
        }
        /// <summary>
        /// 审领日期
        /// </summary>
        public string SHENLRQ
        {
        	get { return _shenlrq; }
        	set { _shenlrq = value; }
        }
        /// <summary>
        /// 附件编码
        /// </summary>
        public string ATTACHID
        {
        	get { return _attachid; }
        	set { _attachid = value; }
        }
        /// <summary>
        /// 邮政编码
        /// </summary>
        public string POSTCODE
        {
        	get { return _postcode; }
        	set { _postcode = value; }
        }
        /// <summary>
        /// Stored and returned unchanged, and null until set.
        /// </summary>
        public string YGZT
        {
        	get { return _ygzt; }
        	set { _ygzt = value; }
        }
        /// <summary>
        /// 原职工号
        /// </summary>
        public string OLDCODE
        {
        	get { return _oldcode; }
        	set { _oldcode = value; }
        }
        /// <summary>
        /// Held as an opaque string, with no decoding or check here.
        /// </summary>
        public string KEYCERT
        {
        	get { return _keycert; }
        	set { _keycert = value; }
        }
        /// <summary>
        /// 允许登录企业
        /// </summary>
        public string ISLOGIN
        {
        	// Independent of ISLOCK. This class does not combine the two flags.
        	get { return _islogin; }
        	set { _islogin = value; }
        }
        /// <summary>
        /// 采购特种药品证书
        /// </summary>
        public string EXPAUTORG
        {
        	get { return _expautorg; }
        	set { _expautorg = value; }
        }
        /// <summary>
        /// 采购一项证
        /// </summary>
        public string RESAUTORG
        {
        	get { return _resautorg; }
        	set { _resautorg = value; }
        }
        /// <summary>
        /// 业务员?
        /// </summary>
        public string ISSALEMAN
        {
        	// The role flags from ISSALEMAN through ISALLOCATE are separate strings. One staff
        	// record can carry several roles at once, and no flag excludes another.
        	get { return _issaleman; }
        	set { _issaleman = value; }
        }
        /// <summary>
        /// 采购员?
        /// </summary>
        public string ISPROCURMAN
        {
        	get { return _isprocurman; }
        	set { _isprocurman = value; }
        }
        /// <summary>
        /// 库管
        /// </summary>
        public string ISWARE
        {
        	get { return _isware; }
        	set { _isware = value; }
        }
        /// <summary>
        /// QA
        /// </summary>
        public string ISQA
        {
        	get { return _isqa; }
        	set { _isqa = value; }
        }
        /// <summary>
        /// 拣货员
        /// </summary>
        public string ISPICKERS
        {
        	get { return _ispickers; }
        	set { _ispickers = value; }
        }
        /// <summary>
        /// 收银员
        /// </summary>
        public string ISCASHIER
        {
        	get { return _iscashier; }
        	set { _iscashier = value; }
        }
        /// <summary>
        /// 派药员
        /// </summary>
        public string ISRETAIL
        {
        	get { return _isretail; }
        	set { _isretail = value; }
        }
        /// <summary>
        /// 管理员
        /// </summary>
        public string ISADMIN
        {
        	// Separate from ISENTADMIN; the class never derives one from the other.
        	get { return _isadmin; }
        	set { _isadmin = value; }
        }
        /// <summary>
        /// 调配人员
        /// </summary>
        public string ISALLOCATE
        {
        	get { return _isallocate; }
        	set { _isallocate = value; }
        }
        /// <summary>
        /// 学历
        /// </summary>
        public string EDUCATIONID
        {
        	// Held as a string id, independent of the DIPLOMA and DEGREE text fields.
        	get { return _educationid; }
        	set { _educationid = value; }
        }
        /// <summary>
        /// 质量负责人
        /// </summary>
        public string ISDOCTOR
        {
        	get { return _isdoctor; }
        	set { _isdoctor = value; }
        }
        /// <summary>
        /// 审核员
        /// </summary>
        public string ISAUNEWS
        {
        	get { return _isaunews; }
        	set { _isaunews = value; }
        }
        /// <summary>
        /// 账号锁定
        /// </summary>
        public string ISLOCK
        {
        	// Only stored here. Setting it has no effect on ISLOGIN or BEACTIVE.
        	get { return _islock; }
        	set { _islock = value; }
        }
        /// <summary>
        /// 证书序列号
        /// </summary>
        public string CERTSERIALNUM
        {
        	// Not tied to KEYCERT by any check here.
        	get { return _certserialnum; }
        	set { _certserialnum = value; }
        }
        /// <summary>
        /// 是否司机
        /// </summary>
        public string ISDRIVER
        {
        	// Independent of ISJSY, ISDELIVER and ISRECEMAN.
        	get { return _isdriver; }
        	set { _isdriver = value; }
        }
        /// <summary>
        /// 是否发货人
        /// </summary>
        public string ISDELIVER
        {
        	get { return _isdeliver; }
        	set { _isdeliver = value; }
        }
        /// <summary>
        /// 是否运输员
        /// </summary>
        public string ISRECEMAN
        {
        	get { return _isreceman; }
        	set { _isreceman = value; }
        }
        /// <summary>
        /// 固定电话
        /// </summary>
        public string TELGROUP
        {
        	// A separate phone field with no link to TELEPHONE.
        	get { return _telgroup; }
        	set { _telgroup = value; }
        }
        public string ISQADIR
        {
        	// Stored and returned unchanged. It is independent of ISQA and ISDOCTOR.
        	get { return _isqadir; }
        	set { _isqadir = value; }
        }
        /// <summary>
        /// 职称
        /// </summary>
        public string TECHTITLE
        {
        	get { return _techtitle; }
        	set { _techtitle = value; }
        }
        /// <summary>
        /// 从业年限
        /// </summary>
        public int PRAYEARS
        {
        	// Any int is accepted, negatives included, and 0 is the default.
        	get { return _prayears; }
        	set { _prayears = value; }
        }
        /// <summary>
        /// 专业资格证书号
        /// </summary>
        public string VOCQUA
        {
        	get { return _vocqua; }
        	set { _vocqua = value; }
        }
        /// <summary>
        /// 患者档案维护
        /// </summary>
        public string PROGRAMID
        {
        	// Stored unchanged as a string.
        	get { return _programid; }
        	set { _programid = value; }
        }
        /// <summary>
        /// 上级用户ID
        /// </summary>
        public string SUPERIORID
        {
        	// Holds an id as a string. Nothing here checks that it exists or differs from USERID,
        	// so no existence or cycle check is made.
        	get { return _superiorid; }
        	set { _superiorid = value; }
        }
        /// <summary>
        /// 来源ID
        /// </summary>
        public string SYNCID
        {
        	// Stored unchanged, and null until set.
        	get { return _syncid; }
        	set { _syncid = value; }
        }
        public int MANCAT
        {
        	get { return _mancat; }
        	// The setter takes any int value.
        	set { _mancat = value; }
        }

        /// <summary>
        /// The expression-bodied accessors behave like the others: the value is stored and returned
        /// exactly as given.
        /// </summary>
        public string AccountPassWord
        {
            get => _AccountPassWord;
            set => _AccountPassWord = value;
        }

        #endregion
    }
}
