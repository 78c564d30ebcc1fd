/*
 * Extends the PurOrderDT order line with display strings for the contact, staff and goods, each a
 * plain settable property beside the inherited members. PurOrderMT keeps a list of these lines in
 * Orderdts, so an order header carries its lines with these extra fields. Id is computed on every
 * read rather than stored.
 */
using System;

//采购订单项修正(为了能从前台取到值).

namespace CoreEntity.Entity
{
    public class PurOrderDTEx : PurOrderDT
    {
        /// <summary>
        /// Auto-property with no hand-written backing field, unlike the members below; it reads
        /// null until assigned.
        /// </summary>
        public string k_kdcode { get; set; }
        
        /// <summary>
        /// Each read builds a new Guid string, so two reads of the same object return different
        /// values and nothing can assign it; a serializer writes whatever fresh value it gets on
        /// that pass.
        /// </summary>
        public string  Id { get { return Guid.NewGuid().ToString(); } }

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

        private string _GoodsName;
        public string GoodsName
        {
            get { return _GoodsName; }
            set { _GoodsName = value; }
        }

        private string _GoodsCode;
        public string GoodsCode
        {
            get { return _GoodsCode; }
            set { _GoodsCode = value; }
        }

        private string _GoodsSpec;
        public string GoodsSpec
        {
            get { return _GoodsSpec; }
            set { _GoodsSpec = value; }
        }

        private string _Manufacturer;
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set { _Manufacturer = value; }
        }
        private string _ApprovalNo;
        public string ApprovalNo
        {
            get { return _ApprovalNo; }
            set { _ApprovalNo = value; }
        }
    }
}
