using System.Diagnostics;
using System.Net;

namespace AIEngineLauncher.Tests;

public class CloudflareProbeTests
{
    private static readonly byte[] served = new byte[1024];

    private static Task<CloudflareProbe.Result> Probe(TestServer server, bool skipHead = true, int timeoutMs = 5000) =>
        CloudflareProbe.ProbeAsync(server.Url + "pack.zip", new CloudflareProbe.Options
        {
            DisableProxy = true, SkipHead = skipHead, ForceHttp11 = true, HttpTimeoutMs = timeoutMs,
        });

    [Fact]
    public async Task ServerThatServesTheFirstByteIsSuccess()
    {
        using var server = new TestServer((context, _) => TestServer.ServeRange(context, served));

        CloudflareProbe.Result probe = await Probe(server);

        Assert.Equal(CloudflareProbe.ResultType.Success, probe.Type);
        Assert.Equal(new[] { "GET bytes=0-0" }, server.Requests);
    }

    [Fact]
    public async Task RefusingOrSilentServerIsNotSuccess()
    {
        using var refusing = new TestServer((context, _) =>
        {
            context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
            return Task.CompletedTask;
        });
        using var silent = new TestServer((_, stop) => Task.Delay(Timeout.Infinite, stop));

        Assert.Equal(CloudflareProbe.ResultType.Refused, (await Probe(refusing)).Type);
        var stopwatch = Stopwatch.StartNew();
        Assert.Equal(CloudflareProbe.ResultType.Timeout, (await Probe(silent, timeoutMs: 300)).Type);
        Assert.InRange(stopwatch.ElapsedMilliseconds, 0, 5000);
    }

    [Fact]
    public async Task HeadComesFirstUnlessSkipped()
    {
        using var server = new TestServer((context, _) =>
        {
            if (context.Request.HttpMethod == "HEAD")
            {
                context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                return Task.CompletedTask;
            }
            return TestServer.ServeRange(context, served);
        });

        Assert.Equal(CloudflareProbe.ResultType.Refused, (await Probe(server, skipHead: false)).Type);
        Assert.Equal(CloudflareProbe.ResultType.Success, (await Probe(server, skipHead: true)).Type);
        Assert.Equal(new[] { "HEAD ", "GET bytes=0-0" }, server.Requests);
    }
}
