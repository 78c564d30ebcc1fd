/*
 * Looks up the rule a role holds for one permission URL by joining role grants to the permission
 * table. It returns the rule text and rule type as a pair, with empty strings for anything
 * missing.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Common.Model;
using TelnoNia.PublicLibrary;
using System.Runtime.CompilerServices;

namespace CoreEntity.DAL
{
    public class PermissionDAL
    {
        /// <summary>
        /// 获取权限
        /// </summary>
        /// <param name="permUri">权限地址</param>
        /// <param name="roleid">角色id</param>
        /// <returns></returns>
        public static Tuple<string, string> getPermission(string permUri, string roleid)
        {
            // The WHERE test on B.PermissionUrl drops rows with no matching permission, so the
            // left join acts like an inner join here.
            string strSQL = "Select A.PermissionRule,PermissionRuleType From sup_RoleRelatePermission A  left join  sup_Permission B on A.PermissionId = B.Id Where A.RoleId=@RoleId and B.PermissionUrl = @PermissionUrl";
            string exMessage = "";
            string permissionRule = "";
            string permissionRuleType = "";

            List<List<object>> cols = new List<List<object>>();
            DataTable dtb_query = new DataTable();
            // A null URL or role id skips the query, which gives a pair of empty strings.
            if (permUri != null && roleid != null)
            {
                cols.Add(new List<object> { "RoleId", roleid });
                cols.Add(new List<object> { "PermissionUrl", permUri });
                DataAccess.GetValues(strSQL, ref dtb_query, DataAccess.ToParameters(cols).ToArray(),ref exMessage);                
            }

            // Only the first matching row is read, and a DBNull in either column becomes an empty
            // string.
            if (dtb_query != null && dtb_query.Rows.Count > 0)
            {
                permissionRule = DBNull.Value == dtb_query.Rows[0]["PermissionRule"] ? "" : (string)dtb_query.Rows[0]["PermissionRule"];
                permissionRuleType = DBNull.Value == dtb_query.Rows[0]["PermissionRuleType"] ? "" : (string)dtb_query.Rows[0]["PermissionRuleType"];
            }
            return new Tuple<string, string>(permissionRule, permissionRuleType);

        }
    }
}
