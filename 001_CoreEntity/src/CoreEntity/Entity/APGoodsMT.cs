/*
 * Master record of a goods bill, holding header fields plus the goods rows in GoodsList. It is a
 * plain property bag with no logic: every value comes in through setters and goes out through
 * getters, and Newtonsoft.Json uses the converter attributes on IsSettle and IsPrepay when it
 * reads or writes JSON. Dates and times such as Dates, OnTime and SysDates are kept as strings, so
 * no parsing or format check happens here.
 */
using System;
using PublicLibrary.Json;
using Newtonsoft.Json;
using System.Collections.Generic;
namespace CoreEntity.Entity
{
    /// <summary>
    /// [Serializable] also covers the List&lt;APGoodsDT&gt; field, which works because APGoodsDT is
    /// marked Serializable as well.
    /// </summary>
    [Serializable ]
    public class APGoodsMT
    {
        private int _billno;
        private string _entid;
        private string _billcode;
        private string _ruleid;
        private string _payorgid;
        private string _orgid;
        private string _deptid;
        private string _caozy;
        private string _dates;
        private string _ontime;
        private string _sysdates;
        private string _rfid;
        private string _rftype;
        private string _issettle;
        /// <summary>
        /// The explicit =0 initializers equal the decimal default, so amounts read 0 until set,
        /// while string fields such as _billcode start as null.
        /// </summary>
        private decimal _jiesje=0;
        private decimal _amount=0;
        private decimal _taxamount=0;
        private decimal _tax=0;
        private decimal _retailamt=0;
        private string _summaries;
        private string _salemanid;
        private decimal _ptaxamount=0;
        private string _StaffName;
        private string _Contact;
        private string _K_BillCode;
        private string _IsPrepay;
        private decimal _PrepayAmt=0;
        private string _K_djpjzt;
        
        /// <summary>
        /// The constructor does not create _goodsList, so GoodsList is null until a caller assigns
        /// a list, and code that loops over it must check for null first.
        /// </summary>
        private List<APGoodsDT> _goodsList;
        private string _Remark;
        private string _OppContId;
        private string _K_ContactId;

        private string _PayType;
        private string _K_IsApplyP;
        private string _BusinessName;
        private string _Source;
        private int _PBillNo;
        private string _PBillCode;
        /// <summary>
        /// _K_JsType and _AgDays are nullable, so an absent value stays null and serializes as
        /// null, unlike the int fields that fall back to 0.
        /// </summary>
        private int? _K_JsType;
        private int? _AgDays;
        private string _OutBillCode;

        public APGoodsMT() { }
        public int BillNo { get => _billno; set => _billno = value; }
        public string EntId { get => _entid; set => _entid = value; }
        public string BillCode { get => _billcode; set => _billcode = value; }
        public string RuleId { get => _ruleid; set => _ruleid = value; }
        public string PayOrgId { get => _payorgid; set => _payorgid = value; }
        public string OrgId { get => _orgid; set => _orgid = value; }
        public string DeptId { get => _deptid; set => _deptid = value; }
        public string caozy { get => _caozy; set => _caozy = value; }
        public string Dates { get => _dates; set => _dates = value; }
        public string OnTime { get => _ontime; set => _ontime = value; }
        public string SysDates { get => _sysdates; set => _sysdates = value; }
        public string RfId { get => _rfid; set => _rfid = value; }
        public string RfType { get => _rftype; set => _rftype = value; }
        /// <summary>
        /// IsSettle and IsPrepay use the same BoolConvert converter with the "是,否" argument, so
        /// both are written and read the same way in JSON.
        /// </summary>
        [JsonConverter(typeof(BoolConvert), "是,否")]
        public string IsSettle { get => _issettle; set => _issettle = value; }
        public decimal jiesje { get => _jiesje; set => _jiesje = value; }
        public decimal Amount { get => _amount; set => _amount = value; }
        public decimal TaxAmount { get => _taxamount; set => _taxamount = value; }
        public decimal Tax { get => _tax; set => _tax = value; }
        public decimal RetailAmt { get => _retailamt; set => _retailamt = value; }
        public string Summaries { get => _summaries; set => _summaries = value; }
        public string SaleManId { get => _salemanid; set => _salemanid = value; }
        public decimal PTaxAmount { get => _ptaxamount; set => _ptaxamount = value; }
        public string StaffName { get => _StaffName; set => _StaffName = value; }
        public string Contact { get => _Contact; set => _Contact = value; }
        public string K_BillCode { get => _K_BillCode; set => _K_BillCode = value; }
        [JsonConverter(typeof(BoolConvert), "是,否")]
        public string IsPrepay { get => _IsPrepay; set => _IsPrepay = value; }
        public decimal PrepayAmt { get => _PrepayAmt; set => _PrepayAmt = value; }
        public string K_djpjzt { get => _K_djpjzt; set => _K_djpjzt = value; }
        /// <summary>
        /// The setter stores the caller's list reference, so later changes to that list show
        /// through GoodsList.
        /// </summary>
        public List<APGoodsDT> GoodsList { get => _goodsList; set => _goodsList = value; }
        public string Remark { get => _Remark; set => _Remark = value; }
        public string OppContId { get => _OppContId; set => _OppContId = value; }  //挂单人Id
        public string PayType { get => _PayType; set => _PayType = value; }   //付款方式-现金
        public string K_IsApplyP { get => _K_IsApplyP; set => _K_IsApplyP = value; }
        public string BusinessName { get => _BusinessName; set => _BusinessName = value; }
        public string Source { get => _Source; set => _Source = value; }  //订单来源-采购
        /// <summary>
        /// PBillNo is an int and PBillCode a string, each set on its own; nothing here keeps them
        /// in step.
        /// </summary>
        public int PBillNo { get => _PBillNo; set => _PBillNo = value; }
        public string PBillCode { get => _PBillCode; set => _PBillCode = value; }
        public string K_ContactId { get => _K_ContactId; set => _K_ContactId = value; }
        public int? K_JsType { get => _K_JsType; set => _K_JsType = value; }
        public int? AgDays { get => _AgDays; set => _AgDays = value; }
        public string OutBillCode { get => _OutBillCode; set => _OutBillCode = value; }
    }
}
