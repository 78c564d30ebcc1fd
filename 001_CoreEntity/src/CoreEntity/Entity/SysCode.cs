namespace CoreEntity.Entity
{
    /// <summary>
    /// SysCode
    /// </summary>
	public class SysCode
	{
     
		/// <summary>
		/// Unlike the other entities in these files, this class has no [Serializable] attribute, so
		/// binary serialization rejects its instances.
		/// </summary>
		private string _prefix;
		private int  _recnum;
		private string _prefixdesc;
		private string _moduleid;

		public SysCode()
		{
		}
		#region 属性
		/// <summary>
		/// 编码前缀
		/// </summary>
		public string PREFIX
		{
			get { return _prefix; }
			set { _prefix = value; }
		}
		/// <summary>
		/// 计数器
		/// </summary>
		public int RECNUM
		{
			// Nothing in this class changes RECNUM. Any counting is done by whoever sets it.
			get { return _recnum; }
			set { _recnum = value; }
		}
		/// <summary>
		/// 前辍描述
		/// </summary>
		public string PREFIXDESC
		{
			get { return _prefixdesc; }
			set { _prefixdesc = value; }
		}
		/// <summary>
		/// 模块编码
		/// </summary>
		public string MODULEID
		{
			get { return _moduleid; }
			set { _moduleid = value; }
		}
		#endregion
	}
}
