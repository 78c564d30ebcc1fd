/*
 * Issues sequential numbers from counter rows in SysCode and billcode, and looks up the base
 * packaging row of a goods item in PGPrice. Each counter method reads RecNum with an UPDLOCK hint
 * through GetOneValue, which receives the connection and transaction variables by ref, then passes
 * those same variables to ExecuteBatchCommands to write RecNum + 1. The read and the increment
 * therefore share that connection and transaction, and the row lock taken by the read is held
 * while the update runs. Each counter method returns the new value, or 0 if the update batch
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using CoreEntity.Entity;
using CoreEntity.DAL;
using TelnoNia.PublicLibrary;
using Common.Model;

namespace CoreEntity.BAL
{
    class IDHelper
    {
       /// <summary>
       /// Advances the SysCode counter whose Prefix is 'F'. For example, a stored RecNum of 41 is
       /// updated to 42, and the method returns 42.
       /// </summary>
       public static long GetRecNo() {
           long RecNo=0;
            string strsql= @"Select RecNum From  SysCode WITH (UPDLOCK) Where Prefix=@Prefix";
            string errmsg = default(string);
            DataTable dt = new DataTable();
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("Prefix", 'F'));
            SqlConnection conn = null;
            SqlTransaction trans = null;
            bool _success = DataAccess.GetOneValue(strsql,
                parameters.ToArray(), out object s,out errmsg,ref  conn,ref  trans);
            
            // If no row matches, s is null and ToString throws; a value that is not numeric makes
            // Parse throw. In both cases nothing is returned.
            RecNo =  long.Parse(s.ToString());

            // The same select follows the update in the batch. The method still returns the
            // locally computed RecNo + 1, not the value that select reads back.
            string command = "Update SysCode set RecNum = @id +1   Where Prefix=@Prefix ;"+strsql;
            string errmsg2;
            List<SqlParameter> parameters2 = new List<SqlParameter>();
            parameters2.Add(new SqlParameter ("id", RecNo));
            parameters2.Add(new SqlParameter("Prefix", 'F'));
            List<DataAccessCommand> batchCommands = new List<DataAccessCommand>();
            batchCommands.Add(new DataAccessCommand(command, parameters2, CommandType.Text, true));
            bool _success2 = DataAccess.ExecuteBatchCommands(batchCommands, out errmsg2, conn, trans, true);
            if (_success2) return RecNo+1;
            else return 0;
       }

       /// <summary>
       /// Uses the same read-then-increment steps as GetRecNo on the billcode row keyed by
       /// PurOrderDAL.ruleid and the enterprise id.
       /// </summary>
       public static long GetBillCodeRecNo(string EntId="E1WB67UEYPG")
       {
           long RecNo = 0;
           string strsql = @"select RecNum from  billcode WITH (UPDLOCK) Where ruleid=@ruleid and EntId=@EntId";
           string errmsg = default(string);
           DataTable dt = new DataTable();
           List<SqlParameter> parameters = new List<SqlParameter>();
           parameters.Add(new SqlParameter("ruleid", PurOrderDAL.ruleid));
           parameters.Add(new SqlParameter("EntId", EntId));
           SqlConnection conn = null;
           SqlTransaction trans = null;
           bool _success = DataAccess.GetOneValue(strsql,
               parameters.ToArray(), out object s, out errmsg, ref  conn, ref  trans);

           RecNo = long.Parse(s.ToString());

           string command = "Update billcode set RecNum = @id +1    Where ruleid=@ruleid  and EntId=@EntId;" + strsql;
           string errmsg2;
           List<SqlParameter> parameters2 = new List<SqlParameter>();
           parameters2.Add(new SqlParameter("id", RecNo));
           parameters2.Add(new SqlParameter("ruleid", PurOrderDAL.ruleid));
           parameters2.Add(new SqlParameter("EntId", EntId));
           List<DataAccessCommand> batchCommands = new List<DataAccessCommand>();
           batchCommands.Add(new DataAccessCommand(command, parameters2, CommandType.Text, true));
           bool _success2 = DataAccess.ExecuteBatchCommands(batchCommands, out errmsg2, conn, trans, true);
           if (_success2) return RecNo + 1;
           else return 0;
       }

        /// <summary>
        /// Returns the first PGPrice row with IsBase = 'Y' for the goods and enterprise, with only
        /// packId, unit and Meas selected. It returns null when no row matches or the read yields
        /// no rows.
        /// </summary>
        public static PGPrice GetPackId(string GoodsId, string EntId = "E1WB67UEYPG")
        {
            string strsql = @" select packId,unit,Meas  from PGPrice where IsBase = 'Y'  and goodsid = @GoodsId " +
                         "  and EntId = @EntId ";
            string errmsg = default(string);
            
            DataTable dt = new DataTable();
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("GoodsId", GoodsId));
            parameters.Add(new SqlParameter("EntId", EntId));
            bool _success = DataAccess.GetValues(strsql, ref dt, parameters.ToArray(), ref errmsg);
           

            if (dt != null  && dt.Rows.Count > 0)
            {
                List<PGPrice> lst = ModelConvertHelper<PGPrice>.ConvertToModel(dt, false);
                PGPrice[] pga = lst.ToArray();
                return pga[0];
            }
            else
            {
                return null;
            }
       }
        /// <summary>
        /// Works like GetBillCodeRecNo, but the ruleid is a fixed literal instead of
        /// PurOrderDAL.ruleid, so it advances a different billcode counter for the same enterprise.
        /// </summary>
        public static long GetPlanBillCodeRecNo(string EntId = "E1WB67UEYPG")
        {
            long RecNo = 0;
            string strsql = @"select RecNum from  billcode WITH (UPDLOCK) Where ruleid=@ruleid and EntId=@EntId";
            string errmsg = default(string);
            DataTable dt = new DataTable();
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("ruleid", "6wfq837d3f6vfdxd"));
            parameters.Add(new SqlParameter("EntId", EntId));
            SqlConnection conn = null;
            SqlTransaction trans = null;
            bool _success = DataAccess.GetOneValue(strsql,
                parameters.ToArray(), out object s, out errmsg, ref  conn, ref  trans);

            RecNo = long.Parse(s.ToString());

            string command = "Update billcode set RecNum = @id +1    Where ruleid=@ruleid  and EntId=@EntId;" + strsql;
            string errmsg2;
            List<SqlParameter> parameters2 = new List<SqlParameter>();
            parameters2.Add(new SqlParameter("id", RecNo));
            parameters2.Add(new SqlParameter("ruleid", "6wfq837d3f6vfdxd"));
            parameters2.Add(new SqlParameter("EntId", EntId));
            List<DataAccessCommand> batchCommands = new List<DataAccessCommand>();
            batchCommands.Add(new DataAccessCommand(command, parameters2, CommandType.Text, true));
            bool _success2 = DataAccess.ExecuteBatchCommands(batchCommands, out errmsg2, conn, trans, true);
            if (_success2) return RecNo + 1;
            else return 0;
        }




        /// <summary>
        /// Takes a record number and left-pads it with zeros to eight characters, so 42 becomes
        /// 00000042; numbers with eight or more digits are used unchanged. It then builds "PJH" +
        /// org number + padded number and writes the raw number to the console.
        /// </summary>
        public static void Main(string[] args)
       {
          long num= GetRecNo();
          string RecNo= num.ToString();
           System.Text.StringBuilder sbr = new System.Text.StringBuilder("");
           if (RecNo.Length < 8)
           {
               // RecNo does not change inside the loop, so exactly 8 - RecNo.Length zeros are
               // appended.
               for (int i = 0; i < 8 - RecNo.Length; i++)
               {
                   sbr.Append('0');
               }

           }
           sbr.Append(RecNo);
           string CS = OrgDAL.GetOrgNo("", "");
            string CC = "PJH" + CS + sbr.ToString();
            System.Console.Write("文本-:" + num);
       }
    }
}
