/*
 * Plain data row for one goods line of a bill: private fields exposed through get/set properties,
 * with no logic. APGoodsMT keeps a list of these in its GoodsList, and each row also carries
 * BillNo and EntId, the same property names the master uses. When written with Newtonsoft.Json,
 * each property appears under its own name.
 */
using System;
using PublicLibrary.Json;
using Newtonsoft.Json;
namespace CoreEntity.Entity
{
    /// <summary>
    /// [Serializable] lets runtime formatters copy the private fields, and the empty public
    /// constructor lets serializers and callers fill the row property by property.
    /// </summary>
    [Serializable]
    public class APGoodsDT
    {
        private int _billno;
        private int _billsn;
        private string _entid;
        private int _billsort;
        private string _goodsid;
        private string _packid;
        private string _issettle;
        /// <summary>
        /// The decimal fields have no initializer, so they start at 0 and a row built without
        /// prices serializes its amounts as 0 rather than null.
        /// </summary>
        private decimal _jiesje;
        private decimal _num;
        private decimal _price;
        private decimal _amount;
        private decimal _taxprice;
        private decimal _taxamount;
        private decimal _tax;
        private decimal _retailp;
        private decimal _retailamt;
        private decimal _rate;
        private decimal _ptaxamount;
        private int _soubillno;
        private int _soubillsn;
        private string _souruleid;
        private string _PK;
        private string _GoodsName;
        private string _GoodsCode;
        private string _Unit;
        private string _Remark;
        public APGoodsDT()
        {
        }

        public int BillNo { get => _billno; set => _billno = value; }
        public int BillSn { get => _billsn; set => _billsn = value; }
        public string EntId { get => _entid; set => _entid = value; }
        public int BillSort { get => _billsort; set => _billsort = value; }
        public string GoodsId { get => _goodsid; set => _goodsid = value; }
        public string PackId { get => _packid; set => _packid = value; }
        /// <summary>
        /// IsSettle stays a string in code; Newtonsoft.Json converts it through BoolConvert, which
        /// receives the text "是,否" as its constructor argument.
        /// </summary>
        [JsonConverter(typeof(BoolConvert), "是,否")]
        public string IsSettle { get => _issettle; set => _issettle = value; }
        public decimal jiesje { get => _jiesje; set => _jiesje = value; }
        public decimal Num { get => _num; set => _num = value; }
        public decimal Price { get => _price; set => _price = value; }
        public decimal Amount { get => _amount; set => _amount = value; }
        public decimal Taxprice { get => _taxprice; set => _taxprice = value; }
        public decimal TaxAmount { get => _taxamount; set => _taxamount = value; }
        public decimal Tax { get => _tax; set => _tax = value; }
        public decimal RetailP { get => _retailp; set => _retailp = value; }
        public decimal RetailAmt { get => _retailamt; set => _retailamt = value; }
        public decimal Rate { get => _rate; set => _rate = value; }
        public decimal PTaxAmount { get => _ptaxamount; set => _ptaxamount = value; }
        /// <summary>
        /// SouBillNo and SouBillSn default to 0 when unset, and readers of this class cannot tell
        /// that apart from a real 0.
        /// </summary>
        public int SouBillNo { get => _soubillno; set => _soubillno = value; }
        public int SouBillSn { get => _soubillsn; set => _soubillsn = value; }
        public string SouRuleId { get => _souruleid; set => _souruleid = value; }
        public string PK { get => _PK; set => _PK = value; }
        public string GoodsName { get => _GoodsName; set => _GoodsName = value; }
        public string Unit { get => _Unit; set => _Unit = value; }
        public string GoodsCode { get => _GoodsCode; set => _GoodsCode = value; }
        public string Remark { get => _Remark; set => _Remark = value; }
    }
}
