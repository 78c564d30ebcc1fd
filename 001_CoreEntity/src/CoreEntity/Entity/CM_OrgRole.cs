/*
 * Plain data holder linking an OrgId to a RoleId under its own OrgRoleId, with OrgName and
 * RoleName carried alongside as separate strings; the class does not keep names and ids
 * consistent.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class CM_OrgRole
    {
        private string _OrgRoleId;
        private string _OrgId;
        private string _RoleId;
        private string _OrgName;
        private string _RoleName;
        public CM_OrgRole() { }
        public string OrgRoleId { get { return _OrgRoleId; } set { _OrgRoleId = value; } }
        public string OrgId { get { return _OrgId; } set { _OrgId = value; } }
        public string RoleId { get { return _RoleId; } set { _RoleId = value; } }
        public string OrgName { get { return _OrgName; } set { _OrgName = value; } }
        public string RoleName { get { return _RoleName; } set { _RoleName = value; } }
    }
}
