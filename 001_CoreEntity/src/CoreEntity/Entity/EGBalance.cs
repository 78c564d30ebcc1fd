/*
 * Holds stock and cost figures for one goods item, keyed by the string pair GoodsId and EntId.
 * Every other member is a decimal that its setter stores unchanged, and none is computed from
 * another. For example, setting StorNum or Cost leaves StorAmount as it was, so callers must keep
 * related quantities and amounts in step themselves. Unset decimals read as 0.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// [Serializable] ties the serialized shape to the private field names and their decimal types.
	/// </summary>
	[Serializable]
	public class EGBalance
	{
		public EGBalance()
		{}
		#region Model
		/// <summary>
		/// GoodsId and EntId are the only strings here and the only members that start as null.
		/// </summary>
		private string _goodsid;
		private string _entid;
		private decimal _placepack;
		private decimal _placenum;
		private decimal _storpack;
		private decimal _stornum;
		private decimal _storamount;
		private decimal _cost;
		private decimal _finnum;
		private decimal _finamount;
		private decimal _stormax;
		/// <summary>
		/// _stormax, _stormin and _storfit are independent values; nothing orders them, so a
		/// minimum of 10 with a maximum of 5 is accepted.
		/// </summary>
		private decimal _stormin;
		private decimal _storfit;
		private decimal _oldjs;
		private decimal _oldnum;
		private decimal _oldamount;
		private decimal _prepack;
		private decimal _prenum;
		private decimal _preamount;
		private decimal _carrcost;
		private decimal _maxpurp;
		private decimal _minpurp;
		private decimal _lastpurp;
		private decimal _fixcost;
		/// <summary>
		/// _profitrate is a decimal with no fixed scale, so 0.25 and 25 are both accepted; the
		/// class does not say which form is meant.
		/// </summary>
		private decimal _profitrate;
		private decimal _finpack;
		public string GoodsId
		{
			set{ _goodsid=value;}
			get{return _goodsid;}
		}
		public string EntId
		{
			set{ _entid=value;}
			get{return _entid;}
		}
		public decimal PlacePack
		{
			set{ _placepack=value;}
			get{return _placepack;}
		}
		public decimal PlaceNum
		{
			set{ _placenum=value;}
			get{return _placenum;}
		}
		public decimal StorPack
		{
			set{ _storpack=value;}
			get{return _storpack;}
		}
		public decimal StorNum
		{
			set{ _stornum=value;}
			get{return _stornum;}
		}
		public decimal StorAmount
		{
			set{ _storamount=value;}
			get{return _storamount;}
		}
		public decimal Cost
		{
			set{ _cost=value;}
			get{return _cost;}
		}
		public decimal FinNum
		{
			set{ _finnum=value;}
			get{return _finnum;}
		}
		public decimal FinAmount
		{
			set{ _finamount=value;}
			get{return _finamount;}
		}
		public decimal StorMax
		{
			set{ _stormax=value;}
			get{return _stormax;}
		}
		public decimal StorMin
		{
			set{ _stormin=value;}
			get{return _stormin;}
		}
		public decimal StorFit
		{
			set{ _storfit=value;}
			get{return _storfit;}
		}
		public decimal oldjs
		{
			set{ _oldjs=value;}
            get { return _oldjs; }
		}
		public decimal OldNum
		{
			set{ _oldnum=value;}
			get{return _oldnum;}
		}
		public decimal OldAmount
		{
			set{ _oldamount=value;}
			get{return _oldamount;}
		}
		public decimal PrePack
		{
			set{ _prepack=value;}
			get{return _prepack;}
		}
		public decimal PreNum
		{
			set{ _prenum=value;}
			get{return _prenum;}
		}
		public decimal PreAmount
		{
			set{ _preamount=value;}
			get{return _preamount;}
		}
		public decimal CarrCost
		{
			set{ _carrcost=value;}
			get{return _carrcost;}
		}
		public decimal MaxPurP
		{
			set{ _maxpurp=value;}
			get{return _maxpurp;}
		}
		public decimal MinPurP
		{
			set{ _minpurp=value;}
			get{return _minpurp;}
		}
		public decimal LastPurP
		{
			set{ _lastpurp=value;}
			get{return _lastpurp;}
		}
		public decimal FixCost
		{
			set{ _fixcost=value;}
			get{return _fixcost;}
		}
		public decimal ProfitRate
		{
			set{ _profitrate=value;}
			get{return _profitrate;}
		}
		public decimal FinPack
		{
			set{ _finpack=value;}
			get{return _finpack;}
		}
		#endregion Model

	}
}
