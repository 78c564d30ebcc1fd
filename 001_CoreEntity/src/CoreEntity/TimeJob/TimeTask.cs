/*
 * Sends the restock request for one push record. The record is looked up by RecordId to find the
 * supplier account, and the comma-separated goods, quantities and amounts are each sent whole in
 * one template field. The template id is the caller's number as text, and the link opens the
 * mobile entry page for that record.
 */
using System;
using System.Collections.Generic;
using CoreEntity.DAL;
using CoreEntity.Entity;
using JCSoft.WX.Framework.Api;
using JCSoft.WX.Framework.Models;
using TelnoNia.weixin.PublicAccount;

namespace CoreEntity.TimeJob
{
    /// <summary>
    /// 补货推送：通知供应商填写供货
    /// </summary>
    public class TimeTask
    {
        /// <summary>
        /// 发送补货推送消息
        /// </summary>
        /// <param name="_client">微信接口</param>
        /// <param name="templateNo">模板编号</param>
        /// <param name="RecordId">推送单Id</param>
        /// <param name="GoodsNames">品种（逗号分隔）</param>
        /// <param name="GoodsNums">数量（逗号分隔）</param>
        /// <param name="TotalAmount">金额（逗号分隔）</param>
        /// <param name="EffectiveTime">有效期至</param>
        public static Message sendSupplyMassMessage(IApiClient _client, int templateNo, string RecordId, string GoodsNames, string GoodsNums, string TotalAmount, DateTime EffectiveTime)
        {
            //推送单的供货人
            PushRecord record = PushRecordDAL.GetRecord(RecordId);
            // A missing record leaves UserId null, and that null is still handed to Send.
            string UserId = record == null ? null : record.PushAccountId.ToString();

            // The deadline is shown to the minute, because the format drops seconds.
            var fields = new Dictionary<string, TemplateField>
            {
                { "first", WxTemplateSender.F("您有新的补货需求，请在有效期内填写供货数量") },
                { "keyword1", WxTemplateSender.F(GoodsNames) },
                { "keyword2", WxTemplateSender.F(GoodsNums) },
                { "keyword3", WxTemplateSender.F(TotalAmount) },
                { "keyword4", WxTemplateSender.F(EffectiveTime.ToString("yyyy-MM-dd HH:mm")) },
                { "remark", WxTemplateSender.F("点击详情查看并填写") }
            };
            // templateNo 7 is sent as template id "7".
            return WxTemplateSender.Send(_client, UserId, templateNo.ToString(), WxTemplateSender.MobileUrl("listdata?RecordId=" + RecordId), fields);
        }
    }
}
