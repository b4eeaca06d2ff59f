/*
 * Downloads one file over HTTP into a folder and resumes from whatever part of it is already on
 * disk. DownloadFile names the file after the last segment of the link's path and picks a resume
 * offset from the existing file's length. It asks the server for the rest with a Range header and
 * appends the body in 16 KB chunks. As it goes, it writes the byte count into the caller's
 * RedownloadData. Progress, an averaged speed and the remaining time go to the IProgress at most
 * twice a second.
 */
using AIEngineLauncher;
using AIEngineLauncher.ApiFunction;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Threading;

namespace AIEngineLauncher.ApiFunction
{
    public class DownloadFunction
    {
        private MainWindow? mainWindowInstance;

        public DownloadFunction(MainWindow outMainWindowInstance)
        {
            mainWindowInstance = outMainWindowInstance;
        }


        //网络波动降速重连控制
        const long MaxReconnectSize = 1024 * 1024 * 2;
        const long reconnectSize = 1024 * 1024 * 1;

        /// <summary>
        /// 通过 HTTP 下载文件。
        /// </summary>
        /// <param name="itemLink">下载链接</param>
        /// <param name="localPath">本地文件路径，文件名从链接中推断</param>
        /// <param name="progress">进度报告接口</param>
        /// <param name="cts">取消令牌源，用于取消下载</param>
        /// <param name="data">断点续传数据，记录已下载的字节数</param>
        /// <returns>表示异步操作的 Task</returns>
        public async Task DownloadFile(string itemLink, string localPath, IProgress<DownloadProgressReport> progress, CancellationTokenSource cts, RedownloadData data)
        {
            // 参数校验：确保链接和路径合法
            if (string.IsNullOrEmpty(itemLink))
            {
                throw new ArgumentException("链接不能为空");
            }
            if (string.IsNullOrEmpty(localPath))
            {
                throw new ArgumentException("本地文件路径不能为空");
            }

            //利用链接解析文件名
            string itemName = "\\" + System.IO.Path.GetFileName(new Uri(itemLink).LocalPath);

            // The file name is taken from Uri.LocalPath, so a query string is not part of it. For
            // example, a link ending in /files/game.zip with localPath D:\Games gives
            // D:\Games\game.zip.
            localPath += itemName;

            //确认文件信息
            if (System.IO.File.Exists(localPath))
            {
                // A file longer than 2,097,152 bytes resumes 1,048,576 bytes before its end, so
                // that tail is fetched again. For example, 5,242,880 bytes on disk resumes at
                // 4,194,304. A file of 2 MB or less is downloaded again from byte 0.
                data.LoadedCount = new System.IO.FileInfo(localPath).Length;
                //已有文件大于2MB的情况
                if (data.LoadedCount > MaxReconnectSize)
                {
                    //去掉1MB在重新下载
                    data.LoadedCount -= reconnectSize;
                }
                else
                {
                    data.LoadedCount = 0;
                }
            }
            else
            {
                data.LoadedCount = 0;
            }

            //初始化 HTTP 客户端
            using var httpClient = new HttpClient();

            // 配置 HTTP 客户端的超时时间
            httpClient.Timeout = TimeSpan.FromSeconds(600); // 设置为600秒

            // This sends "bytes=N-", which asks for everything from offset N to the end. With N at
            // 0 it asks for the whole file.
            httpClient.DefaultRequestHeaders.Range = new RangeHeaderValue(data.LoadedCount, null);

            // Non-success status codes reach the HttpRequestException thrown after this block.
            // That exception, and a TaskCanceledException raised outside the read loop, are traced
            // and rethrown by the handlers below.
            try
            {
                // 发送 HTTP GET 请求，获取响应
                var response = await httpClient.GetAsync(itemLink, HttpCompletionOption.ResponseHeadersRead);

                // 检查响应的状态码是否为成功（2xx）
                if (response.IsSuccessStatusCode)
                {
                    //缓冲区大小，修改这里需要修改下载速度计算逻辑
                    const int bufferSize = 1024 * 16;

                    // 从响应头中获取文件总字节数
                    var totalLength = response.Content.Headers.ContentLength ?? -1;

                    // A server that ignores the Range header answers 200 with the whole file, so
                    // writing starts again at byte 0.
                    if (response.StatusCode != System.Net.HttpStatusCode.PartialContent)
                    {
                        data.LoadedCount = 0;
                    }

                    // OpenOrCreate keeps the bytes already on disk. FileShare.ReadWrite lets other
                    // handles open the file while it is being written.
                    using (var fileStream = new FileStream(localPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                    {
                        //删除多余的文件内容
                        if (data.LoadedCount < new System.IO.FileInfo(localPath).Length)
                        {
                            // The file is cut back to the resume point, so if the new content is
                            // shorter, no stale bytes from the trimmed tail or from an older copy
                            // remain after it.
                            fileStream.SetLength(data.LoadedCount);
                        }

                        //将写入位置移到已加载内容的末尾以便直接添加内容
                        fileStream.Position = data.LoadedCount;

                        using (var contentStream = await response.Content.ReadAsStreamAsync())
                        {
                            //创建缓冲区
                            var buffer = new byte[bufferSize];

                            // Counting starts at the resume offset, so progress and Downloaded
                            // describe the whole file rather than only this request.
                            var readLength = data.LoadedCount;

                            // On a 206 reply, Content-Length covers only the remaining part, so
                            // the offset is added back. For example, 4,194,304 + 6,291,456 gives
                            // 10,485,760.
                            totalLength = readLength + totalLength;

                            // 初始化进度报告时间
                            var report = new DownloadProgressReport();
                            DateTime lastReportTime = DateTime.Now;
                            // speedReadLength and speedLastTime form a ring of ten (bytes, time)
                            // samples. The speed is averaged over the span from the oldest sample
                            // to the newest, which is up to ten reports of at least 0.5 s each.
                            int speedIndex = 0; 
                            const int speedNum = 10;
                            var speedReadLength = new long[speedNum];
                            DateTime[] speedLastTime = new DateTime[speedNum];

                            // Every slot is seeded with the start offset and start time, so early
                            // speed readings measure from the start of this request and not from
                            // zero bytes.
                            for (int i = 0; i < speedReadLength.Length; i++)
                            {
                                speedReadLength[i] = readLength;
                                speedLastTime[i] = lastReportTime;

                            }

                            // The loop ends only by return: at end of stream, on cancellation, or
                            // on a TaskCanceledException while reading or writing. Any other
                            // exception, such as a disk write error, leaves the method.
                            while (true)
                            {
                                // 检查是否取消
                                if (cts.Token.IsCancellationRequested)
                                {
                                    // Cancellation returns normally instead of throwing, and
                                    // data.LoadedCount keeps the bytes written so far.
                                    System.Diagnostics.Trace.WriteLine("下载已取消");
                                    return;
                                }
                                try
                                {
                                    // 读取内容流中的数据
                                    var bytesRead = await contentStream.ReadAsync(buffer, cts.Token);

                                    // 检查是否完成读取
                                    if (bytesRead == 0)
                                    {
                                        // A zero-byte read means the body has ended. LoadedCount
                                        // is then reset to 0 rather than left at the file length.
                                        data.LoadedCount = 0;
                                        return;
                                    }

                                    // 检查是否取消
                                    if (cts.Token.IsCancellationRequested)
                                    {
                                        System.Diagnostics.Trace.WriteLine("下载已取消");
                                        return;
                                    }

                                    //写入文件
                                    await fileStream.WriteAsync(buffer.AsMemory(0, bytesRead), cts.Token);

                                    readLength += bytesRead;

                                    //文件传输进度记录
                                    data.LoadedCount = readLength;

                                    // 计算下载进度百分比前先检查总长度是否有效
                                    if (totalLength > 0)
                                    {
                                        // 计算保留两位小数的下载进度百分比
                                        var progressPercentage = Math.Round((double)readLength * 100 / totalLength, 2);

                                        // 检查进度是否有变化
                                        if (progressPercentage != report.Progress)
                                        {

                                            // 检查时间间隔是否超过 0.5 秒
                                            var currentTime = DateTime.Now;
                                            // A report is sent only when the rounded percentage
                                            // has changed and at least 0.5 s has passed since the
                                            // last one.
                                            if ((currentTime - lastReportTime).TotalSeconds >= 0.5)
                                            {
                                                // 更新进度并报告
                                                report.Progress = Math.Round(progressPercentage, 2);
                                                report.Downloaded = readLength;
                                                report.Total = totalLength;                                                

                                                speedLastTime[speedIndex] = currentTime;
                                                speedReadLength[speedIndex] = readLength;

                                                // The slot after the newest one, wrapping from 9 to
                                                // 0, holds the sample written ten reports ago, or
                                                // the seed while fewer reports exist.
                                                int oldestIndex = speedIndex + 1;

                                                if(oldestIndex >= speedNum)
                                                {
                                                    oldestIndex = 0;
                                                }

                                                // For example, 5,000,000 bytes between the oldest
                                                // and newest samples taken 5 s apart gives a speed
                                                // of 1,000,000 bytes per second.
                                                var downloadedInInterval = speedReadLength[speedIndex] - speedReadLength[oldestIndex];
                                                var interval = currentTime - speedLastTime[oldestIndex];


                                                // 计算下载速度
                                                if (interval.TotalSeconds > 0)
                                                {
                                                    report.Speed = downloadedInInterval / interval.TotalSeconds;
                                                }
                                                // The index moves on and wraps, so the next report
                                                // overwrites the current oldest sample.
                                                speedIndex++;

                                                if (speedIndex >= speedNum)
                                                {
                                                    speedIndex = 0;
                                                }

                                                //计算剩余下载时间
                                                report.Remaining = TimeSpan.FromSeconds((totalLength - readLength) / report.Speed);

                                                // 报告进度
                                                progress?.Report(report);

                                                // 更新上次报告时间
                                                lastReportTime = currentTime;
                                            }
                                        }
                                    }
                                }
                                catch (TaskCanceledException e)
                                {
                                    // A cancellation seen while reading or writing is traced and
                                    // ends the download normally, unlike the rethrow in the outer
                                    // handler.
                                    System.Diagnostics.Trace.WriteLine("中断:" + e.Message);
                                    return;
                                }
                            }
                        }
                    }
                }

                // 如果到这里说明请求失败
                throw new HttpRequestException($"响应失败：{response.StatusCode}");
            }
            catch (HttpRequestException ex)
            {
                // Network errors and timeouts are traced and rethrown, so the caller does not take
                // a failed download for a finished one.
                System.Diagnostics.Trace.WriteLine("网络请求异常：" + ex.Message);
                throw;
            }
            catch (TaskCanceledException ex)
            {
                System.Diagnostics.Trace.WriteLine("任务取消异常：" + ex.Message);
                // This catches cancellations from outside the read loop, such as the 600-second
                // client timeout expiring during GetAsync.
                throw;
            }
        }

    }
}
