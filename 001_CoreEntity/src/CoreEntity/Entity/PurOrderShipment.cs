/*
 * Holds, for one purchase order number, an int Id and a group of k_ strings and decimals, ECShopId
 * and Remark whose names and types match members of PurOrderMT. Every member is a plain getter and
 * setter over a private field. PurShipmentOrderDT carries an int ShipmentId of the same type as Id
 * here.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class PurOrderShipment
    {
        /// <summary>
        /// Int identifier that reads 0 until a caller or loader sets it; nothing in this class
        /// assigns it.
        /// </summary>
        private int _id;
        public int Id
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
        /// Int32 like PurOrderMT.BillNo; nothing here checks that the number refers to an existing
        /// order.
        /// </summary>
        private Int32 _purorderbillno;
        public Int32 PurOrderBillNo
        {
            get
            {
                return _purorderbillno;
            }
            set
            {
                _purorderbillno = value;
            }
        }

        private String _k_isbh;
        public String k_isbh
        {
            get
            {
                return _k_isbh;
            }
            set
            {
                _k_isbh = value;
            }
        }

        /// <summary>
        /// Null until set; only stored, never formatted or checked here.
        /// </summary>
        private String _k_kdcode;
        public String k_kdcode
        {
            get
            {
                return _k_kdcode;
            }
            set
            {
                _k_kdcode = value;
            }
        }

        private String _k_qrdates;
        public String k_qrdates
        {
            get
            {
                return _k_qrdates;
            }
            set
            {
                _k_qrdates = value;
            }
        }

        private String _k_xspay;
        public String k_xspay
        {
            get
            {
                return _k_xspay;
            }
            set
            {
                _k_xspay = value;
            }
        }

        /// <summary>
        /// Decimal that reads 0m when unset, while the other k_ members here are strings that read
        /// null.
        /// </summary>
        private Decimal _k_pay;
        public Decimal k_pay
        {
            get
            {
                return _k_pay;
            }
            set
            {
                _k_pay = value;
            }
        }

        private String _k_isdz;
        public String k_isdz
        {
            get
            {
                return _k_isdz;
            }
            set
            {
                _k_isdz = value;
            }
        }

        private String _ecshopid;
        public String ECShopId
        {
            get
            {
                return _ecshopid;
            }
            set
            {
                _ecshopid = value;
            }
        }

        private String _k_issj;
        public String k_issj
        {
            get
            {
                return _k_issj;
            }
            set
            {
                _k_issj = value;
            }
        }

        /// <summary>
        /// Same name and string type as PurOrderMT.Remark.
        /// </summary>
        private String _remark;
        public String Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
            }
        }
    }
}
