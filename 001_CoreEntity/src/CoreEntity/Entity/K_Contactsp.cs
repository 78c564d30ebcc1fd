/*
 * Holds one record's values in a serializable object; every property stores and returns its own
 * private field, with no validation and no link between fields. Besides the ids and prices, it
 * carries display strings such as GoodsName, SuppliersName, GoodsCode and StaffName. The class
 * never fills these itself; a caller assigns them like any other field.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// K_Contactsp:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class K_Contactsp
	{
		public K_Contactsp()
		{}
		#region Model
		private string _entid;
		private string _suppliersid;
		private string _contactid;
		private string _goodsid;
		/// <summary>
		/// MaxPurp and MinPurp are independent decimals. The class allows MinPurp to exceed MaxPurp
		/// and does not clamp PurP or K_Price between them.
		/// </summary>
		private decimal _maxpurp;
		private decimal _minpurp;
		private decimal _k_lastprice;
		private string _pushflag;
		private int _id;
		private decimal _k_price;
		private decimal _purp;
		
        private string _GoodsCode;
        private string _StaffName;
        private string _SaleManId;
        private string _Dates;
        private string _OnTime;
        
        /// <summary>
        /// goodsidContactid is a separate stored string, and setting GoodsId or ContactId does not
        /// update it. Its value can therefore differ from both unless a caller keeps them in step.
        /// </summary>
        private string _goodsidContactid;
        private string _goodsName;
        private string _SuppliersName;
        private string _contact;
        /// <summary>
        /// IsPush is an int while PushFlag is a string. The two are stored separately, and neither
        /// is set from the other.
        /// </summary>
        private int _IsPush;

        public string GoodsCode { get => _GoodsCode; set => _GoodsCode = value; }
        public string StaffName { get => _StaffName; set => _StaffName = value; }
        public string SaleManId { get => _SaleManId; set => _SaleManId = value; }
        public string Dates { get => _Dates; set => _Dates = value; }
        public string OnTime { get => _OnTime; set => _OnTime = value; }

        public string EntId
		{
			set{ _entid=value;}
			get{return _entid;}
		}
        public string goodsidContactid
        {
             set { _goodsidContactid = value; }
             get { return _goodsidContactid; }
        }
		public string SuppliersId
		{
			set{ _suppliersid=value;}
			get{return _suppliersid;}
		}
		public string ContactId
		{
			set{ _contactid=value;}
			get{return _contactid;}
		}
		public string GoodsId
		{
			set{ _goodsid=value;}
			get{return _goodsid;}
		}
		public decimal MaxPurp
		{
			set{ _maxpurp=value;}
			get{return _maxpurp;}
		}
		public decimal MinPurp
		{
			set{ _minpurp=value;}
			get{return _minpurp;}
		}
		public decimal K_LastPrice
		{
			set{ _k_lastprice=value;}
			get{return _k_lastprice;}
		}
		public string PushFlag
		{
			set{ _pushflag=value;}
			get{return _pushflag;}
		}
		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		public decimal K_Price
		{
			set{ _k_price=value;}
			get{return _k_price;}
		}
		public decimal PurP
		{
			set{ _purp=value;}
			get{return _purp;}
		}

        public string GoodsName { get => _goodsName; set => _goodsName = value; }
        public string SuppliersName { get => _SuppliersName; set => _SuppliersName = value; }
        public string Contact { get => _contact; set => _contact = value; }
        public int IsPush { get => _IsPush; set => _IsPush = value; }
        #endregion Model

    }
}
