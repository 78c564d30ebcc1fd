using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace SupplierWeb.Codes.EF
{
    /// <summary>
    /// Goodsdoc.cs
    /// customer extension attribute
    /// </summary>
    public partial class Goodsdoc
    {
        /// <summary>
        /// EntId
        /// </summary>
        public string  EntId { get; set; }
	
        /// <summary>
        /// GoodsId
        /// </summary>
        public string  GoodsId { get; set; }
	
        /// <summary>
        /// BrandId
        /// </summary>
        public string  BrandId { get; set; }
	
        /// <summary>
        /// IsNew
        /// </summary>
        public string  IsNew { get; set; }
	
        /// <summary>
        /// IsFreeze
        /// </summary>
        public string  IsFreeze { get; set; }
	
        /// <summary>
        /// IsAbandon
        /// </summary>
        public string  IsAbandon { get; set; }
	
        /// <summary>
        /// Beactive
        /// </summary>
        public string  Beactive { get; set; }
	
        /// <summary>
        /// BarCode
        /// </summary>
        public string  BarCode { get; set; }
	
        /// <summary>
        /// GoodsCode
        /// </summary>
        public string  GoodsCode { get; set; }
	
        /// <summary>
        /// OldCode
        /// </summary>
        public string  OldCode { get; set; }
	
        /// <summary>
        /// GoodsName
        /// </summary>
        public string  GoodsName { get; set; }
	
        /// <summary>
        /// ForeignName
        /// </summary>
        public string  ForeignName { get; set; }
	
        /// <summary>
        /// ShortName
        /// </summary>
        public string  ShortName { get; set; }
	
        /// <summary>
        /// Logogram
        /// </summary>
        public string  Logogram { get; set; }
	
        /// <summary>
        /// GoodsSpec
        /// </summary>
        public string  GoodsSpec { get; set; }
	
        /// <summary>
        /// Place
        /// </summary>
        public string  Place { get; set; }
	
        /// <summary>
        /// Manufacturer
        /// </summary>
        public string  Manufacturer { get; set; }
	
        /// <summary>
        /// GoodsDesc
        /// </summary>
        public string  GoodsDesc { get; set; }
	
        /// <summary>
        /// CreateTime
        /// </summary>
        public string  CreateTime { get; set; }
	
        /// <summary>
        /// DocLevId
        /// </summary>
        public int?  DocLevId { get; set; }
	
        /// <summary>
        /// CreaterId
        /// </summary>
        public string  CreaterId { get; set; }
	
        /// <summary>
        /// CreaterInfo
        /// </summary>
        public string  CreaterInfo { get; set; }
	
        /// <summary>
        /// LastModifyTime
        /// </summary>
        public string  LastModifyTime { get; set; }
	
        /// <summary>
        /// DelUserId
        /// </summary>
        public string  DelUserId { get; set; }
	
        /// <summary>
        /// DelTime
        /// </summary>
        public string  DelTime { get; set; }
	
        /// <summary>
        /// ExpAutOrg
        /// </summary>
        public string  ExpAutOrg { get; set; }
	
        /// <summary>
        /// ResAutOrg
        /// </summary>
        public string  ResAutOrg { get; set; }
	
        /// <summary>
        /// BillNo
        /// </summary>
        public int?  BillNo { get; set; }
	
        /// <summary>
        /// IsPass
        /// </summary>
        public string  IsPass { get; set; }
	
        /// <summary>
        /// FlagId
        /// </summary>
        public string  FlagId { get; set; }
	
        /// <summary>
        /// IsCommPass
        /// </summary>
        public string  IsCommPass { get; set; }
	
        /// <summary>
        /// SyncId
        /// </summary>
        public string  SyncId { get; set; }
	
        /// <summary>
        /// ParGoodsId
        /// </summary>
        public string  ParGoodsId { get; set; }
	
        /// <summary>
        /// IsCombin
        /// </summary>
        public string  IsCombin { get; set; }
	
        /// <summary>
        /// VariId
        /// </summary>
        public string  VariId { get; set; }
	
        /// <summary>
        /// CorGoodsId
        /// </summary>
        public string  CorGoodsId { get; set; }
	
        /// <summary>
        /// BusinessId
        /// </summary>
        public string  BusinessId { get; set; }
	
        /// <summary>
        /// CheckCost
        /// </summary>
        public decimal?  CheckCost { get; set; }
	
        /// <summary>
        /// MfcId
        /// </summary>
        public string  MfcId { get; set; }
	
        /// <summary>
        /// LastStfId
        /// </summary>
        public string  LastStfId { get; set; }
	
        /// <summary>
        /// LastRevTime
        /// </summary>
        public string  LastRevTime { get; set; }
	
        /// <summary>
        /// CountryId
        /// </summary>
        public string  CountryId { get; set; }
	
        /// <summary>
        /// IsImported
        /// </summary>
        public string  IsImported { get; set; }
	
        /// <summary>
        /// GoodsSpecYj
        /// </summary>
        public string  GoodsSpecYj { get; set; }
	
        /// <summary>
        /// KSpecShaped
        /// </summary>
        public string  KSpecShaped { get; set; }
	
    }
}
