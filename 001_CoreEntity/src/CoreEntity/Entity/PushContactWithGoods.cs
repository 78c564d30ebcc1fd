/*
 * Holds a contact together with one goods item: every member of PushContact, with LastPrice as a
 * decimal, plus a bill number, enterprise id, goods code, name, spec, manufacturer and brand,
 * purchase quantities and price, and salesman and counterpart ids. Every member is a plain
 * property over a private field; block-bodied and expression-bodied accessors behave the same.
 * ToString returns ContactId, so formatting the object yields its contact id.
 */
using System;

namespace CoreEntity.Entity
{
    /// <summary>
    /// Serializable, unlike PushContact; the attribute covers every field, including those behind
    /// expression-bodied properties.
    /// </summary>
    [Serializable]
    public class PushContactWithGoods
    {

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
        /// Decimal here but int on PushContact; decimal to int needs an explicit cast that
        /// truncates, while int to decimal converts implicitly.
        /// </summary>
        private decimal _lastprice;
        /// <summary>
        /// 最近一次采购价格
        /// </summary>
        public decimal LastPrice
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
        /// Int, the same type as PurOrderMT.BillNo and PurPlanMT.BillNo but narrower than the long
        /// PurPlanDT.BillNo.
        /// </summary>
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
        /// Same name and string type as EntId on the order and plan headers.
        /// </summary>
        private string _entid;
        public string EntId
        {
            get
            {
                return _entid;
            }
            set
            {
                _entid = value;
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
        /// <summary>
        /// GoodsCode and the goods fields after it are stored as given; nothing looks them up from
        /// GoodsId.
        /// </summary>
        private string _goodscode;
        /// <summary>
        /// 商品货号
        /// </summary>
        public string GoodsCode
        {
            get
            {
                return _goodscode;
            }
            set
            {
                _goodscode = value;
            }
        }

        private string _goodsname;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string GoodsName
        {
            get
            {
                return _goodsname;
            }
            set
            {
                _goodsname = value;
            }
        }

        private string _goodsspec;
        /// <summary>
        /// 包装规格
        /// </summary>
        public string GoodsSpec
        {
            get
            {
                return _goodsspec;
            }
            set
            {
                _goodsspec = value;
            }
        }

        private string _manufacturer;
        /// <summary>
        /// 制造商
        /// </summary>
        public string Manufacturer
        {
            get
            {
                return _manufacturer;
            }
            set
            {
                _manufacturer = value;
            }
        }

        /// <summary>
        /// BrandId and BrandName are separate; setting one leaves the other unchanged.
        /// </summary>
        private string _brandid;
        /// <summary>
        /// 品牌标识
        /// </summary>
        public string BrandId
        {
            get
            {
                return _brandid;
            }
            set
            {
                _brandid = value;
            }
        }

        private string _brandname;
        /// <summary>
        /// 品牌名称
        /// </summary>
        public string BrandName
        {
            get
            {
                return _brandname;
            }
            set
            {
                _brandname = value;
            }
        }

        /// <summary>
        /// Expression-bodied, but a plain getter and setter over _remark like the block-bodied
        /// members.
        /// </summary>
        private string _remark;
        public string Remark { get => _remark; set => _remark = value; }

        /// <summary>
        /// PurchaseTotalNum and StoreGapNum are decimals that start at 0m; neither is derived from
        /// the other or from LastPrice.
        /// </summary>
        private decimal _PurchaseTotalNum;
        private decimal _StoreGapNum;

        public decimal PurchaseTotalNum { get => _PurchaseTotalNum; set => _PurchaseTotalNum = value; }
        public decimal StoreGapNum { get => _StoreGapNum; set => _StoreGapNum = value; }
        private string _AccountPassword;

        public string AccountPassword { get => _AccountPassword; set => _AccountPassword = value; }
        /// <summary>
        /// PurPrice and LastPrice are two distinct decimals; assigning one does not update the
        /// other.
        /// </summary>
        private decimal _purprice;

        public decimal PurPrice { get => _purprice; set => _purprice = value; }
        /// <summary>
        /// Int, whereas SuppliersId above is a string, so comparing the two needs an explicit
        /// conversion.
        /// </summary>
        private int _k_contactspid;
        /// <summary>
        /// 联系人指定供应商标识
        /// </summary>
        public int K_ContactSpId { get => _k_contactspid; set => _k_contactspid = value; }

        /// <summary>
        /// SaleManId and OppContId match the names and string types on PurOrderMT.
        /// </summary>
        private string _saleManId;

        public string SaleManId { get => _saleManId; set => _saleManId = value; }
        private string _OppContId;

        public string OppContId { get => _OppContId; set => _OppContId = value; }

        /// <summary>
        /// Returns ContactId as is, so the result is null when no contact id is set, and callers
        /// that use it directly must allow for that.
        /// </summary>
        public override string ToString()
        {
            return this.ContactId;
        }
    }
}
