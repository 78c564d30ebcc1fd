// Stands in for the Npoi.Mapper library (not served by any registry), built on NPOI.
// Only the members this project's code calls are provided.

namespace Npoi.Mapper.Attributes
{
    /// <summary>
    /// Describes one mapped column: the header it is matched by and, once the sheet's
    /// header row has been read, the column's position in the sheet.
    /// </summary>
    public class ColumnAttribute
    {
        /// <summary>Zero-based index of the column in the sheet (-1 until resolved).</summary>
        public int Index { get; set; } = -1;

        /// <summary>Header text the column is matched by.</summary>
        public string Name { get; set; }
    }
}
