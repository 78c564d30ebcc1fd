// Stand-in for the JCSoft.WX.Framework WeChat SDK: the error its client raises.
using System;

namespace JCSoft.WX.Framework.Models.Exceptions
{
    public class WXApiException : Exception
    {
        public WXApiException(string content) : base(content)
        {
            Content = content;
        }

        public string Content { get; set; }
    }
}
