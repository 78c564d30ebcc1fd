/*
 * Sends the order-confirmation template message for a generated purchase plan to every WeChat
 * openid bound to a supplier account, linking to the mobile confirmorder page for that record.
 */
using System;
using System.Collections.Generic;
using JCSoft.WX.Framework.Api;
using JCSoft.WX.Framework.Models;
using TelnoNia.weixin.PublicAccount;

namespace CoreEntity.TimeJob
{
    /// <summary>
    /// 生成采购计划：通知供应商确认订单
    /// </summary>
    public class PushPlanTask
    {
        public const string TemplateId = "PushPlan";

        /// <param name="_client">微信接口</param>
        /// <param name="UserId">供货人账号 sup_Account.Id</param>
        /// <param name="RecordId">推送单Id</param>
        public static Message PushPlan(IApiClient _client, int UserId, string RecordId, string GoodsNames, string GoodsNums, string TotalAmount, DateTime EffectiveTime)
        {
            // Keys first, keyword1–4 and remark fill the template's slots; EffectiveTime is shown
            // to the minute, with seconds dropped.
            var fields = new Dictionary<string, TemplateField>
            {
                { "first", WxTemplateSender.F("采购计划已生成，请确认订单") },
                { "keyword1", WxTemplateSender.F(GoodsNames) },
                { "keyword2", WxTemplateSender.F(GoodsNums) },
                { "keyword3", WxTemplateSender.F(TotalAmount) },
                { "keyword4", WxTemplateSender.F(EffectiveTime.ToString("yyyy-MM-dd HH:mm")) },
                { "remark", WxTemplateSender.F("点击详情确认订单") }
            };
            // Returns the result for the first bound openid, or Send's ErrCode -1 or -2 when
            // nothing was sent.
            return WxTemplateSender.Send(_client, UserId.ToString(), TemplateId, WxTemplateSender.MobileUrl("confirmorder?RecordId=" + RecordId), fields);
        }
    }
}
