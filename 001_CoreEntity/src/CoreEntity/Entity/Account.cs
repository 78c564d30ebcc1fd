/*
 * Account data for one login: identity and profile strings, a numeric RoleId with its RoleName,
 * audit fields for creation and last change, and the last login time and address. The class has no
 * logic; each private field is exposed through a matching get/set property, and the constructor
 * leaves every field at its default value.
 */
using CoreEntity.BAL;
using System;
namespace CoreEntity.Entity
{
    [Serializable]
    public  class Account
    {
        private int _id;
        private string _wxopenid;
        private string _accountname;
        private string _accountpassword;
        private string _accountrealname;
        private string _accountphone;
        private string _accountheadpic;
        private string _accountnickname;
        private string _city;
        private string _address;
        /// <summary>
        /// _roleid is an int here while CM_Role.RoleId is a string, so values passed between the
        /// two need converting.
        /// </summary>
        private int _roleid;
        /// <summary>
        /// _isdelete starts false, so a new Account counts as not deleted until the flag is set.
        /// </summary>
        private bool _isdelete;
        private int _creationperson;
        /// <summary>
        /// _creationdate and _lastmodified are non-nullable DateTime, so an unset value reads
        /// DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _creationdate;
        private int _lastmodifiedperson;
        private DateTime _lastmodified;
        private string _purstaffid;
        private string _rolename;
        private string _staffName;  // PurStaffs员工名字
        private string _pk;  // PurStaffs员工主键
        /// <summary>
        /// _LastLoginTime is nullable, so it stays null until a login time is assigned.
        /// </summary>
        private DateTime? _LastLoginTime;
        private string _LastLoginIp;
        private string _Sup_OrgId;
        private string _creater;
        public Account() { }
        public int Id { get { return _id; } set { _id = value; } }
        public string WxOpenId { get { return _wxopenid; } set { _wxopenid = value; } }
        public string AccountName { get { return _accountname; } set { _accountname = value; } }
        public string AccountPassWord { get { return _accountpassword; } set { _accountpassword = value; } }
        public string AccountRealName { get { return _accountrealname; } set { _accountrealname = value; } }
        public string AccountPhone { get { return _accountphone; } set { _accountphone = value; } }
        public string AccountHeadPic { get { return _accountheadpic; } set { _accountheadpic = value; } }
        public string AccountNickName { get { return _accountnickname; } set { _accountnickname = value; } }
        public string City { get { return _city; } set { _city = value; } }
        public string Address { get { return _address; } set { _address = value; } }
        public int RoleId { get { return _roleid; } set { _roleid = value; } }
        public bool IsDelete { get { return _isdelete; } set { _isdelete = value; } }
        /// <summary>
        /// CreationPerson and LastModifiedPerson are int ids while Creater is a string; the class
        /// does not tie them together.
        /// </summary>
        public int CreationPerson { get { return _creationperson; } set { _creationperson = value; } }
        public DateTime CreationDate { get { return _creationdate; } set { _creationdate = value; } }
        public int LastModifiedPerson { get { return _lastmodifiedperson; } set { _lastmodifiedperson = value; } }
        public DateTime LastModified { get { return _lastmodified; } set { _lastmodified = value; } }
        /// <summary>
        /// PurStaffId, StaffName and Pk are separate string fields; none of them is filled from
        /// another.
        /// </summary>
        public string PurStaffId { get { return _purstaffid; } set { _purstaffid = value; } }
        public string RoleName { get=>_rolename; set=>_rolename=value; }
        public string Creater { get => _creater; set => _creater = value; }
        public string StaffName { get => _staffName; set => _staffName = value; }
        public string Pk { get => _pk; set => _pk = value; }
        public string LastLoginIp { get => _LastLoginIp; set => _LastLoginIp = value; }
        public DateTime? LastLoginTime { get => _LastLoginTime; set => _LastLoginTime = value; }
        public string Sup_OrgId { get => _Sup_OrgId; set => _Sup_OrgId = value; }
    }
}
