/*
 * Reads and writes roles and their permission links in sup_Role, sup_RoleRelatePermission and
 * sup_Permission. Reads go through DataAccess and are mapped to Role or Permission lists by
 * ModelConvertHelper, with an empty list when no rows come back. Writes build one SQL batch with
 * numbered parameters and return the result of DataAccess.ExecuteCommand.
 * SaveRolesRelatePermission soft-deletes links through IsDelete, while DeleteRoleRelate removes
 * link rows outright.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using CoreEntity.Entity;
using TelnoNia.PublicLibrary;

namespace CoreEntity.DAL
{
   public class RoleDAL
    {
       /// <summary>
       /// Returns page 1 of up to 100 roles ordered by Id descending, or an empty list when the
       /// read yields no rows.
       /// </summary>
       public static IList<Role> GetRoles() {
           IList<Role> result = new List<Role>(0);
           DataTable dt;
           string order = " desc ";
          
           string strmsg;
           dt = DataAccess.GetDataTable("sup_Role", "Id", "Id,RoleName,RoleRemark,IsDelete", "",
               "", "Id" + order, 1, 100, out strmsg);
           if (dt != null && dt.Rows.Count > 0)
           {
               result = Common.Model.ModelConvertHelper<Role>.ConvertToModel(dt, false);
           }
           return result;
       }

       public static int SaveRoles(IList<Role> roles) {
           string strsql = "INSERT INTO sup_Role (rolename,roleremark,isdelete) VALUES ";
           int i = 0;
           List<List<object>> pairs = new List<List<object>>();
           foreach (Role role in roles)
           {
               strsql += "(@rolename" + i + ",@roleremark" + i + ",@isdelete" + i + ")";

               pairs.Add(new List<object>() { "rolename" + i, role.RoleName });
               pairs.Add(new List<object>() { "roleremark" + i, role.RoleRemark });
               pairs.Add(new List<object>() { "isdelete" + i, role.IsDelete });
               i++;
               if (i < roles.Count)
               {
                   strsql += ",";
               }
           }
           List<SqlParameter> parameters = DataAccess.ToParameters(pairs);
           string errmsg;
           return DataAccess.ExecuteCommand(strsql, parameters, out errmsg);
       }

       public static int SaveRolesRelatePermission(int permissionId,int[] rolesIds) {
           List<SqlParameter> parameters = new List<SqlParameter>();
           parameters.Add(new SqlParameter("PermissionId", permissionId));
           string strsql = "update sup_RoleRelatePermission set IsDelete =1 where PermissionId=@PermissionId;";
           int i = 0;
           foreach (int id in rolesIds) {
               i++;
               parameters.Add(new SqlParameter(string.Format("{0}", i), id));
               strsql += string.Format(" if (exists(select * from sup_RoleRelatePermission where PermissionId = @PermissionId and RoleId = @{0} and IsDelete = 1)) ", i) +
                         " begin " +
                         string.Format(" update sup_RoleRelatePermission set IsDelete = 0 where PermissionId = @PermissionId and RoleId =  @{0} and IsDelete = 1 ", i) +
                         " end " +
                         " else " +
                         " begin " +
                         string.Format(" insert into sup_RoleRelatePermission (RoleId, PermissionId) values (@{0},@PermissionId) end ", i);
           }
           string errmsg;
           return DataAccess.ExecuteCommand(strsql, parameters, out errmsg);
       }


       /// <summary>
       /// Physically removes every link row for the permission, unlike the soft delete in
       /// SaveRolesRelatePermission.
       /// </summary>
       public static int DeleteRoleRelate(int PermissionId) {
           string strsql = "DELETE FROM sup_RoleRelatePermission WHERE PermissionId = @PermissionId";
           List<List<object>> pairs = new List<List<object>>();
           pairs.Add(new List<object>() { "PermissionId", PermissionId });
           string errmsg = "";
           List<SqlParameter> _sqlparameters = DataAccess.ToParameters(pairs);
           return DataAccess.ExecuteCommand(strsql, _sqlparameters, out errmsg);
       }

       /// <summary>
       /// pageno is fixed at 1, so rows are ordered by Sort ascending. With page 1 and a page size
       /// of 100, pageidx is 0 and pagemaxidx is 101, so rows 1 to 100 are kept. filter is raw SQL
       /// appended inside the inner WHERE; by default it restricts AuthType to 'U'.
       /// </summary>
       public static IList<Permission> GetPermissions(long roleId, string filter = " and A.AuthType ='U'") {
           IList<Permission> result = new List<Permission>(0);
           DataTable dt = new DataTable();
           string errmsg = string.Empty;
           int pageno = 1;
           int page = 1;
           int pagesize = 100;
           string order = " desc ";
           if (pageno == 1) order = " asc";
           int pageidx = (page - 1) * pagesize;
           int pagemaxidx = pageidx + 1 + pagesize;
           string sql = @"select * from (select A.*, row_number() over(  order by A.Sort " + order + " )  as rownum " +
                             " from sup_Permission A where " +
                             " A.Id in (select B.PermissionId from sup_RoleRelatePermission B where " +
                             " B.roleid = @roleid and B.permissionId = A.Id and isdelete <> 1 )" + filter + " and A.isdelete = 0 )AAA where AAA.rownum>" + pageidx + " and AAA.rownum<" + pagemaxidx;
           List<List<object>> parameters = new List<List<object>>();
           parameters.Add(new List<object>{"roleid", roleId});

           // && short-circuits, so dt.Rows is only read after a successful read.
           if (DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref errmsg) && dt.Rows.Count > 0)
           {
               result = Common.Model.ModelConvertHelper<Permission>.ConvertToModel(dt, false);
           }
           return result;
       }

       /// <summary>
       /// Lists permissions whose ParentId is 0. pageno is 1, so order stays " desc " and rows are
       /// ranked by Id descending. The window keeps rows 1 to 100.
       /// </summary>
       public static IList<Permission> GetTopPermissions() {
           IList<Permission> result = new List<Permission>(0);
           DataTable dt = new DataTable();
           string errmsg = string.Empty;
           int pageno = 1;
           int page = 1;
           int pagesize = 100;
           string order = " desc ";
           if (pageno != 1) order = " asc";
           int pageidx = (page - 1) * pagesize;
           int pagemaxidx = pageidx + 1 + pagesize;
           string sql = @" select * from (
                                select A.*, row_number() over(  order by A.Id " + order + @" )  as rownum 
                                from sup_Permission A 
                                where A.ParentId = @ParentId ) AAA where AAA.rownum>" + pageidx + " and AAA.rownum<" + pagemaxidx + @" ";

           List<List<object>> parameters = new List<List<object>>();
           parameters.Add(new List<object>{ "ParentId", 0});

           if (DataAccess.GetValues(sql, ref dt, DataAccess.ToParameters(parameters).ToArray(), ref errmsg) && dt.Rows.Count > 0)
           {
               result = Common.Model.ModelConvertHelper<Permission>.ConvertToModel(dt, false);
           }
           return result;
       }
    }
}
