using System.Net;
using System.Net.Sockets;

namespace AIEngineLauncher.Tests;

/// <summary>
/// An HttpListener on 127.0.0.1 that hands each request to the test's handler and keeps the
/// method and Range header of every request it saw.
/// </summary>
sealed class TestServer : IDisposable
{
    private readonly HttpListener listener = new();
    private readonly CancellationTokenSource stop = new();
    public string Url { get; }
    public List<string> Requests { get; } = new();

    public TestServer(Func<HttpListenerContext, CancellationToken, Task> handle)
    {
        Url = $"http://127.0.0.1:{FreePort()}/";
        listener.Prefixes.Add(Url);
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                lock (Requests) Requests.Add($"{context.Request.HttpMethod} {context.Request.Headers["Range"]}");
                _ = Task.Run(async () =>
                {
                    try { await handle(context, stop.Token); context.Response.Close(); }
                    catch (Exception) { }
                });
            }
        });
    }

    public static int FreePort()
    {
        var tcpListener = new TcpListener(IPAddress.Loopback, 0);
        tcpListener.Start();
        int port = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
        tcpListener.Stop();
        return port;
    }

    /// <summary>Serves data, honouring "Range: bytes=N-" and "bytes=N-M" with a 206.</summary>
    public static async Task ServeRange(HttpListenerContext context, byte[] data)
    {
        int start = 0, end = data.Length - 1;
        string? range = context.Request.Headers["Range"];
        if (range != null)
        {
            string[] parts = range["bytes=".Length..].Split('-');
            start = int.Parse(parts[0]);
            if (parts[1] != "") end = int.Parse(parts[1]);
            context.Response.StatusCode = 206;
            context.Response.AddHeader("Content-Range", $"bytes {start}-{end}/{data.Length}");
        }
        context.Response.ContentLength64 = end - start + 1;
        if (context.Request.HttpMethod != "HEAD")
            await context.Response.OutputStream.WriteAsync(data.AsMemory(start, end - start + 1));
    }

    public void Dispose()
    {
        stop.Cancel();
        listener.Close();
    }
}
