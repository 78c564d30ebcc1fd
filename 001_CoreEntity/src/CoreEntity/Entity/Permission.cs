/*
 * Carries one permission row and can turn a list of such rows into Menu objects. Plain fields back
 * read-write properties. RoleList and Roleids both hold role data but are separate, so setting one
 * does not change the other. Convert walks the input in order, builds one Menu per item from six
 * of its values, and turns the int Id and ParentId into strings. Sort, AuthType, the rule fields,
 * the role fields and the audit fields are not copied.
 */
using System;
using System.Collections.Generic;
using PublicLibrary.Model;

namespace CoreEntity.Entity
{
    [Serializable]
    public class Permission
    {
        public Permission()
        { }
        #region Model
        private int _id;
        private string _permissionname;
        private string _permissionurl;
        private string _authtype;
        private string _icon;
        /// <summary>
        /// Defaults to 0 when unset, and Convert passes that on as parentId "0".
        /// </summary>
        private int _parentid;
        private bool _isdelete;
        private int _creationperson;
        /// <summary>
        /// A DateTime field, not a string, so it holds DateTime.MinValue until set.
        /// </summary>
        private DateTime _creationdate;
        private int _lastmodifiedperson;
        private DateTime _lastmodified;
        /// <summary>
        /// Null until assigned. Code reading RoleList must allow for null on a fresh instance.
        /// </summary>
        private List<Role> _rolelist;
        private string _roleids;
        private string _PermissionRule;
        private string _PermissionRuleType;
        private int _sort;
        /// <summary>
        /// 
        /// </summary>
        public int Id
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string PermissionName
        {
            set { _permissionname = value; }
            get { return _permissionname; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string PermissionUrl
        {
            set { _permissionurl = value; }
            get { return _permissionurl; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string Icon
        {
            set { _icon = value; }
            get { return _icon; }
        }
        /// <summary>
        /// 
        /// </summary>
        public int ParentId
        {
            set { _parentid = value; }
            get { return _parentid; }
        }
        /// <summary>
        /// 
        /// </summary>
        public bool IsDelete
        {
            set { _isdelete = value; }
            get { return _isdelete; }
        }
        /// <summary>
        /// 
        /// </summary>
        public int CreationPerson
        {
            set { _creationperson = value; }
            get { return _creationperson; }
        }
        /// <summary>
        /// 
        /// </summary>
        public DateTime CreationDate
        {
            set { _creationdate = value; }
            get { return _creationdate; }
        }
        /// <summary>
        /// 
        /// </summary>
        public int LastModifiedPerson
        {
            set { _lastmodifiedperson = value; }
            get { return _lastmodifiedperson; }
        }
        /// <summary>
        /// 
        /// </summary>
        public DateTime LastModified
        {
            set { _lastmodified = value; }
            get { return _lastmodified; }
        }
        public List<Role> RoleList
        {
            set { _rolelist = value; }
            get { return _rolelist; }
        }
        /// <summary>
        /// 菜单关联的角色字符串
        /// </summary>
        public string Roleids { get => _roleids; set => _roleids = value; }
        public string AuthType { get => _authtype; set => _authtype = value; }

        /// <summary>
        /// The input must not be null, because the foreach would throw. An empty list returns an
        /// empty list. Output order matches input order, since each Menu is appended.
        /// </summary>
        public static IList<Menu> Convert(IList<Permission> permissions)
        {
            IList<Menu> menus = new List<Menu>();
            foreach (var item in permissions)
            {
                // For example, Id 12, ParentId 3 and PermissionName "Orders" give id "12",
                // parentId "3", and "Orders" for both name and permissionName. ToString is called
                // on PermissionName, so each item needs a non-null name.
                Menu menu = new Menu()
                {
                    icon = item.Icon,
                    id = item.Id.ToString(),
                    name = item.PermissionName,
                    url = item.PermissionUrl,
                    parentId = item.ParentId.ToString(),
                    permissionName = item.PermissionName.ToString()
                };
                menus.Add(menu);
            }
            return menus;
        }
        #endregion Model

        /// <summary>
        /// Declared after the region and not used by Convert.
        /// </summary>
        public int Sort { get => _sort; set => _sort = value; }
        public string PermissionRule { get => _PermissionRule; set => _PermissionRule = value; }
        public string PermissionRuleType { get => _PermissionRuleType; set => _PermissionRuleType = value; }
    }
}
