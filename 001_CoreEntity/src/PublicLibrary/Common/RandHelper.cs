/*
 * Builds random codes from a 34-character set, plus time-stamped ids, using the shared thread-safe
 * Random.
 */
using System;
using System.Text;

namespace PublicLibrary.Common
{
    /// <summary>
    /// 随机码
    /// </summary>
    public static class RandHelper
    {
        private const string Chars = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZ";

        /// <summary>指定长度的随机码</summary>
        public static string GenerateRandomCode(int length)
        {
            StringBuilder sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                sb.Append(Chars[Random.Shared.Next(Chars.Length)]);
            return sb.ToString();
        }

        /// <summary>时间加随机数的编号</summary>
        public static string GetTimeRandId()
        {
            // Seventeen time digits plus a number from 1000 to 9999 make a 21-character id.
            return DateTime.Now.ToString("yyyyMMddHHmmssfff") + Random.Shared.Next(1000, 10000);
        }
    }
}
