/*
 * Loads a role's permissions through RoleDAL and indexes them by PermissionUrl, so callers can
 * look up access by URL; by default only rows with AuthType 'O' are queried.
 */
using System;
using System.Collections;
using CoreEntity.DAL;
using CoreEntity.Entity;
using System.Collections.Generic;
namespace SupplierWeb.Codes.Auth
{
    /// <summary>
    /// 静态辅助类：涉及权限过滤
    /// </summary>
    public class PermissionHelper
    {
        public static Dictionary<string, Permission> Permissions(int roleId, string filter = " and A.AuthType ='O'")
        {
            IList<Permission> permissions = RoleDAL.GetPermissions(roleId, filter);
            var  hashOut = new Dictionary<string, Permission>(permissions.Count);
            foreach (var per in permissions)
            {
                // When several rows share a URL, only the first one returned is kept. Its Roleids
                // is cleared before storing.
                if (!hashOut.ContainsKey(per.PermissionUrl))
                {
                    per.Roleids = null;
                    hashOut.Add(per.PermissionUrl, per);
                }
            }
            return hashOut;
        }
    }
}
