// Stand-in for the JCSoft.WX.Framework WeChat SDK: the client the project hands to its senders.
using JCSoft.WX.Framework.Models;

namespace JCSoft.WX.Framework.Api
{
    /// <summary>
    /// 微信接口客户端：发送一个接口请求，返回它的应答
    /// </summary>
    public interface IApiClient
    {
        T Execute<T>(ApiRequest<T> request) where T : ApiResponse, new();
    }
}
