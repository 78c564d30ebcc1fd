// Stand-in for the JCSoft.WX.Framework WeChat SDK: a client that does not call WeChat.
// Each request it would send is appended as one line of JSON to a log file, and it answers success.
// A sign-in code stands for the openid it names (code "abc" -> openid "abc").
using System;
using System.IO;
using System.Threading;
using JCSoft.WX.Framework.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JCSoft.WX.Framework.Api
{
    public class ApiClient : IApiClient
    {
        private static readonly object _fileLock = new object();
        private static long _msgId = DateTime.Now.Ticks / 10000;

        public ApiClient(string logPath = null)
        {
            LogPath = string.IsNullOrWhiteSpace(logPath)
                ? Path.Combine(Path.GetTempPath(), "wx-messages.log")
                : Path.GetFullPath(logPath);
        }

        /// <summary>记录请求的文件</summary>
        public string LogPath { get; private set; }

        public T Execute<T>(ApiRequest<T> request) where T : ApiResponse, new()
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var line = JObject.FromObject(request);
            line.AddFirst(new JProperty("api", request.ApiName));
            line.AddFirst(new JProperty("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")));
            Append(line.ToString(Formatting.None));

            T response = new T();
            response.ErrCode = 0;
            response.ErrMsg = "ok";

            var send = response as TemplateMessageSendResponse;
            if (send != null)
                send.MsgId = Interlocked.Increment(ref _msgId);

            var oauth = response as OAuthAccessTokenResponse;
            var code = request as OAuthAccessTokenRequest;
            if (oauth != null && code != null)
            {
                oauth.OpenId = code.Code;
                oauth.AccessToken = "token-" + code.Code;
                oauth.ExpiresIn = 7200;
                oauth.Scope = "snsapi_base";
            }
            return response;
        }

        private void Append(string line)
        {
            lock (_fileLock)
            {
                string dir = Path.GetDirectoryName(LogPath);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                File.AppendAllText(LogPath, line + Environment.NewLine);
            }
        }
    }
}
