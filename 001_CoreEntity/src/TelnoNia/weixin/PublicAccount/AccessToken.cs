/*
 * Plain data holder whose lowercase snake_case property names match JSON keys one-to-one under
 * default Newtonsoft serialization.
 */
namespace TelnoNia.weixin.PublicAccount
{
    /// <summary>
    /// 微信网页授权返回的凭证
    /// </summary>
    public class AccessToken
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
        public string refresh_token { get; set; }
        public string openid { get; set; }
        public string scope { get; set; }
    }
}
