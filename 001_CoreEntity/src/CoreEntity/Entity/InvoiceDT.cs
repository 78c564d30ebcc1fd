/*
 * Holds one row of values in a serializable object whose properties each store and return a single
 * private field. Prices, quantities, rates and totals are independent decimals, and nothing here
 * multiplies or sums fields. For example, setting Num to 2 and Price to 5 leaves Amount at 0, so
 * callers must set every derived value themselves.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// InvoiceDT:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class InvoiceDT
	{
		/// <summary>
		/// The empty constructor sets nothing, so the six int fields read 0, the ten decimal fields
		/// read 0m, and the strings read null.
		/// </summary>
		public InvoiceDT()
		{}
		#region Model
		private int _billno;
		private string _entid;
		private int _billsn;
		private int _billsort;
		private string _goodsid;
		private string _packid;
		private int _meas;
		private string _angleid;
		private decimal _num;
		private decimal _price;
		private decimal _taxprice;
		private decimal _basenum;
		private decimal _dedrate;
		private decimal _amount;
		/// <summary>
		/// Rate and DedRate are plain decimals with no range check, so 13 and 0.13 are both stored
		/// as given; the class does not define which scale applies.
		/// </summary>
		private decimal _rate;
		private decimal _tax;
		private decimal _taxamount;
		private decimal _jiesje;
		/// <summary>
		/// IsSettle is a string rather than a bool and reads null until set.
		/// </summary>
		private string _issettle;
		private int _rfbillno;
		private int _rfbillsn;
		private string _unit;

        /// <summary>
        /// _Pk is reached through an expression-bodied property, which behaves like the
        /// block-bodied ones: a string stored and returned unchanged.
        /// </summary>
        private string _Pk;

        public string Pk { get => _Pk; set => _Pk = value; }

        public int BillNo
		{
			set{ _billno=value;}
			get{return _billno;}
		}
		public string EntId
		{
			set{ _entid=value;}
			get{return _entid;}
		}
		public int BillSn
		{
			set{ _billsn=value;}
			get{return _billsn;}
		}
		public int BillSort
		{
			set{ _billsort=value;}
			get{return _billsort;}
		}
		public string GoodsId
		{
			set{ _goodsid=value;}
			get{return _goodsid;}
		}
		public string PackId
		{
			set{ _packid=value;}
			get{return _packid;}
		}
		public int Meas
		{
			set{ _meas=value;}
			get{return _meas;}
		}
		public string AngleId
		{
			set{ _angleid=value;}
			get{return _angleid;}
		}
		public decimal Num
		{
			set{ _num=value;}
			get{return _num;}
		}
		public decimal Price
		{
			set{ _price=value;}
			get{return _price;}
		}
		public decimal Taxprice
		{
			set{ _taxprice=value;}
			get{return _taxprice;}
		}
		public decimal BaseNum
		{
			set{ _basenum=value;}
			get{return _basenum;}
		}
		public decimal DedRate
		{
			set{ _dedrate=value;}
			get{return _dedrate;}
		}
		public decimal Amount
		{
			set{ _amount=value;}
			get{return _amount;}
		}
		public decimal Rate
		{
			set{ _rate=value;}
			get{return _rate;}
		}
		public decimal Tax
		{
			set{ _tax=value;}
			get{return _tax;}
		}
		public decimal TaxAmount
		{
			set{ _taxamount=value;}
			get{return _taxamount;}
		}
		public decimal jiesje
		{
			set{ _jiesje=value;}
			get{return _jiesje;}
		}
		public string IsSettle
		{
			set{ _issettle=value;}
			get{return _issettle;}
		}
		public int RfBillNo
		{
			set{ _rfbillno=value;}
			get{return _rfbillno;}
		}
		public int RfBillSn
		{
			set{ _rfbillsn=value;}
			get{return _rfbillsn;}
		}
		public string unit
		{
			set{ _unit=value;}
			get{return _unit;}
		}
		#endregion Model

	}
}
