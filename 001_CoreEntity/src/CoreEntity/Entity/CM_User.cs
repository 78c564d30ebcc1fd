/*
 * Plain data holder for a user: string ids plus login and display names, with get/set properties
 * and no logic.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class CM_User
    {
        private string _UserId;
        private string _OrgId;
        private string _LoginName;
        private string _UserName;
        /// <summary>
        /// _IsActive is a string, not a bool, so callers compare its text.
        /// </summary>
        private string _IsActive;

        public CM_User() { }
        public string UserId { get { return _UserId; } set { _UserId = value; } }
        public string OrgId { get { return _OrgId; } set { _OrgId = value; } }
        public string LoginName { get { return _LoginName; } set { _LoginName = value; } }
        public string UserName { get { return _UserName; } set { _UserName = value; } }
        public string IsActive { get { return _IsActive; } set { _IsActive = value; } }
    }
}
