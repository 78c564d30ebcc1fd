/*
 * Shapes JSON replies as anonymous objects: error gives code and msg, and succ3 gives rows,
 * sumFields and total.
 */
using Newtonsoft.Json.Linq;

namespace Supplier.Common
{
    /// <summary>
    /// 接口返回结果
    /// </summary>
    public static class APIHelper
    {
        public static object error(string msg, int state)
        {
            return new { code = state, msg };
        }

        public static object succ3<T1, T2>(T1 rows, T2 sumFields, long total)
        {
            return new { rows, sumFields, total };
        }
    }

    public static class APIExtension
    {
        /// <summary>没有权限</summary>
        public const int STATE_PERMISSION_DENY = 0;
    }

    public static class SumFields
    {
        /// <summary>空的合计字段</summary>
        public static dynamic Init()
        {
            // Returned as dynamic so that callers can set sum fields on it by name.
            return new JObject();
        }
    }
}
