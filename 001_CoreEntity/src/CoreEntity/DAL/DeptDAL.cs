/*
 * Loads every DeptDoc row, using an empty parameter list, and maps the rows to DeptDoc objects
 * through ModelConvertHelper. An empty table yields null rather than an empty list.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CoreEntity.Entity;
using Common.Model;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
    public class DeptDAL
    {
        /// <summary>
        /// 获取部门信息
        /// </summary>
        /// <returns>部门</returns>
        public static List<DeptDoc> getDept()
        {
            DataTable dt = new DataTable();
            string sql = "Select * From DeptDoc";
            string sErr = default;

            List<List<dynamic>> pars = new List<List<dynamic>>();
            DataAccess.GetValues(sql,ref dt, DataAccess.ToParameters(pars).ToArray(),ref sErr);
            if (dt != null && dt.Rows.Count > 0)
            {
                return ModelConvertHelper<DeptDoc>.ConvertToModel(dt);
            }
            // Callers get null both when the table has no rows and when dt comes back null.
            return null;
        }
    }
}
