/*
 * Builds and sends supply push messages over WeChat and records each push in the database. The
 * restock flow starts at Push: it loads goods below their stock limit and the contacts who supply
 * them, then hands them to pushAll. pushAll groups contacts per user and salesman, writes a push
 * record and feedback rows per group, sends one message per group, and puts the push code and
 * record ids in a final entry that Push reads. The order-confirm, closed-order and refund flows
 * each select rows with no matching row in a log table, send one message per row, and queue log
 * inserts. Those inserts run in a single batch only after the loop ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CoreEntity.Entity;
using TelnoNia.PublicLibrary;
using TelnoNia.weixin.PublicAccount;
using CoreEntity.DAL;
using Common.Model;
using CoreEntity.TimedTask;
using CoreEntity.TimeJob;
using JCSoft.WX.Framework;
using JCSoft.WX.Framework.Api;
using PublicLibrary;
using static CoreEntity.DAL.PushRecordDAL;

namespace CoreEntity.BAL
{
    /// <summary>
    /// Holds only static members: the refund type ids and picture host, the nested PushInfo
    /// accumulator, and one entry point per push kind.
    /// </summary>
    public class PushBAL
    {
        /// <summary>
        /// Compared with the trimmed PICTYPEID of a refund row. This value selects the branch that
        /// loads detail lines from PurOrderDT.
        /// </summary>
        public static string PreOPaidTypeId = "PICDM6CL55K";
        /// <summary>
        /// Compared with the trimmed PICTYPEID of a refund row. This value selects the branch that
        /// loads detail lines through PushPaidBackMsgDAL.
        /// </summary>
        public static string OPaidTypeId = "PICDM6CGKQC";
        /// <summary>
        /// Placed in front of a refund row's ATTACHID to form the picUrl query value of the refund
        /// message link.
        /// </summary>
        public static string PicPreHost = "http://203.0.113.10:8999/";

        /// <summary>
        /// Gathers the goods of one push group into three comma-joined strings (names, counts,
        /// totals) that fill a single WeChat message. The positions match: the nth part of each
        /// string comes from the same item.
        /// </summary>
        public class PushInfo
        {
            private string _goodsName;

            public string GoodsName
            {
                get { return _goodsName; }
                set { _goodsName = value; }
            }


            private string _goodsNums;

            public string GoodsNums
            {
                get { return _goodsNums; }
                set { _goodsNums = value; }
            }


            private string _totalAmount;

            public string TotalAmount
            {
                get { return _totalAmount; }
                set { _totalAmount = value; }
            }
            private string _RecordId;

            public string RecordId
            {
                get { return _RecordId; }
                set { _RecordId = value; }
            }

            /// <summary>
            /// Adds fb's name, count and total (count times LastPrice) to the PushInfo stored under
            /// fb's key, or creates that entry. For example, items A with count 3 and B with count
            /// 4 under one key give GoodsName "A,B" and GoodsNums "3,4".
            /// </summary>
            public static void saveGoodsNames(PushContactWithGoods fb, ref Dictionary<string, PushInfo> groupGoodsNames)
            {
                // The key has the same form as pushAll's sendToGroup key, so pushAll can look up
                // each group's PushInfo with that group's key.
                string UserId = fb.UserId + "_" + fb.SaleManId;
                // The check compares the exact runtime type name, so only objects whose type is
                // exactly PushFeedbackExt are keyed by UserId alone. Derived types fall back to
                // the combined key.
                if(fb.GetType().ToString()== "CoreEntity.Entity.PushFeedbackExt")
                {
                    UserId= ((PushFeedbackExt)fb).UserId.ToString();
                }
                if (groupGoodsNames.ContainsKey(UserId))
                {
                    PushInfo pi;
                    groupGoodsNames.TryGetValue(UserId, out pi);
                    string goodsname = fb.GoodsName;
                    if (fb.GetType().ToString() == "CoreEntity.Entity.PushFeedbackExt")
                    {
                        goodsname= ((PushFeedbackExt)fb).GoodsName.ToString();
                    }
                    decimal goodsnums = fb.PurchaseTotalNum;
                    if (fb.GetType().ToString() == "CoreEntity.Entity.PushFeedbackExt")
                    {
                        goodsnums = ((PushFeedbackExt)fb).PurchaseTotalNum;
                    }
                    decimal totalAmount = fb.PurchaseTotalNum * fb.LastPrice;
                    if (fb.GetType().ToString() == "CoreEntity.Entity.PushFeedbackExt")
                    {
                        totalAmount = ((PushFeedbackExt)fb).PurchaseTotalNum * ((PushFeedbackExt)fb).LastPrice;
                    }
                    // Each value gets a comma before it, so an existing entry's parts stay in the
                    // order the items arrived. The first part comes from the else branch, which
                    // adds no comma.
                    pi.GoodsName += "," + goodsname;
                    pi.GoodsNums += "," + goodsnums;
                    pi.TotalAmount += "," + totalAmount;
                    // pi is a reference to the stored object, so the appends above already changed
                    // it. Removing and adding it again keeps the same object under the same key.
                    groupGoodsNames.Remove(UserId);
                    groupGoodsNames.Add(UserId, pi);
                }
                else
                {
                    PushInfo pi = new PushInfo();
                    // The fields are set to empty strings first, then overwritten just below with
                    // the first item's values.
                    pi.GoodsName = "";
                    pi.GoodsNums = "";
                    pi.TotalAmount = "";
                    string goodsname = fb.GoodsName;
                    if (fb.GetType().ToString() == "CoreEntity.Entity.PushFeedbackExt")
                    {
                        goodsname = ((PushFeedbackExt)fb).GoodsName.ToString();
                    }
                    decimal goodsnums = fb.PurchaseTotalNum;
                    if (fb.GetType().ToString() == "CoreEntity.Entity.PushFeedbackExt")
                    {
                        goodsnums = ((PushFeedbackExt)fb).PurchaseTotalNum;
                    }
                    decimal totalAmount = fb.PurchaseTotalNum * fb.LastPrice;
                    if (fb.GetType().ToString() == "CoreEntity.Entity.PushFeedbackExt")
                    {
                        totalAmount = ((PushFeedbackExt)fb).PurchaseTotalNum * ((PushFeedbackExt)fb).LastPrice;
                    }
                    pi.GoodsName = goodsname;
                    pi.GoodsNums = goodsnums.ToString();
                    pi.TotalAmount = totalAmount.ToString();
                    groupGoodsNames.Add(UserId, pi);
                }
            }
        }
        /// <summary>
        /// 一键补货推送消息
        /// </summary>
        public static List<Dictionary<string, object>> pushAll(List<PushContactWithGoods> pushContacts, Dictionary<string, PushStorLimit> storLimitByGoodsId,string LoginAccountId, IApiClient _client)
        {
            // Maps "trimmed UserId_SaleManId" to that pair's items in arrival order. Each key
            // becomes one push record and one message.
            Dictionary<string, List<PushContactWithGoods>> sendToGroup = new Dictionary<string, List<PushContactWithGoods>>();
            // Filled by saveGoodsNames with the same keys as sendToGroup, giving the message text
            // for each group.
            Dictionary<string, PushInfo> groupGoodsNames = new Dictionary<string, PushInfo>();
            foreach (PushContactWithGoods fb in pushContacts)
            {
                if (storLimitByGoodsId.ContainsKey(fb.GoodsId))
                {
                    PushStorLimit psl;
                    storLimitByGoodsId.TryGetValue(fb.GoodsId, out psl);
                    // A goods id found in the stock-limit map gets its purchase count replaced by
                    // the stock gap. That gap is what gets pushed. Convert.ToInt32 rounds a
                    // fractional gap and throws if the value is out of int range.
                    fb.PurchaseTotalNum = Convert.ToInt32(psl.StoreGapNum);

                }
                // UserId is trimmed when building the key, so ids that differ only by surrounding
                // spaces fall into one group.
                if (sendToGroup.ContainsKey(fb.UserId.Trim() + "_" + fb.SaleManId))
                {
                    List<PushContactWithGoods> _goods;
                    sendToGroup.TryGetValue(fb.UserId.Trim() + "_" + fb.SaleManId, out _goods);
                    _goods.Add(fb);
                    sendToGroup.Remove(fb.UserId.Trim() + "_" + fb.SaleManId);
                    sendToGroup.Add(fb.UserId.Trim() + "_" + fb.SaleManId, _goods);
                }
                else
                {
                    List<PushContactWithGoods> _goods = new List<PushContactWithGoods>();
                    _goods.Add(fb);
                    sendToGroup.Add(fb.UserId.Trim() + "_" + fb.SaleManId, _goods);
                }
                // The trim must happen before saveGoodsNames, which builds its key from the
                // untrimmed field. Otherwise it would miss the trimmed sendToGroup key.
                fb.UserId = fb.UserId.Trim();
                //保存得到商品名字发送微信消息
                PushInfo.saveGoodsNames(fb, ref groupGoodsNames);
            }
            //进行推送并返回记录添加的信息
            var resultMsg = new List<Dictionary<string, object>>();

            // One code covers the whole call. Every push record and feedback row written below
            // carries it, and it is returned as PushCode.
            var pushCode = PublicLibrary.Common.RandHelper.GetTimeRandId();

            Dictionary<string, object> data = new Dictionary<string, object>(2);
            List<string> Ids = new List<string>();
            int count = 0;
            foreach (var d in sendToGroup.Keys)
            {
                // The key is split on "_". Only the first two parts are read back as UserId and
                // SaleManId.
                string[] ds = d.Split("_");
                string UserId = ds[0];
                string SaleManId = ds[1];
                // The group's first item supplies the ContactId of the push record. The other
                // items only appear in the feedback rows.
                PushContactWithGoods pcandg = sendToGroup[d][0];

                // Convert.ToInt32 throws if the UserId part is not an integer string. The returned
                // dictionary is also added to the result list, so callers see every DAL outcome.
                var successResult = CoreEntity.DAL.PushRecordDAL.AddPushRecord(pushCode, Convert.ToInt32(UserId), pcandg.ContactId, "",LoginAccountId, SaleManId);
                resultMsg.Add(successResult);

                //成功推送一种商品的情况下
                object successRecord = 0;

                successResult.TryGetValue("successRecord", out successRecord);
                object PushRecordId;
                successResult.TryGetValue("PushRecordId", out PushRecordId);
                // The code requires the DAL to place a Guid under PushRecordId. Any other value
                // makes the cast throw.
                string pushRecordId = ((Guid)PushRecordId).ToString();
                // The id is kept even when successRecord is not above zero. Push later schedules
                // cancellation for every id in this list.
                Ids.Add(pushRecordId);
                // Feedback rows, contact state and the WeChat message are only produced for groups
                // whose push record was actually written.
                if (((int)successRecord) > 0)
                {
                    List<PushContactWithGoods> goodslst;
                    sendToGroup.TryGetValue(d, out goodslst);
                    foreach (var item in goodslst)
                    {
                        // The gap is read again from the stock-limit map and defaults to 0 for
                        // goods not in it. It is passed both as a quantity and as the last-but-one
                        // argument.
                        int goodsgap = 0;
                        if (storLimitByGoodsId.ContainsKey(item.GoodsId))
                        {
                            PushStorLimit psl;
                            storLimitByGoodsId.TryGetValue(item.GoodsId, out psl);
                            goodsgap = Convert.ToInt32(psl.StoreGapNum);

                        }
                        string feedbackId = null;
                        // A null feedbackId goes to AddOrUpdatePushFeedBack. SuppliersId is
                        // trimmed here, and a null SuppliersId would throw.
                        var result = (Dictionary<string, object>)CoreEntity.DAL.PushRecordDAL.AddOrUpdatePushFeedBack(pushCode, pushRecordId, feedbackId, Convert.ToInt32(UserId), item.ContactId,
                            item.GoodsId,
                            item.GoodsCode, item.GoodsName, goodsgap, item.GoodsSpec, item.Manufacturer,
                            item.BusinessId, item.BusinessCode, item.BusinessName, item.SuppliersId.Trim(), item.BrandName, item.BrandId, item.EntId, item.Remark, LoginAccountId
                            , item.LastPrice, item.PurPrice, goodsgap, item.SaleManId);
                          
                        resultMsg.Add(result);

                        // Marks the contact's row for this goods and supplier with "Y" once its
                        // feedback row has been written.
                        var r = CoreEntity.DAL.ContactDAL.UpdatePushContactState(item.GoodsId, item.ContactId, item.SuppliersId,"Y",null,"");

                        resultMsg.Add(r);
                    }



                    //发微信推送消息
                    
                    if(count==40)
                    {
                        // Throttles sending. count rises once per message, so the 41st message
                        // waits 1 s and resets count to 0. Every message also waits 20 ms at the
                        // line below.
                        System.Threading.Thread.Sleep(1000);
                        count = 0;
                    }
                    else
                    {
                        count++;
                    }
                    System.Threading.Thread.Sleep(20);
                    PushInfo pi = null;
                    // The same key was used in both maps, so pi is normally found. If it were
                    // missing, pi stays null and the next call throws on pi.GoodsName.
                    groupGoodsNames.TryGetValue(d, out pi);
                    // The expiry passed with the message uses the same HoursToCancel that Push
                    // uses when scheduling the cancellation.
                    DateTime effectiveTime = System.DateTime.Now.AddHours(CancelPushRecordTimedJob.HoursToCancel);
                    
                    // One message per group, carrying the new record id and the comma-joined
                    // names, counts and totals built by saveGoodsNames.
                    Message _entity =  TimeTask.sendSupplyMassMessage(_client, 246, pushRecordId, pi.GoodsName, pi.GoodsNums, pi.TotalAmount,effectiveTime);
                    var msginfo = new Dictionary<string, object>(1);
                    msginfo.Add("msg", _entity);
                    resultMsg.Add(msginfo);

                }
            }
            // This summary is added last on purpose. Push reads the final list element to get Ids.
            data.Add("PushCode", pushCode);
            data.Add("Ids", Ids);
            resultMsg.Add(data);
            return resultMsg;
        }


        /// <summary>
        /// 一键补货推送
        /// </summary>
        public static bool Push(string LoginAccountId, string RoleId, string FilterLimit, string FilterCont, string FilterOut, out string resultstr, IApiClient _client = null)
        {
            // Fails early with a message when the limit filter returns no goods below their lower
            // stock limit.
            IList<PushStorLimit> PSLlist = CoreEntity.DAL.PushRecordDAL.GetPushLimit(FilterLimit);
            if (PSLlist.Count == 0)
            {
                resultstr = "没有选择库存低于下限品种";
                return false;
            }
            //服务端业务员必须绑定企业账号，而手机端不需要绑定
            var IsBindFilter = "";
            Dictionary<string, PushStorLimit> pslDic;
            // The caller's condition is extended so that only contacts with a non-empty UserId are
            // returned. Those are the only ones that can be grouped and messaged.
            string where = FilterCont + " and UserId IS NOT NULL and UserId !='' ";
            string fromClause;
            // Also returns pslDic, the stock-limit rows keyed by goods id, which pushAll uses to
            // replace purchase counts. fromClause is not read afterwards.
            List<PushContactWithGoods> pushContacts = ContactBAL.GetPushContactWithGoods(where, FilterOut, IsBindFilter, PSLlist, out pslDic, out fromClause);
            if ( pushContacts.Count == 0)
            {
                resultstr ="没有建立账户,或者业务员没有绑定";
                return false;
            }
            List<Dictionary<string, object>> result = pushAll(pushContacts, pslDic, LoginAccountId, _client);
            // Relies on pushAll placing its PushCode/Ids summary as the last element.
            Dictionary<string, object> lastRow = result[result.Count - 1];
            object Ids;
            lastRow.TryGetValue("Ids", out Ids);
            List<string> RecordIds = (List<string>)Ids;

            //舍弃微信推送的消息接送
            foreach (string s in RecordIds)
            {
                // Each record id, successful or not, gets a cancellation scheduled HoursToCancel
                // hours from now.
                CancelPushRecordTimedJob.CancelPushRecord(s, System.DateTime.Now, CancelPushRecordTimedJob.HoursToCancel);
            }

            resultstr = result.ToString();
            return true;
        }


        /// <summary>
        /// 订单送货单推送消息
        /// </summary>
        public static bool PushOrderConfirm(string LoginAccountId, string RoleId, string Filter, out string resultstr, IApiClient _client=null)
        {
            //1.订单发货推送
            string strsql = "select A.* from PurOrderMT A left join sup_PushOrderMT B on B.BillNo = A.BillNo " +
                            "where A.IsEnd in( 'N','Y')  and A.IsDone = 'N' and A.BillState = 0 and A.source != 'portal.example' " +
                            "and B.Id is null " ;

            string strTemp = "";
            System.Data.DataTable rDt = new DataTable();
            //预加载的参数
            List<System.Data.SqlClient.SqlParameter> prams = new List<System.Data.SqlClient.SqlParameter>(0);

            // Selects open, undone, state-0 orders from every source except one, whose BillNo has
            // no row in sup_PushOrderMT yet. An order is picked again on later runs until its log
            // insert has been executed.
            DataAccess.GetValues(strsql, ref rDt, prams.ToArray(), ref strTemp);

            IList<PurOrderMTEx> pdx = new List<PurOrderMTEx>();
            Dictionary<string, List<PurOrderMTEx>> group = new Dictionary<string, List<PurOrderMTEx>>();
            List<DataAccessCommand> Commands = new List<DataAccessCommand>(5);
            // With no rows, the loop is skipped and an empty batch is executed.
            if (rDt != null && rDt.Rows.Count > 0)
            {
                pdx = ModelConvertHelper<PurOrderMTEx>.ConvertToModel(rDt, false);
                int count = 0;
                foreach (var item in pdx)
                {
                    // cd stays null when the order has no K_ContactId. Such orders are skipped
                    // without logging, so they are selected again next run.
                    ContactDoc cd = null;
                    //企业内由于有导入客户账号的销售拜访单没有，所以有可能客户是空的
                    if (!string.IsNullOrWhiteSpace(item.K_ContactId))
                        cd = ContactDAL.getContactor(item.K_ContactId.Trim(' '));
                    //如果没有推送好友excuteId和客户对应的ContactId为空的话不能推送
                    //而且对方有绑定微信那么得到绑定的微信Id,供企业微信推送
                    if (cd != null && !string.IsNullOrWhiteSpace(cd.UserId) && !string.IsNullOrWhiteSpace(cd.FocusMicNo))
                    {
                        //查询市场账号和产品信息
                        string sql = "select A.*,B.AccountRealName as Contact,C.GoodsName,C.GoodsSpec,C.GoodsCode,C.Manufacturer,D.ApprovalNo,E.BusinessName " +
                            " from PurOrderDT A " +
                            " left join PurOrderMT A1 on A1.BillNo = A.BillNo " +
                            " left join sup_Account B on B.PurStaffId = A1.SaleManId " +
                            " left join GoodsDoc C on C.EntId = A.EntId and C.GoodsId = A.GoodsId " +
                            " left join GoodsAttr D on D.GoodsId = C.GoodsId and D.EntId = C.EntId " +
                            " left join BusinessDoc E on E.BusinessId = A1.SuppliersId and E.EntId = A1.EntId " +
                            " where A.BillNo = @BillNo";


                        List<System.Data.SqlClient.SqlParameter> prms = new List<System.Data.SqlClient.SqlParameter>(1);
                        prms.Add(new System.Data.SqlClient.SqlParameter("BillNo", item.BillNo));
                        string temstr = "";
                        // Loads the order's detail lines with goods, supplier and salesman names.
                        // The message below reads Orderdts[0], so an order with no detail lines
                        // throws there.
                        item.Orderdts = DataAccess.GetValues<PurOrderDTEx>(sql, prms, out temstr);


                        string pushOrderMTId = "";
                        // Only queues an insert into Commands and returns the new header id. The
                        // detail inserts in the loop below need that id to link to this header.
                        CoreEntity.DAL.PushOrderDAL.AddPushOrderMT(cd.UserId, item, ref Commands, out pushOrderMTId,"1","");
                        foreach (var pd in item.Orderdts)
                        {
                            CoreEntity.DAL.PushOrderDAL.AddPushOrderDT(cd.UserId, pushOrderMTId, item, pd, ref Commands,"1","");
                        }
                        //分组
                        if (!group.ContainsKey(cd.UserId))
                        {
                            List<PurOrderMTEx> _pdx = new List<PurOrderMTEx>(3);
                            _pdx.Add(item);
                            group[cd.UserId] = _pdx;
                        }
                        else
                        {
                            List<PurOrderMTEx> _temp_pdx = group[cd.UserId];
                            _temp_pdx.Add(item);
                            group.Remove(cd.UserId);
                            group[cd.UserId] = _temp_pdx;
                        }
                        // Same throttle as in pushAll: 1 s before every 41st message, plus 20 ms
                        // before each one.
                        if (count == 40)
                        {
                            System.Threading.Thread.Sleep(1000);
                            count = 0;
                        }
                        else
                        {
                            count++;
                        }
                        System.Threading.Thread.Sleep(20);
                        //发微信推送
                        var _entity = CoreEntity.TimeJob.ConfirmOrderTask.sendSupplyMassMessage(_client, cd.UserId, item.BillNo.ToString(), item.Orderdts[0].GoodsName + "...", item.Orderdts[0].Num.ToString() + "...", item.Orderdts[0].TaxAmount.ToString() + "...");
                    }
                }
            }


            //执行添加推送
            string msg1 = "";
            // All log inserts from this run execute here. A message can therefore be sent even
            // when the batch later fails, in which case the order stays unlogged and is chosen
            // again.
            DataAccess.ExecuteBatchCommands(Commands, out msg1);
            
            resultstr = msg1;
            // The method returns false on every path. The batch result text is passed back through
            // resultstr.
            return false;
        }

        /// <summary>
        /// 订单关闭推送消息
        /// </summary>
        public static bool PushClosedOrder(string LoginAccountId, string RoleId, string Filter, out string resultstr, IApiClient _client = null)
        {
            //1.订单关闭推送
            string strsql = "select A.* from PurOrderMT A left join sup_PushOrderMT_Closed B on B.BillNo = A.BillNo " +
                            "where 1=1 " +
                            " and B.Id is null" +
                            " and A.Dates > '2019-07-04' "+
                            "and (A.K_IsBillClose = 'Y' " +
                            "or A.BillNo in (select billno from PurOrderDT B where B.K_IsBillClose = 'Y'))";

            string strTemp = "";
            System.Data.DataTable rDt = new DataTable();
            //预加载的参数
            List<System.Data.SqlClient.SqlParameter> prams = new List<System.Data.SqlClient.SqlParameter>(0);

            // Picks orders whose header, or any of whose detail lines, has K_IsBillClose 'Y', that
            // fall after a fixed cutoff date and have no row in sup_PushOrderMT_Closed yet.
            DataAccess.GetValues(strsql, ref rDt, prams.ToArray(), ref strTemp);

            IList<PurOrderMTEx> pdx = new List<PurOrderMTEx>();
            Dictionary<string, List<PurOrderMTEx>> group = new Dictionary<string, List<PurOrderMTEx>>();
            List<DataAccessCommand> Commands = new List<DataAccessCommand>(5);
            if (rDt != null && rDt.Rows.Count > 0)
            {
                // Each order needs a contact with both UserId and FocusMicNo, as in the confirm
                // flow.
                pdx = ModelConvertHelper<PurOrderMTEx>.ConvertToModel(rDt, false);
                foreach (var item in pdx)
                {
                    ContactDoc cd = null;
                    //企业内由于有导入客户账号的销售拜访单没有，所以有可能客户是空的
                    if (!string.IsNullOrWhiteSpace(item.K_ContactId))
                        cd = ContactDAL.getContactor(item.K_ContactId.Trim(' '));
                    //如果没有推送好友excuteId和客户对应的ContactId为空的话不能推送
                    //而且对方有绑定微信那么得到绑定的微信Id,供企业微信推送
                    if (cd != null && !string.IsNullOrWhiteSpace(cd.UserId) && !string.IsNullOrWhiteSpace(cd.FocusMicNo))
                    {
                        //查询市场账号和产品信息
                        string sql = "select A.*,B.AccountRealName as Contact,C.GoodsName,C.GoodsSpec,C.GoodsCode,C.Manufacturer,D.ApprovalNo,E.BusinessName " +
                            " from PurOrderDT A " +
                            " left join PurOrderMT A1 on A1.BillNo = A.BillNo " +
                            " left join sup_Account B on B.PurStaffId = A1.SaleManId " +
                            " left join GoodsDoc C on C.EntId = A.EntId and C.GoodsId = A.GoodsId " +
                            " left join GoodsAttr D on D.GoodsId = C.GoodsId and D.EntId = C.EntId " +
                            " left join BusinessDoc E on E.BusinessId = A1.SuppliersId and E.EntId = A1.EntId " +
                            " where A.BillNo = @BillNo " +
                            " and (A1.K_IsBillClose = 'Y' " +
                            " or A.K_IsBillClose = 'Y')";

                        List<System.Data.SqlClient.SqlParameter> prms = new List<System.Data.SqlClient.SqlParameter>(1);
                        prms.Add(new System.Data.SqlClient.SqlParameter("BillNo", item.BillNo));
                        string temstr = "";
                        // Only the closed lines are loaded, or all lines when the header itself is
                        // closed. Orderdts[0] must exist for the message call below.
                        item.Orderdts = DataAccess.GetValues<PurOrderDTEx>(sql, prms, out temstr);


                        string pushOrderMTId = "";
                        // Passes "_Closed" where the confirm flow passes an empty string. The
                        // header id from this call links the detail inserts below.
                        CoreEntity.DAL.PushOrderDAL.AddPushOrderMT(cd.UserId, item, ref Commands, out pushOrderMTId,"1","_Closed");
                        foreach (var pd in item.Orderdts)
                        {
                            CoreEntity.DAL.PushOrderDAL.AddPushOrderDT(cd.UserId, pushOrderMTId, item, pd, ref Commands,"1","_Closed");
                        }
                        //分组
                        if (!group.ContainsKey(cd.UserId))
                        {
                            List<PurOrderMTEx> _pdx = new List<PurOrderMTEx>(3);
                            _pdx.Add(item);
                            group[cd.UserId] = _pdx;
                        }
                        else
                        {
                            List<PurOrderMTEx> _temp_pdx = group[cd.UserId];
                            _temp_pdx.Add(item);
                            group.Remove(cd.UserId);
                            group[cd.UserId] = _temp_pdx;
                        }
                        //发微信推送
                        var _entity = CoreEntity.TimeJob.ClosedOrderTask.sendSupplyMassMessage(_client, cd.UserId, item.BillNo.ToString(), item.Orderdts[0].GoodsName + "...", item.Orderdts[0].Num.ToString() + "...", item.Orderdts[0].TaxAmount.ToString() + "...");
                    }
                }
            }



            //执行添加推送
            string msg1 = "";
            // Inserts queued for every closed order run here in one batch, after all messages have
            // been sent.
            DataAccess.ExecuteBatchCommands(Commands, out msg1);
            resultstr = msg1;
            // As in the confirm flow, false is returned and the batch text goes into resultstr.
            return false;
        }


        /// <summary>
        /// 订单退款推送消息
        /// </summary>
        public static bool PushPaidBackMsg(string LoginAccountId, string RoleId, string Filter, out string resultstr, IApiClient _client = null)
        {
            //1.订单退款推送
            string strsql = @" select A.* from sup_PushPaidBackMsg A "+
                            @" left join sup_PaidBackMsg B on B.ReBillNo = A.ReBillNo "+
                            @" where 1=1 "+
                            @" and B.BillNo is null ";

            string strTemp = "";
            System.Data.DataTable rDt = new DataTable();
            //预加载的参数
            List<System.Data.SqlClient.SqlParameter> prams = new List<System.Data.SqlClient.SqlParameter>(0);

            // Takes refund rows from sup_PushPaidBackMsg whose ReBillNo has no row in
            // sup_PaidBackMsg yet.
            DataAccess.GetValues(strsql, ref rDt, prams.ToArray(), ref strTemp);

            IList<sup_PushPaidBackMsg> pdx = new List<sup_PushPaidBackMsg>();
            Dictionary<string, List<sup_PushPaidBackMsg>> group = new Dictionary<string, List<sup_PushPaidBackMsg>>();
            List<DataAccessCommand> Commands = new List<DataAccessCommand>(5);
            if (rDt != null && rDt.Rows.Count > 0)
            {
                pdx = ModelConvertHelper<sup_PushPaidBackMsg>.ConvertToModel(rDt, false);
                foreach (var item in pdx)
                {
                    ContactDoc cd = null;
                    //企业内由于有导入客户账号的销售拜访单没有，所以有可能客户是空的
                    if (!string.IsNullOrWhiteSpace(item.K_ContactId))
                        cd = ContactDAL.getContactor(item.K_ContactId.Trim(' '));
                    //如果没有推送好友excuteId和客户对应的ContactId为空的话不能推送
                    //而且对方有绑定微信那么得到绑定的微信Id,供企业微信推送
                    if (cd != null && !string.IsNullOrWhiteSpace(cd.UserId) && !string.IsNullOrWhiteSpace(cd.FocusMicNo))
                    {

                        //定义退款类型
                        string attchPath = "";
                        // The trimmed PICTYPEID picks the detail source. Rows with a null
                        // PICTYPEID, or any other value, reach the continue below before anything
                        // is queued or sent.
                        if(item.PICTYPEID != null && item.PICTYPEID.Trim().Equals(PreOPaidTypeId))
                        {
                            //查询市场账号和产品信息
                            string sql = "select A.*,B.AccountRealName as Contact,C.GoodsName,C.GoodsSpec,C.GoodsCode,C.Manufacturer,D.ApprovalNo,E.BusinessName " +
                                " from PurOrderDT A " +
                                " left join PurOrderMT A1 on A1.BillNo = A.BillNo " +
                                " left join sup_Account B on B.PurStaffId = A1.SaleManId " +
                                " left join GoodsDoc C on C.EntId = A.EntId and C.GoodsId = A.GoodsId " +
                                " left join GoodsAttr D on D.GoodsId = C.GoodsId and D.EntId = C.EntId " +
                                " left join BusinessDoc E on E.BusinessId = A1.SuppliersId and E.EntId = A1.EntId " +
                                " where A.BillNo = @BillNo ";

                            List<System.Data.SqlClient.SqlParameter> prms = new List<System.Data.SqlClient.SqlParameter>(1);
                            prms.Add(new System.Data.SqlClient.SqlParameter("BillNo", item.ReBillNo));
                            string temstr = "";
                            // ReBillNo is used as the PurOrderDT BillNo, so the lines come from
                            // the order being refunded.
                            item.Orderdts = DataAccess.GetValues<PurOrderDTEx>(sql, prms, out temstr);

                            // The link carries the refund type id, the order number and the
                            // attachment picture address. It is sent as the message's last
                            // argument.
                            attchPath = "https://portal.example/web/supplymobile/listorder?TypeId="+ PreOPaidTypeId +"&OrderBillNo=" + item.ReBillNo +"&picUrl="+PicPreHost+ item.ATTACHID;
                        }
                        else if(item.PICTYPEID != null && item.PICTYPEID.Trim().Equals(OPaidTypeId))
                        {
                            // For this type, detail lines come from the refund message store
                            // instead of PurOrderDT. The message still reads Orderdts[0], so at
                            // least one line is needed.
                            item.Orderdts = CoreEntity.DAL.PushPaidBackMsgDAL.GetPaidBackMsgDT(item.ReBillNo);

                            attchPath = "https://portal.example/web/supplymobile/listorder?TypeId=" + OPaidTypeId + "&OrderBillNo=" + item.ReBillNo+ "&picUrl=" + PicPreHost + item.ATTACHID;

                        }
                        else continue;
                        int paidBackMsgId;
                        // Queues the insert that marks this ReBillNo as handled. Once the batch
                        // runs, the row drops out of the selection query. paidBackMsgId is not
                        // read afterwards.
                        CoreEntity.DAL.PushOrderDAL.AddPaidBackMsg(cd.UserId, item, ref Commands, out paidBackMsgId,"1");
                        
                        //分组
                        if (!group.ContainsKey(cd.UserId))
                        {
                            List<sup_PushPaidBackMsg> _pdx = new List<sup_PushPaidBackMsg>(1);
                            _pdx.Add(item);
                            group[cd.UserId] = _pdx;
                        }
                        else
                        {
                            List<sup_PushPaidBackMsg> _temp_pdx = group[cd.UserId];
                            _temp_pdx.Add(item);
                            group.Remove(cd.UserId);
                            group[cd.UserId] = _temp_pdx;
                        }
                        //发微信推送
                        var _entity = CoreEntity.TimeJob.PaidBackMsgTask.sendSupplyMassMessage(_client, cd.UserId, item.ReBillNo.ToString(), item.Orderdts[0].GoodsName + "...", item.Orderdts[0].Num.ToString() + "...", item.Orderdts[0].TaxAmount.ToString() + "...", "示例药房", "采购订单付款", string.Format( "{0}",item.JieSJE),attchPath);
                    }
                }
            }



            //执行添加推送
            string msg1 = "";
            // All refund log inserts run in one batch after sending. Rows skipped by the type
            // check were never queued and stay selectable.
            DataAccess.ExecuteBatchCommands(Commands, out msg1);
            resultstr = msg1;
            return false;
        }
    }
}
