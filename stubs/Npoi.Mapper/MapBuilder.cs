// Stands in for the Npoi.Mapper library (not served by any registry), built on NPOI.
// Only the members this project's code calls are provided.

using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Npoi.Mapper
{
    /// <summary>
    /// Column mappings for one type, returned by <see cref="Mapper.Map{T}()"/>:
    /// <c>mapper.Map&lt;T&gt;().WithColumn("header", o =&gt; o.Prop)...Take&lt;T&gt;(...)</c> or <c>.Save&lt;T&gt;(...)</c>.
    /// </summary>
    public class MapBuilder<T>
    {
        private readonly Mapper _mapper;

        internal MapBuilder(Mapper mapper)
        {
            _mapper = mapper;
        }

        /// <summary>Maps the column with header <paramref name="columnName"/> to a property of T.</summary>
        public MapBuilder<T> WithColumn(string columnName, Expression<Func<T, object>> propertySelector)
        {
            _mapper.Map(columnName, propertySelector);
            return this;
        }

        /// <summary>Same as <see cref="Mapper.Take{TItem}(string, int)"/>.</summary>
        public IEnumerable<RowInfo<TItem>> Take<TItem>(string sheetName, int maxErrorRows = 10)
        {
            return _mapper.Take<TItem>(sheetName, maxErrorRows);
        }

        /// <summary>Same as <see cref="Mapper.Save{TItem}(string, IEnumerable{TItem}, string, bool, bool)"/>.</summary>
        public void Save<TItem>(string path, IEnumerable<TItem> objects, string sheetName, bool overwrite = true, bool xlsx = true)
        {
            _mapper.Save(path, objects, sheetName, overwrite, xlsx);
        }
    }
}
