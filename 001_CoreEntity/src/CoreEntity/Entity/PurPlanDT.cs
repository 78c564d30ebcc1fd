/*
 * Holds one detail line of a purchase plan: bill number and line sequence, supplier and goods
 * identifiers, quantities, prices, amounts and tax, reference prices, and push record identifiers.
 * Each member is a plain property over a private field. No member computes one value from another,
 * so totals, tax and quantities read back exactly as assigned. PurPlanDtExt derives from it to add
 * display names, and PurPlanMT shares several member names with it.
 */
using System;

namespace CoreEntity.Entity
{
    /// <summary>
    /// Serializable applies to this type only; PurPlanDtExt does not inherit the attribute.
    /// </summary>
    [Serializable]
    public class PurPlanDT
    {
        /// <summary>
        /// Long here while PurPlanMT.BillNo is int: an int widens to long implicitly, but the
        /// reverse needs an explicit cast, which wraps or throws for values above 2147483647
        /// depending on checked context.
        /// </summary>
        private long _billno;
        public long BillNo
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
        /// Int beside BillNo that reads 0 until set; nothing here numbers lines or checks for
        /// duplicates.
        /// </summary>
        private int _billsn;
        public int BillSn
        {
            get
            {
                return _billsn;
            }
            set
            {
                _billsn = value;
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

        private int _billsort;
        public int BillSort
        {
            get
            {
                return _billsort;
            }
            set
            {
                _billsort = value;
            }
        }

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
        /// PackId and unit are separate strings; nothing here ties a unit to a pack.
        /// </summary>
        private string _packid;
        public string PackId
        {
            get
            {
                return _packid;
            }
            set
            {
                _packid = value;
            }
        }

        /// <summary>
        /// Lower-case name unlike its neighbours; case-sensitive lookups by name must use unit.
        /// </summary>
        private string _unit;
        public string unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }

        /// <summary>
        /// Int, unlike the decimal quantities after it; an unset value is 0.
        /// </summary>
        private int _meas;
        public int Meas
        {
            get
            {
                return _meas;
            }
            set
            {
                _meas = value;
            }
        }

        private decimal _basenum;
        public decimal BaseNum
        {
            get
            {
                return _basenum;
            }
            set
            {
                _basenum = value;
            }
        }

        /// <summary>
        /// Num, ExecNum and CancelNum are independent decimals and no member checks them against
        /// each other; Num 10, ExecNum 7 and CancelNum 5 are all stored unchanged.
        /// </summary>
        private decimal _num;
        public decimal Num
        {
            get
            {
                return _num;
            }
            set
            {
                _num = value;
            }
        }

        private decimal _execnum;
        public decimal ExecNum
        {
            get
            {
                return _execnum;
            }
            set
            {
                _execnum = value;
            }
        }

        private decimal _cancelnum;
        public decimal CancelNum
        {
            get
            {
                return _cancelnum;
            }
            set
            {
                _cancelnum = value;
            }
        }

        /// <summary>
        /// Price, Taxprice, BasePrice and BaseTaxprice are four stored decimals; none is derived
        /// from another or from Rate.
        /// </summary>
        private decimal _price;
        public decimal Price
        {
            get
            {
                return _price;
            }
            set
            {
                _price = value;
            }
        }

        private decimal _taxprice;
        public decimal Taxprice
        {
            get
            {
                return _taxprice;
            }
            set
            {
                _taxprice = value;
            }
        }

        private decimal _baseprice;
        public decimal BasePrice
        {
            get
            {
                return _baseprice;
            }
            set
            {
                _baseprice = value;
            }
        }

        private decimal _basetaxprice;
        public decimal BaseTaxprice
        {
            get
            {
                return _basetaxprice;
            }
            set
            {
                _basetaxprice = value;
            }
        }

        private decimal _dedrate;
        public decimal DedRate
        {
            get
            {
                return _dedrate;
            }
            set
            {
                _dedrate = value;
            }
        }

        /// <summary>
        /// Amount, Tax and TaxAmount are stored separately; Amount 100 and Tax 13 leave TaxAmount
        /// at 0m unless the writer assigns 113 itself.
        /// </summary>
        private decimal _amount;
        public decimal Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                _amount = value;
            }
        }

        /// <summary>
        /// Plain decimal with no scale or range check; any value, including a negative one, is
        /// stored.
        /// </summary>
        private decimal _rate;
        public decimal Rate
        {
            get
            {
                return _rate;
            }
            set
            {
                _rate = value;
            }
        }

