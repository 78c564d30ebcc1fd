/*
 * Guards action methods marked with AuthPermission by checking a session token and a permission
 * for the request path. The token id comes from the Sso-Token header, or else from the staffId or
 * staffid query value, and keys an IMemoryCache entry holding a signed JWT. That JWT is verified,
 * its permission map is read, and it is re-signed and cached again with a fresh expiry. Each
 * failure sets filterContext.Result to a redirect, which stops the action from running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Caching.Memory;

namespace SupplierWeb.Codes.Mvc
{
    public class MyGlobalActionFilter : ActionFilterAttribute
    {
        /// <summary>
        /// Comes from DI in the constructor or from the write-only Cache property; when null, the
        /// token and permission checks are skipped.
        /// </summary>
        private IMemoryCache _cache;

        public MyGlobalActionFilter(IMemoryCache cache) {
            this._cache = cache;
        }

        public IMemoryCache Cache
        {
            set { _cache = value; }
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Reads only attributes placed directly on the action method, not on its controller.
            Attribute[] attarray = (Attribute[])((ControllerActionDescriptor)filterContext.ActionDescriptor).MethodInfo.GetCustomAttributes(typeof(AuthPermission), false);
            // Unmarked actions return without any check and without calling the base
            // implementation.
            if (attarray.Length > 0)
            {
                HttpRequest request = filterContext.HttpContext.Request;
                HttpResponse response = filterContext.HttpContext.Response;

                Microsoft.Extensions.Primitives.StringValues tokenForHeader = request.Headers["Sso-Token"];
                string tokenId = "";
                if(tokenForHeader.Count > 0)
                {
                    if (tokenForHeader.ToArray()[0] != "")
                    {
                        tokenId = tokenForHeader.ToArray()[0];
                    }
                }
                
                if(tokenId == null || tokenId == "")
                {
                    if (request.Query["staffId"] != Microsoft.Extensions.Primitives.StringValues.Empty)
                        tokenId = request.Query["staffId"][0];
                    // When both query lookups find a value, this second assignment wins.
                    if (request.Query["staffid"] != Microsoft.Extensions.Primitives.StringValues.Empty)
                        tokenId =request.Query["staffid"][0];
                }
                if (tokenId == null || tokenId == "")
                {
                   
                    // Execution continues, so the steps below may replace this Result with another
                    // redirect.
                    filterContext.Result = new RedirectResult("/web/user/login");
                }
                // The permission key is the first three path segments: "/web/goods/list/5" splits
                // into "", "web", "goods", "list", "5" and gives "/web/goods/list". A path with
                // three or fewer parts after splitting, such as "/web/goods", is used whole.
                var newRequestPath = new StringBuilder().Append(request.PathBase).Append(request.Path).ToString();
                String[] dirArray = newRequestPath.Split("/");
                String permissionPath = newRequestPath;
                if (dirArray.Length > 3)
                    permissionPath = "/" + dirArray[1] + "/" + dirArray[2] + "/" + dirArray[3];

                if (tokenId != null && _cache != null)
                {
                    String signedToken = _cache.Get<String>(tokenId);
                    String secretKey = Common.Config.TokenConfig.SecretKey;
                    if (signedToken != null)
                    {
                        Dictionary<string, object> payload;
                        object roleidObject;
                        Int64 roleid;


                        Dictionary<string, CoreEntity.Entity.Permission> permData = new Dictionary<string, CoreEntity.Entity.Permission>(0);
                        try
                        {
                            // Only SignatureVerificationException is caught; when it is thrown,
                            // permData stays empty and the request ends at the noauth redirect.
                            payload = Jwt.JsonWebToken.DecodeToObject<Dictionary<string, Object>>(signedToken, secretKey, true);
                            payload.TryGetValue("roleid", out roleidObject);
                            roleid = (Int64)roleidObject;
                            if (payload.ContainsKey("permission"))
                            {
                                Newtonsoft.Json.Linq.JObject data = (Newtonsoft.Json.Linq.JObject)payload["permission"];
                                String permval = data.ToString();
                                permData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, CoreEntity.Entity.Permission>>(permval);
                            }
                            secretKey = Common.Config.TokenConfig.SecretKey;
                            // Re-signing and caching with ExpireTime seconds from now extends the
                            // session on every request whose token decodes, whether or not the
                            // path check below passes.
                            String SignToken = Jwt.JsonWebToken.Encode(payload, secretKey, Jwt.JwtHashAlgorithm.HS256);
                            
                            Auth.Token token = new Auth.Token();
                            token.SignToken = SignToken;
                            token.ExpireTime = DateTime.Now.AddSeconds(Common.Config.TokenConfig.ExpireTime);
                            
                            _cache.Set(tokenId, SignToken, new DateTimeOffset(token.ExpireTime));
                        }
                        catch (Jwt.SignatureVerificationException)
                        {
                        }
                        bool hasauth = false;
                        // Access needs an exact, case-sensitive match between permissionPath and a
                        // key of the permission map.
                        if(permData.Count > 0 && (permData.ContainsKey(permissionPath)))
                        {
                            hasauth = true;
                        }
                        
                        
                        if (!hasauth)
                            filterContext.Result = new RedirectResult("/web/user/noauth");
                    }else
                    {
                        // With no cached token for this id, the user is sent to login.
                        filterContext.Result = new RedirectResult("/web/user/login");
                    }
                }
                base.OnActionExecuting(filterContext);
            }
        }
    }
}
