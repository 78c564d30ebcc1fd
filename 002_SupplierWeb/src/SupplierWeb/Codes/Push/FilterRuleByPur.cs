/*
 * Returns the caller's filter string unchanged, except for role ids "1", "6" and "7", which get an
 * empty string.
 */
namespace SupplierWeb.Codes.Push
{
    public class FilterRuleByPur
    {
        public static string getRolePermFilter(string RoleId, string filterstr)
        {
            string res = "";
            if (RoleId == "1" || RoleId == "6" || RoleId == "7")
            {
                res = "";
            }
            else
            {
                res = filterstr;
            }
            return res;
        }
    }
}
