/*
 * Plain data holder for one module: a ModuleId, its ParentModuleId and a ModuleCode, all strings
 * that stay null until set.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class CM_Permission
    {
        private string _ModuleId;
        private string _ParentModuleId;
        private string _ModuleCode;
        public CM_Permission() { }
        public string ModuleId { get { return _ModuleId; } set { _ModuleId = value; } }
        public string ParentModuleId { get { return _ParentModuleId; } set { _ParentModuleId = value; } }
        public string ModuleCode { get { return _ModuleCode; } set { _ModuleCode = value; } }
    }
}
