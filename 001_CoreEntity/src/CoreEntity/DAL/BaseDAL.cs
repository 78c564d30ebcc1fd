/*
 * Reads a table's current identity value through SQL Server IDENT_CURRENT. The constructor stores
 * an IMemoryCache in a static field.
 */
using System;
using TelnoNia.PublicLibrary;
using Microsoft.Extensions.Caching.Memory;
using System.Data.SqlClient;

namespace CoreEntity.DAL
{
    public class BaseDAL
    {
        static IMemoryCache _cache;

        public BaseDAL(IMemoryCache cache)
        {
            _cache = cache;
        }

        public static int GetId(string tablename)
        {
            string sErr = "";
            object id;
            // Quotes are doubled, so a name like a'b becomes 'a''b' and stays inside the literal.
            // decimal.ToInt32 throws OverflowException for values outside the int range.
            DataAccess.GetOneValue("SELECT IDENT_CURRENT('" + tablename?.Replace("'", "''") + "') as newid", out id, out sErr, null, null, false);
            return decimal.ToInt32((decimal)id);
        }
    }
}
