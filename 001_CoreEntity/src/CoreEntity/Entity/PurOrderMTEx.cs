/*
 * Adds display-name strings to the PurOrderMT order header, plus an Id recomputed on every read.
 */
using System;

namespace CoreEntity.Entity
{
    public class PurOrderMTEx : PurOrderMT
    {
        /// <summary>
        /// A new Guid string is generated on each get, so the value differs across reads and cannot
        /// be assigned.
        /// </summary>
        public string Id { get { return Guid.NewGuid().ToString(); } }

        private string _Contact;
        public string Contact
        {
            get { return _Contact; }
            set { _Contact = value; }
        }

        private string _AccountRealName;
        public string AccountRealName
        {
            get { return _AccountRealName; }
            set { _AccountRealName = value; }
        }

        private string _BusinessName;
        public string BusinessName
        {
            get { return _BusinessName; }
            set { _BusinessName = value; }
        }
        private string _StaffName;
        public string StaffName
        {
            get { return _StaffName; }
            set { _StaffName = value; }
        }
    }
}
