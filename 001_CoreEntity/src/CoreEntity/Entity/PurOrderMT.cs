/*
 * Holds a purchase order header as mutable properties, each a getter and setter over its own
 * private field with no validation or conversion, and carries the order's lines in Orderdts. Dates
 * and times are kept as strings, and so are flags such as IsVAT, IsEnd and IsDone, so their format
 * is whatever the writer supplies. PurOrderMTEx derives from it to add display names. Several
 * members repeat on other types with the same name and type, such as the k_ fields, ECShopId and
 * Remark on PurOrderShipment.
 */
using System;
using System.Collections.Generic;

namespace CoreEntity.Entity
{
    /// <summary>
    /// The Serializable attribute is not inherited, so it covers this type alone; PurOrderMTEx does
    /// not carry it.
    /// </summary>
    [Serializable]
    public class PurOrderMT
    {
        /// <summary>
        /// Int32 that reads 0 on a new object; PurOrderShipment.PurOrderBillNo has the same Int32
        /// type, so a value copies across without a cast.
        /// </summary>
        private Int32 _billno;
        public Int32 BillNo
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

        /// <summary>
        /// Null until set; PurPlanMT, PurPlanDT and PushContactWithGoods also carry an EntId
        /// string.
        /// </summary>
        private String _entid;
        public String EntId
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

        /// <summary>
        /// BillCode is a separate string from the numeric BillNo; nothing here derives one from the
        /// other.
        /// </summary>
        private String _billcode;
        public String BillCode
        {
            get
            {
                return _billcode;
            }
            set
            {
                _billcode = value;
            }
        }

        private String _ruleid;
        public String RuleId
        {
            get
            {
                return _ruleid;
            }
            set
            {
                _ruleid = value;
            }
        }

        /// <summary>
        /// Dates, OnTime and SysDates are three independent strings with no parsing, so sorting or
        /// comparing them is a text comparison that matches time order only when every writer uses
        /// the same fixed-width format.
        /// </summary>
        private String _dates;
        public String Dates
        {
            get
            {
                return _dates;
            }
            set
            {
                _dates = value;
            }
        }

        private String _ontime;
        public String OnTime
        {
            get
            {
                return _ontime;
            }
            set
            {
                _ontime = value;
            }
        }

        private String _sysdates;
        public String SysDates
        {
            get
            {
                return _sysdates;
            }
            set
            {
                _sysdates = value;
            }
        }

        /// <summary>
        /// Kept as a string rather than a bool, so the accepted values are set by whatever code
        /// writes it.
        /// </summary>
        private String _isvat;
        public String IsVAT
        {
            get
            {
                return _isvat;
            }
            set
            {
                _isvat = value;
            }
        }

        /// <summary>
        /// Text like the other date fields; an unset value is null, not an empty string.
        /// </summary>
        private String _expectdate;
        public String ExpectDate
        {
            get
            {
                return _expectdate;
            }
            set
            {
                _expectdate = value;
            }
        }

        /// <summary>
        /// Same name and string type as SuppliersId on PurPlanMT and PurPlanDT.
        /// </summary>
        private String _suppliersid;
        public String SuppliersId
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

        private String _address;
        public String Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        private String _accptid;
        public String AccptId
        {
            get
            {
                return _accptid;
            }
            set
            {
                _accptid = value;
            }
        }

        private String _currencyid;
        public String CurrencyId
        {
            get
            {
                return _currencyid;
            }
            set
            {
                _currencyid = value;
            }
        }

        /// <summary>
        /// SaleManId also appears with the same name and string type on PurPlanMT and
        /// PushContactWithGoods.
        /// </summary>
        private String _salemanid;
        public String SaleManId
        {
            get
            {
                return _salemanid;
            }
            set
            {
                _salemanid = value;
            }
        }

        /// <summary>
        /// Lower-case name, the same spelling as on PurPlanMT; case-sensitive lookups by name must
        /// use caozy exactly.
        /// </summary>
        private String _caozy;
        public String caozy
        {
            get
            {
                return _caozy;
            }
            set
            {
                _caozy = value;
            }
        }

        private String _orgid;
        public String OrgId
        {
            get
            {
                return _orgid;
            }
            set
            {
                _orgid = value;
            }
        }

        private String _deptid;
        public String DeptId
        {
            get
            {
                return _deptid;
            }
            set
            {
                _deptid = value;
            }
        }

        private String _contractcode;
        public String ContractCode
        {
            get
            {
                return _contractcode;
            }
            set
            {
                _contractcode = value;
            }
        }

