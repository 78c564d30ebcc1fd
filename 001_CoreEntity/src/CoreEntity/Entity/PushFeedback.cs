/*
 * Defines the in-memory record for one supplier's feedback on a push, and an extended variant that
 * carries extra purchase and display fields. PushFeedback adds its own fields on top of
 * PushContactWithGoods. Every property is a plain get/set over one private field with no checks,
 * except UserId, which converts between string and int. UserId and PushAccountId read and write
 * the same field, so they are a string view and an int view of one number. PushFeedbackExt
 * inherits all of this and adds further fields that are independent of one another.
 */
using Newtonsoft.Json;
using System;

namespace CoreEntity.Entity
{
    /// <summary>
    /// Formatter-based serialization that honours this attribute writes the private fields by name,
    /// so renaming a backing field changes the serialized shape even when the property names stay
    /// the same. The base class must also be marked for such serialization to succeed.
    /// </summary>
    [Serializable]
    public class PushFeedback: PushContactWithGoods
    {
        #region Model
        private Guid _id;
        private Guid _pushrecordid;
        private string _feedback;
        private int _goodsnum;
        private string _entname;
        private int _creationperson;
        private DateTime _creationtime;
        private int _lastmodifiedperson;
        private DateTime _lastmodified;
        private bool _isdelete;
        private string _certino;
        /// <summary>
        /// Shared storage for both PushAccountId and UserId; writing through either one changes
        /// what the other returns.
        /// </summary>
        private int _pushaccountid;
        /// <summary>
        /// An int cannot be null, so an unset State reads 0, which the State summary treats as not
        /// yet fed back.
        /// </summary>
        private int _state;
        private int _iscomplete;
        /// <summary>
        /// Event times here are non-nullable DateTime, so an event that never happened reads
        /// DateTime.MinValue rather than null, unlike the nullable times on PushRecord.
        /// </summary>
        private DateTime _completetime;
        private int _hasorder;
        private DateTime _ordertime;
        private int _iscancel;
        private DateTime _canceltime;
        private DateTime _confirmpuchasetime;
        private DateTime _confirmordertime;
        private int _confirmpuchaser;
        private int _confirmorderperson;
        private DateTime _submittime;
        private int _submitperson;
        private int _cancelperson;
        private string _pushcode;
        private decimal _actprice;
        private string _ApprovalNo;
        private string _unit;
        private int _WmsMeas;
        /// <summary>
        /// 供货人姓名
        /// </summary>		
        private string _OppContact;
        /// <summary>
        /// 查询人姓名
        /// </summary>		
        private string _AccountRealName;

