using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace AIEngineLauncher
{
    /// <summary>
    /// 下载前探测下载地址是否对当前用户开放：先 HEAD（可跳过），再 GET 第一个字节
    /// </summary>
    public static class CloudflareProbe
    {
        public enum ResultType
        {
            Success,        // 2xx
            Refused,        // 服务器拒绝（非 2xx 状态码）
            Timeout,        // 超时
            NetworkError    // 网络错误
        }

        public class Options
        {
            public bool DisableProxy { get; set; }
            public bool SkipHead { get; set; }
            public bool ForceHttp11 { get; set; }
            /// <summary>
            /// Zero cancels the probe at once, so it always reports Timeout; -1 means no limit, and
            /// any other negative value throws.
            /// </summary>
            public int HttpTimeoutMs { get; set; } = 5000;
        }

        public class Result
        {
            public ResultType Type { get; init; }
        }

        /// <summary>
        /// HttpTimeoutMs bounds the HEAD and the GET together. Only the headers of the GET are
        /// read, so a large file is never downloaded here.
        /// </summary>
        public static async Task<Result> ProbeAsync(string url, Options options)
        {
            using var cts = new CancellationTokenSource(options.HttpTimeoutMs);
            // With UseProxy off the probe connects directly and ignores any system proxy.
            using var httpClient = new HttpClient(new HttpClientHandler { UseProxy = !options.DisableProxy });
            try
            {
                if (!options.SkipHead)
                {
                    using var head = await httpClient.SendAsync(NewRequest(HttpMethod.Head, url, options), cts.Token);
                    if (!head.IsSuccessStatusCode)
                        return new Result { Type = ResultType.Refused };
                }

                var get = NewRequest(HttpMethod.Get, url, options);
                // A range of 0-0 asks for only the first byte; a 206 reply is 2xx and counts as
                // Success.
                get.Headers.Range = new RangeHeaderValue(0, 0);
                using var response = await httpClient.SendAsync(get, HttpCompletionOption.ResponseHeadersRead, cts.Token);
                return new Result { Type = response.IsSuccessStatusCode ? ResultType.Success : ResultType.Refused };
            }
            catch (OperationCanceledException)
            {
                // Both this source's limit and HttpClient's own timeout land here. A malformed url
                // throws a UriFormatException, which is not caught.
                return new Result { Type = ResultType.Timeout };
            }
            catch (HttpRequestException)
            {
                return new Result { Type = ResultType.NetworkError };
            }
        }

        private static HttpRequestMessage NewRequest(HttpMethod method, string url, Options options)
        {
            // A new message on every call, since one HttpRequestMessage cannot be sent twice.
            var request = new HttpRequestMessage(method, url);
            if (options.ForceHttp11)
            {
                request.Version = HttpVersion.Version11;
                // With RequestVersionExact the request fails rather than moving to another HTTP
                // version.
                request.VersionPolicy = HttpVersionPolicy.RequestVersionExact;
            }
            return request;
        }
    }
}
