/*
 * Holds one record's values in auto-implemented properties with no logic, and it carries no
 * Serializable attribute.
 */
using System;

namespace CoreEntity.Entity
{
    public class NewGood
    {
        public int Id { get; set; }
        public string goodsCode { get; set; }
        public string goodsCode1 { get; set; }
        public string goodsId { get; set; }
        public string approvalNo { get; set; }
        public string goodsName { get; set; }
        public string goodsSpec { get; set; }
        public string manufacturer { get; set; }
        public string stdCode { get; set; }
        public decimal SaleP { get; set; }
        public int stockNum { get; set; }
        public string FirstSupp { get; set; }
        public decimal Price { get; set; }
        public int Cnum { get; set; }
        public decimal PurPrice { get; set; }
        /// <summary>
        /// LastModifyDate and CreateDate are DateTime values that read DateTime.MinValue when never
        /// set. The decimal properties read 0m and the int properties read 0.
        /// </summary>
        public DateTime LastModifyDate { get; set; }
        public string LastModifyUser { get; set; }
        public DateTime CreateDate { get; set; }
        public string UserName { get; set; }
        public string Comment4sup { get; set; }
        public string Comment4pur { get; set; }

        /// <summary>
        /// SuppliersId and Suppliers are set independently, as are EntId, A_EntId and C_EntId; no
        /// property fills one from another.
        /// </summary>
        public string SuppliersId { get; set; }
        public string Suppliers { get; set; }
        public string EntId { get; set; }
        public string A_EntId { get; set; }
        public string C_EntId { get; set; }
        public decimal ActPrice { get; set; }
        public string ContactId { get; set; }
        public string SaleManId { get; set; }
    }
}
