/*
 * Receives a batch of goods rows posted as JSON and, for each row, either updates the stock,
 * prices and purchase comment of a matching active sup_NEWGOOD row for the logged-in account, or
 * inserts a new row. Before that choice, each row gets a contact from ContactDAL for its supplier
 * and the account's real name from sup_Account. Then it looks for a row with the same GoodsId,
 * State 1 and user id. Inserts take GoodsCode from GoodsDoc when one exists, and call
 * K_ContactSpBAL.saveOrUpdate when the row has both a goods id and a contact. The response carries
 * the inserted and updated counts, including when a write fails partway.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CoreEntity;
using CoreEntity.DAL;
using Common;
using CoreEntity.BAL;
using CoreEntity.Entity;
using TelnoNia.PublicLibrary;
using System.Data.SqlClient;
using System.Data;

namespace SupplierWeb.Controllers
{
    public partial class NewGoodsController : BaseController
    {
        [HttpPost]
        [Route("insertNewGoods")]
        public JsonResult insertNewGoods(string staffid, int count, [FromBody] dynamic data)
        {

            // A null or empty user id ends the request at once with success 0, before any row is
            // read.
            string userid = this.getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { success = 0, message = "没有登陆" });
            }
            // Returned as svNNum (inserted) and svCNum (updated) in every response after login,
            // including failure responses.
            int insertedCount = 0;
            int updatedCount = 0;

            for (int i = 0; i < count; i++)
            {
                NewGood newGood = new NewGood();
                newGood.ActPrice = data[i].purPrice.value;
                newGood.Price = data[i].price.value;
                newGood.SuppliersId = data[i].businessId.value;
                newGood.approvalNo = data[i].approvalNo.value;
                newGood.goodsName = data[i].goodsName.value;
                newGood.goodsSpec = data[i].goodsSpec.value;
                newGood.manufacturer = data[i].manufacturer.value;
                newGood.stockNum = data[i].cnum.value;
                newGood.goodsCode = data[i].goodsCode.value;
                newGood.goodsId = data[i].goodsId.value;
                newGood.Comment4pur = data[i].comment.value;
                // A null supplier id becomes an empty string, so one check covers both cases.
                string suppliersId = newGood.SuppliersId == null ? "" : newGood.SuppliersId;
                if (suppliersId == null || suppliersId == "") {


                    // This is a break, not a skip: if count is 3 and row 1 has no businessId, only
                    // row 0 is saved, and the request still returns success true.
                    break;
                }
                //根据供应商换最新业务员
                List<ContactDocExt> contacts = ContactDAL.getContactorByAccountId(userid," and BusinessId = '"+ suppliersId.Replace("'", "''") + "'");
                if (contacts != null && contacts.Count>0)
                {
                    newGood.ContactId = contacts[0].ContactId;
                }

                string  accountSql = "select * from sup_Account where id = @userid";
                List<SqlParameter> accountParams = new List<SqlParameter>()
                      {
                            new SqlParameter("userid", int.Parse(userid))
                      };
                DataTable accountTable = new DataTable();
                string accountErrMsg = string.Empty;
                DataAccess.GetValues(accountSql, ref accountTable, accountParams.ToArray(), ref accountErrMsg);
                string userName = string.Empty;
                // If the account row is missing, userName stays empty and the insert stores an
                // empty UserName.
                if (accountTable != null && accountTable.Rows.Count > 0)
                {
                    userName =accountTable.Rows[0]["AccountRealName"].ToString();
                }
                string existingGoodSql = @"select * from sup_NEWGOOD where GoodsId=@GoodsId and State = 1 and userid = @userid";
                List<SqlParameter> existingGoodParams = new List<SqlParameter>()
                      {
                           newGood.goodsId==null? new SqlParameter("GoodsId", DBNull.Value):new SqlParameter("GoodsId", newGood.goodsId.ToString()),
                            new SqlParameter("userid",  int.Parse(userid))
                      };
                DataTable existingGoodTable = new DataTable();
                string existingGoodErrMsg = string.Empty;
                DataAccess.GetValues(existingGoodSql, ref existingGoodTable, existingGoodParams.ToArray(), ref existingGoodErrMsg);
                    // A goodsId of "0" or null always leads to an insert, even when a matching row
                    // was found.
                    if(existingGoodTable != null && existingGoodTable.Rows.Count>0 && newGood.goodsId!="0" && newGood.goodsId!=null)
                    {
                        // The update filters on GoodsId and UserId but not State, so it changes
                        // every row for that pair, not only the State 1 row found above.
                        string updateNewGoodSql = @"update sup_NEWGOOD set Cnum=@Cnum,Price=@Price,ActPrice=@ActPrice,Comment4pur=@Comment4pur where GoodsId = @GoodsId and UserId = @userid";
                        List<SqlParameter> cmdParms = new List<SqlParameter>()
                      {
                            new SqlParameter("Cnum",newGood.stockNum),
                            new SqlParameter("Price",newGood.Price),
                            new SqlParameter("ActPrice",newGood.ActPrice),
                            new SqlParameter("GoodsId",newGood.goodsId),
                            new SqlParameter("Comment4pur",newGood.Comment4pur),
                            new SqlParameter("userid",  int.Parse(userid))
                      };

                        int rowsaffects = DataAccess.ExecuteCommand(updateNewGoodSql, cmdParms, out string msg);
                        // A negative row count is treated as failure and returned at once. Rows
                        // already written in earlier iterations stay in the database.
                        if (rowsaffects < 0) return Json(new { success = false, message = msg, svNNum = insertedCount, svCNum = updatedCount });
                        updatedCount++;
                    }
                    else
                    {


                        // A code found in GoodsDoc replaces the goodsCode sent by the client. If
                        // none is found, the client's value is kept.
                        string goodsCodeSql = "select GoodsCode from GoodsDoc where GoodsId = @GoodsId ";
                        List<SqlParameter> cmdGoodsCodeParms = new List<SqlParameter>()
                      {
                            new SqlParameter("GoodsId", newGood.goodsId)
                      };
                        object goodsCodeObj = null;
                        string goodsCodeErrMsg = "";
                        DataAccess.GetOneValue(goodsCodeSql, cmdGoodsCodeParms.ToArray(), ref goodsCodeObj, ref goodsCodeErrMsg);
                        if (goodsCodeObj != null)
                        {
                            newGood.goodsCode = goodsCodeObj.ToString();
                        }


                        string insertNewGoodSql = @"insert into sup_NEWGOOD (GoodsCode,GoodsName, GoodsSpec, Manufacturer, ApprovalNo, Cnum,Price , UserID, UserName, CreateDate ,State ,SuppliersId,GoodsId,EntId,Comment4sup,ActPrice) values (@GoodsCode,@GoodsName, @GoodsSpec, @Manufacturer, @ApprovalNo, @Cnum, @Price,@UserID,@UserName,@CreateDate,@State,@SuppliersId,@GoodsId,@EntId,@Comment4sup,@ActPrice)";
                        List<SqlParameter> cmdParms = new List<SqlParameter>();
                        // A null code becomes an empty string, so the GoodsCode column always gets
                        // a string.
                        if (string.IsNullOrEmpty(newGood.goodsCode))
                        {
                            newGood.goodsCode = "";

                        }
                        // On insert the client's comment is written to the Comment4sup column,
                        // with null stored as an empty string.
                        string comment4pur = newGood.Comment4pur == null ? "" : newGood.Comment4pur;
                        cmdParms.Add(new SqlParameter("GoodsCode", newGood.goodsCode));
                        cmdParms.Add(new SqlParameter("GoodsName", newGood.goodsName));
                        cmdParms.Add(new SqlParameter("GoodsSpec", newGood.goodsSpec));
                        cmdParms.Add(new SqlParameter("Manufacturer", newGood.manufacturer));
                        // The approval number is trimmed. A null value is stored as DBNull.
                        cmdParms.Add(newGood.approvalNo == null ? new SqlParameter("ApprovalNo", DBNull.Value) : new SqlParameter("ApprovalNo", newGood.approvalNo.Trim()));
                        cmdParms.Add(new SqlParameter("Cnum", newGood.stockNum));
                        cmdParms.Add(new SqlParameter("Price", newGood.Price));
                        cmdParms.Add(new SqlParameter("UserID", int.Parse(userid)));
                        cmdParms.Add(new SqlParameter("UserName", userName));
                        // Uses the server's local clock.
                        cmdParms.Add(new SqlParameter("CreateDate", DateTime.Now));
                        // State 1 is the value the lookup above filters on, so this row will be
                        // found and updated if the same goods id is sent again.
                        cmdParms.Add(new SqlParameter("State", 1));
                    cmdParms.Add(new SqlParameter("Comment4sup", comment4pur));
                        cmdParms.Add(new SqlParameter("SuppliersId", suppliersId));
                        
                        cmdParms.Add(new SqlParameter("ActPrice", newGood.ActPrice));
                        cmdParms.Add(newGood.goodsId == null ? new SqlParameter("GoodsId", DBNull.Value) : new SqlParameter("GoodsId", newGood.goodsId.ToString()));
                        // Every inserted row gets the same fixed EntId.
                        cmdParms.Add(new SqlParameter("EntId", "E1WB67UEYPG"));
                        int rowsaffects = DataAccess.ExecuteCommand(insertNewGoodSql, cmdParms, out string msg);
                        if (rowsaffects < 0) return Json(new { success = false, message = msg, svNNum = insertedCount, svCNum = updatedCount });
                        insertedCount++;

                        //是否是备案商品
                        if(newGood.goodsId!=null && newGood.goodsId != "")
                        {
                            if (newGood.ContactId != null && newGood.ContactId != "")
                            {
                                //根据业务员ID插入最新营销记录表
                                rowsaffects = K_ContactSpBAL.saveOrUpdate(newGood);
                            }
                        }
                    }
            }
            // Reached only when every write succeeded or the loop stopped at a row without a
            // supplier id.
            return Json(new {success=true,svNNum=insertedCount,svCNum= updatedCount });
        }

    }
}
