// Stands in for the Npoi.Mapper library (not served by any registry), built on NPOI.
// Only the members this project's code calls are provided.

namespace Npoi.Mapper
{
    /// <summary>One data row taken from a sheet.</summary>
    public class RowInfo<T>
    {
        public RowInfo(int rowNumber, T value)
        {
            RowNumber = rowNumber;
            Value = value;
        }

        /// <summary>Zero-based row number in the sheet.</summary>
        public int RowNumber { get; }

        /// <summary>The object filled from the row.</summary>
        public T Value { get; }
    }
}