        private decimal _tax;
        public decimal Tax
        {
            get
            {
                return _tax;
            }
            set
            {
                _tax = value;
            }
        }

        private decimal _taxamount;
        public decimal TaxAmount
        {
            get
            {
                return _taxamount;
            }
            set
            {
                _taxamount = value;
            }
        }

        /// <summary>
        /// RetailAmt is not computed from RetailP and Num; both are assigned independently.
        /// </summary>
        private decimal _retailp;
        public decimal RetailP
        {
            get
            {
                return _retailp;
            }
            set
            {
                _retailp = value;
            }
        }

        private decimal _retailamt;
        public decimal RetailAmt
        {
            get
            {
                return _retailamt;
            }
            set
            {
                _retailamt = value;
            }
        }

        /// <summary>
        /// IsFree and IsDone are string flags that read null until set.
        /// </summary>
        private string _isfree;
        public string IsFree
        {
            get
            {
                return _isfree;
            }
            set
            {
                _isfree = value;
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
        /// DayTTNum, DaySTNum, DayNTNum and DayHENum start at 0m and are not summed or compared
        /// anywhere in this class.
        /// </summary>
        private decimal _dayttnum;
        public decimal DayTTNum
        {
            get
            {
                return _dayttnum;
            }
            set
            {
                _dayttnum = value;
            }
        }

        private decimal _daystnum;
        public decimal DaySTNum
        {
            get
            {
                return _daystnum;
            }
            set
            {
                _daystnum = value;
            }
        }

        private decimal _dayntnum;
        public decimal DayNTNum
        {
            get
            {
                return _dayntnum;
            }
            set
            {
                _dayntnum = value;
            }
        }

        private decimal _dayhenum;
        public decimal DayHENum
        {
            get
            {
                return _dayhenum;
            }
            set
            {
                _dayhenum = value;
            }
        }

        /// <summary>
        /// MinTaxPrice, LastTaxPrice and LastSupp are stored values; this class neither looks them
        /// up nor updates them when Taxprice changes.
        /// </summary>
        private decimal _mintaxprice;
        public decimal MinTaxPrice
        {
            get
            {
                return _mintaxprice;
            }
            set
            {
                _mintaxprice = value;
            }
        }

        private decimal _lasttaxprice;
        public decimal LastTaxPrice
        {
            get
            {
                return _lasttaxprice;
            }
            set
            {
                _lasttaxprice = value;
            }
        }

        private string _lastsupp;
        public string LastSupp
        {
            get
            {
                return _lastsupp;
            }
            set
            {
                _lastsupp = value;
            }
        }

        /// <summary>
        /// PlaceNum, PurSuppNum and LackNum are independent decimals; LackNum is not computed from
        /// the other quantities here.
        /// </summary>
        private decimal _placenum;
        public decimal PlaceNum
        {
            get
            {
                return _placenum;
            }
            set
            {
                _placenum = value;
            }
        }

        private decimal _pursuppnum;
        public decimal PurSuppNum
        {
            get
            {
                return _pursuppnum;
            }
            set
            {
                _pursuppnum = value;
            }
        }

        private decimal _lacknum;
        public decimal LackNum
        {
            get
            {
                return _lacknum;
            }
            set
            {
                _lacknum = value;
            }
        }

        /// <summary>
        /// Lower-case int that reads 0 when unset.
        /// </summary>
        private int _songhts;
        public int songhts
        {
            get
            {
                return _songhts;
            }
            set
            {
                _songhts = value;
            }
        }

        /// <summary>
        /// Int with no range check, so a negative number of days is stored as given.
        /// </summary>
        private int _safedays;
        public int SafeDays
        {
            get
            {
                return _safedays;
            }
            set
            {
                _safedays = value;
            }
        }

        /// <summary>
        /// Decimal that no code here relates to Num or ExecNum.
        /// </summary>
        private decimal _ponum;
        public decimal PONum
        {
            get
            {
                return _ponum;
            }
            set
            {
                _ponum = value;
            }
        }

        /// <summary>
        /// PushFeedBackId and PushRecordId are strings here but Guids on PushConfirmRecord, which
        /// also spells the first as PushFeedbackId; moving values needs Guid.Parse or Guid.TryParse
        /// one way and ToString the other, and Guid.Parse throws FormatException on text that is
        /// not a GUID.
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

        /// <summary>
        /// Also present with the same string type on PurPlanMT.
        /// </summary>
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
    }
}
