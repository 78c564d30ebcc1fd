// Stands in for the Npoi.Mapper library (not served by any registry), built on NPOI.
// Only the members this project's code calls are provided.

using Npoi.Mapper.Attributes;

namespace Npoi.Mapper
{
    /// <summary>
    /// The column a custom take function works on: its header, the value of the current
    /// cell and the column's attribute (with its index in the sheet).
    /// </summary>
    public interface IColumnInfo
    {
        /// <summary>Value of the column's header cell.</summary>
        object HeaderValue { get; }

        /// <summary>
        /// Raw value of the current cell: string, double (numbers and dates), bool, or null for a blank cell.
        /// </summary>
        object CurrentValue { get; set; }

        /// <summary>The column's attribute; <see cref="ColumnAttribute.Index"/> is its position in the sheet.</summary>
        ColumnAttribute Attribute { get; }
    }

    internal sealed class ColumnInfo : IColumnInfo
    {
        public object HeaderValue { get; set; }
        public object CurrentValue { get; set; }
        public ColumnAttribute Attribute { get; set; }
    }
}
