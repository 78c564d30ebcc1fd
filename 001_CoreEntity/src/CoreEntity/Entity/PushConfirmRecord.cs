/*
 * Holds a confirmation entry: its own Guid Id, the Guids of a push record and a feedback, a
 * confirm time, an int status and an int person, as plain serializable properties with no logic.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class PushConfirmRecord
    {
        /// <summary>
        /// Guid here while PurPlanMT and PurPlanDT keep PushRecordId as a string; Guid.ToString()
        /// gives the lower-case hyphenated format, so string comparisons against those members
        /// depend on them using that format.
        /// </summary>
        private Guid _pushrecordid;
        public Guid PushRecordId
        {
            get
            {
                return _pushrecordid;
            }
            set
            {
                _pushrecordid = value;
            }
        }

        private Guid _pushfeedbackid;
        public Guid PushFeedbackId
        {
            get
            {
                return _pushfeedbackid;
            }
            set
            {
                _pushfeedbackid = value;
            }
        }

        /// <summary>
        /// An unset ConfirmTime reads DateTime.MinValue, since DateTime is a value type.
        /// </summary>
        private DateTime _confirmtime;
        public DateTime ConfirmTime
        {
            get
            {
                return _confirmtime;
            }
            set
            {
                _confirmtime = value;
            }
        }

        private Guid _id;
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Int with no range check; any value is stored.
        /// </summary>
        private int _status;
        public int Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        /// <summary>
        /// Int, unlike the string person identifiers such as caozy on the plan and order headers.
        /// </summary>
        private int _confirmperson;
        public int ConfirmPerson
        {
            get
            {
                return _confirmperson;
            }
            set
            {
                _confirmperson = value;
            }
        }
    }
}
