/*
 * Pairs an int BillNo with an int ShipmentId and adds an int IsDelete marker and a DateTime
 * creation time, as plain serializable properties.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class PurShipmentOrderDT
    {
        private int _billno;
        public int BillNo
        {
            get
            {
                return _billno;
            }
            set
            {
                _billno = value;
            }
        }

        private int _shipmentid;
        public int ShipmentId
        {
            get
            {
                return _shipmentid;
            }
            set
            {
                _shipmentid = value;
            }
        }

        /// <summary>
        /// Int rather than bool, so any value is accepted; a new object reads 0.
        /// </summary>
        private int _isdelete;
        public int IsDelete
        {
            get
            {
                return _isdelete;
            }
            set
            {
                _isdelete = value;
            }
        }

        /// <summary>
        /// DateTime is a value type, so an unset CreationTime reads DateTime.MinValue, not null.
        /// </summary>
        private DateTime _creationtime;
        public DateTime CreationTime
        {
            get
            {
                return _creationtime;
            }
            set
            {
                _creationtime = value;
            }
        }
    }
}
