/*
 * Resolves the current WeChat user's openid for a web request in up to three steps: the value
 * cached in session, then exchanging the code from an OAuth callback, and otherwise a redirect to
 * the authorize page. A null return means the redirect has already been issued, so the caller
 * should end the request instead of writing its own response.
 */
using System;
using JCSoft.WX.Framework.Api;
using JCSoft.WX.Framework.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Common.Wechat
{
    /// <summary>
    /// 微信网页授权
    /// </summary>
    public static class WechatHelper
    {
        /// <summary>
        /// 取当前微信用户的openid，存入 Session["openid"]：
        /// 已有则直接用；请求带 code（微信授权回调）则用 code 换 openid；否则跳转到微信授权页面，回调到当前页面
        /// </summary>
        /// <param name="ctx">当前请求</param>
        /// <param name="query">回调时带回的查询串，如 "?RecordId=..."</param>
        /// <returns>openid，跳转授权时为 null</returns>
        public static string ReGetOpenId(HttpContext ctx, string query)
        {
            string openid = ctx.Session.GetString("openid");
            if (!string.IsNullOrEmpty(openid))
                return openid;

            IConfiguration config = ctx.RequestServices.GetService<IConfiguration>();
            // Missing configuration leaves appId empty rather than null.
            string appId = config?["WeChat:AppId"] ?? "";

            string code = ctx.Request.Query["code"];
            // A failed code exchange falls through to another redirect.
            if (!string.IsNullOrEmpty(code))
            {
                IApiClient client = ctx.RequestServices.GetRequiredService<IApiClient>();
                var response = client.Execute(new OAuthAccessTokenRequest
                {
                    AppId = appId,
                    AppSecret = config?["WeChat:AppSecret"],
                    Code = code
                });
                if (!response.IsError && !string.IsNullOrEmpty(response.OpenId))
                {
                    // Caching in session lets later requests skip WeChat entirely.
                    ctx.Session.SetString("openid", response.OpenId);
                    return response.OpenId;
                }
            }

            //跳转到微信授权，回调当前页面
            string authorizeUrl = config?["WeChat:AuthorizeUrl"] ?? "https://open.weixin.qq.com/connect/oauth2/authorize";
            // Rebuilds the current URL but replaces its query with query, so the old code is
            // dropped; query must include its leading "?", e.g. "?RecordId=5".
            string redirectUri = ctx.Request.Scheme + "://" + ctx.Request.Host + ctx.Request.PathBase + ctx.Request.Path + (query ?? "");
            string url = authorizeUrl + "?appid=" + Uri.EscapeDataString(appId)
                + "&redirect_uri=" + Uri.EscapeDataString(redirectUri)
                + "&response_type=code&scope=snsapi_base&state=STATE#wechat_redirect";
            ctx.Response.Redirect(url);
            return null;
        }
    }
}
