/*
 * Queries a courier tracking service by number: it sends GET Url?postid=<escaped number> through
 * one shared HttpClient with a 10-second timeout and deserializes the JSON reply into KuaiDiRoot.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

namespace PublicLibrary
{
    /// <summary>
    /// 快递100 物流查询
    /// </summary>
    public class KuaiDi100
    {
        /// <summary>查询服务地址，启动时从配置设置</summary>
        public static string Url { get; set; }

        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public static KuaiDiRoot Query(string kdcode)
        {
            try
            {
                // Blocks on the async call; timeouts, network errors and bad JSON all end in null.
                string json = Client.GetStringAsync(Url + "?postid=" + Uri.EscapeDataString(kdcode ?? "")).GetAwaiter().GetResult();
                return JsonConvert.DeserializeObject<KuaiDiRoot>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public class KuaiDiRoot
        {
            public string message { get; set; }
            public string nu { get; set; }
            public string com { get; set; }
            public string state { get; set; }
            /// <summary>
            /// Stays an empty list when the reply has no data key.
            /// </summary>
            public List<KuaiDiData> data { get; set; } = new List<KuaiDiData>();
        }

        public class KuaiDiData
        {
            public string time { get; set; }
            public string context { get; set; }
        }
    }
}
