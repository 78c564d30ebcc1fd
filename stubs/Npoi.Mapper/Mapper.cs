// Stands in for the Npoi.Mapper library (not served by any registry), built on NPOI.
// Only the members this project's code calls are provided; written from those callers.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using Npoi.Mapper.Attributes;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Npoi.Mapper
{
    /// <summary>
    /// Maps objects to and from the rows of an Excel sheet. Columns are matched by header text
    /// (the first row of the sheet); each mapped column is bound to one property.
    /// </summary>
    public class Mapper
    {
        private sealed class ColumnMap
        {
            public string Header;
            public PropertyInfo Property;
            public Func<IColumnInfo, object, bool> TryTake;
        }

        // Mapped columns per type, in the order they were first mapped.
        private readonly Dictionary<Type, List<ColumnMap>> _maps = new Dictionary<Type, List<ColumnMap>>();
        private readonly IWorkbook _workbook;

        /// <summary>A mapper for writing (<see cref="Save{T}"/>).</summary>
        public Mapper()
        {
        }

        /// <summary>A mapper reading the workbook (.xlsx or .xls) at <paramref name="filePath"/>.</summary>
        public Mapper(string filePath)
        {
            // Read into memory so the file is not held open (callers delete it afterwards).
            using (var ms = new MemoryStream(File.ReadAllBytes(filePath)))
            {
                _workbook = WorkbookFactory.Create(ms);
            }
        }

        /// <summary>Starts a chain of <see cref="MapBuilder{T}.WithColumn"/> mappings for T.</summary>
        public MapBuilder<T> Map<T>()
        {
            return new MapBuilder<T>(this);
        }

        /// <summary>
        /// Maps the column headed <paramref name="columnName"/> to the property chosen by
        /// <paramref name="propertySelector"/>. Mapping the same header again replaces the earlier mapping.
        /// <paramref name="tryTake"/>, when given, reads the cell instead of the default conversion: it gets the
        /// column (CurrentValue = raw cell value) and the target object, and returns false when the value cannot be taken.
        /// </summary>
        public Mapper Map<T>(string columnName, Expression<Func<T, object>> propertySelector, Func<IColumnInfo, object, bool> tryTake = null)
        {
            if (columnName == null) throw new ArgumentNullException(nameof(columnName));
            if (propertySelector == null) throw new ArgumentNullException(nameof(propertySelector));

            var map = new ColumnMap { Header = columnName.Trim(), Property = GetProperty(propertySelector), TryTake = tryTake };
            if (!_maps.TryGetValue(typeof(T), out var list))
            {
                list = new List<ColumnMap>();
                _maps[typeof(T)] = list;
            }
            var i = list.FindIndex(m => m.Header == map.Header);
            if (i >= 0) list[i] = map; else list.Add(map);
            return this;
        }

        /// <summary>
        /// Writes <paramref name="objects"/> to sheet <paramref name="sheetName"/> of the file at <paramref name="path"/>:
        /// a header row with the mapped headers, then one row per object. <paramref name="xlsx"/> chooses .xlsx (XSSF)
        /// or .xls (HSSF). With <paramref name="overwrite"/> false an existing file is kept and only that sheet is replaced.
        /// </summary>
        public void Save<T>(string path, IEnumerable<T> objects, string sheetName, bool overwrite = true, bool xlsx = true)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            var columns = GetColumns(typeof(T));

            IWorkbook workbook = null;
            if (!overwrite && File.Exists(path))
            {
                using (var ms = new MemoryStream(File.ReadAllBytes(path)))
                {
                    workbook = WorkbookFactory.Create(ms);
                }
                var old = workbook.GetSheetIndex(sheetName);
                if (old >= 0) workbook.RemoveSheetAt(old);
            }
            if (workbook == null) workbook = xlsx ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();

            var sheet = workbook.CreateSheet(sheetName);
            var dateStyle = workbook.CreateCellStyle();
            dateStyle.DataFormat = workbook.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm:ss");

            var header = sheet.CreateRow(0);
            for (var c = 0; c < columns.Count; c++)
            {
                header.CreateCell(c).SetCellValue(columns[c].Header);
                sheet.SetColumnWidth(c, Math.Min(255, Math.Max(12, columns[c].Header.Length * 3)) * 256);
            }

            var r = 1;
            if (objects != null)
            {
                foreach (var obj in objects)
                {
                    var row = sheet.CreateRow(r++);
                    if (obj == null) continue;
                    for (var c = 0; c < columns.Count; c++)
                    {
                        WriteCell(row, c, columns[c].Property.GetValue(obj), dateStyle);
                    }
                }
            }

            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(fs);
            }
        }

        /// <summary>
        /// Reads the rows of sheet <paramref name="sheetName"/> (after its header row) into objects of T.
        /// Blank rows are skipped. A row with a value that cannot be converted (or whose take function
        /// returns false or throws) is still given back, with the first failing column in
        /// <see cref="RowInfo{T}.ErrorColumnIndex"/> and <see cref="RowInfo{T}.ErrorMessage"/>; reading stops
        /// once <paramref name="maxErrorRows"/> such rows have been met. A missing sheet gives no rows.
        /// </summary>
        public IEnumerable<RowInfo<T>> Take<T>(string sheetName, int maxErrorRows = 10)
        {
            if (_workbook == null) throw new InvalidOperationException("No workbook: create the Mapper with a file path to take rows.");
            var result = new List<RowInfo<T>>();
            var sheet = _workbook.GetSheet(sheetName);
            if (sheet == null || sheet.PhysicalNumberOfRows == 0) return result;

            var headerRow = sheet.GetRow(sheet.FirstRowNum);
            if (headerRow == null) return result;

            // Resolve each mapped column to its index in the sheet by header text.
            var bound = new List<KeyValuePair<ColumnMap, ColumnInfo>>();
            foreach (var map in GetColumns(typeof(T)))
            {
                for (int c = Math.Max(0, (int)headerRow.FirstCellNum); c < headerRow.LastCellNum; c++)
                {
                    var headerValue = RawValue(headerRow.GetCell(c));
                    var text = headerValue is double d ? d.ToString(CultureInfo.InvariantCulture) : headerValue?.ToString();
                    if (text != null && text.Trim() == map.Header)
                    {
                        bound.Add(new KeyValuePair<ColumnMap, ColumnInfo>(map, new ColumnInfo
                        {
                            HeaderValue = headerValue,
                            Attribute = new ColumnAttribute { Index = c, Name = map.Header }
                        }));
                        break;
                    }
                }
            }
            if (bound.Count == 0) return result;

            var errorRows = 0;
            for (var r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                var row = sheet.GetRow(r);
                if (row == null) continue;

                var raws = new object[bound.Count];
                var blank = true;
                for (var i = 0; i < bound.Count; i++)
                {
                    raws[i] = RawValue(row.GetCell(bound[i].Value.Attribute.Index));
                    if (raws[i] != null) blank = false;
                }
                if (blank) continue;

                if (maxErrorRows > 0 && errorRows >= maxErrorRows) break;
                var obj = (T)Activator.CreateInstance(typeof(T), true);
                var rowInfo = new RowInfo<T>(r, obj);
                for (var i = 0; i < bound.Count; i++)
                {
                    var map = bound[i].Key;
                    var info = bound[i].Value;
                    string error = null;
                    if (map.TryTake != null)
                    {
                        info.CurrentValue = raws[i];
                        try { if (!map.TryTake(info, obj)) error = "The take function refused the cell value."; }
                        catch (Exception e) { error = e.Message; }
                    }
                    else if (raws[i] != null)
                    {
                        if (TryConvert(raws[i], row.GetCell(info.Attribute.Index), map.Property.PropertyType, out var value)) map.Property.SetValue(obj, value);
                        else error = "The cell value cannot be converted to " + map.Property.PropertyType.Name + ".";
                    }
                    if (error != null && rowInfo.ErrorColumnIndex < 0)
                    {
                        rowInfo.ErrorColumnIndex = info.Attribute.Index;
                        rowInfo.ErrorMessage = error;
                    }
                }
                if (rowInfo.ErrorColumnIndex >= 0) errorRows++;
                result.Add(rowInfo);
            }
            return result;
        }

        private List<ColumnMap> GetColumns(Type type)
        {
            return _maps.TryGetValue(type, out var list) ? list : new List<ColumnMap>();
        }

        private static PropertyInfo GetProperty<T>(Expression<Func<T, object>> selector)
        {
            Expression body = selector.Body;
            while (body is UnaryExpression u && (u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked))
            {
                body = u.Operand;
            }
            if (body is MemberExpression m && m.Member is PropertyInfo p && p.CanRead && p.CanWrite)
            {
                return p;
            }
            throw new ArgumentException("The selector must choose a read/write property, e.g. o => o.Name.", nameof(selector));
        }

        private static void WriteCell(IRow row, int column, object value, ICellStyle dateStyle)
        {
            if (value == null) return;
            switch (value)
            {
                case string s:
                    row.CreateCell(column).SetCellValue(s);
                    return;
                case DateTime dt:
                    if (dt < new DateTime(1900, 1, 1)) return; // Excel cannot show it; leave the cell blank
                    var dc = row.CreateCell(column);
                    dc.SetCellValue(dt);
                    dc.CellStyle = dateStyle;
                    return;
                case bool b:
                    row.CreateCell(column).SetCellValue(b);
                    return;
                case byte _: case sbyte _: case short _: case ushort _: case int _: case uint _:
                case long _: case ulong _: case float _: case double _: case decimal _:
                    row.CreateCell(column).SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    return;
                default:
                    row.CreateCell(column).SetCellValue(value.ToString());
                    return;
            }
        }

        /// <summary>Raw cell value: string, double, bool, or null for blank/empty/error cells.</summary>
        private static object RawValue(ICell cell)
        {
            if (cell == null) return null;
            var type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.String:
                    var s = cell.StringCellValue;
                    return string.IsNullOrWhiteSpace(s) ? null : s;
                case CellType.Numeric:
                    return cell.NumericCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                default:
                    return null;
            }
        }

        private static bool TryConvert(object raw, ICell cell, Type target, out object value)
        {
            value = null;
            var t = Nullable.GetUnderlyingType(target) ?? target;
            var inv = CultureInfo.InvariantCulture;
            try
            {
                if (raw is string s)
                {
                    var st = s.Trim();
                    if (t == typeof(string) || t == typeof(object)) value = s;
                    else if (t == typeof(Guid)) value = Guid.Parse(st);
                    else if (t == typeof(DateTime)) value = DateTime.Parse(st, inv);
                    else if (t == typeof(bool)) value = st == "1" || (st != "0" && bool.Parse(st));
                    else if (t.IsEnum) value = Enum.Parse(t, st, true);
                    else if (IsNumber(t)) value = Convert.ChangeType(decimal.Parse(st, NumberStyles.Float | NumberStyles.AllowThousands, inv), t, inv);
                    else return false;
                }
                else if (raw is double d)
                {
                    if (t == typeof(string))
                    {
                        if (cell != null && DateUtil.IsCellDateFormatted(cell))
                        {
                            var dt = DateTime.FromOADate(d);
                            value = dt.TimeOfDay == TimeSpan.Zero ? dt.ToString("yyyy-MM-dd", inv) : dt.ToString("yyyy-MM-dd HH:mm:ss", inv);
                        }
                        else value = d.ToString(inv);
                    }
                    else if (t == typeof(object)) value = d;
                    else if (t == typeof(DateTime)) value = DateTime.FromOADate(d);
                    else if (t == typeof(bool)) value = d != 0;
                    else if (t == typeof(decimal)) value = (decimal)d;
                    else if (t.IsEnum) value = Enum.ToObject(t, Convert.ToInt64(d));
                    else if (IsNumber(t)) value = Convert.ChangeType(d, t, inv);
                    else return false;
                }
                else if (raw is bool b)
                {
                    if (t == typeof(bool) || t == typeof(object)) value = b;
                    else if (t == typeof(string)) value = b ? "TRUE" : "FALSE";
                    else if (IsNumber(t)) value = Convert.ChangeType(b ? 1 : 0, t, inv);
                    else return false;
                }
                else return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool IsNumber(Type t)
        {
            return t == typeof(int) || t == typeof(long) || t == typeof(decimal) || t == typeof(double)
                || t == typeof(float) || t == typeof(short) || t == typeof(byte) || t == typeof(uint)
                || t == typeof(ulong) || t == typeof(ushort) || t == typeof(sbyte);
        }
    }
}
