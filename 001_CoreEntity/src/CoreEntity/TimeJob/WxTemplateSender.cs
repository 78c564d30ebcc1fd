/*
 * Sends WeChat template messages to supplier accounts. Send looks up the account's bound openids
 * with GetOpenIds, issues one request per openid through the IApiClient, and reduces the outcome
 * to a single Message. MobileUrl builds detail links from the shared SiteHost value, and F wraps
 * field text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JCSoft.WX.Framework.Api;
using JCSoft.WX.Framework.Models;
using TelnoNia.PublicLibrary;
using TelnoNia.weixin.PublicAccount;

namespace CoreEntity.TimeJob
{
    /// <summary>
    /// 给供应商发微信模板消息
    /// </summary>
    public static class WxTemplateSender
    {
        /// <summary>
        /// 消息详情页所在站点
        /// </summary>
        public static string SiteHost = "https://portal.example";

        /// <summary>
        /// 手机页面地址
        /// </summary>
        public static string MobileUrl(string pathAndQuery)
        {
            // Trailing slashes on SiteHost are trimmed, so a host written with or without a final
            // "/" gives exactly one slash before "web/supplymobile/"; pathAndQuery is appended
            // unchanged.
            return SiteHost.TrimEnd('/') + "/web/supplymobile/" + pathAndQuery;
        }

        /// <summary>
        /// 取供应商账号绑定的微信openid（绑定时写入联系人的FocusMicNo）
        /// </summary>
        /// <param name="UserId">sup_Account.Id</param>
        public static List<string> GetOpenIds(string UserId)
        {
            List<string> openIds = new List<string>(1);
            // A blank id returns an empty list without querying, which Send reports as ErrCode -2.
            if (string.IsNullOrWhiteSpace(UserId))
                return openIds;
            // Only active contacts (Beactive = 'Y') with a non-empty FocusMicNo contribute
            // openids.
            string sql = "Select distinct FocusMicNo From contactDoc Where UserId = @UserId and Beactive = 'Y' " +
                         " and FocusMicNo is not null and FocusMicNo <> '' ";
            var parameters = new List<List<object>>()
            {
                new List<object>{ DataAccess.ParamPrefix + "UserId", UserId.Trim() }
            };
            DataTable dt = new DataTable();
            string err = null;
            DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref err);
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // Trimming and then checking the list merges values the SQL DISTINCT keeps
                    // apart, e.g. " abc" and "abc" become one openid.
                    string openId = Convert.ToString(row[0]).Trim();
                    if (openId != "" && !openIds.Contains(openId))
                        openIds.Add(openId);
                }
            }
            return openIds;
        }

        /// <summary>
        /// 发一条模板消息给账号绑定的微信
        /// </summary>
        public static Message Send(IApiClient client, string UserId, string templateId, string url, Dictionary<string, TemplateField> fields)
        {
            // Pre-filled with template and time so the early error returns carry them.
            Message msg = new Message { TemplateId = templateId, SendTime = DateTime.Now };
            if (client == null)
            {
                msg.ErrCode = -1;
                msg.ErrMsg = "没有微信接口";
                return msg;
            }
            List<string> openIds = GetOpenIds(UserId);
            if (openIds.Count == 0)
            {
                msg.ErrCode = -2;
                msg.ErrMsg = "供应商账号" + UserId + "没有绑定微信";
                return msg;
            }
            Message first = null;
            // Every openid gets its own request, all sharing the same fields dictionary.
            foreach (string openId in openIds)
            {
                var request = new TemplateMessageSendRequest
                {
                    ToUser = openId,
                    TemplateId = templateId,
                    Url = url,
                    Data = fields
                };
                // ErrCode and ErrMsg from WeChat are copied into the Message rather than raised
                // here.
                var response = client.Execute(request);
                Message m = new Message
                {
                    ToUser = openId,
                    TemplateId = templateId,
                    ErrCode = response.ErrCode,
                    ErrMsg = response.ErrMsg,
                    MsgId = response.MsgId,
                    SendTime = DateTime.Now
                };
                // Only the first openid's Message is returned; later openids are still sent to,
                // but their results are not surfaced, so a failure on the second of two openids
                // still returns the first's success.
                if (first == null)
                    first = m;
            }
            return first;
        }

        public static TemplateField F(string value)
        {
            // Null text becomes an empty field value.
            return new TemplateField(value ?? "");
        }
    }
}
