/*
 * Holds one flat row that joins a push record's creation time and account name with a goods line's
 * codes, names, brand, specification, maker, quantities, prices, feedback and remark. Every
 * property is a plain get/set over its own field, with no base class and no checks.
 */
using System;

namespace CoreEntity.Entity
{
    public class PushRecordExcel
    {
        /// <summary>
        /// Non-nullable, so a row with no creation time reads DateTime.MinValue.
        /// </summary>
        private DateTime _creationTime;
        private string _accountRealName;
        /// <summary>
        /// GoodsCode and BusinessCode use separate fields. Setting one does not fill the other,
        /// even though the inline comment on _BusinessCode also describes it as a goods code.
        /// </summary>
        private string _goodscode;
        private string _goodsname;
        private string _feedback;
        private decimal _storegapnum;
        private decimal _purchasetotalnum;
        /// <summary>
        /// ActPrice and PurPrice are independent decimals; neither is computed from the other or
        /// from the quantities.
        /// </summary>
        private decimal _actprice;
        private decimal _purprice;
        private string _BusinessCode;//商品编码
        private string _BrandName;//品牌
        private string _GoodsSpec;//规格
        private string _Manufacturer;//生产厂家
        private string _Remark;

        public DateTime CreationTime { get => _creationTime; set => _creationTime = value; }
        public string AccountRealName { get => _accountRealName; set => _accountRealName = value; }
        public string GoodsCode {
            get => _goodscode;
            set => _goodscode = value;
        }
        public string GoodsName {
            get => _goodsname;
            set => _goodsname = value;
        }
        public string Feedback {
            get => _feedback;
            set => _feedback = value;
        }
        public decimal StoreGapNum {
            get => _storegapnum;
            set => _storegapnum = value;
        }
        public decimal PurchaseTotalNum {
            get => _purchasetotalnum;
            set => _purchasetotalnum = value;
        }
        public decimal ActPrice {
            get => _actprice;
            set => _actprice = value;
        }
        public decimal PurPrice {
            get => _purprice;
            set => _purprice = value;
        }
        /// <summary>
        /// 商品编码
        /// </summary>
        public string BusinessCode { get => _BusinessCode; set => _BusinessCode = value; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string BrandName { get => _BrandName; set => _BrandName = value; }
        /// <summary>
        /// 规格
        /// </summary>
        public string GoodsSpec { get => _GoodsSpec; set => _GoodsSpec = value; }
        /// <summary>
        /// 生产厂家
        /// </summary>
        public string Manufacturer { get => _Manufacturer; set => _Manufacturer = value; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get => _Remark; set => _Remark = value; }
    }
}
