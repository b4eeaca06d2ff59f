using System.Net.Http;

namespace AIEngineLauncher
{
    /// <summary>
    /// 网络路径枚举
    /// </summary>
    public enum NetworkRoute
    {
        /// <summary>直连</summary>
        Direct,
        /// <summary>系统代理</summary>
        SystemProxy,
        /// <summary>不可达</summary>
        Unreachable
    }

    /// <summary>
    /// 探测结果类型
    /// </summary>
    public enum ProbeResultType
    {
        /// <summary>
        /// Reachable is the only success value; the others tell which network stage failed.
        /// </summary>
        Reachable,      // 可达
        DnsFailed,      // DNS解析失败
        TcpBlocked,     // TCP连接失败
        HttpBlocked,    // HTTP请求失败（含TLS握手失败）
        Timeout,        // 超时
        Unknown         // 未知错误
    }
}
