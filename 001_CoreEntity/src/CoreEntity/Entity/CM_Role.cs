/*
 * Plain data holder for a role: string RoleId, RoleCode and RoleName with get/set properties and
 * no checks.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class CM_Role
    {
        private string _RoleId;
        private string _RoleCode;
        private string _RoleName;
        public CM_Role() { }
        public string RoleId { get { return _RoleId; } set { _RoleId = value; } }
        public string RoleCode { get { return _RoleCode; } set { _RoleCode = value; } }
        public string RoleName { get { return _RoleName; } set { _RoleName = value; } }
    }
}