        private int _ReceiptMd;
        private int _CentPayMd;
        private string _OrgId;
        private string _DepId;
        /// <summary>
        /// Leaves every field at its default: Guid.Empty for the ids, null for strings, 0 for
        /// numbers, false for IsDelete and DateTime.MinValue for the times.
        /// </summary>
        public PushFeedback()
        { }
        /// <summary>
        /// 唯一编号
        /// </summary>
        public Guid Id
        {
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
        /// 反馈结果
        /// </summary>
        public string Feedback
        {
            set { _feedback = value; }
            get { return _feedback; }
        }
        /// <summary>
        /// 商品数
        /// </summary>
        public int GoodsNum
        {
            set { _goodsnum = value; }
            get { return _goodsnum; }
        }
        /// <summary>
        /// 反馈单位名称
        /// </summary>
        public string EntName
        {
            set { _entname = value; }
            get { return _entname; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public int CreationPerson
        {
            set { _creationperson = value; }
            get { return _creationperson; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreationTime
        {
            set { _creationtime = value; }
            get { return _creationtime; }
        }
        /// <summary>
        /// 最后修改人
        /// </summary>
        public int LastModifiedPerson
        {
            set { _lastmodifiedperson = value; }
            get { return _lastmodifiedperson; }
        }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime LastModified
        {
            set { _lastmodified = value; }
            get { return _lastmodified; }
        }
        /// <summary>
        /// 删除状态
        /// </summary>
        public bool IsDelete
        {
            set { _isdelete = value; }
            get { return _isdelete; }
        }
        /// <summary>
        /// 反馈机构证件号
        /// </summary>
        public string CertiNo
        {
            set { _certino = value; }
            get { return _certino; }
        }
        /// <summary>
        /// 供货人id
        /// </summary>
        public int PushAccountId
        {
            set { _pushaccountid = value; }
            get { return _pushaccountid; }
        }
        /// <summary>
        /// 供货人id
        /// </summary>
        public string UserId
        {
            // Convert.ToInt32 parses the string into the shared field. For example "42" stores 42,
            // a null string stores 0, "abc" throws FormatException and "3000000000" throws
            // OverflowException, which leaves the field unchanged.
            set { _pushaccountid = Convert.ToInt32(value); }
            // Formats the shared int, so after PushAccountId = 7 this returns "7", and an unset
            // record returns "0", never null.
            get { return _pushaccountid.ToString(); }
        }
        /// <summary>
        /// 状态，等于0或null表示未反馈，1表示已经反馈,100表示已明确不采购（采购人操作）
        /// </summary>
        public int State
        {
            set { _state = value; }
            get { return _state; }
        }
        /// <summary>
        /// 是否已完成
        /// </summary>
        public int IsComplete
        {
            // An int flag kept beside CompleteTime; nothing in this class sets one when the other
            // changes. HasOrder/OrderTime and IsCancel/CancelTime are paired the same way.
            set { _iscomplete = value; }
            get { return _iscomplete; }
        }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime CompleteTime
        {
            set { _completetime = value; }
            get { return _completetime; }
        }
        /// <summary>
        /// 是否已下单
        /// </summary>
        public int HasOrder
        {
            set { _hasorder = value; }
            get { return _hasorder; }
        }
        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime OrderTime
        {
            set { _ordertime = value; }
            get { return _ordertime; }
        }
        /// <summary>
        /// 是否已拒绝
        /// </summary>
        public int IsCancel
        {
            set { _iscancel = value; }
            get { return _iscancel; }
        }
        /// <summary>
        /// 拒绝时间
        /// </summary>
        public DateTime CancelTime
        {
            set { _canceltime = value; }
            get { return _canceltime; }
        }
        /// <summary>
        /// 采购人确认时间
        /// </summary>
        public DateTime ConfirmPuchaseTime
        {
            set { _confirmpuchasetime = value; }
            get { return _confirmpuchasetime; }
        }
        /// <summary>
        /// 采购单确认时间
        /// </summary>
        public DateTime ConfirmOrderTime
        {
            set { _confirmordertime = value; }
            get { return _confirmordertime; }
        }
        /// <summary>
        /// 采购人id
        /// </summary>
        public int ConfirmPuchaser
        {
            set { _confirmpuchaser = value; }
            get { return _confirmpuchaser; }
        }
        /// <summary>
        /// 采购单审核人
        /// </summary>
        public int ConfirmOrderPerson
        {
            set { _confirmorderperson = value; }
            get { return _confirmorderperson; }
        }
        /// <summary>
        /// 提交时间
        /// </summary>
        public DateTime SubmitTime
        {
            set { _submittime = value; }
            get { return _submittime; }
        }
        /// <summary>
        /// 提交人
        /// </summary>
        public int SubmitPerson
        {
            set { _submitperson = value; }
            get { return _submitperson; }
        }
        /// <summary>
        /// 拒绝人
        /// </summary>
        public int CancelPerson
        {
            set { _cancelperson = value; }
            get { return _cancelperson; }
        }
        /// <summary>
        /// No summary is given; PushCode is stored as given, and an unset value reads null.
        /// </summary>
        public string PushCode
        {
            set { _pushcode = value; }
            get { return _pushcode; }
        }

        /// <summary>
        /// 查询人姓名
        /// </summary>
        public string AccountRealName
        {
            get => _AccountRealName;
            set => _AccountRealName = value;
        }

        #endregion Model

        /// <summary>
        /// These members sit outside the Model region but behave like the properties above: plain
        /// get/set with no validation or conversion.
        /// </summary>
        public int ReceiptMd { get => _ReceiptMd; set => _ReceiptMd = value; }
        public int CentPayMd { get => _CentPayMd; set => _CentPayMd = value; }
        public string DepId { get => _DepId; set => _DepId = value; }
        public string OrgId { get => _OrgId; set => _OrgId = value; }
        /// <summary>
        /// A decimal price stored exactly as assigned, with no rounding or range check, so a
        /// negative or zero value passes through unchanged.
        /// </summary>
        public decimal ActPrice { get => _actprice; set => _actprice = value; }
        public string ApprovalNo { get => _ApprovalNo; set => _ApprovalNo = value; }
        public string Unit { get => _unit; set => _unit = value; }
        public int WmsMeas { get => _WmsMeas; set => _WmsMeas = value; }
        public string OppContact { get => _OppContact; set => _OppContact = value; }
    }


    /// <summary>
    /// SerializableAttribute is not inherited, so this subclass is not marked serializable even
    /// though PushFeedback is.
    /// </summary>
    public class PushFeedbackExt:PushFeedback
    {
        private decimal _DiffHour;

        private DateTime _RequestDate;

        private string _PurName;

        private decimal _PrepayAmt;

        private string _IsPrepay;

        /// <summary>
        /// Independent of _IsPrepay: setting IsPrepayI to 1 leaves IsPrepay unchanged, and the
        /// reverse is also true. Callers must keep the two in step themselves.
        /// </summary>
        private int _IsPrepayI;

        /// <summary>
        /// 供货单位上次价格
        /// </summary>
        private decimal _LastSupPrice;

        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        private bool _isExpensive;

        private int _K_JsType;

        private string _StaffName;

        private string _ApprovalTo;

        private string _ApprovExpire;

        private string _BillCode;//连锁系统单号

        /// <summary>
        /// 连锁系统单号
        /// </summary>
        public string BillCode { get => _BillCode; set => _BillCode = value; }
        public string ApprovExpire { get => _ApprovExpire; set => _ApprovExpire = value; }
        public string ApprovalTo { get => _ApprovalTo; set => _ApprovalTo = value; }
        public string StaffName { get => _StaffName; set => _StaffName = value; }
        public int K_JsType { get => _K_JsType; set => _K_JsType = value; }

        /// <summary>
        /// 贵重药品
        /// </summary>
        public bool IsExpensive { get => _isExpensive; set => _isExpensive = value; }
        /// <summary>
        /// 供货单位上次价格
        /// </summary>
        public decimal LastSupPrice { get => _LastSupPrice; set => _LastSupPrice = value; }
        public int IsPrepayI { get => _IsPrepayI; set => _IsPrepayI = value; }
        public string IsPrepay { get => _IsPrepay; set => _IsPrepay = value; }
        public decimal PrepayAmt { get => _PrepayAmt; set => _PrepayAmt = value; }
        public string PurName { get => _PurName; set => _PurName = value; }
        public DateTime RequestDate { get => _RequestDate; set => _RequestDate = value; }
        /// <summary>
        /// Stored as given; this class does not derive it from RequestDate or from any other time
        /// field.
        /// </summary>
        public decimal DiffHour { get => _DiffHour; set => _DiffHour = value; }

    }
}
