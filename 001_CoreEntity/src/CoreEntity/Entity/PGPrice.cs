/*
 * Holds the pack and price values for one goods item: 29 private fields, each behind a read-write
 * property that stores and returns the value unchanged. Prices and sizes are decimals, Meas is an
 * int, and flags, codes and the modify time are strings. No property is computed from another, so
 * a tax price, volume or per-unit value is never derived here and must be written by the caller.
 * Strings default to null and numbers to 0. Because of [Serializable], serialized output follows
 * the private field names rather than the property names.
 */
using System;

namespace CoreEntity.Entity
{
    /// <summary>
    /// WX_CodeGoodsPack
    /// </summary>
    [Serializable]
    public class PGPrice
    {
        /// <summary>
        /// Empty parameterless constructor. It leaves every field at its default, so an instance is
        /// usable with an object initializer.
        /// </summary>
        public PGPrice()
        { }
        #region Model
        private string _packid;
        private string _entid;
        private string _goodsid;
        private string _unit;
        /// <summary>
        /// Plain int with no check. 0 or negative values are accepted, and none of the price fields
        /// are adjusted when it changes.
        /// </summary>
        private int _meas;
        private string _barcode;
        /// <summary>
        /// _purp and _purtaxp are stored separately. Setting PurP leaves PurTaxP untouched, so the
        /// two must be kept consistent wherever they are written.
        /// </summary>
        private decimal _purp;
        private decimal _purtaxp;
        /// <summary>
        /// The sale prices follow the same rule: SaleP and SaleTaxP do not track each other.
        /// </summary>
        private decimal _salep;
        private decimal _saletaxp;
        private decimal _retailp;
        /// <summary>
        /// These flags are free text. Comparisons against a single literal treat null and any other
        /// spelling as different.
        /// </summary>
        private string _isbase;
        private string _ispurpack;
        private string _isretpack;
        private decimal _memprice;
        /// <summary>
        /// Bulks is not computed from the three size fields. Setting Length 2, Wide 3 and High 4
        /// still leaves Bulks at 0 until it is set itself.
        /// </summary>
        private decimal _length;
        private decimal _wide;
        private decimal _high;
        private decimal _bulks;
        private decimal _weight;
        private string _issalepack;
        private string _isalwpur;
        private string _isalwret;
        private string _goodsspec;
        private string _isinpack;
        private string _iswmspack;
        /// <summary>
        /// The time is held as text, so no parsing or time-zone handling happens in this class.
        /// </summary>
        private string _lastmodifytime;
        private string _beactive;
        private string _zypackid;
        /// <summary>
        /// 
        /// </summary>
        public string PackId
        {
            set { _packid = value; }
            get { return _packid; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string EntId
        {
            set { _entid = value; }
            get { return _entid; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string GoodsId
        {
            set { _goodsid = value; }
            get { return _goodsid; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string unit
        {
            // This property is spelled in lower case, unlike the rest. Anything that matches names
            // case-sensitively must use "unit".
            set { _unit = value; }
            get { return _unit; }
        }
        /// <summary>
        /// 
        /// </summary>
        public int Meas
        {
            set { _meas = value; }
            get { return _meas; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string BarCode
        {
            set { _barcode = value; }
            get { return _barcode; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal PurP
        {
            set { _purp = value; }
            get { return _purp; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal PurTaxP
        {
            set { _purtaxp = value; }
            get { return _purtaxp; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal SaleP
        {
            set { _salep = value; }
            get { return _salep; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal SaleTaxP
        {
            set { _saletaxp = value; }
            get { return _saletaxp; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal RetailP
        {
            set { _retailp = value; }
            get { return _retailp; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string IsBase
        {
            set { _isbase = value; }
            get { return _isbase; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string IsPurPack
        {
            set { _ispurpack = value; }
            get { return _ispurpack; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string IsRetPack
        {
            set { _isretpack = value; }
            get { return _isretpack; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal MemPrice
        {
            set { _memprice = value; }
            get { return _memprice; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal Length
        {
            set { _length = value; }
            get { return _length; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal Wide
        {
            set { _wide = value; }
            get { return _wide; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal High
        {
            set { _high = value; }
            get { return _high; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal Bulks
        {
            set { _bulks = value; }
            get { return _bulks; }
        }
        /// <summary>
        /// 
        /// </summary>
        public decimal Weight
        {
            set { _weight = value; }
            get { return _weight; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string IsSalePack
        {
            set { _issalepack = value; }
            get { return _issalepack; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string IsAlwPur
        {
            set { _isalwpur = value; }
            get { return _isalwpur; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string IsAlwRet
        {
            set { _isalwret = value; }
            get { return _isalwret; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string GoodsSpec
        {
            set { _goodsspec = value; }
            get { return _goodsspec; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string IsInPack
        {
            set { _isinpack = value; }
            get { return _isinpack; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string IsWmsPack
        {
            set { _iswmspack = value; }
            get { return _iswmspack; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string LastModifyTime
        {
            set { _lastmodifytime = value; }
            get { return _lastmodifytime; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string Beactive
        {
            set { _beactive = value; }
            get { return _beactive; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string ZYPackId
        {
            // Last property of the model. New values need a field and a property added in this
            // region.
            set { _zypackid = value; }
            get { return _zypackid; }
        }
        #endregion Model
    }
}
