namespace AIEngineLauncher.Tests;

public class NetworkDiagnoserTests
{
    [Fact]
    public async Task ListeningLoopbackUrlIsReachedDirect()
    {
        using var server = new TestServer((_, _) => Task.CompletedTask);

        Assert.Equal(NetworkRoute.Direct, await NetworkDiagnoser.GetRouteAsync(server.Url));
    }

    [Fact]
    public async Task ClosedLoopbackPortIsNotReachedAtTheTcpStage()
    {
        string url = $"http://127.0.0.1:{TestServer.FreePort()}/";

        Assert.Equal(ProbeResultType.TcpBlocked, await NetworkDiagnoser.ProbeAsync(url, false));
        Assert.Equal(NetworkRoute.Unreachable, await NetworkDiagnoser.GetRouteAsync(url));
    }
}
