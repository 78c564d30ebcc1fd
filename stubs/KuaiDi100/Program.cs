// Stand-in for the KuaiDi100 (快递100) courier-tracking service that PublicLibrary.KuaiDi100.Query calls
// (setting KuaiDi100:Url, GET <url>?postid=<tracking number>). It answers from the tracking records kept in a data file
// (tracks.json: { "<number>": { "com": "...", "state": "3", "data": [ { "time": "...", "context": "..." } ] } })
// in the response shape KuaiDi100's callers read: message, nu, com, state, data[{time, context}].
// Run: dotnet run --project stubs/KuaiDi100 [-- http://127.0.0.1:5100/ [path/to/tracks.json]]
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace KuaiDi100Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5100/";
            string file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "tracks.json");
            Start(prefix, file);
            Console.WriteLine("KuaiDi100 stand-in on " + prefix + "query, records in " + file);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Answers GET {prefix}query?postid=... in the background; the data file is read at each request.</summary>
        public static HttpListener Start(string prefix, string file)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Answer(listener.GetContext(), file); } catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext ctx, string file)
        {
            string postid = ctx.Request.QueryString["postid"] ?? "";
            JsonNode track = null;
            if (ctx.Request.Url.AbsolutePath.TrimEnd('/').EndsWith("/query"))
                track = JsonNode.Parse(File.ReadAllText(file))?[postid];
            else
                ctx.Response.StatusCode = 404;
            var body = track == null
                ? new JsonObject { ["message"] = "快递公司参数异常：单号不存在或者已经过期", ["nu"] = postid, ["com"] = "", ["state"] = "0", ["data"] = new JsonArray() }
                : new JsonObject { ["message"] = "ok", ["nu"] = postid, ["com"] = track["com"]?.DeepClone(), ["state"] = track["state"]?.DeepClone(), ["data"] = track["data"]?.DeepClone() ?? new JsonArray() };
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
