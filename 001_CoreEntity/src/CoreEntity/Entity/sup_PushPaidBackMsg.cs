/*
 * Carries one message record: id and attachment strings, a decimal amount, an int counter and a
 * list of PurOrderDTEx items. All of these sit behind plain get/set properties. The class is
 * marked serializable, does no checks, and its list starts as null.
 */
using System;
using System.Collections.Generic;

namespace CoreEntity.Entity
{
    [Serializable]
    public class sup_PushPaidBackMsg
    {

        private string _refid;
        private string _attachid;
        private string _pictypeid;
        private string _picname;
        private string _entid;
        private string _k_onlyid;
        private string _k_contactid;
        private string _salemanid;
        private Decimal _jiesje;
        private int _rebillno;
		/// <summary>
		/// Starts as null, not as an empty list, so callers must assign a list before adding items.
		/// The setter stores the given reference.
		/// </summary>
		private List<PurOrderDTEx> orderdts;

        public sup_PushPaidBackMsg()
        {
        }
        #region 属性

        /// <summary>
        /// 单据编码
        /// </summary>
        public string REFID
        {
            get { return _refid; }
            set { _refid = value; }
        }
        /// <summary>
        /// 附件编码
        /// </summary>
        public string ATTACHID
        {
            get { return _attachid; }
            set { _attachid = value; }
        }
        /// <summary>
        /// 附件类型编码
        /// </summary>
        public string PICTYPEID
        {
            get { return _pictypeid; }
            set { _pictypeid = value; }
        }
        /// <summary>
        /// 附件名称
        /// </summary>
        public string PICNAME
        {
            get { return _picname; }
            set { _picname = value; }
        }
        /// <summary>
        /// 经营企业编码
        /// </summary>
        public string ENTID
        {
            get { return _entid; }
            set { _entid = value; }
        }
        /// <summary>
        /// 唯一码
        /// </summary>
        public string K_OnlyId
        {
            get { return _k_onlyid; }
            set { _k_onlyid = value; }
        }
        /// <summary>
        /// 联系人编码
        /// </summary>
        public string K_ContactId
        {
            get { return _k_contactid; }
            set { _k_contactid = value; }
        }
        /// <summary>
        /// 业务员编码
        /// </summary>
        public string SaleManId
        {
            get { return _salemanid; }
            set { _salemanid = value; }
        }
        /// <summary>
        /// A decimal amount with default 0; negatives are not rejected.
        /// </summary>
        public decimal JieSJE
        {
            get { return _jiesje; }
            set { _jiesje = value; }
        }
        /// <summary>
        /// An int with default 0, so an unset value and a real zero read the same.
        /// </summary>
        public int ReBillNo
        {
            get { return _rebillno; }
            set { _rebillno = value; }
        }

        /// <summary>
        /// Get returns the same list instance that is held, so changes made through it show up in
        /// this object.
        /// </summary>
        public List<PurOrderDTEx> Orderdts { get => orderdts; set => orderdts = value; }

        #endregion
    }
}
