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

            string userid = this.getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { success = 0, message = "没有登陆" });
            }
            int svNNum = 0;
            int svCNum = 0;

            for (int i = 0; i < count; i++)
            {
                NewGood gNewObj = new NewGood();
                gNewObj.ActPrice = data[i].purPrice.value;
                gNewObj.Price = data[i].price.value;
                gNewObj.SuppliersId = data[i].businessId.value;
                gNewObj.approvalNo = data[i].approvalNo.value;
                gNewObj.goodsName = data[i].goodsName.value;
                gNewObj.goodsSpec = data[i].goodsSpec.value;
                gNewObj.manufacturer = data[i].manufacturer.value;
                gNewObj.stockNum = data[i].cnum.value;
                gNewObj.goodsCode = data[i].goodsCode.value;
                gNewObj.goodsId = data[i].goodsId.value;
                gNewObj.Comment4pur = data[i].comment.value;
                string suppliersId = gNewObj.SuppliersId == null ? "" : gNewObj.SuppliersId;
                if (suppliersId == null || suppliersId == "") {


                    break;
                }
                string contactId = "";
                //根据供应商换最新业务员
                List<ContactDocExt> contactorByAccountId = ContactDAL.getContactorByAccountId(userid," and BusinessId = '"+ suppliersId.Replace("'", "''") + "'");
                if (contactorByAccountId != null && contactorByAccountId.Count>0)
                {
                     contactId = contactorByAccountId[0].ContactId;
                    gNewObj.ContactId = contactId;
                }

                string  proCheckSql = "select * from sup_Account where id = @userid";
                List<SqlParameter> cmdParmsCheck = new List<SqlParameter>()
                      {
                            new SqlParameter("userid", int.Parse(userid))
                      };
                DataTable dataChecktable = new DataTable();
                string errormsgCheck = string.Empty;
                DataAccess.GetValues(proCheckSql, ref dataChecktable, cmdParmsCheck.ToArray(), ref errormsgCheck);
                string userName = string.Empty;
                if (dataChecktable != null && dataChecktable.Rows.Count > 0)
                {
                    userName =dataChecktable.Rows[0]["AccountRealName"].ToString();
                }
                string stringCheckSql = @"select * from sup_NEWGOOD where GoodsId=@GoodsId and State = 1 and userid = @userid";
                List<SqlParameter> cmdCheckParms = new List<SqlParameter>()
                      {
                           gNewObj.goodsId==null? new SqlParameter("GoodsId", DBNull.Value):new SqlParameter("GoodsId", gNewObj.goodsId.ToString()),
                            new SqlParameter("userid",  int.Parse(userid))
                      };
                DataTable dataCheckTable = new DataTable();
                string errorCheckMsg = string.Empty;
                DataAccess.GetValues(stringCheckSql, ref dataCheckTable, cmdCheckParms.ToArray(), ref errorCheckMsg);
                    if(dataCheckTable != null && dataCheckTable.Rows.Count>0 && gNewObj.goodsId!="0" && gNewObj.goodsId!=null)
                    {
                        string modifyGoods = @"update sup_NEWGOOD set Cnum=@Cnum,Price=@Price,ActPrice=@ActPrice,Comment4pur=@Comment4pur where GoodsId = @GoodsId and UserId = @userid";
                        List<SqlParameter> cmdParms = new List<SqlParameter>()
                      {
                            new SqlParameter("Cnum",gNewObj.stockNum),
                            new SqlParameter("Price",gNewObj.Price),
                            new SqlParameter("ActPrice",gNewObj.ActPrice),
                            new SqlParameter("GoodsId",gNewObj.goodsId),
                            new SqlParameter("Comment4pur",gNewObj.Comment4pur),
                            new SqlParameter("userid",  int.Parse(userid))
                      };

                        int rowsaffects = DataAccess.ExecuteCommand(modifyGoods, cmdParms, out string msg);
                        if (rowsaffects < 0) return Json(new { success = false, message = msg, svNNum = svNNum, svCNum = svCNum });
                        svCNum++;
                    }
                    else
                    {


                        string selStr = "select GoodsCode from GoodsDoc where GoodsId = @GoodsId ";
                        List<SqlParameter> cmdGoodsCodeParms = new List<SqlParameter>()
                      {
                            new SqlParameter("GoodsId", gNewObj.goodsId)
                      };
                        object rsObj = null;
                        string DataBaseMsg = "";
                        DataAccess.GetOneValue(selStr, cmdGoodsCodeParms.ToArray(), ref rsObj, ref DataBaseMsg);
                        if (rsObj != null)
                        {
                            string goodsCode = rsObj.ToString();
                            gNewObj.goodsCode = goodsCode;
                        }


                        string modifyCompanyInfo = @"insert into sup_NEWGOOD (GoodsCode,GoodsName, GoodsSpec, Manufacturer, ApprovalNo, Cnum,Price , UserID, UserName, CreateDate ,State ,SuppliersId,GoodsId,EntId,Comment4sup,ActPrice) values (@GoodsCode,@GoodsName, @GoodsSpec, @Manufacturer, @ApprovalNo, @Cnum, @Price,@UserID,@UserName,@CreateDate,@State,@SuppliersId,@GoodsId,@EntId,@Comment4sup,@ActPrice)";
                        List<SqlParameter> cmdParms = new List<SqlParameter>();
                        if (string.IsNullOrEmpty(gNewObj.goodsCode))
                        {
                            gNewObj.goodsCode = "";

                        }
                        string comment4pur = gNewObj.Comment4pur == null ? "" : gNewObj.Comment4pur;
                        cmdParms.Add(new SqlParameter("GoodsCode", gNewObj.goodsCode));
                        cmdParms.Add(new SqlParameter("GoodsName", gNewObj.goodsName));
                        cmdParms.Add(new SqlParameter("GoodsSpec", gNewObj.goodsSpec));
                        cmdParms.Add(new SqlParameter("Manufacturer", gNewObj.manufacturer));
                        cmdParms.Add(gNewObj.approvalNo == null ? new SqlParameter("ApprovalNo", DBNull.Value) : new SqlParameter("ApprovalNo", gNewObj.approvalNo.Trim()));
                        cmdParms.Add(new SqlParameter("Cnum", gNewObj.stockNum));
                        cmdParms.Add(new SqlParameter("Price", gNewObj.Price));
                        cmdParms.Add(new SqlParameter("UserID", int.Parse(userid)));
                        cmdParms.Add(new SqlParameter("UserName", userName));
                        cmdParms.Add(new SqlParameter("CreateDate", DateTime.Now));
                        cmdParms.Add(new SqlParameter("State", 1));
                    cmdParms.Add(new SqlParameter("Comment4sup", comment4pur));
                        cmdParms.Add(new SqlParameter("SuppliersId", suppliersId));
                        
                        cmdParms.Add(new SqlParameter("ActPrice", gNewObj.ActPrice));
                        cmdParms.Add(gNewObj.goodsId == null ? new SqlParameter("GoodsId", DBNull.Value) : new SqlParameter("GoodsId", gNewObj.goodsId.ToString()));
                        cmdParms.Add(new SqlParameter("EntId", "E1WB67UEYPG"));
                        int rowsaffects = DataAccess.ExecuteCommand(modifyCompanyInfo, cmdParms, out string msg);
                        if (rowsaffects < 0) return Json(new { success = false, message = msg, svNNum = svNNum, svCNum = svCNum });
                        svNNum++;

                        //是否是备案商品
                        if(gNewObj.goodsId!=null && gNewObj.goodsId != "")
                        {
                            if (gNewObj.ContactId != null && gNewObj.ContactId != "")
                            {
                                //根据业务员ID插入最新营销记录表
                                rowsaffects = K_ContactSpBAL.saveOrUpdate(gNewObj);
                            }
                        }
                    }
            }
            return Json(new {success=true,svNNum=svNNum,svCNum= svCNum });
        }

    }
}
