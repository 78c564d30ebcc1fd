/*
 * Builds the closed-purchase-order notice for one supplier account and sends it through
 * WxTemplateSender.Send, returning the Message that Send gives back. The six fields fill the
 * template's first, keyword1 to keyword4 and remark slots in a fixed order: bill number, goods,
 * quantity, amount.
 */
using System.Collections.Generic;
using JCSoft.WX.Framework.Api;
using JCSoft.WX.Framework.Models;
using TelnoNia.weixin.PublicAccount;

namespace CoreEntity.TimeJob
{
    /// <summary>
    /// 订单关闭提醒
    /// </summary>
    public class ClosedOrderTask
    {
        /// <summary>
        /// Passed to Send as the template id for every closed-order notice.
        /// </summary>
        public const string TemplateId = "ClosedOrder";

        /// <param name="_client">微信接口</param>
        /// <param name="UserId">供货人账号 sup_Account.Id</param>
        /// <param name="BillNo">采购订单号</param>
        public static Message sendSupplyMassMessage(IApiClient _client, string UserId, string BillNo, string GoodsName, string Num, string Amount)
        {
            var fields = new Dictionary<string, TemplateField>
            {
                { "first", WxTemplateSender.F("采购订单已关闭") },
                { "keyword1", WxTemplateSender.F(BillNo) },
                { "keyword2", WxTemplateSender.F(GoodsName) },
                { "keyword3", WxTemplateSender.F(Num) },
                { "keyword4", WxTemplateSender.F(Amount) },
                { "remark", WxTemplateSender.F("关闭的品种不再送货，点击详情查看") }
            };
            // The link is the same as in the confirm notice except for the added Closed=true flag.
            return WxTemplateSender.Send(_client, UserId, TemplateId, WxTemplateSender.MobileUrl("listorder?OrderBillNo=" + BillNo + "&Closed=true"), fields);
        }
    }
}
