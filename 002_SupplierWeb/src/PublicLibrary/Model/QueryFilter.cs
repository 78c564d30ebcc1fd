/*
 * Turns front-end field/value/operator filters into a parameterized condition string plus
 * SqlParameters. Each accepted filter appends " and <prefix+field> <op> @<field><index>" and one
 * matching parameter. The result starts with " and ", so it must follow an existing WHERE
 * condition.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace PublicLibrary.Model
{
    /// <summary>
    /// 前端查询条件
    /// </summary>
    public class QueryFilter
    {
        public string field { get; set; }
        public string value { get; set; }
        public string operate { get; set; }

        /// <summary>
        /// 查询条件转换为参数化的 " and ..." 条件，prefix 为列的表别名
        /// </summary>
        public static string getFilterSqlParam<T>(QueryFilter[] filters, out List<SqlParameter> ps, T entity, string prefix = "")
        {
            ps = new List<SqlParameter>();
            string where = "";
            if (filters == null) return where;
            for (int i = 0; i < filters.Length; i++)
            {
                var item = filters[i];
                // Skips empty values and fields that are not plain identifiers, e.g. "a.Name" is
                // dropped; prefix supplies the table alias instead.
                if (string.IsNullOrEmpty(item.value) || !Regex.IsMatch(item.field ?? string.Empty, "^[A-Za-z_][A-Za-z0-9_]*$")) continue;
                string column = prefix + item.field;
                // The loop index keeps names unique when a field repeats, e.g. Price filters at
                // positions 0 and 2 become @Price0 and @Price2.
                string name = "@" + item.field + i;
                string value = item.value;
                switch (item.operate)
                {
                    case "equal": where += " and " + column + " = " + name + " "; break;
                    case "notequal": where += " and " + column + "<>" + name + " "; break;
                    case "less": where += " and " + column + "<" + name + " "; break;
                    case "lessorequal": where += " and " + column + "<=" + name + " "; break;
                    case "greater": where += " and " + column + ">" + name + " "; break;
                    // Operator strings are matched exactly as written.
                    case "greateroreeuqal": where += " and " + column + ">=" + name + " "; break;
                    // Wildcards wrap the value, "abc" becoming "%abc%"; any % or _ typed by the
                    // user also act as wildcards.
                    case "contains": where += " and " + column + " like " + name + " "; value = "%" + value + "%"; break;
                    case "startswith": where += " and " + column + " like " + name + " "; value = value + "%"; break;
                    case "endswith": where += " and " + column + " like " + name + " "; value = "%" + value; break;
                    // Unknown operators add neither a condition nor a parameter.
                    default: continue;
                }
                ps.Add(new SqlParameter(name, value));
            }
            return where;
        }
    }
}
