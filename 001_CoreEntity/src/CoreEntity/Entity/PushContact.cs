/*
 * Carries a contact's identifiers, codes, phone numbers and salesman fields together with a goods
 * id, a supplier id and an int last price, each a plain property over a private field.
 * PushContactWithGoods repeats every member of this type, with LastPrice as a decimal there, and
 * adds goods detail.
 */
namespace CoreEntity.Entity
{
    /// <summary>
    /// Not marked Serializable, unlike PushContactWithGoods, so serializers that require the
    /// attribute reject this type.
    /// </summary>
    public class PushContact
    {

        /// <summary>
        /// A single string, so one object pairs a contact with one goods id.
        /// </summary>
        private string _goodsid;
        /// <summary>
        /// 商品标识
        /// </summary>
        public string GoodsId
        {
            get
            {
                return _goodsid;
            }
            set
            {
                _goodsid = value;
            }
        }

        private string _contactid;
        /// <summary>
        /// 往来单位
        /// </summary>
        public string ContactId
        {
            get
            {
                return _contactid;
            }
            set
            {
                _contactid = value;
            }
        }

        /// <summary>
        /// BusinessId, BusinessCode and BusinessName are separate strings; nothing here fills the
        /// code or name from the id.
        /// </summary>
        private string _businessid;
        public string BusinessId
        {
            get
            {
                return _businessid;
            }
            set
            {
                _businessid = value;
            }
        }

        private string _contact;
        public string Contact
        {
            get
            {
                return _contact;
            }
            set
            {
                _contact = value;
            }
        }

        /// <summary>
        /// ContactCode is independent of ContactId; both are stored as given.
        /// </summary>
        private string _contactcode;
        public string ContactCode
        {
            get
            {
                return _contactcode;
            }
            set
            {
                _contactcode = value;
            }
        }

        private string _mobile;
        /// <summary>
        /// 联系人
        /// </summary>
        public string Mobile
        {
            get
            {
                return _mobile;
            }
            set
            {
                _mobile = value;
            }
        }

        /// <summary>
        /// Telephone is a separate string from Mobile; neither is formatted or checked.
        /// </summary>
        private string _telephone;
        public string Telephone
        {
            get
            {
                return _telephone;
            }
            set
            {
                _telephone = value;
            }
        }

        private string _idcard;
        public string IdCard
        {
            get
            {
                return _idcard;
            }
            set
            {
                _idcard = value;
            }
        }

        /// <summary>
        /// String that reads null until set.
        /// </summary>
        private string _userid;
        public string UserId
        {
            get
            {
                return _userid;
            }
            set
            {
                _userid = value;
            }
        }

        private string _microinfo;
        /// <summary>
        /// 个性签名
        /// </summary>
        public string MicroInfo
        {
            get
            {
                return _microinfo;
            }
            set
            {
                _microinfo = value;
            }
        }

        private string _focusmicno;
        /// <summary>
        /// 微店店铺号
        /// </summary>
        public string FocusMicNo
        {
            get
            {
                return _focusmicno;
            }
            set
            {
                _focusmicno = value;
            }
        }

        /// <summary>
        /// Int here but decimal on PushContactWithGoods; copying that value in needs an explicit
        /// cast that drops the fraction, so 12.80m becomes 12.
        /// </summary>
        private int _lastprice;
        /// <summary>
        /// 最近一次采购价格
        /// </summary>
        public int LastPrice
        {
            get
            {
                return _lastprice;
            }
            set
            {
                _lastprice = value;
            }
        }

        /// <summary>
        /// String, the same type as SuppliersId on the order and plan headers.
        /// </summary>
        private string _suppliersid;
        public string SuppliersId
        {
            get
            {
                return _suppliersid;
            }
            set
            {
                _suppliersid = value;
            }
        }

        private string _businesscode;
        /// <summary>
        /// 业务员编码
        /// </summary>
        public string BusinessCode
        {
            get
            {
                return _businesscode;
            }
            set
            {
                _businesscode = value;
            }
        }

        private string _businessname;
        /// <summary>
        /// 业务员名称
        /// </summary>
        public string BusinessName
        {
            get
            {
                return _businessname;
            }
            set
            {
                _businessname = value;
            }
        }
    }
}
