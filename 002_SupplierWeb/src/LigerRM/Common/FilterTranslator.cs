/*
 * Turns the data-permission rule of the current user's role for the current address into extra SQL
 * that begins with " and ". The caller is identified by the Sso-Token header, or else the staffId
 * query value, and its cached token is decoded with the configured secret. The role id in the
 * token's payload and the first three path segments select the rule through
 * PermissionDAL.getPermission. ruleSql adds rule values as SqlParameters to the caller's list,
 * while ruleSqlStr writes them inline as quoted literals.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using CoreEntity.DAL;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json.Linq;

namespace LigerRM.Common
{
    /// <summary>
    /// 数据权限：当前用户角色在当前地址上的规则（sup_RoleRelatePermission.PermissionRule）转换为 " and ..." 条件
    /// 规则类型 S 为 SQL 文本，J 为 JSON 规则组 {op, rules:[{field, op, value}], groups:[...]}；{CurrentSupplierID} 等取自令牌
    /// </summary>
    public static class FilterTranslator
    {
        /// <summary>启动时设置</summary>
        public static IHttpContextAccessor HttpContextAccessor { get; set; }

        public static string ruleSqlStr()
        {
            return Translate(null);
        }

        /// <summary>
        /// A null list is replaced, so the caller always receives the added parameters through ref.
        /// </summary>
        public static string ruleSql(ref List<SqlParameter> ps)
        {
            if (ps == null) ps = new List<SqlParameter>();
            return Translate(ps);
        }

        private static string Translate(List<SqlParameter> ps)
        {
            HttpContext context = HttpContextAccessor?.HttpContext;
            if (context == null) return "";
            string tokenId = context.Request.Headers["Sso-Token"].FirstOrDefault();
            if (string.IsNullOrEmpty(tokenId)) tokenId = context.Request.Query["staffId"].FirstOrDefault() ?? context.Request.Query["staffid"].FirstOrDefault();
            var cache = (IMemoryCache)context.RequestServices.GetService(typeof(IMemoryCache));
            // No request, token id, cache entry or token means no extra condition is added.
            if (string.IsNullOrEmpty(tokenId) || cache == null || !cache.TryGetValue(tokenId, out string token) || token == null) return "";
            var payload = Jwt.JsonWebToken.DecodeToObject<Dictionary<string, object>>(token, global::Common.Config.TokenConfig.SecretKey, true);
            string[] dirs = context.Request.Path.ToString().Split('/');
            // "/api/order/list/5" splits into five parts and becomes "/api/order/list"; a path
            // with three or fewer parts is used whole.
            string path = dirs.Length > 3 ? "/" + dirs[1] + "/" + dirs[2] + "/" + dirs[3] : context.Request.Path.ToString();
            payload.TryGetValue("roleid", out object roleid);
            var rule = PermissionDAL.getPermission(path, roleid?.ToString());
            if (string.IsNullOrWhiteSpace(rule.Item1)) return "";
            // Only type J is read as JSON; every other type is treated as SQL text.
            if (rule.Item2 == "J")
            {
                string where = Group(JObject.Parse(rule.Item1), payload, ps);
                return where == "" ? "" : " and " + where;
            }
            string sql = rule.Item1;
            foreach (var item in payload)
                sql = sql.Replace("{" + item.Key + "}", Convert.ToString(item.Value)?.Replace("'", "''"));
            return " and (" + sql + ")";
        }

        private static string Group(JObject group, Dictionary<string, object> payload, List<SqlParameter> ps)
        {
            // Rules and sub-groups are joined by the group's op, or by and when op is absent.
            string join = " " + ((string)group["op"] ?? "and") + " ";
            List<string> parts = new List<string>();
            foreach (JObject r in group["rules"] ?? new JArray())
            {
                string field = (string)r["field"], op = (string)r["op"], value = (string)r["value"];
                // A value such as "{roleid}" is replaced by that payload entry; when there is no
                // such entry, the braces stay as literal text.
                if (value != null && value.StartsWith("{") && value.EndsWith("}") && payload.TryGetValue(value.Trim('{', '}'), out object v))
                    value = Convert.ToString(v);
                string sqlOp;
                switch (op)
                {
                    case "equal": sqlOp = "="; break;
                    case "notequal": sqlOp = "<>"; break;
                    case "less": sqlOp = "<"; break;
                    case "lessorequal": sqlOp = "<="; break;
                    case "greater": sqlOp = ">"; break;
                    case "greaterorequal": sqlOp = ">="; break;
                    case "like": case "contains": sqlOp = " like "; value = "%" + value + "%"; break;
                    case "startwith": sqlOp = " like "; value = value + "%"; break;
                    case "endwith": sqlOp = " like "; value = "%" + value; break;
                    case "in":
                        // in is always written inline: "x,y" becomes field in ('x','y').
                        parts.Add(field + " in ('" + string.Join("','", (value ?? "").Split(',').Select(s => s.Replace("'", "''"))) + "')");
                        continue;
                    // A rule with an unknown operator is dropped.
                    default: continue;
                }
                if (ps == null)
                {
                    parts.Add(field + sqlOp + "'" + value?.Replace("'", "''") + "'");
                }
                else
                {
                    // Names come from the list's running count, so nested groups sharing one list
                    // get @rule0, @rule1, @rule2 and so on without clashes.
                    string name = "@rule" + ps.Count;
                    parts.Add(field + sqlOp + name);
                    ps.Add(new SqlParameter(name, value));
                }
            }
            foreach (JObject g in group["groups"] ?? new JArray())
            {
                string sub = Group(g, payload, ps);
                if (sub != "") parts.Add(sub);
            }
            // A group with nothing left yields "", which the parent group skips.
            return parts.Count == 0 ? "" : "(" + string.Join(join, parts) + ")";
        }
    }
}
