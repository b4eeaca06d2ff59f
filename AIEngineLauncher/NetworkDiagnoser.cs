using System.Net;
using System.Net.Http;
using System.Net.Sockets;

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

    /// <summary>
    /// 网络诊断：逐级探测 DNS、TCP 连接和 HTTP 请求，判断到某个地址的网络路径
    /// </summary>
    public static class NetworkDiagnoser
    {
        /// <summary>
        /// Direct when a probe without a proxy reaches the url, SystemProxy when only one through
        /// the system proxy does, else Unreachable.
        /// </summary>
        public static async Task<NetworkRoute> GetRouteAsync(string url, int timeoutMs = 3000)
        {
            if (await ProbeAsync(url, false, timeoutMs) == ProbeResultType.Reachable)
                return NetworkRoute.Direct;
            if (await ProbeAsync(url, true, timeoutMs) == ProbeResultType.Reachable)
                return NetworkRoute.SystemProxy;
            return NetworkRoute.Unreachable;
        }

        /// <summary>
        /// Any HTTP answer counts as reached. Through the system proxy the proxy resolves and
        /// connects, so only the HTTP stage is probed here.
        /// </summary>
        public static async Task<ProbeResultType> ProbeAsync(string url, bool useSystemProxy, int timeoutMs = 3000)
        {
            var uri = new Uri(url);
            using var cts = new CancellationTokenSource(timeoutMs);
            var stage = ProbeResultType.DnsFailed;
            try
            {
                if (!useSystemProxy)
                {
                    IPAddress[] addresses = await Dns.GetHostAddressesAsync(uri.DnsSafeHost, cts.Token);
                    stage = ProbeResultType.TcpBlocked;
                    using var tcpClient = new TcpClient(addresses[0].AddressFamily);
                    await tcpClient.ConnectAsync(addresses, uri.Port, cts.Token);
                }
                stage = ProbeResultType.HttpBlocked;
                using var httpClient = new HttpClient(new HttpClientHandler { UseProxy = useSystemProxy });
                using var response = await httpClient.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cts.Token);
                return ProbeResultType.Reachable;
            }
            catch (OperationCanceledException)
            {
                return ProbeResultType.Timeout;
            }
            catch (Exception ex) when (ex is SocketException || ex is HttpRequestException)
            {
                return stage;
            }
            catch (Exception)
            {
                return ProbeResultType.Unknown;
            }
        }
    }
}
