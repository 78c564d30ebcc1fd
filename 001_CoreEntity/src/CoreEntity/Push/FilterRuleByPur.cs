/*
 * Chooses the record filter for a role: the listed roles get no filter, and every other role keeps
 * the filter it passes in.
 */
using PublicLibrary;
using CoreEntity.DAL;
using CoreEntity.Entity;
using System.Linq;
namespace CoreEntity.Push
{
    public class FilterRuleByPur
    {
        /// <summary>
        /// RoleId "6" returns "", while RoleId "3" or null returns filterstr unchanged, since
        /// Contains matches only the listed strings exactly.
        /// </summary>
        public static string getRolePermFilter(string RoleId,string filterstr)
        {  
            var filterRoleArr = new string[] { "1", "6", "7" };  //购买员和部门主管和总经理看所有订单
            var filterRole = false;
            if (filterRoleArr.Contains(RoleId))  //业务员不能看全部的单
            {
                filterRole = true;
            }
            string PermFilter;
            if (filterRole)
            {
                PermFilter = "";
            }
            else
            {
                PermFilter = filterstr;  //业务员采购申请看自己的单
            }
            return PermFilter;
        }
    }
}
