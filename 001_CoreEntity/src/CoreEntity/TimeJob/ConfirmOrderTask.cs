/*
 * Builds the notice asking a supplier account to confirm a purchase order and deliver, and sends
 * it through WxTemplateSender.Send, returning its Message. Bill number, goods, quantity and amount
 * go to keyword1 to keyword4, with fixed first and remark texts.
 */
using System.Collections.Generic;
using JCSoft.WX.Framework.Api;
using JCSoft.WX.Framework.Models;
using TelnoNia.weixin.PublicAccount;

namespace CoreEntity.TimeJob
{
    /// <summary>
    /// 订单送货提醒：通知供应商确认订单并送货
    /// </summary>
    public class ConfirmOrderTask
    {
        public const string TemplateId = "ConfirmOrder";

        /// <param name="_client">微信接口</param>
        /// <param name="UserId">供货人账号 sup_Account.Id</param>
        /// <param name="BillNo">采购订单号</param>
        public static Message sendSupplyMassMessage(IApiClient _client, string UserId, string BillNo, string GoodsName, string Num, string Amount)
        {
            var fields = new Dictionary<string, TemplateField>
            {
                { "first", WxTemplateSender.F("您有采购订单待确认送货") },
                { "keyword1", WxTemplateSender.F(BillNo) },
                { "keyword2", WxTemplateSender.F(GoodsName) },
                { "keyword3", WxTemplateSender.F(Num) },
                { "keyword4", WxTemplateSender.F(Amount) },
                { "remark", WxTemplateSender.F("点击详情查看订单") }
            };
            // The detail link opens the mobile order list for this bill, and BillNo is appended to
            // the query text as given.
            return WxTemplateSender.Send(_client, UserId, TemplateId, WxTemplateSender.MobileUrl("listorder?OrderBillNo=" + BillNo), fields);
        }
    }
}
