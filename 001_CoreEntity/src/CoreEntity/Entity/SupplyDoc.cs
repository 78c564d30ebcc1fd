/*
 * Holds one supplier record as a flat, mutable data object: private fields behind plain get/set
 * properties with no validation or conversion. Text, dates and flags are strings, counts and
 * levels are int, and one amount is decimal. Property names mix upper and lower case and differ
 * from the field names only in case. Any code that maps columns to properties by exact name must
 * match these spellings.
 */
using System;

namespace CoreEntity.Entity
{
    /// <summary>
    /// Formatter-based serialization copies the private fields, so field names and types define the
    /// serialized shape.
    /// </summary>
    [Serializable]
    public class SupplyDoc
    {

        /// <summary>
        /// String fields default to null and numeric fields to 0 until a setter runs.
        /// </summary>
        private string _suppliersid;
        private string _entid;
        private string _gysbh;
        private string _duikm;
        private int _jypzhs;
        private int _songhts;
        private decimal _xinded;
        private int _xindts;
        private string _jsfs;
        private int _doclevid;
        private string _createrid;
        private string _createrinfo;
        private string _deluserid;
        private string _createtime;
        private string _beactive;
        private string _deltime;
        private string _expautorg;
        private string _resautorg;
        private int _suppcate;
        private int _supplev;
        private string _isfirst;
        private string _dftaddress;
        private string _isabandon;
        private string _xukzh;
        private string _isgmp;
        private string _archno;
        private int _supctrltype;
        private string _apid;
        private string _isprocur;
        private string _lastmodifytime;
        private string _fkzc;
        private string _salemanid;
        private string _supptype;
        private string _eleccode;

        /// <summary>
        /// The constructor does nothing beyond leaving those defaults.
        /// </summary>
        public SupplyDoc()
        {
        }

        #region 属性

        /// <summary>
        /// 系统供应商编码
        /// </summary>
        public string SuppliersId
        {
            // No format or uniqueness check is made on the supplier id.
            get { return _suppliersid; }
            set { _suppliersid = value; }
        }
        public string EntId
        {
            // A plain string, not checked against any enterprise list here.
            get { return _entid; }
            set { _entid = value; }
        }
        public string gysbh
        {
            // Stored and returned unchanged, and null until set.
            get { return _gysbh; }
            set { _gysbh = value; }
        }
        public string duikm
        {
            get { return _duikm; }
            set { _duikm = value; }
        }
        public int jypzhs
        {
            // Because this is an int, an unset value and a real zero read the same.
            get { return _jypzhs; }
            set { _jypzhs = value; }
        }
        public int songhts
        {
            // Defaults to 0, and negatives are not rejected.
            get { return _songhts; }
            set { _songhts = value; }
        }
        public decimal xinded
        {
            // decimal keeps exact base-10 amounts. It defaults to 0 and accepts negative values.
            get { return _xinded; }
            set { _xinded = value; }
        }
        public int xindts
        {
            // An int with default 0 and no range check.
            get { return _xindts; }
            set { _xindts = value; }
        }
        public string jsfs
        {
            get { return _jsfs; }
            set { _jsfs = value; }
        }
        /// <summary>
        /// 机密级
        /// </summary>
        public int DocLevId
        {
            // Defaults to 0, and any int is accepted.
            get { return _doclevid; }
            set { _doclevid = value; }
        }
        /// <summary>
        /// 创建人身份
        /// </summary>
        public string CreaterId
        {
            get { return _createrid; }
            set { _createrid = value; }
        }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreaterInfo
        {
            get { return _createrinfo; }
            set { _createrinfo = value; }
        }
        /// <summary>
        /// 操作人身份
        /// </summary>
        public string DelUserID
        {
            get { return _deluserid; }
            set { _deluserid = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime
        {
            // Timestamps are strings, so comparing them compares text unless callers parse them.
            get { return _createtime; }
            set { _createtime = value; }
        }
        /// <summary>
        /// 启用状态
        /// </summary>
        public string Beactive
        {
            // Any string is accepted; no allowed values are enforced.
            get { return _beactive; }
            set { _beactive = value; }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string DelTime
        {
            get { return _deltime; }
            set { _deltime = value; }
        }
        public string ExpAutOrg
        {
            get { return _expautorg; }
            set { _expautorg = value; }
        }
        public string ResAutOrg
        {
            get { return _resautorg; }
            set { _resautorg = value; }
        }
        /// <summary>
        /// 供货企业类型
        /// </summary>
        public int SuppCate
        {
            // An int, so no fixed set of categories is enforced and unset reads as 0.
            get { return _suppcate; }
            set { _suppcate = value; }
        }
        /// <summary>
        /// 供应商等级
        /// </summary>
        public int SuppLev
        {
            // Same as SuppCate: any int is accepted, with default 0.
            get { return _supplev; }
            set { _supplev = value; }
        }
        /// <summary>
        /// 是否初次
        /// </summary>
        public string IsFirst
        {
            // Null until set; there is no Y/N default.
            get { return _isfirst; }
            set { _isfirst = value; }
        }
        /// <summary>
        /// 默认地址
        /// </summary>
        public string DftAddress
        {
            get { return _dftaddress; }
            set { _dftaddress = value; }
        }
        /// <summary>
        /// 是否淘汰
        /// </summary>
        public string IsAbandon
        {
            // Independent of Beactive. The class does not keep the two flags consistent.
            get { return _isabandon; }
            set { _isabandon = value; }
        }
        public string xukzh
        {
            get { return _xukzh; }
            set { _xukzh = value; }
        }
        public string isgmp
        {
            get { return _isgmp; }
            set { _isgmp = value; }
        }
        public string ArchNo
        {
            get { return _archno; }
            set { _archno = value; }
        }
        public int SupCtrlType
        {
            // An int with default 0 and no range check.
            get { return _supctrltype; }
            set { _supctrltype = value; }
        }
        public string APID
        {
            get { return _apid; }
            set { _apid = value; }
        }
        /// <summary>
        /// 采购商独立
        /// </summary>
        public string IsProcur
        {
            // Stored as given, and null until set.
            get { return _isprocur; }
            set { _isprocur = value; }
        }
        /// <summary>
        /// 最后一次修改时间
        /// </summary>
        public string LastModifyTime
        {
            // Not updated automatically when other properties change; it must be set explicitly.
            get { return _lastmodifytime; }
            set { _lastmodifytime = value; }
        }
        public string fkzc
        {
            get { return _fkzc; }
            set { _fkzc = value; }
        }
        public string SaleManId
        {
            // Stored as given. No lookup or existence check is made.
            get { return _salemanid; }
            set { _salemanid = value; }
        }
        public string SuppType
        {
            get { return _supptype; }
            set { _supptype = value; }
        }
        public string ElecCode
        {
            // Held as an opaque string with no format check.
            get { return _eleccode; }
            set { _eleccode = value; }
        }
        #endregion
    }
}
