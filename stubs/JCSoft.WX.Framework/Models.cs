// Stand-in for the JCSoft.WX.Framework WeChat SDK: the requests the project sends and their answers.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JCSoft.WX.Framework.Models
{
    /// <summary>接口应答：errcode 为 0 表示成功</summary>
    public class ApiResponse
    {
        [JsonProperty("errcode")]
        public int ErrCode { get; set; }

        [JsonProperty("errmsg")]
        public string ErrMsg { get; set; }

        [JsonIgnore]
        public bool IsError { get { return ErrCode != 0; } }
    }

    /// <summary>接口请求，T 为它的应答</summary>
    public abstract class ApiRequest<T> where T : ApiResponse, new()
    {
        /// <summary>接口名</summary>
        [JsonIgnore]
        public abstract string ApiName { get; }
    }

    /// <summary>模板消息的一个字段</summary>
    public class TemplateField
    {
        public TemplateField() { }

        public TemplateField(string value, string color = null)
        {
            Value = value;
            Color = color;
        }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("color", NullValueHandling = NullValueHandling.Ignore)]
        public string Color { get; set; }
    }

    /// <summary>发送模板消息</summary>
    public class TemplateMessageSendRequest : ApiRequest<TemplateMessageSendResponse>
    {
        public override string ApiName { get { return "message/template/send"; } }

        [JsonProperty("touser")]
        public string ToUser { get; set; }

        [JsonProperty("template_id")]
        public string TemplateId { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("data")]
        public Dictionary<string, TemplateField> Data { get; set; } = new Dictionary<string, TemplateField>();
    }

    public class TemplateMessageSendResponse : ApiResponse
    {
        [JsonProperty("msgid")]
        public long MsgId { get; set; }
    }

    /// <summary>网页授权：用 code 换取 openid</summary>
    public class OAuthAccessTokenRequest : ApiRequest<OAuthAccessTokenResponse>
    {
        public override string ApiName { get { return "sns/oauth2/access_token"; } }

        [JsonProperty("appid")]
        public string AppId { get; set; }

        [JsonIgnore]
        public string AppSecret { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }

    public class OAuthAccessTokenResponse : ApiResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("openid")]
        public string OpenId { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }
    }
}
