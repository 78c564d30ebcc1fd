/*
 * Builds an HS256-signed JWT for a signed-in account and caches it in memory. Only users[0] is
 * read, so the list must not be empty. The payload holds the account's role id and role remark,
 * read from sup_Role. It also holds its contacts' business ids, the role's URL-keyed permission
 * map from PermissionHelper and the optional AccessToken. The signed string is stored in
 * IMemoryCache under a fresh Guid key with an absolute expiry of TokenConfig.ExpireTime seconds
 * from now. The returned Token carries that key, the token and the expiry, so later requests can
 * find the cached token by StaffId.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using CoreEntity.Entity;
using CoreEntity.DAL;
using TelnoNia.PublicLibrary;
using Common;
using Common.Config;
using TelnoNia.weixin.PublicAccount;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Caching.Memory;


namespace SupplierWeb.Codes.Auth
{
    public class Token
    {
        private Guid _StaffId;
        private string _SignToken;
        private DateTime _ExpireTime;
        public Guid StaffId
        {
            get { return _StaffId; }
            set { _StaffId = value; }
        }
        public string SignToken
        {
            get { return _SignToken; }
            set { _SignToken = value; }
        }
        public DateTime ExpireTime
        {
            get { return _ExpireTime; }
            set { _ExpireTime = value; }
        }

        /// <summary>
        /// RoleName comes back as the role remark text, or "" when the lookup leaves roleName null.
        /// </summary>
        public static Token genAndSaveToken(IList<Account> users, IMemoryCache cache, out string RoleName, AccessToken restoken = null)
        {
            int roleid = users[0].RoleId;
            string username = users[0].AccountRealName;

            var contlist = ContactDAL.getContactorByAccountId(users[0].Id.ToString(), "");
            string busids = "";
            foreach (var item in contlist)
            {
                // Each business id is followed by a comma that is trimmed afterwards. For example,
                // contacts for businesses 3 and 7 give "3,7", and no contacts give "".
                busids += item.BusinessId + ",";
            }
            busids = busids.TrimEnd(',');
            var permission = PermissionHelper.Permissions(users[0].RoleId);

            //角色名称
            object roleName = "";
            string errMsg = null;
            // roleid is an int, so the concatenated query text only ever carries digits. roleName
            // keeps its initial "" unless GetOneValue replaces it.
            DataAccess.GetOneValue("select RoleRemark from sup_Role where id=" + roleid, ref roleName, ref errMsg);
            RoleName = roleName == null ? "" : roleName.ToString();
            //获取角色名称

            var payload = new Dictionary<string, object>
            {
                { "roleid", roleid },
                { "rolename", roleName },
                { "username", username },
                { "userid", users[0].Id },
                { "CurrentEmployeeID", users[0].PurStaffId },
                { "CurrentDeptID", "" },//门店
                { "CurrentSupplierID",busids },//供应商
                { "CurrentUserLastLoginTime",users[0].LastLoginTime},
                { "permission" , permission},
                { "wxresponse" , restoken}
            };

            string key = Common.Config.TokenConfig.SecretKey;
            string token = Jwt.JsonWebToken.Encode(payload, key, Jwt.JwtHashAlgorithm.HS256);

            //2 缓存到内存
            Token t = new Token();
            // A new Guid per call gives each login its own cache key, so GetOrCreate normally runs
            // its factory and stores this token.
            t.StaffId = Guid.NewGuid();
            t.SignToken = token;
            // The expiry is local time. The same instant is used for the cache entry's absolute
            // expiration, so the Token and the cache entry lapse together.
            t.ExpireTime = DateTime.Now.AddSeconds(TokenConfig.ExpireTime);

            cache.GetOrCreate<string>(t.StaffId.ToString(), entry =>
            {
                entry.SetAbsoluteExpiration(t.ExpireTime);
                return t.SignToken;
            });

            return t;
        }
    }

}
