/*
 * Holds the header of a purchase plan as plain properties over private fields: bill number and
 * code, dates kept as strings, organisation, payment and salesman identifiers, int type and mode
 * codes, status markers, supplier and goods identifiers, push record identifiers and prepayment
 * values. No member validates or derives anything, so each value reads back exactly as written.
 * PurPlanDT lines share several member names with it, and PurPlanMTExt derives from it to add
 * display names and an int prepayment marker.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class PurPlanMT
    {
        /// <summary>
        /// Int here while PurPlanDT.BillNo is long, so a header number assigned to a line widens
        /// implicitly, but the reverse needs a cast.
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

        private string _billcode;
        public string BillCode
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

        private string _ruleid;
        public string RuleId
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
        /// Dates, OnTime and SysDates are strings with no parsing, so their text ordering matches
        /// time ordering only when every writer uses the same fixed-width format.
        /// </summary>
        private string _dates;
        public string Dates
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

        private string _ontime;
        public string OnTime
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

        private string _sysdates;
        public string SysDates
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

        private string _purorgid;
        public string PurOrgId
        {
            get
            {
                return _purorgid;
            }
            set
            {
                _purorgid = value;
            }
        }

        /// <summary>
        /// ReceiptMd and CentPayMd are ints that read 0 when unset; the class gives no meaning to
        /// particular values.
        /// </summary>
        private int _receiptmd;
        public int ReceiptMd
        {
            get
            {
                return _receiptmd;
            }
            set
            {
                _receiptmd = value;
            }
        }

        private int _centpaymd;
        public int CentPayMd
        {
            get
            {
                return _centpaymd;
            }
            set
            {
                _centpaymd = value;
            }
        }

        private string _payorgid;
        public string PayOrgId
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

        private string _salemanid;
        public string SaleManId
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
        /// Same lower-case name and type as PurOrderMT.caozy.
        /// </summary>
        private string _caozy;
        public string caozy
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

        private string _orgid;
        public string OrgId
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

        private string _deptid;
        public string DeptId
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

        /// <summary>
        /// IsEnd and IsDone are strings that read null until set.
        /// </summary>
        private string _isend;
        public string IsEnd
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

        /// <summary>
        /// PurPlanType and PurObj are ints with no range check.
        /// </summary>
        private int _purplantype;
        public int PurPlanType
        {
            get
            {
                return _purplantype;
            }
            set
            {
                _purplantype = value;
            }
        }

        private int _purobj;
        public int PurObj
        {
            get
            {
                return _purobj;
            }
            set
            {
                _purobj = value;
            }
        }

        /// <summary>
        /// StartDate and EndDate are not checked against each other; an EndDate earlier than
        /// StartDate is stored unchanged.
        /// </summary>
        private string _startdate;
        public string StartDate
        {
            get
            {
                return _startdate;
            }
            set
            {
                _startdate = value;
            }
        }

        private string _enddate;
        public string EndDate
        {
            get
            {
                return _enddate;
            }
            set
            {
                _enddate = value;
            }
        }

        private string _isdone;
        public string IsDone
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

        /// <summary>
        /// Accepts any int, whatever codes the summary below lists; a new plan starts at 0.
        /// </summary>
        private int _billstate;
        /// <summary>
        /// R审核，S提交、N未提交、B驳回
        /// </summary>
        public int BillState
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

        private string _summaries;
        public string Summaries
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

        private string _remark;
        public string Remark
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
        /// SuppliersId and GoodsId also appear on each PurPlanDT line; nothing here keeps header
        /// and line values in step.
        /// </summary>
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

        private string _goodsid;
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

        /// <summary>
        /// Strings here, as on PurPlanDT, while PushConfirmRecord keeps these identifiers as Guids.
        /// </summary>
        private string _pushfeedbackid;
        public string PushFeedBackId
        {
            get
            {
                return _pushfeedbackid;
            }
            set
            {
                _pushfeedbackid = value;
            }
        }

        private string _pushrecordid;
        public string PushRecordId
        {
            get
            {
                return _pushrecordid;
            }
            set
            {
                _pushrecordid = value;
            }
        }

        /// <summary>
        /// IsPrepay and PrepayAmt have the same names and types as on PurOrderMT; PurPlanMTExt adds
        /// a separate int IsPrepayI that is not kept in sync with IsPrepay.
        /// </summary>
        private string _IsPrepay;
        private decimal _PrepayAmt;

        /// <summary>
        /// Expression-bodied accessors behave like the block-bodied ones above; PrepayAmt reads 0m
        /// when unset.
        /// </summary>
        public decimal PrepayAmt { get => _PrepayAmt; set => _PrepayAmt = value; }
        public string IsPrepay { get => _IsPrepay; set => _IsPrepay = value; }
    }
}
