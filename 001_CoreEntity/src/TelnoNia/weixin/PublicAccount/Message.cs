using System;

namespace TelnoNia.weixin.PublicAccount
{
    /// <summary>
    /// 微信模板消息发送结果
    /// </summary>
    public class Message
    {
        /// <summary>接收者 openid</summary>
        public string ToUser { get; set; }
        /// <summary>模板编号</summary>
        public string TemplateId { get; set; }
        /// <summary>错误码，0 为成功</summary>
        public int ErrCode { get; set; }
        /// <summary>错误信息</summary>
        public string ErrMsg { get; set; }
        /// <summary>消息编号</summary>
        public long MsgId { get; set; }
        /// <summary>发送时间</summary>
        public DateTime SendTime { get; set; }
    }
}
