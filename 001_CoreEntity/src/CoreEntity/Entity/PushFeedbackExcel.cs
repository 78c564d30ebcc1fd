/*
 * Holds one flat row of feedback data: push identifiers, goods name, code, specification, maker
 * and approval number, purchase and supply prices, gap and push quantities, feedback text and a
 * remark. It has no base class and no serialization attribute. Every property is a plain get/set
 * over its own field, so unset strings stay null and unset numbers stay 0.
 */
using System;

namespace CoreEntity.Entity
{
    public class PushFeedbackExcel
    {
        #region Model
        private Guid _id;
        private Guid _pushrecordid;
        /// <summary>
        /// The property for this field is spelled Pushcode, which differs in case from PushCode on
        /// PushFeedback and PushRecord. Case-sensitive property-name matching will not pair them.
        /// </summary>
        private string _pushcode;//协议编号
        private string _goodsname;
        private string _goodscode;
        private string _GoodsSpec;//规格
        private string _Manufacturer;//生产厂家
        private string _ApprovalNo;//批准文号
        private string _businessname;
        /// <summary>
        /// PurPrice and ActPrice are separate decimals with no link between them. Either can be set
        /// without the other, and neither is rounded.
        /// </summary>
        private decimal _purprice;
        private decimal _actprice;
        /// <summary>
        /// A decimal quantity, so fractional amounts such as 2.5 are kept as given.
        /// </summary>
        private decimal _storegapnum;
        private decimal _purchasetotalnum;
        private string _feedback;
        /// <summary>
        /// Free text with no length or format check; an unset value reads null.
        /// </summary>
        private string _Remark;//供货方
        /// <summary>
        /// 唯一编号
        /// </summary>
        public Guid Id
        {
            // Reads Guid.Empty until a caller assigns a value.
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 进销存ID号应该为serverid
        /// </summary>
        public Guid PushRecordId
        {
            set { _pushrecordid = value; }
            get { return _pushrecordid; }
        }
        /// <summary>
        /// 协议编号
        /// </summary>
        public string Pushcode { get => _pushcode; set => _pushcode = value; }

        /// <summary>
        /// 商品
        /// </summary>
        public string GoodsName
        {
            set { _goodsname = value; }
            get { return _goodsname; }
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
        /// 生产厂家
        /// </summary>
        public string Manufacturer { get => _Manufacturer; set => _Manufacturer = value; }
        
        /// <summary>
        /// 批准文号
        /// </summary>
        public string ApprovalNo { get => _ApprovalNo; set => _ApprovalNo = value; }
        
        /// <summary>
        /// 规格
        /// </summary>
        public string GoodsSpec { get => _GoodsSpec; set => _GoodsSpec = value; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string BusinessName
        {
            set { _businessname = value; }
            get { return _businessname; }
        }
        /// <summary>
        /// 采购价格
        /// </summary>
        public decimal PurPrice {
            get => _purprice;
            set => _purprice = value;
        }

        /// <summary>
        ///供价
        /// </summary>
        public decimal ActPrice
        {
            get => _actprice;
            set => _actprice = value;
        }
        /// <summary>
        /// 库存上限
        /// </summary>
        public decimal StoreGapNum
        {
            set { _storegapnum = value; }
            get { return _storegapnum; }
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
        /// 反馈结果
        /// </summary>
        public string Feedback
        {
            set { _feedback = value; }
            get { return _feedback; }
        }
        /// <summary>
        /// 供货方
        /// </summary>
        public string Remark { get => _Remark; set => _Remark = value; }
        #endregion Model

    }
}