        private String _delivery;
        public String Delivery
        {
            get
            {
                return _delivery;
            }
            set
            {
                _delivery = value;
            }
        }

        private String _paytype;
        public String PayType
        {
            get
            {
                return _paytype;
            }
            set
            {
                _paytype = value;
            }
        }

        private String _olderno;
        public String OlderNo
        {
            get
            {
                return _olderno;
            }
            set
            {
                _olderno = value;
            }
        }

        /// <summary>
        /// Backing field for IsEnd; null until assigned, which matches neither letter code listed
        /// below.
        /// </summary>
        private String _isend;
        /// <summary>
        /// N未关闭,Y已关闭
        /// </summary>
        public String IsEnd
        {
            get
            {
                return _isend;
            }
            set
            {
                _isend = value;
            }
        }

        private String _isdone;
        public String IsDone
        {
            get
            {
                return _isdone;
            }
            set
            {
                _isdone = value;
            }
        }

        private String _summaries;
        public String Summaries
        {
            get
            {
                return _summaries;
            }
            set
            {
                _summaries = value;
            }
        }

        private String _remark;
        public String Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
            }
        }

        /// <summary>
        /// PayOrgId also exists on PurPlanMT with the same string type.
        /// </summary>
        private String _payorgid;
        public String PayOrgId
        {
            get
            {
                return _payorgid;
            }
            set
            {
                _payorgid = value;
            }
        }

        private String _reqdate;
        public String ReqDate
        {
            get
            {
                return _reqdate;
            }
            set
            {
                _reqdate = value;
            }
        }

        /// <summary>
        /// Int32 backing field for BillState; it accepts any int and a new object starts at 0.
        /// </summary>
        private Int32 _billstate;
        /// <summary>
        /// N未提交,R审核,S提交,W未审核
        /// </summary>
        public Int32 BillState
        {
            get
            {
                return _billstate;
            }
            set
            {
                _billstate = value;
            }
        }

        /// <summary>
        /// OppContId also exists as a string on PushContactWithGoods.
        /// </summary>
        private String _oppcontid;
        public String OppContId
        {
            get
            {
                return _oppcontid;
            }
            set
            {
                _oppcontid = value;
            }
        }

        /// <summary>
        /// IsPrepay is a string flag while PrepayAmt is a decimal; the two are set separately and
        /// nothing ties the amount to the flag.
        /// </summary>
        private String _isprepay;
        public String IsPrepay
        {
            get
            {
                return _isprepay;
            }
            set
            {
                _isprepay = value;
            }
        }

        /// <summary>
        /// A decimal field starts at 0m, so an unset prepayment amount reads as zero rather than as
        /// missing.
        /// </summary>
        private Decimal _prepayamt;
        public Decimal PrepayAmt
        {
            get
            {
                return _prepayamt;
            }
            set
            {
                _prepayamt = value;
            }
        }

        private String _isdefray;
        public String IsDefray
        {
            get
            {
                return _isdefray;
            }
            set
            {
                _isdefray = value;
            }
        }

        private String _issuppout;
        public String IsSuppOut
        {
            get
            {
                return _issuppout;
            }
            set
            {
                _issuppout = value;
            }
        }

        /// <summary>
        /// Stored as text; no code here relates it to IsSuppOut.
        /// </summary>
        private String _suppoutdate;
        public String SuppOutDate
        {
            get
            {
                return _suppoutdate;
            }
            set
            {
                _suppoutdate = value;
            }
        }

        /// <summary>
        /// A single string; this class does not split or parse it.
        /// </summary>
        private String _goodsglist;
        public String GoodsGList
        {
            get
            {
                return _goodsglist;
            }
            set
            {
                _goodsglist = value;
            }
        }

        /// <summary>
        /// K_IsBillClose, K_CloseStaffId, K_CloseTime and K_CloseRemark are four separate strings;
        /// setting one does not fill or clear the others.
        /// </summary>
        private String _k_isbillclose;
        public String K_IsBillClose
        {
            get
            {
                return _k_isbillclose;
            }
            set
            {
                _k_isbillclose = value;
            }
        }

        private String _k_closestaffid;
        public String K_CloseStaffId
        {
            get
            {
                return _k_closestaffid;
            }
            set
            {
                _k_closestaffid = value;
            }
        }

        private String _k_closetime;
        public String K_CloseTime
        {
            get
            {
                return _k_closetime;
            }
            set
            {
                _k_closetime = value;
            }
        }

        private String _k_closeremark;
        public String K_CloseRemark
        {
            get
            {
                return _k_closeremark;
            }
            set
            {
                _k_closeremark = value;
            }
        }

        /// <summary>
        /// K_AutoTbbl, K_yfkye, K_yfye and K_ye are decimals that start at 0m; none is computed
        /// from another here.
        /// </summary>
        private Decimal _k_autotbbl;
        public Decimal K_AutoTbbl
        {
            get
            {
                return _k_autotbbl;
            }
            set
            {
                _k_autotbbl = value;
            }
        }

        private String _k_isls;
        public String K_IsLS
        {
            get
            {
                return _k_isls;
            }
            set
            {
                _k_isls = value;
            }
        }

        private String _k_isyxd;
        public String K_IsYXD
        {
            get
            {
                return _k_isyxd;
            }
            set
            {
                _k_isyxd = value;
            }
        }

        private Decimal _k_yfkye;
        public Decimal K_yfkye
        {
            get
            {
                return _k_yfkye;
            }
            set
            {
                _k_yfkye = value;
            }
        }

        private Decimal _k_yfye;
        public Decimal K_yfye
        {
            get
            {
                return _k_yfye;
            }
            set
            {
                _k_yfye = value;
            }
        }

        private Decimal _k_ye;
        public Decimal K_ye
        {
            get
            {
                return _k_ye;
            }
            set
            {
                _k_ye = value;
            }
        }

        /// <summary>
        /// The k_ members from k_isbh to k_issj, except k_iskd, have the same names and types on
        /// PurOrderShipment, as do ECShopId and Remark, so their values can be copied member by
        /// member between the two types.
        /// </summary>
        private String _k_isbh;
        public String k_isbh
        {
            get
            {
                return _k_isbh;
            }
            set
            {
                _k_isbh = value;
            }
        }

        private String _k_kdcode;
        public String k_kdcode
        {
            get
            {
                return _k_kdcode;
            }
            set
            {
                _k_kdcode = value;
            }
        }

        private String _k_qrdates;
        public String k_qrdates
        {
            get
            {
                return _k_qrdates;
            }
            set
            {
                _k_qrdates = value;
            }
        }

        private String _k_xspay;
        public String k_xspay
        {
            get
            {
                return _k_xspay;
            }
            set
            {
                _k_xspay = value;
            }
        }

        /// <summary>
        /// Decimal, unlike the string k_xspay beside it; an unset value reads 0m.
        /// </summary>
        private Decimal _k_pay;
        public Decimal k_pay
        {
            get
            {
                return _k_pay;
            }
            set
            {
                _k_pay = value;
            }
        }

        private String _k_isdz;
        public String k_isdz
        {
            get
            {
                return _k_isdz;
            }
            set
            {
                _k_isdz = value;
            }
        }

        /// <summary>
        /// Unlike its neighbours, k_iskd has no same-named member on PurOrderShipment.
        /// </summary>
        private String _k_iskd;
        public String k_iskd
        {
            get
            {
                return _k_iskd;
            }
            set
            {
                _k_iskd = value;
            }
        }

        private String _ecshopid;
        public String ECShopId
        {
            get
            {
                return _ecshopid;
            }
            set
            {
                _ecshopid = value;
            }
        }

        private String _k_issj;
        public String k_issj
        {
            get
            {
                return _k_issj;
            }
            set
            {
                _k_issj = value;
            }
        }

        /// <summary>
        /// Second Int32 number beside BillNo; it reads 0 when unset, which is indistinguishable
        /// from an explicit zero.
        /// </summary>
        private Int32 _rebillno;
        public Int32 ReBillNo
        {
            get
            {
                return _rebillno;
            }
            set
            {
                _rebillno = value;
            }
        }

        /// <summary>
        /// Written with one-line accessors but behaves like the others: a plain string, null until
        /// set.
        /// </summary>
        private string _K_ContactId;
        public string K_ContactId
        {
            get { return _K_ContactId; }
            set { _K_ContactId = value; }
        }

        /// <summary>
        /// Starts as null rather than an empty list, so code that enumerates Orderdts on a new or
        /// partly loaded order must check for null first or it throws NullReferenceException.
        /// </summary>
        private List<PurOrderDTEx> orderdts = null;
        public List<PurOrderDTEx> Orderdts
        {
            // Returns the same list instance that was assigned, so adding or removing items
            // through the result changes this order's lines.
            get { return orderdts; }
            set { orderdts = value; }
        }

    }

}
