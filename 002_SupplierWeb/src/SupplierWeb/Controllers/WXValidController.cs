/*
 * Answers WeChat server callbacks at api/WXValid. Both the GET verification and the POST message
 * entry first call CheckSignature. It SHA1-hashes the sorted Token, timestamp and nonce and
 * compares the hex digest with signature. On a match, GET echoes echostr. POST reads the raw
 * request body as UTF-8 XML and hands it to RequestMessageHelper, which fills a reply string, then
 * returns that reply as the response content.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using Common.Wechat;

namespace SupplierWeb.Controllers
{
    [Route("api/WXValid")]
    public class WXValidController : Controller
    {
        private readonly ILogger<WXValidController> _logger;
        /// <summary>
        /// 微信提供的属于识别请求的 token
        /// </summary>
        public string Token = "Token";
        public WXValidController(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<WXValidController>();
        }
        /// <summary>
        /// 校验服务器地址有效性
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Index(string echostr, string signature, string timestamp, string nonce)
        {
            _logger.LogInformation($"echostr:{echostr}, signature:{signature}, timestamp:{timestamp}, nonce:{nonce}");
            if (CheckSignature(null, signature, timestamp, nonce))
            {
                // Returning echostr unchanged is the expected answer to the WeChat verification
                // handshake.
                return new ContentResult { Content = echostr };
            }
            else
            {
                return new ContentResult { Content = "error" };
            }
        }


        #region //action入口，post 方法接收消息
        /// <summary>
        /// 接收消息并返回响应
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult MessagePost(string msg_signature, string signature, string timestamp, string nonce)
        {
            if (!CheckSignature(msg_signature, signature, timestamp, nonce))
            {
                return new ContentResult { Content = "error" };
            }
            try
            {
                using (var stream = this.HttpContext.Request.Body)//获取请求Body,HttpContext.Request.Body 暂时不用InputStream)
                {
                    // The buffer is sized from Content-Length; if the header is absent, .Value
                    // throws and the catch below returns an empty response.
                    Byte[] postBytes = new Byte[this.HttpContext.Request.ContentLength.Value];
                    int readCount = 0;
                    // Reads in a loop because one read may return fewer bytes than asked for; a
                    // non-positive count means the stream ended early and leaves the buffer tail
                    // zeroed.
                    while (readCount < postBytes.Length)
                    {
                        int n = stream.ReadAsync(postBytes, readCount, postBytes.Length - readCount).GetAwaiter().GetResult();
                        if (n <= 0)
                            break;
                        readCount += n;
                    }
                    string postXml = System.Text.Encoding.UTF8.GetString(postBytes);//处理返回消息
                    string returnStr = string.Empty;
                    // The constructor does the processing and writes the reply XML into returnStr
                    // through ref.
                    Common.Wechat.RequestMessageHelper message = new Common.Wechat.RequestMessageHelper(postXml, ref returnStr);//处理返回消息作为message另外一个参数，
                    // A null reply is sent as an empty body.
                    return new ContentResult { Content = returnStr == null ? System.String.Empty : returnStr };//处理返回消息，并将xml响应信息写入body;  
                }


            }
            catch (Exception ex)
            {
                _logger.LogError( "接收消息并处理和返回相应结果异常：", ex);
                return new ContentResult { Content = null };
            }
        }
        #endregion

        #region //检验签名
        private bool CheckSignature(string msg_signature, string signature, string timestamp, string nonce)
        {
            // Example: timestamp "100" and nonce "200" sort to "100", "200", "Token", which join
            // to "100200Token" before hashing.
            string[] signParts = { Token, timestamp, nonce };
            Array.Sort(signParts);     //字典序排序
            string tmpStr = string.Join("", signParts);
            // Convert.ToHexString yields uppercase hex, so the comparison ignores case; a null
            // signature never matches.
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(tmpStr))).Equals(signature, StringComparison.OrdinalIgnoreCase);
        } 
        #endregion
    }
}
