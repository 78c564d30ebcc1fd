/*
 * Builds parameterized INSERT commands for pushed order headers, their detail lines and paid-back
 * messages. Nothing is executed here: each method only appends a DataAccessCommand to the caller's
 * listcmd and returns 1, so the caller decides when and how the batch runs. AddPushOrderMT hands
 * back the header's new Id through its out parameter, and that value is what a caller passes as
 * OrderMTId to AddPushOrderDT so each detail row points at its header. The _post suffix picks
 * which table the order rows go into.
 */
using CoreEntity.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
    public class PushOrderDAL
    {

        #region 消息导购系統

        /// <summary>
        /// 平台推送------>推送消息到客户【订货单】
        /// </summary>
        /// <param name="PushAccountId">客户账号ID</param>
        public static int AddPushOrderMT(string PushAccountId, PurOrderMTEx PurOrderMT,ref List<DataAccessCommand> listcmd,out string Id, string LoginAccountId = "1",string _post="")
        {
            // _post is glued straight onto the table name, so the default empty string targets
            // sup_PushOrderMT and a suffix such as "X" would target sup_PushOrderMTX.
            string sql = "INSERT INTO sup_PushOrderMT"+_post+" (Id,EntId,Remark,PushAccountId,K_ContactId,BillCode,BillNo,IsConfirm,PushDate,PushTime,CreationPerson) VALUES (@Id,@EntId,@Remark,@PushAccountId,@K_ContactId,@BillCode,@BillNo,@IsConfirm,@PushDate,@PushTime,@CreationPerson)";
            List<List<object>> Params = new List<List<object>>();
            // The Id is made here as a GUID string rather than by the database, so the caller has
            // it before the command runs and can hand it to the detail inserts.
            Id = Guid.NewGuid().ToString();
            Params.Add(new List<object> { "Id", Id });
            Params.Add(new List<object> { "EntId", PurOrderMT.EntId });
            // The header remark is always stored empty; the PurOrderMT remark is not copied.
            Params.Add(new List<object> { "Remark", "" });
            Params.Add(new List<object> { "PushAccountId", PushAccountId });
            Params.Add(new List<object> { "K_ContactId", PurOrderMT.K_ContactId });
            Params.Add(new List<object> { "BillCode", PurOrderMT.BillCode });
            Params.Add(new List<object> { "BillNo", PurOrderMT.BillNo });
            // Every new push starts unconfirmed with the char 'N'.
            Params.Add(new List<object> { "IsConfirm", 'N' });
            // Date and time are stored as text from the local clock: "yyyy-MM-dd" gives e.g.
            // "2000-01-31", and "T" is the current culture's long time pattern, e.g. "14:05:09"
            // under the invariant culture.
            Params.Add(new List<object> { "PushDate", DateTime.Now.ToString("yyyy-MM-dd") });
            Params.Add(new List<object> { "PushTime", DateTime.Now.ToString("T") });
            Params.Add(new List<object> { "CreationPerson", LoginAccountId });
            List<SqlParameter> prams = Params.ToParameters();
            listcmd.Add(new DataAccessCommand(sql, prams, CommandType.Text, true));
            // The return value is always 1 and says nothing about the insert, which has not run
            // yet.
            return 1;
        }

        /// <summary>
        /// 平台推送------>推送消息到客户【订货单】
        /// </summary>
        public static int AddPushOrderDT(string PushAccountId, string OrderMTId, PurOrderMTEx PurOrderMT, PurOrderDTEx PurOrderDT, ref List<DataAccessCommand> listcmd, string LoginAccountId = "1", string _post = "")
        {
            // Mixes both sources: EntId and the goods, quantity and price fields come from the
            // detail line, while K_ContactId and the business fields come from the header; the
            // table name uses the same _post suffix rule as the header insert.
            string sql = "INSERT INTO sup_PushOrderDT"+_post+" (Id,EntId,PushOrderMTId,PushAccountId,K_ContactId,BillNo,BillSn,BusinessId,BusinessName,GoodsId,GoodsName,GoodsCode,GoodsSpec,Manufacturer,Num,Amount,Price,TaxPrice,Remark,CreationPerson) VALUES (@Id,@EntId,@PushOrderMTId,@PushAccountId,@K_ContactId,@BillNo,@BillSn,@BusinessId,@BusinessName,@GoodsId,@GoodsName,@GoodsCode,@GoodsSpec,@Manufacturer,@Num,@Amount,@Price,@TaxPrice,@Remark,@CreationPerson)";
            List<List<object>> Params = new List<List<object>>();
            // The detail row's own Id is a new Guid object, not a string, and is not returned to
            // the caller.
            Params.Add(new List<object> { "Id", Guid.NewGuid() });
            Params.Add(new List<object> { "EntId", PurOrderDT.EntId });
            Params.Add(new List<object> { "PushOrderMTId", OrderMTId});
            Params.Add(new List<object> { "PushAccountId", PushAccountId });
            Params.Add(new List<object> { "K_ContactId", PurOrderMT.K_ContactId });
            Params.Add(new List<object> { "BillNo", PurOrderDT.BillNo });
            Params.Add(new List<object> { "BillSn", PurOrderDT.BillSn });
            // BusinessId is filled from the header's SuppliersId, so the supplier is stored as the
            // business.
            Params.Add(new List<object> { "BusinessId", PurOrderMT.SuppliersId });
            Params.Add(new List<object> { "BusinessName", PurOrderMT.BusinessName });
            Params.Add(new List<object> { "GoodsId", PurOrderDT.GoodsId });
            Params.Add(new List<object> { "GoodsName", PurOrderDT.GoodsName });
            Params.Add(new List<object> { "GoodsCode", PurOrderDT.GoodsCode });
            Params.Add(new List<object> { "GoodsSpec", PurOrderDT.GoodsSpec});
            Params.Add(new List<object> { "Manufacturer", PurOrderDT.Manufacturer });
            Params.Add(new List<object> { "Num", PurOrderDT.Num});
            Params.Add(new List<object> { "Amount", PurOrderDT.Amount});
            Params.Add(new List<object> { "Price", PurOrderDT.Price });
            // Note the casing difference: the TaxPrice column is fed from the Taxprice property.
            Params.Add(new List<object> { "TaxPrice", PurOrderDT.Taxprice });
            Params.Add(new List<object> { "Remark", PurOrderDT.Remark});
            Params.Add(new List<object> { "CreationPerson", LoginAccountId });
            List<SqlParameter> prams = Params.ToParameters();
            listcmd.Add(new DataAccessCommand(sql, prams, CommandType.Text, true));
            return 1;
        }
        
        #endregion


        #region 消息平台

        /// <summary>
        /// 平台推送------>推送回款消息到客户
        /// </summary>
        public static int AddPaidBackMsg(string PushAccountId,sup_PushPaidBackMsg paidBackMsg, ref List<DataAccessCommand> listcmd, out int Id, string LoginAccountId = "1")
        {
            // Unlike the order header, the INSERT has no Id column, so the database supplies the
            // key; IsConfirm, PushDate and PushTime follow the same rules as the order header.
            string sql = "INSERT INTO sup_PaidBackMsg (EntId,PushAccountId,AttachId,PicName,PicTypeId,K_OnlyId,K_ContactId,IsConfirm,ReBillNo,PushDate,PushTime,CreationPerson) VALUES (@EntId,@PushAccountId,@AttachId,@PicName,@PicTypeId,@K_OnlyId,@K_ContactId,@IsConfirm,@ReBillNo,@PushDate,@PushTime,@CreationPerson)";
            List<List<object>> Params = new List<List<object>>();
            Params.Add(new List<object> { "EntId", paidBackMsg.ENTID });
            Params.Add(new List<object> { "PushAccountId", PushAccountId });
            Params.Add(new List<object> { "AttachId", paidBackMsg.ATTACHID });
            Params.Add(new List<object> { "PicName", paidBackMsg.PICNAME});//提货码
            Params.Add(new List<object> { "PicTypeId", paidBackMsg.PICTYPEID });
            Params.Add(new List<object> { "K_OnlyId", paidBackMsg.K_OnlyId });
            Params.Add(new List<object> { "K_ContactId", paidBackMsg.K_ContactId });
            Params.Add(new List<object> { "IsConfirm", 'N' });
            Params.Add(new List<object> { "ReBillNo", paidBackMsg.ReBillNo});//回款单号
            Params.Add(new List<object> { "PushDate", DateTime.Now.ToString("yyyy-MM-dd") });
            Params.Add(new List<object> { "PushTime", DateTime.Now.ToString("T") });
            Params.Add(new List<object> { "CreationPerson", LoginAccountId });
            List<SqlParameter> prams = Params.ToParameters();
            listcmd.Add(new DataAccessCommand(sql, prams, CommandType.Text, true));
            // Id is filled from BaseDAL.GetId for the table after the command is only queued, so
            // it is read before this insert has been executed.
            Id = BaseDAL.GetId("sup_PaidBackMsg");
            return 1;
        }
        #endregion
        
    }
}
