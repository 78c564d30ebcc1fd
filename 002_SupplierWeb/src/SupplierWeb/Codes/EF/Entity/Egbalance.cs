using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace SupplierWeb.Codes.EF
{
    /// <summary>
    /// Egbalance.cs
    /// customer extension attribute
    /// </summary>
    public partial class Egbalance
    {
        /// <summary>
        /// GoodsId
        /// </summary>
        public string  GoodsId { get; set; }
	
        /// <summary>
        /// GoodsName
        /// </summary>
        public string  GoodsName { get; set; }
	
        /// <summary>
        /// EntId
        /// </summary>
        public string  EntId { get; set; }
	
        /// <summary>
        /// PlacePack
        /// </summary>
        public decimal?  PlacePack { get; set; }
	
        /// <summary>
        /// PlaceNum
        /// </summary>
        public decimal?  PlaceNum { get; set; }
	
        /// <summary>
        /// StorPack
        /// </summary>
        public decimal?  StorPack { get; set; }
	
        /// <summary>
        /// StorNum
        /// </summary>
        public decimal?  StorNum { get; set; }
	
        /// <summary>
        /// StorAmount
        /// </summary>
        public decimal?  StorAmount { get; set; }
	
        /// <summary>
        /// Cost
        /// </summary>
        public decimal?  Cost { get; set; }
	
        /// <summary>
        /// FinNum
        /// </summary>
        public decimal?  FinNum { get; set; }
	
        /// <summary>
        /// FinAmount
        /// </summary>
        public decimal?  FinAmount { get; set; }
	
        /// <summary>
        /// StorMax
        /// </summary>
        public decimal?  StorMax { get; set; }
	
        /// <summary>
        /// StorMin
        /// </summary>
        public decimal?  StorMin { get; set; }
	
        /// <summary>
        /// StorFit
        /// </summary>
        public decimal?  StorFit { get; set; }
	
        /// <summary>
        /// Oldjs
        /// </summary>
        public decimal?  Oldjs { get; set; }
	
        /// <summary>
        /// OldNum
        /// </summary>
        public decimal?  OldNum { get; set; }
	
        /// <summary>
        /// OldAmount
        /// </summary>
        public decimal?  OldAmount { get; set; }
	
        /// <summary>
        /// PrePack
        /// </summary>
        public decimal?  PrePack { get; set; }
	
        /// <summary>
        /// PreNum
        /// </summary>
        public decimal?  PreNum { get; set; }
	
        /// <summary>
        /// PreAmount
        /// </summary>
        public decimal?  PreAmount { get; set; }
	
        /// <summary>
        /// CarrCost
        /// </summary>
        public decimal?  CarrCost { get; set; }
	
        /// <summary>
        /// MaxPurP
        /// </summary>
        public decimal?  MaxPurP { get; set; }
	
        /// <summary>
        /// MinPurP
        /// </summary>
        public decimal?  MinPurP { get; set; }
	
        /// <summary>
        /// LastPurP
        /// </summary>
        public decimal?  LastPurP { get; set; }
	
        /// <summary>
        /// FixCost
        /// </summary>
        public decimal?  FixCost { get; set; }
	
        /// <summary>
        /// ProfitRate
        /// </summary>
        public decimal?  ProfitRate { get; set; }
	
        /// <summary>
        /// FinPack
        /// </summary>
        public decimal?  FinPack { get; set; }
	
    }
}
