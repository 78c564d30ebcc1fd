/*
 * Handles a supplier's new-goods submission as a POST endpoint. It resolves the staff id to an
 * account id and requires a supplier id. It then looks up the submitter's contact and real name,
 * rejects goods this account already has in state 1, fills the goods code from GoodsDoc and
 * inserts the row. When both goods id and contact id are present, it also passes the entity to
 * K_ContactSpBAL.saveOrUpdate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using CoreEntity.BAL;
using CoreEntity.Entity;
using CoreEntity.DAL;
using SupplierWeb.Codes.Mvc;

namespace SupplierWeb.Controllers
{
    public partial class NewGoodsController : BaseController
    {

        /// <summary>
        /// 新增
        /// </summary>
        [AuthPermission]
        [HttpPost]
        [Route("add")]
        public JsonResult Add(string staffid, [FromBody]NewGood entity)
        {
            // An empty result means no logged-in account, and this reply uses retr 0 where the
            // other rejections use false.
            string userid = getStaffUserid(staffid);
            if (string.IsNullOrEmpty(userid))
            {
                return Json(new { retr = 0, message = "没有登陆" });
            }
            // A null supplier id is turned into "", so the check below only needs to catch the
            // empty string.
            var suppliersId = entity.SuppliersId == null ? "" : entity.SuppliersId;
            if (suppliersId == null || suppliersId == "")
            {
                return Json(new { retr = false, message = "请选择供应商" });
            }
            // The supplier id is added to the filter text itself, so its single quotes are doubled
            // first. The first matching contact supplies ContactId, which later decides whether
            // saveOrUpdate runs.
            var contacts = ContactDAL.getContactorByAccountId(userid, " and BusinessId = '" + suppliersId.Replace("'", "''") + "'");
            if (contacts != null && contacts.Count > 0)
            {
                entity.ContactId = contacts[0].ContactId;
            }
            //获取登陆人姓名
            string sql0 = @"select * from sup_Account where id = @userid";
            List<SqlParameter> paras0 = new List<SqlParameter>();
            // userid must be a numeric string here and in the queries below, or int.Parse throws
            // FormatException.
            paras0.Add(new SqlParameter("userid", int.Parse(userid)));
            DataTable accountTable = new DataTable();
            string error0 = null;
            TelnoNia.PublicLibrary.DataAccess.GetValues(sql0, ref accountTable, paras0.ToArray(), ref error0);
            var username = string.Empty;
            if (accountTable != null && accountTable.Rows.Count > 0)
            {
                // If no account row is found, the name stays empty and is still inserted.
                username = accountTable.Rows[0]["AccountRealName"].ToString();
            }
            string sql = @"select * from sup_NEWGOOD where GoodsId=@GoodsId and State = 1 and userid = @userid";
            List<SqlParameter> paras = new List<SqlParameter>();
            // A null goods id is sent as DBNull, and under standard SQL comparison "GoodsId =
            // NULL" matches nothing, so goods without an id never count as duplicates.
            paras.Add(entity.goodsId == null ? new SqlParameter("GoodsId", DBNull.Value) : new SqlParameter("GoodsId", entity.goodsId.ToString()));
            paras.Add(new SqlParameter("userid", int.Parse(userid)));
            DataTable existingGoodTable = new DataTable();
            string error = null;
            TelnoNia.PublicLibrary.DataAccess.GetValues(sql, ref existingGoodTable, paras.ToArray(), ref error);
            if (existingGoodTable != null && existingGoodTable.Rows.Count > 0)
            {
                return Json(new { retr = false, message = "已提交过该商品,修改价格请到《我的已提交新品》" });
            }
            {
                string sql2 = @"select GoodsCode from GoodsDoc where GoodsId = @GoodsId ";
                List<SqlParameter> paras2 = new List<SqlParameter>();
                paras2.Add(new SqlParameter("GoodsId", entity.goodsId));
                object obj = null;
                string errInfo = "";
                TelnoNia.PublicLibrary.DataAccess.GetOneValue(sql2, paras2.ToArray(), ref obj, ref errInfo);

                // The catalogue code replaces any code sent by the client; when no row is found,
                // the client's value is kept.
                if (obj != null)
                {
                    entity.goodsCode = obj.ToString();
                }
            }
            string insert_sql = "insert into sup_NEWGOOD (GoodsCode,GoodsName, GoodsSpec, Manufacturer, ApprovalNo, Cnum,Price , UserID, UserName, CreateDate ,State ,Comment4sup,SuppliersId,GoodsId,EntId,ActPrice) values (@GoodsCode,@GoodsName, @GoodsSpec, @Manufacturer, @ApprovalNo, @Cnum, @Price,@UserID,@UserName,@CreateDate,@State,@Comment4sup,@SuppliersId,@GoodsId,@EntId,@ActPrice)";
            List<SqlParameter> paras1 = new List<SqlParameter>();
            // A null or empty code is stored as "".
            if (string.IsNullOrEmpty(entity.goodsCode))
            {
                entity.goodsCode = "";
            }
            var comment4sup = entity.Comment4sup == null ? "" : entity.Comment4sup;
            paras1.Add(new SqlParameter("GoodsCode", entity.goodsCode));
            paras1.Add(new SqlParameter("GoodsName", entity.goodsName));
            paras1.Add(new SqlParameter("GoodsSpec", entity.goodsSpec));
            paras1.Add(new SqlParameter("Manufacturer", entity.manufacturer));
            paras1.Add(new SqlParameter("ApprovalNo", entity.approvalNo));
            paras1.Add(new SqlParameter("Cnum", entity.stockNum));
            paras1.Add(new SqlParameter("Price", entity.Price));
            paras1.Add(new SqlParameter("UserID", int.Parse(userid)));
            paras1.Add(new SqlParameter("UserName", username));
            // The creation time is the server's local clock.
            paras1.Add(new SqlParameter("CreateDate", DateTime.Now));
            // New rows start in state 1, the state the duplicate check above looks for.
            paras1.Add(new SqlParameter("State", 1));
            paras1.Add(new SqlParameter("Comment4sup", comment4sup));
            paras1.Add(new SqlParameter("SuppliersId", suppliersId));
            paras1.Add(new SqlParameter("ActPrice", entity.ActPrice));
            paras1.Add(entity.goodsId == null ? new SqlParameter("GoodsId", DBNull.Value) : new SqlParameter("GoodsId", entity.goodsId.ToString()));
            paras1.Add(new SqlParameter("EntId", "E1WB67UEYPG"));
            string error1 = null;
            // row receives the result of the insert, and error1 receives any error text from it.
            int row = TelnoNia.PublicLibrary.DataAccess.ExecuteCommand(insert_sql, paras1, out error1);

            // Only goods that have an id and a contact found above go on to the contact rule step.
            if (entity.goodsId != null && entity.goodsId != "")
            {
                if (entity.ContactId != null && entity.ContactId != "")
                {
                    //先查找联系人并执行规则
                    row = K_ContactSpBAL.saveOrUpdate(entity);
                }
            }

            // retr carries the last row value set above, and message carries the insert's error
            // text, which can be null.
            return Json(new { retr = row, message = error1 });

        }
    }
}
