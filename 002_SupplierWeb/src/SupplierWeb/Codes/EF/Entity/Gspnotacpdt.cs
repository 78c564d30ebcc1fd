using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace SupplierWeb.Codes.EF
{
    /// <summary>
    /// Gspnotacpdt.cs
    /// customer extension attribute
    /// </summary>
    public partial class Gspnotacpdt
    {
        /// <summary>
        /// BillNo
        /// </summary>
        public int BillNo { get; set; }
	
        /// <summary>
        /// BillSn
        /// </summary>
        public int BillSn { get; set; }
	
        /// <summary>
        /// EntId
        /// </summary>
        public string  EntId { get; set; }
	
        /// <summary>
        /// BillSort
        /// </summary>
        public int?  BillSort { get; set; }
	
        /// <summary>
        /// GoodsId
        /// </summary>
        public string  GoodsId { get; set; }
	
        /// <summary>
        /// Num
        /// </summary>
        public decimal?  Num { get; set; }
	
        /// <summary>
        /// Unit
        /// </summary>
        public string  Unit { get; set; }
	
        /// <summary>
        /// Meas
        /// </summary>
        public int?  Meas { get; set; }
	
        /// <summary>
        /// AngleId
        /// </summary>
        public string  AngleId { get; set; }
	
        /// <summary>
        /// BatchCode
        /// </summary>
        public string  BatchCode { get; set; }
	
        /// <summary>
        /// ProduceDate
        /// </summary>
        public string  ProduceDate { get; set; }
	
        /// <summary>
        /// SterilCode
        /// </summary>
        public string  SterilCode { get; set; }
	
        /// <summary>
        /// ValDate
        /// </summary>
        public string  ValDate { get; set; }
	
        /// <summary>
        /// ArrivalDate
        /// </summary>
        public string  ArrivalDate { get; set; }
	
        /// <summary>
        /// ApprovalNo
        /// </summary>
        public string  ApprovalNo { get; set; }
	
        /// <summary>
        /// CheckNum
        /// </summary>
        public decimal?  CheckNum { get; set; }
	
        /// <summary>
        /// Zhilbz
        /// </summary>
        public string  Zhilbz { get; set; }
	
        /// <summary>
        /// Zhilwt
        /// </summary>
        public string  Zhilwt { get; set; }
	
        /// <summary>
        /// AcceptId
        /// </summary>
        public string  AcceptId { get; set; }
	
        /// <summary>
        /// Yansrq
        /// </summary>
        public string  Yansrq { get; set; }
	
        /// <summary>
        /// Remark
        /// </summary>
        public string  Remark { get; set; }
	
        /// <summary>
        /// OwnerId
        /// </summary>
        public string  OwnerId { get; set; }
	
    }
}
