using System.Net;
using System.Runtime.CompilerServices;
using AIEngineLauncher.ApiFunction;

namespace AIEngineLauncher.Tests;

public class DownloadFunctionTests : IDisposable
{
    private const int MB = 1024 * 1024;
    private readonly byte[] served = new byte[4 * MB];
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    // DownloadFile appends "\name" to the folder path: on Linux that is part of the file's name.
    private string FilePath => folder + "\\pack.zip";

    public DownloadFunctionTests()
    {
        new Random(7).NextBytes(served);
    }

    public void Dispose() => File.Delete(FilePath);

    // The constructor only stores the MainWindow, a WPF type that can't load here, so the object
    // is made without it and the real DownloadFile runs.
    private static DownloadFunction NewDownloadFunction() =>
        (DownloadFunction)RuntimeHelpers.GetUninitializedObject(typeof(DownloadFunction));

    private async Task<RedownloadData> Download(TestServer server, CancellationTokenSource? cts = null)
    {
        var data = new RedownloadData();
        await NewDownloadFunction().DownloadFile(server.Url + "pack.zip", folder, null!, cts ?? new CancellationTokenSource(), data);
        return data;
    }

    [Fact]
    public async Task WholeDownloadWritesServedBytesAndResetsLoadedCount()
    {
        using var server = new TestServer((context, _) => TestServer.ServeRange(context, served));

        RedownloadData data = await Download(server);

        Assert.Equal(served, File.ReadAllBytes(FilePath));
        Assert.Equal(0, data.LoadedCount);
        Assert.Equal(new[] { "GET bytes=0-" }, server.Requests);
    }

    [Theory]
    [InlineData(3 * MB, 2 * MB)]    // over 2 MB: resumes 1 MB back, the damaged tail is fetched again
    [InlineData(2 * MB, 0)]         // 2 MB or less: starts again from byte 0
    public async Task PartialFileResumesByTheResumeRule(int partialLength, int expectedStart)
    {
        byte[] partial = new byte[partialLength];
        served.AsSpan(0, expectedStart).CopyTo(partial);
        File.WriteAllBytes(FilePath, partial);
        using var server = new TestServer((context, _) => TestServer.ServeRange(context, served));

        await Download(server);

        Assert.Equal(new[] { $"GET bytes={expectedStart}-" }, server.Requests);
        Assert.Equal(served, File.ReadAllBytes(FilePath));
    }

    [Fact]
    public async Task ServerThatIgnoresTheRangeHasItsWholeFileWrittenFromByteZero()
    {
        File.WriteAllBytes(FilePath, new byte[3 * MB]);
        using var server = new TestServer(async (context, _) =>
        {
            context.Response.ContentLength64 = served.Length;
            await context.Response.OutputStream.WriteAsync(served);
        });

        await Download(server);

        Assert.Equal(served, File.ReadAllBytes(FilePath));
    }

    [Fact]
    public async Task CancelledDownloadReturnsQuietlyAndKeepsBytesWritten()
    {
        const int firstChunk = 64 * 1024;
        using var server = new TestServer(async (context, stop) =>
        {
            context.Response.StatusCode = 206;
            context.Response.ContentLength64 = served.Length;
            await context.Response.OutputStream.WriteAsync(served.AsMemory(0, firstChunk));
            await context.Response.OutputStream.FlushAsync();
            await Task.Delay(Timeout.Infinite, stop);
        });
        var cts = new CancellationTokenSource();
        var data = new RedownloadData();

        Task download = NewDownloadFunction().DownloadFile(server.Url + "pack.zip", folder, null!, cts, data);
        while (data.LoadedCount < firstChunk && !download.IsCompleted) await Task.Delay(10);
        cts.Cancel();
        await download;

        Assert.Equal(firstChunk, data.LoadedCount);
        Assert.Equal(served.AsSpan(0, firstChunk).ToArray(), File.ReadAllBytes(FilePath));
    }

    [Fact]
    public async Task NotFoundThrowsAndWritesNoFile()
    {
        using var server = new TestServer((context, _) =>
        {
            context.Response.StatusCode = (int)HttpStatusCode.NotFound;
            return Task.CompletedTask;
        });

        await Assert.ThrowsAsync<HttpRequestException>(() => Download(server));

        Assert.False(File.Exists(FilePath));
    }
}
