/*
 * Describes one role: its name, a department id, remarks, a delete flag, audit person ids and
 * dates, and the list of permissions attached to it. Static string fields hold the table, key and
 * column names and are shared by every instance. All properties are plain get/set, and
 * PermissionList stays null until a caller assigns it.
 */
using System;
using System.Collections.Generic;

namespace CoreEntity.Entity
{
    [Serializable]
    public class Role
    {
        #region private

        private int _id;
        private string _rolename;
        private int _roledepartmentid;
        private string _roleremark;
        /// <summary>
        /// A bool delete flag that reads false for a new instance.
        /// </summary>
        private bool _isdelete;
        private int _creationperson;
        /// <summary>
        /// This type names it CreationDate, while the push types use CreationTime. Copying between
        /// them by property name will not match this field.
        /// </summary>
        private DateTime _creationdate;
        private int _lastmodifiedperson;
        private DateTime _lastmodified;

        #endregion

        #region 表和字段

        /// <summary>
        /// These are public static fields, not constants or readonly values. Assigning one in any
        /// code changes it for every use in the process.
        /// </summary>
        public static string tableName = "sup_Role";
        public static string primaryKey = "Id";
        public static string fieldRoleName = "RoleName";
        public static string fieldRoleCode = "RoleCode";

        #endregion

        #region 构造

        public Role()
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
        /// 角色名称
        /// </summary>
        public string RoleName
        {
            set { _rolename = value; }
            get { return _rolename; }
        }

        /// <summary>
        /// 角色类型标识
        /// </summary>
        public int RoleDepartmentId
        {
            set { _roledepartmentid = value; }
            get { return _roledepartmentid; }
        }

        /// <summary>
        /// 角色备注，说明信息
        /// </summary>
        public string RoleRemark
        {
            set { _roleremark = value; }
            get { return _roleremark; }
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

        /// <summary>
        /// Holds a reference, not a copy. Later changes to the list passed to the setter show up
        /// through PermissionList, and a role that was never assigned one returns null, so callers
        /// must check before iterating.
        /// </summary>
        private List<Permission> _permissionlist;

        public List<Permission> PermissionList
        {
            get
            {
                return
                    _permissionlist;
            }
            set
            {
                _permissionlist = value;
            }
        }
        #endregion
    }
}
