/*
 * Looks up PurStaffId on the sup_Account row with the given Id. It returns an empty string when
 * the id is null, no row matches, or the column is NULL.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using CoreEntity.Entity;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
   public class StaffDocDAL
    {
       public static string GetStaffId(string LoginAccountId)
       {
           string strsql = " Select PurStaffId From  sup_Account Where Id=@Id ";
           string errmsg = default(string);
           object val = null;
           string StaffId = string.Empty;
           List<List<object>> parameters = new List<List<object>>();
           if (LoginAccountId != null)
           {
               parameters.Add(new List<object>() { "Id", LoginAccountId });
               DataAccess.GetOneValue(strsql, DataAccess.ToParameters(parameters), out val, out errmsg);
           }
           if (val != null && !val.Equals(DBNull.Value))
           {
               // The cast expects a string; any other column type throws InvalidCastException.
               StaffId = (string)val;
           }
           return StaffId;
       }
    }
}
