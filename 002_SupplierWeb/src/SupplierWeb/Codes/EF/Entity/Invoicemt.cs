using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace SupplierWeb.Codes.EF
{
    /// <summary>
    /// Invoicemt.cs
    /// customer extension attribute
    /// </summary>
    public partial class Invoicemt
    {
        /// <summary>
        /// BillNo
        /// </summary>
        public int BillNo { get; set; }
	
        /// <summary>
        /// EntId
        /// </summary>
        public string  EntId { get; set; }
	
        /// <summary>
        /// BillCode
        /// </summary>
        public string  BillCode { get; set; }
	
        /// <summary>
        /// RuleId
        /// </summary>
        public string  RuleId { get; set; }
	
        /// <summary>
        /// Dates
        /// </summary>
        public string  Dates { get; set; }
	
        /// <summary>
        /// OnTime
        /// </summary>
        public string  OnTime { get; set; }
	
        /// <summary>
        /// SysDates
        /// </summary>
        public string  SysDates { get; set; }
	
        /// <summary>
        /// InvoiceCode
        /// </summary>
        public string  InvoiceCode { get; set; }
	
        /// <summary>
        /// InvoiceRail
        /// </summary>
        public string  InvoiceRail { get; set; }
	
        /// <summary>
        /// RfId
        /// </summary>
        public string  RfId { get; set; }
	
        /// <summary>
        /// RfType
        /// </summary>
        public string  RfType { get; set; }
	
        /// <summary>
        /// TaxAmount
        /// </summary>
        public decimal?  TaxAmount { get; set; }
	
        /// <summary>
        /// Amount
        /// </summary>
        public decimal?  Amount { get; set; }
	
        /// <summary>
        /// Tax
        /// </summary>
        public decimal?  Tax { get; set; }
	
        /// <summary>
        /// Caozy
        /// </summary>
        public string  Caozy { get; set; }
	
        /// <summary>
        /// DeptId
        /// </summary>
        public string  DeptId { get; set; }
	
        /// <summary>
        /// OrgId
        /// </summary>
        public string  OrgId { get; set; }
	
        /// <summary>
        /// IsEnd
        /// </summary>
        public string  IsEnd { get; set; }
	
        /// <summary>
        /// Summaries
        /// </summary>
        public string  Summaries { get; set; }
	
        /// <summary>
        /// Remark
        /// </summary>
        public string  Remark { get; set; }
	
        /// <summary>
        /// InvoiceType
        /// </summary>
        public string  InvoiceType { get; set; }
	
        /// <summary>
        /// BillAmt
        /// </summary>
        public decimal?  BillAmt { get; set; }
	
        /// <summary>
        /// IsOut
        /// </summary>
        public string  IsOut { get; set; }
	
        /// <summary>
        /// PayOrgId
        /// </summary>
        public string  PayOrgId { get; set; }
	
        /// <summary>
        /// CurrencyId
        /// </summary>
        public string  CurrencyId { get; set; }
	
        /// <summary>
        /// DirectorId
        /// </summary>
        public string  DirectorId { get; set; }
	
        /// <summary>
        /// BillState
        /// </summary>
        public int?  BillState { get; set; }
	
        /// <summary>
        /// InvoiceCat
        /// </summary>
        public string  InvoiceCat { get; set; }
	
        /// <summary>
        /// InvoiceHead
        /// </summary>
        public string  InvoiceHead { get; set; }
	
        /// <summary>
        /// TaxNo
        /// </summary>
        public string  TaxNo { get; set; }
	
        /// <summary>
        /// SaleInvoSrc
        /// </summary>
        public int?  SaleInvoSrc { get; set; }
	
        /// <summary>
        /// InvoiceDate
        /// </summary>
        public string  InvoiceDate { get; set; }
	
        /// <summary>
        /// StaffName
        /// </summary>
        public string  StaffName { get; set; }
	
        /// <summary>
        /// Contact
        /// </summary>
        public string  Contact { get; set; }
	
    }
}
