/*
 * Carries one set of values with no behaviour. It has fourteen private fields, each exposed
 * through a property that stores and returns it unchanged, and it is marked Serializable so the
 * runtime's serializers can copy those fields.
 */
using System;

namespace CoreEntity.Entity
{
	/// <summary>
	/// GSRelat:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class GSRelat
	{
		public GSRelat()
		{}
		#region Model
		private string _goodsid;
		private string _orgid;
		private string _suppliersid;
		private string _entid;
		private string _contractcode;
		/// <summary>
		/// Priority is an int that reads 0 when never set, and nothing in the class orders or
		/// compares instances by it.
		/// </summary>
		private int _priority;
		/// <summary>
		/// The five decimal fields start at 0m and are stored as given. The class does not tie PurP
		/// and PurTaxP together, and it does not apply DedRate to either of them.
		/// </summary>
		private decimal _exprice;
		private decimal _guretailp;
		private decimal _purp;
		private decimal _purtaxp;
		private decimal _dedrate;
		private string _isfreeze;
		private string _beactive;
		private string _apid;
		public string GoodsId
		{
			set{ _goodsid=value;}
			get{return _goodsid;}
		}
		public string OrgId
		{
			set{ _orgid=value;}
			get{return _orgid;}
		}
		public string SuppliersId
		{
			set{ _suppliersid=value;}
			get{return _suppliersid;}
		}
		public string EntId
		{
			set{ _entid=value;}
			get{return _entid;}
		}
		public string ContractCode
		{
			set{ _contractcode=value;}
			get{return _contractcode;}
		}
		public int Priority
		{
			set{ _priority=value;}
			get{return _priority;}
		}
		public decimal ExPrice
		{
			set{ _exprice=value;}
			get{return _exprice;}
		}
		public decimal GuRetailP
		{
			set{ _guretailp=value;}
			get{return _guretailp;}
		}
		public decimal PurP
		{
			set{ _purp=value;}
			get{return _purp;}
		}
		public decimal PurTaxP
		{
			set{ _purtaxp=value;}
			get{return _purtaxp;}
		}
		public decimal DedRate
		{
			set{ _dedrate=value;}
			get{return _dedrate;}
		}
		public string IsFreeze
		{
			set{ _isfreeze=value;}
			get{return _isfreeze;}
		}
		public string Beactive
		{
			set{ _beactive=value;}
			get{return _beactive;}
		}
		public string APID
		{
			set{ _apid=value;}
			get{return _apid;}
		}
		#endregion Model

	}
}
