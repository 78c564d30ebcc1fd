/*
 * Parses one XML message pushed by the WeChat server and builds the passive reply inside the
 * constructor. Fields come from the root's child elements, MsgType and Event are trimmed and
 * lower-cased, and the switch picks the reply. Text messages are echoed back with a prefix and
 * subscribe events get WelcomeText; all other messages keep "success".
 */
using System;
using System.Xml;

namespace Common.Wechat
{
    /// <summary>
    /// 处理微信服务器推送的消息，生成被动回复的XML
    /// </summary>
    public class RequestMessageHelper
    {
        public string ToUserName { get; private set; }
        public string FromUserName { get; private set; }
        public string CreateTime { get; private set; }
        public string MsgType { get; private set; }
        public string Content { get; private set; }
        public string Event { get; private set; }
        public string EventKey { get; private set; }

        /// <summary>
        /// 关注时的欢迎语
        /// </summary>
        public static string WelcomeText = "欢迎关注供应商平台！请在菜单中绑定供应商账号，绑定后即可收到补货、订单和回款通知。";

        /// <param name="postXml">微信服务器推送的XML</param>
        /// <param name="responseXml">回复的XML；不需回复时为 "success"</param>
        public RequestMessageHelper(string postXml, ref string responseXml)
        {
            // Set before parsing, so empty input and unmatched message types reply "success";
            // LoadXml still throws on malformed XML after this assignment.
            responseXml = "success";
            if (string.IsNullOrWhiteSpace(postXml))
                return;

            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs and external entities referenced in the posted XML are not
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(postXml);
            XmlElement root = doc.DocumentElement;
            ToUserName = Node(root, "ToUserName");
            FromUserName = Node(root, "FromUserName");
            CreateTime = Node(root, "CreateTime");
            // Normalised so values such as "TEXT" or " text " still match the switch.
            MsgType = (Node(root, "MsgType") ?? "").Trim().ToLower();
            Content = Node(root, "Content");
            Event = (Node(root, "Event") ?? "").Trim().ToLower();
            EventKey = Node(root, "EventKey");

            switch (MsgType)
            {
                case "text":
                    responseXml = TextReply("您的消息已收到：" + Content);
                    break;
                case "event":
                    if (Event == "subscribe")
                        responseXml = TextReply(WelcomeText);
                    break;
            }
        }

        private static string Node(XmlElement root, string name)
        {
            // A missing element gives null, e.g. Content for event messages.
            XmlNode n = root == null ? null : root.SelectSingleNode(name);
            return n == null ? null : n.InnerText;
        }

        /// <summary>
        /// 文本回复：收发方互换
        /// </summary>
        private string TextReply(string text)
        {
            // The reply's recipient is the incoming FromUserName and its sender the incoming
            // ToUserName; CreateTime is Unix seconds.
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            return "<xml>" +
                   "<ToUserName><![CDATA[" + Cdata(FromUserName) + "]]></ToUserName>" +
                   "<FromUserName><![CDATA[" + Cdata(ToUserName) + "]]></FromUserName>" +
                   "<CreateTime>" + now + "</CreateTime>" +
                   "<MsgType><![CDATA[text]]></MsgType>" +
                   "<Content><![CDATA[" + Cdata(text) + "]]></Content>" +
                   "</xml>";
        }

        private static string Cdata(string s)
        {
            // Splits any "]]>" across two CDATA sections, so "a]]>b" becomes "a]]]]><![CDATA[>b"
            // and cannot close the section early.
            return (s ?? "").Replace("]]>", "]]]]><![CDATA[>");
        }
    }
}
