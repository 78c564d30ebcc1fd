/*
 * Represents one push to a supplier account and its lifecycle: submission, purchaser confirmation,
 * order confirmation, ordering, completion and cancellation, each recorded as a person id and a
 * time. The event times are nullable, so an event that has not happened reads null. PushTime,
 * CreationTime and LastModified are non-nullable and read DateTime.MinValue when unset. Every
 * property is a plain get/set over one field. PushRecordExt adds two name fields.
 */
using System;

namespace CoreEntity.Entity
{
    /// <summary>
    /// PushRecord:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class PushRecord
    {
        #region Model
        private Guid _id;
        private DateTime _pushtime;
        /// <summary>
        /// Nullable, so "no feedback yet" is null here rather than a placeholder date.
        /// </summary>
        private DateTime? _pushfeedbacktime;
        private int _pushaccountid;
        /// <summary>
        /// An int flag with no link to CompleteTime; setting IsComplete to 1 does not fill in the
        /// time, and clearing it does not clear the time.
        /// </summary>
        private int _iscomplete;
        /// <summary>
        /// DateTime? here but DateTime on PushFeedback. Copying this value into PushFeedback needs
        /// .Value, which throws when null, or GetValueOrDefault(), which yields DateTime.MinValue.
        /// Copying the other way converts implicitly.
        /// </summary>
        private DateTime? _completetime;
        private int _hasorder;
        private DateTime? _ordertime;
        private int _iscancel;
        private DateTime? _canceltime;
        private string _remark;
        private int _creationperson;
        private DateTime _creationtime;
        private int _lastmodifiedperson;
        private DateTime _lastmodified;
        private DateTime? _confirmpuchasetime;
        private DateTime? _confirmordertime;
        private int _confirmpuchaser;
        private int _confirmorderperson;
        private DateTime? _submittime;
        private int _submitperson;
        private int _cancelperson;
        /// <summary>
        /// Per the State summary, 0 means normal and -1 means deleted. An unset record reads 0, so
        /// it counts as normal.
        /// </summary>
        private int _state;
        private string _pushcode;

        /// <summary>
        /// A string id, unlike the int person ids, so no numeric conversion happens when it is set.
        /// </summary>
        private string _contactid;

        /// <summary>
        /// Starts with Guid.Empty, null nullable times and strings, and 0 for every int.
        /// </summary>
        public PushRecord()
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
        /// 推送时间
        /// </summary>
        public DateTime PushTime
        {
            set { _pushtime = value; }
            get { return _pushtime; }
        }
        /// <summary>
        /// 推送反馈时间
        /// </summary>
        public DateTime? PushFeedBackTime
        {
            set { _pushfeedbacktime = value; }
            get { return _pushfeedbacktime; }
        }
        /// <summary>
        /// 推送账号id
        /// </summary>
        public int PushAccountId
        {
            set { _pushaccountid = value; }
            get { return _pushaccountid; }
        }
        /// <summary>
        /// 是否已完成
        /// </summary>
        public int IsComplete
        {
            set { _iscomplete = value; }
            get { return _iscomplete; }
        }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? CompleteTime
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
        public DateTime? OrderTime
        {
            set { _ordertime = value; }
            get { return _ordertime; }
        }
        /// <summary>
        /// 是否已取消
        /// </summary>
        public int IsCancel
        {
            set { _iscancel = value; }
            get { return _iscancel; }
        }
        /// <summary>
        /// 取消时间
        /// </summary>
        public DateTime? CancelTime
        {
            set { _canceltime = value; }
            get { return _canceltime; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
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
        /// 采购人确认时间
        /// </summary>
        public DateTime? ConfirmPuchaseTime
        {
            set { _confirmpuchasetime = value; }
            get { return _confirmpuchasetime; }
        }
        /// <summary>
        /// 采购单确认时间
        /// </summary>
        public DateTime? ConfirmOrderTime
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
        public DateTime? SubmitTime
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
        /// 取消人
        /// </summary>
        public int CancelPerson
        {
            set { _cancelperson = value; }
            get { return _cancelperson; }
        }
        /// <summary>
        /// 状态 0 或null为正常  -1为已删除
        /// </summary>
        public int State
        {
            set { _state = value; }
            get { return _state; }
        }
        public string PushCode
        {
            set { _pushcode = value; }
            get { return _pushcode; }
        }

        public string ContactId { get => _contactid; set => _contactid = value; }
        #endregion Model
    }
    /// <summary>
    /// Not marked serializable, because SerializableAttribute does not pass down from PushRecord.
    /// </summary>
    public class PushRecordExt: PushRecord
    {
        /// <summary>
        /// Both added names are plain strings that stay null until a caller sets them.
        /// </summary>
        private string _AccountRealName;

        private string _StaffName;
        public string StaffName { get => _StaffName; set => _StaffName = value; }
        public string AccountRealName { get => _AccountRealName; set => _AccountRealName = value; }
    }
}
