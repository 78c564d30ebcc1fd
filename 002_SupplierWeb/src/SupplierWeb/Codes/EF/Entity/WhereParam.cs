namespace SupplierWeb.Codes.EF
{
    public partial struct WhereParam
    {
        /// <summary>
        /// Key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Value
        /// </summary> 
        public string Value { get; set; }
    }
}
