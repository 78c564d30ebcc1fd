namespace Common.Config
{
    /// <summary>
    /// 令牌配置，启动时从配置设置
    /// </summary>
    public static class TokenConfig
    {
        /// <summary>令牌有效时间（秒）</summary>
        public static int ExpireTime { get; set; } = 7200;
        /// <summary>令牌签名密钥</summary>
        public static string SecretKey { get; set; }
    }
}
