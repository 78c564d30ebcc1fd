/*
 * Maps each DataTable row to a new T by copying every writable property whose name matches a
 * column, converting the cell to the property's type; DataAccess.GetValues<T> feeds query results
 * through it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Common.Model
{
    /// <summary>
    /// DataTable 按列名（同属性名）转换为实体列表
    /// </summary>
    public static class ModelConvertHelper<T> where T : new()
    {
        public static List<T> ConvertToModel(DataTable dt, bool ignoreCase = false)
        {
            List<T> list = new List<T>();
            PropertyInfo[] props = typeof(T).GetProperties();
            foreach (DataRow dr in dt.Rows)
            {
                T t = new T();
                foreach (PropertyInfo pi in props)
                {
                    if (!pi.CanWrite || !dt.Columns.Contains(pi.Name)) continue;
                    object value = dr[pi.Name];
                    // A database NULL skips the assignment, so the property keeps whatever value
                    // new T() gave it.
                    if (value == DBNull.Value) continue;
                    pi.SetValue(t, ChangeType(value, pi.PropertyType), null);
                }
                list.Add(t);
            }
            return list;
        }

        /// <summary>
        /// Passes values that already fit, unwraps Nullable so an int cell for a long? property
        /// becomes long, builds Guid from 16 bytes or text, and enums from numbers; a conversion
        /// failure throws and no list is returned.
        /// </summary>
        private static object ChangeType(object value, Type type)
        {
            if (type.IsInstanceOfType(value)) return value;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(Guid)) return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());
            if (target.IsEnum) return Enum.ToObject(target, value);
            if (target == typeof(object)) return value;
            return Convert.ChangeType(value, target);
        }
    }
}
