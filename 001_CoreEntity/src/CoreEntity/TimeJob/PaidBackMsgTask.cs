/*
 * Builds the payment notice for one supplier account and sends it through WxTemplateSender.Send,
 * linking to the caller's Url unchanged rather than to a link built from the bill. Unlike the
 * order notices, keyword1 to keyword4 carry payer, payment type, paid amount and bill number, and
 * the goods details move into remark.
 */
using System.Collections.Generic;
using JCSoft.WX.Framework.Api;
using JCSoft.WX.Framework.Models;
using TelnoNia.weixin.PublicAccount;

namespace CoreEntity.TimeJob
{
    /// <summary>
    /// 回款（付款）通知
    /// </summary>
    public class PaidBackMsgTask
    {
        public const string TemplateId = "PaidBackMsg";

        /// <param name="_client">微信接口</param>
        /// <param name="UserId">供货人账号 sup_Account.Id</param>
        /// <param name="BillNo">单号</param>
        /// <param name="Payer">付款单位</param>
        /// <param name="PayType">付款类型</param>
        /// <param name="PaidAmount">付款金额</param>
        /// <param name="Url">付款单详情（含付款凭证图片）</param>
        public static Message sendSupplyMassMessage(IApiClient _client, string UserId, string BillNo, string GoodsName, string Num, string Amount,
            string Payer, string PayType, string PaidAmount, string Url)
        {
            // Remark joins goods, quantity and amount into one line: GoodsName "A", Num "10" and
            // Amount "50" give "A 数量:10 金额:50".
            var fields = new Dictionary<string, TemplateField>
            {
                { "first", WxTemplateSender.F("您有一笔货款已支付") },
                { "keyword1", WxTemplateSender.F(Payer) },
                { "keyword2", WxTemplateSender.F(PayType) },
                { "keyword3", WxTemplateSender.F(PaidAmount) },
                { "keyword4", WxTemplateSender.F(BillNo) },
                { "remark", WxTemplateSender.F(GoodsName + " 数量:" + Num + " 金额:" + Amount) }
            };
            return WxTemplateSender.Send(_client, UserId, TemplateId, Url, fields);
        }
    }
}
