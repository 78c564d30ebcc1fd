/*
 * Carries stock and purchase-limit figures for one goods item: current stock, minimum, gap
 * quantity and push quantity, then a second block of supply totals, in-transit amount and supply
 * stock bounds. It also holds goods, brand, supplier and enterprise identifiers. Every property is
 * a plain get/set with no calculation between fields. Two field pairs differ only in letter case
 * (_stornum/_StorNum and _stormin/_StorMin). Each pair is separate storage, exposed as
 * StorNum/StorNum1 and StorMin/StorMin1.
 */
using System;

namespace CoreEntity.Entity
{
    /// <summary>
    /// V_Get_SettingsPurLowLimit:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class PushStorLimit
    {
        #region Model
        /// <summary>
        /// Backs StorNum. C# names are case-sensitive, so this field is distinct from _StorNum,
        /// which backs StorNum1.
        /// </summary>
        private decimal _stornum;
        private decimal _stormin;
        private string _goodsid;
        private string _goodscode;
        private string _goodsname;
        private decimal _storegapnum;
        private string _suppliersid;
        private string _businessid;
        private string _businesscode;
        private string _businessname;
        private string _brandname;
        private string _brandid;
        private string _entid;
        private string _goodsspec;
        private string _manufacturer;
        private string _goodscat;
        /// <summary>
        /// An int, so it holds whole numbers only. Copying it into a decimal PurPrice elsewhere
        /// widens implicitly. Copying a decimal into it needs an explicit cast that drops the
        /// fraction, so 12.9 becomes 12.
        /// </summary>
        private int _purprice;
        private decimal _purchasetotalnum;
        public PushStorLimit()
        { }
        /// <summary>
        /// 商品库存
        /// </summary>
        public decimal StorNum
        {
            set { _stornum = value; }
            get { return _stornum; }
        }
        /// <summary>
        /// No summary is given; this reads _stormin, not _StorMin, which backs StorMin1.
        /// </summary>
        public decimal StorMin
        {
            set { _stormin = value; }
            get { return _stormin; }
        }
        public string GoodsId
        {
            set { _goodsid = value; }
            get { return _goodsid; }
        }
        /// <summary>
        /// 商品编码
        /// </summary>
        public string GoodsCode
        {
            set { _goodscode = value; }
            get { return _goodscode; }
        }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string GoodsName
        {
            set { _goodsname = value; }
            get { return _goodsname; }
        }
        /// <summary>
        /// 库存上限
        /// </summary>
        public decimal StoreGapNum
        {
            set { _storegapnum = value; }
            get { return _storegapnum; }
        }
        public string SuppliersId
        {
            set { _suppliersid = value; }
            get { return _suppliersid; }
        }
        public string BusinessId
        {
            set { _businessid = value; }
            get { return _businessid; }
        }
        public string BusinessCode
        {
            set { _businesscode = value; }
            get { return _businesscode; }
        }
        public string BusinessName
        {
            set { _businessname = value; }
            get { return _businessname; }
        }
        /// <summary>
        /// 品牌
        /// </summary>
        public string BrandName
        {
            set { _brandname = value; }
            get { return _brandname; }
        }
        /// <summary>
        /// 品牌编码
        /// </summary>
        public string BrandId
        {
            set { _brandid = value; }
            get { return _brandid; }
        }
        /// <summary>
        /// 施药企业编码
        /// </summary>
        public string EntId
        {
            set { _entid = value; }
            get { return _entid; }
        }
        /// <summary>
        /// 规格
        /// </summary>
        public string GoodsSpec
        {
            set { _goodsspec = value; }
            get { return _goodsspec; }
        }
        /// <summary>
        /// 生产厂家
        /// </summary>
        public string Manufacturer
        {
            set { _manufacturer = value; }
            get { return _manufacturer; }
        }
        /// <summary>
        /// 商品分类
        /// </summary>
        public string GoodsCat
        {
            set { _goodscat = value; }
            get { return _goodscat; }
        }
        /// <summary>
        /// 采购价格
        /// </summary>
        public int PurPrice
        {
            set { _purprice = value; }
            get { return _purprice; }
        }
        /// <summary>
        /// 推送数量
        /// </summary>
        public decimal PurchaseTotalNum
        {
            set { _purchasetotalnum = value; }
            get { return _purchasetotalnum; }
        }

        /// <summary>
        /// These fields are declared after the first group of properties. Their position has no
        /// effect on behaviour; they back the properties that follow.
        /// </summary>
        private decimal _PurLowLimitMSupNum;

        private decimal _PurLowLimitTotalNum;

        private decimal _PurLowLimitMinNum;

        private decimal _StorNum;

        private decimal _TotalSupNum;

        private decimal _RoadNum;

        private decimal _StorMin;

        private decimal _StorMax;
        #endregion Model

        /// <summary>
        /// No summary is given; a plain decimal with no link to PurLowLimitMSupNum or
        /// PurLowLimitMinNum.
        /// </summary>
        public decimal PurLowLimitTotalNum { get => _PurLowLimitTotalNum; set => _PurLowLimitTotalNum = value; }

        /// <summary>
        /// 可采购总量
        /// </summary>
        public decimal StorNum1
        {
            // Reads _StorNum, not _stornum. After StorNum = 10 and StorNum1 = 4, StorNum still
            // returns 10 and StorNum1 returns 4.
            get => _StorNum;
            set => _StorNum = value;
        }

        /// <summary>
        /// 供货累计总量
        /// </summary>
        public decimal TotalSupNum
        {
            // Stored as given; nothing here sums it from RoadNum or any other field.
            get => _TotalSupNum;
            set => _TotalSupNum = value;
        }

        /// <summary>
        /// 供货在途总量
        /// </summary>
        public decimal RoadNum
        {
            get => _RoadNum;
            set => _RoadNum = value;
        }

        /// <summary>
        /// 供货库存下限
        /// </summary>
        public decimal StorMin1
        {
            // Reads _StorMin and is independent of StorMin. Nothing here checks that StorMin1 is
            // at or below StorMax.
            get => _StorMin;
            set => _StorMin = value;
        }

        /// <summary>
        /// 供货库存上限
        /// </summary>
        public decimal StorMax
        {
            // A plain decimal that defaults to 0 when unset.
            get => _StorMax;
            set => _StorMax = value;
        }

        /// <summary>
        /// 供货累计持续供货总量
        /// </summary>
        public decimal PurLowLimitMSupNum { get => _PurLowLimitMSupNum; set => _PurLowLimitMSupNum = value; }

        /// <summary>
        /// 供货累计评估周期供货总量
        /// </summary>
        public decimal PurLowLimitMinNum { get => _PurLowLimitMinNum; set => _PurLowLimitMinNum = value; }
    }
}
