/*
 * Base for MVC controllers that looks up identity data for the current request. The signed-in
 * user's claims supply the app id, secret and token. Staff fields come from a JWT kept in the
 * memory cache under a staff GUID, taken from an argument or from the first Sso-Token header
 * value. That JWT is decoded against the configured secret, and the requested field comes back as
 * a string, or null if any step finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using JCSoft.WX.Framework.Api;
using Microsoft.AspNetCore.Http;

namespace SupplierWeb.Controllers
{
    public abstract class BaseController : Controller
    {
        protected readonly IMemoryCache _cache;
        protected readonly IApiClient _client;
        public BaseController(IMemoryCache cache, IApiClient client)
        {
            _cache = cache;
            _client = client;
        }
        /// <summary>
        /// SingleOrDefault gives null when the claim is absent but throws if the user has this
        /// claim type more than once.
        /// </summary>
        public string AppId { get { return User?.Claims?.SingleOrDefault(c => c.Type == "appid")?.Value; } }
        public string AppSecret { get { return User?.Claims?.SingleOrDefault(c => c.Type == "appSecret")?.Value; } }
        public string AccessToken { get { return User?.Claims?.SingleOrDefault(c => c.Type == "token")?.Value; } }
        protected string getStaffUserid(string staffId)
        {
            return getStaff(staffId, "userid");
        }
        protected string getStaff(string staffId, string key)
        {
            if (string.IsNullOrEmpty(staffId))
            {
                var ssoToken = this.HttpContext.Request.Headers["Sso-Token"];
                if (ssoToken.Count > 0 && ssoToken.ToArray()[0]!="")
                {
                    staffId = ssoToken.ToArray()[0];
                }
            }
            // The cache key is the GUID's lowercase hyphenated form, so an uppercase or
            // brace-wrapped id finds the same entry.
            if (!string.IsNullOrEmpty(staffId) && Guid.TryParse(staffId, out Guid id))
            {
                _cache.TryGetValue(id.ToString(), out string token);
                var data = new Dictionary<string, object>();
                var secret = Common.Config.TokenConfig.SecretKey;	
				if(token!=null){
					// Passing true asks the decoder to verify the signature with the secret.
					data = Jwt.JsonWebToken.DecodeToObject(token, secret, true) as Dictionary<string, object>;
				}else{
					return null;
				}
                data.TryGetValue(key, out object value);
                return value == null ? null : value.ToString();
            }
            return null;
        }
        /// <summary>
        /// Reads only the header; a missing or empty header returns null without touching the
        /// cache.
        /// </summary>
        protected string getStaff(string key)
        {
            var ssoToken = this.HttpContext.Request.Headers["Sso-Token"];
            string token = "";
            if (ssoToken.Count > 0 && ssoToken.ToArray()[0]!="")
            {
                token = ssoToken.ToArray()[0];
            }
            if(token!="")
                return getStaff(token, key);
            else
                return null;
        }
    }
}
