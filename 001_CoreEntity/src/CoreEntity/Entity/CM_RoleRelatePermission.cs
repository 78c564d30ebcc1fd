/*
 * Plain data holder pairing a RoleId with a ModuleId, the same id names used by CM_Role and
 * CM_Permission, under its own RoleModuleId.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class CM_RoleRelatePermission
    {
        private string _RoleModuleId;
        private string _RoleId;
        private string _ModuleId;
        public CM_RoleRelatePermission() { }
        public string RoleModuleId { get { return _RoleModuleId; } set { _RoleModuleId = value; } }
        public string RoleId { get { return _RoleId; } set { _RoleId = value; } }
        public string ModuleId { get { return _ModuleId; } set { _ModuleId = value; } }
    }
}
