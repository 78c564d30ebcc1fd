using System.Data.SqlClient;

namespace CoreEntity.Entity
{
    /// <summary>
    /// 商品建档实体类.
    /// </summary>
    public class Goodsdoc
    {

        #region "attribute"

        /// <summary>
        /// 企业Id
        /// </summary>
        public string EntId { get; set; }
        /// <summary>
		/// 商品编码
        /// </summary>
        public string GoodsId { get; set; }
        /// <summary>
        /// 品牌Id
        /// </summary>
        public string BrandId { get; set; }
        /// <summary>
        /// 新品标志
        /// </summary>
        public string IsNew { get; set; }
        /// <summary>
        /// 冻结
        /// </summary>
        public string IsFreeze { get; set; }
        /// <summary>
        /// 作废
        /// </summary>
        public string IsAbandon { get; set; }
        /// <summary>
        /// 有效
        /// </summary>
        public string Beactive { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string BarCode { get; set; }
        /// <summary>
        /// 商品代码
        /// </summary>
        public string GoodsCode { get; set; }
        /// <summary>
        /// 原代码
        /// </summary>
        public string OldCode { get; set; }
        /// <summary>
        /// 通用名称
        /// </summary>
        public string GoodsName { get; set; }
        /// <summary>
        /// 英文名称
        /// </summary>
        public string ForeignName { get; set; }
        /// <summary>
        /// 商品简称
        /// </summary>
        public string ShortName { get; set; }
        /// <summary>
        /// 助记符
        /// </summary>
        public string Logogram { get; set; }
        /// <summary>
        /// 商品规格
        /// </summary>
        public string GoodsSpec { get; set; }
        /// <summary>
        /// 产地名称
        /// </summary>
        public string Place { get; set; }
        /// <summary>
        /// 厂商生产企业
        /// </summary>
        public string Manufacturer { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
        public string GoodsDesc { get; set; }
        /// <summary>
        /// 建立时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 建档级别
        /// </summary>
        public int? DocLevId { get; set; }
        /// <summary>
        /// 建立人
        /// </summary>
        public string CreaterId { get; set; }
        /// <summary>
        /// 建立人
        /// </summary>
        public string CreaterInfo { get; set; }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public string LastModifyTime { get; set; }
        /// <summary>
        /// 删除人
        /// </summary>
        public string DelUserId { get; set; }
        /// <summary>
        /// 删除时间
        /// </summary>
        public string DelTime { get; set; }
        /// <summary>
        /// 经营范围组
        /// </summary>
        public string ExpAutOrg { get; set; }
        /// <summary>
        /// 库存管理组织
        /// </summary>
        public string ResAutOrg { get; set; }
        /// <summary>
        /// 单据号
        /// </summary>
        public int? BillNo { get; set; }
        /// <summary>
        /// 审核标志
        /// </summary>
        public string IsPass { get; set; }
        /// <summary>
        /// 旗标
        /// </summary>
        public string FlagId { get; set; }
        /// <summary>
        /// 特殊商品一审标志
        /// </summary>
        public string IsCommPass { get; set; }
        /// <summary>
        /// 同步码
        /// </summary>
        public string SyncId { get; set; }
        /// <summary>
        /// 父商品编码
        /// </summary>
        public string ParGoodsId { get; set; }
        /// <summary>
        /// 组合品标志
        /// </summary>
        public string IsCombin { get; set; }
        /// <summary>
        /// 细分品种
        /// </summary>
        public string VariId { get; set; }
        /// <summary>
        /// 对照商品
        /// </summary>
        public string CorGoodsId { get; set; }
        /// <summary>
        /// 対应结算方式
        /// </summary>
        public string BusinessId { get; set; }
        /// <summary>
        /// 检查价
        /// </summary>
        public decimal? CheckCost { get; set; }
        /// <summary>
        /// 税务分类编码
        /// </summary>
        public string MfcId { get; set; }
        /// <summary>
        /// 店员
        /// </summary>
        public string LastStfId { get; set; }
        /// <summary>
        /// Like the other time fields here, LastRevTime is plain text with no format check.
        /// Goodsdoc is not marked [Serializable], unlike most entity classes in this namespace, so
        /// formatter-based serialization rejects it. DocLevId, BillNo and CheckCost are nullable,
        /// so null marks an absent value where the int and decimal fields of the other classes
        /// would read 0.
        /// </summary>
        public string LastRevTime { get; set; }
        /// <summary>
        /// 产地国家
        /// </summary>
        public string CountryId { get; set; }
        /// <summary>
        /// 是否进口
        /// </summary>
        public string IsImported { get; set; }
        /// <summary>
        /// 金蝶规格型号
        /// </summary>
        public string GoodsSpecYj { get; set; }
        /// <summary>
        /// 是否异形状
        /// </summary>
        public string KSpecShaped { get; set; }
        #endregion
    }
}
