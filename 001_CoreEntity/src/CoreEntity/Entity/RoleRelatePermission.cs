/*
 * Links one permission to a role and records a delete flag, audit person ids and dates. It also
 * holds two rule strings: one gives the data rule the permission controls, and the other gives the
 * type of object that rule applies to. All properties are plain get/set with no parsing or checks.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class RoleRelatePermission
    {
        #region private

        private int _id;
        private int _permissionid;
        private int _roleid;
        /// <summary>
        /// Reads false for a new instance.
        /// </summary>
        private bool _isdelete;
        private int _creationperson;
        private DateTime _creationdate;
        private int _lastmodifiedperson;
        private DateTime _lastmodified;

        /// <summary>
        /// Stored as raw text; this class does not parse or validate either rule string.
        /// </summary>
        private string _PermissionRule;//控制的数据规则
        private string _PermissionRuleType;//控制的数据规则应用对象类型
        /// <summary>
        /// A string, separate from the int RoleId. Setting RoleId = 5 leaves RelateId null until
        /// "5" or another id is assigned to it, and nothing here keeps the two in step.
        /// </summary>
        private string _RelateId;//角色ID或账户ID
        #endregion

        #region 构造

        /// <summary>
        /// Leaves the ids at 0, the strings null and the dates at DateTime.MinValue.
        /// </summary>
        public RoleRelatePermission()
        { }

        #endregion

        #region 属性

        /// <summary>
        /// 主键
        /// </summary>
        public int Id
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 权限ID
        /// </summary>
        public int PermissionId
        {
            set { _permissionid = value; }
            get { return _permissionid; }
        }
        /// <summary>
        /// 角色ID
        /// </summary>
        public int RoleId
        {
            set { _roleid = value; }
            get { return _roleid; }
        }
        /// <summary>
        /// 删除状态
        /// </summary>
        public bool IsDelete
        {
            set { _isdelete = value; }
            get { return _isdelete; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public int CreationPerson
        {
            set { _creationperson = value; }
            get { return _creationperson; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreationDate
        {
            set { _creationdate = value; }
            get { return _creationdate; }
        }
        /// <summary>
        /// 最后修改人
        /// </summary>
        public int LastModifiedPerson
        {
            set { _lastmodifiedperson = value; }
            get { return _lastmodifiedperson; }
        }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime LastModified
        {
            set { _lastmodified = value; }
            get { return _lastmodified; }
        }

        public string PermissionRule { get => _PermissionRule; set => _PermissionRule = value; }
        public string PermissionRuleType { get => _PermissionRuleType; set => _PermissionRuleType = value; }
        public string RelateId { get => _RelateId; set => _RelateId = value; }

        #endregion
    }
}
