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

        /// <summary>Index of the first column whose cell could not be taken, -1 when the row has no error.</summary>
        public int ErrorColumnIndex { get; set; } = -1;

        /// <summary>Why that cell could not be taken.</summary>
        public string ErrorMessage { get; set; }
    }
}
