/*
 * Plain data holder pairing an OrgId with a ModuleId under its own OrgManModuleId; all three are
 * strings, null until set, with no logic.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class CM_OrgManModule
    {
        private string _OrgId;
        private string _OrgManModuleId;
        private string _ModuleId;
        public CM_OrgManModule() { }
        public string OrgId { get { return _OrgId; } set { _OrgId = value; } }
        public string OrgManModuleId { get { return _OrgManModuleId; } set { _OrgManModuleId = value; } }
        public string ModuleId { get { return _ModuleId; } set { _ModuleId = value; } }
    }
}
