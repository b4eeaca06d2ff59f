using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace LauncherUpdata
{
    public class DownloadProgressReport
    {
        public double Speed { get; set; }               //单位:字节/s
        public long Total { get; set; }                 //文件总大小
        public long Downloaded { get; set; }            //下载完成大小
        public TimeSpan Remaining { get; set; }         //剩余时间
        public double Progress { get; set; }            //下载进度（百分比）
    }
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        CancellationTokenSource cts;    //创建一个任务取消令牌
        public MainWindow()
        {
            InitializeComponent();
            cts= new CancellationTokenSource();
            //初始化委托
            IProgress<DownloadProgressReport> DownloadProgress = new Progress<DownloadProgressReport>(p =>
            {

                //进度条显示
                double Progress= Math.Round(p.Progress,2);
                progressBar.Value = Progress;

                //进度条文本
                PercentText.Text=Progress.ToString()+ "%";

                //下载速度
                double NetworkSpeed = p.Speed / 1024.0 / 1024.0;
                string Unit = "MB/s";
                if (NetworkSpeed < 1)
                {
                    NetworkSpeed *= 1024;
                    Unit = "KB/s";
                }
                ActionNameInfo.Text = "正在下载更新包..."+Math.Round(NetworkSpeed,2).ToString()+ Unit;
            });

           
           
            string codeDirectoryPath = AppDomain.CurrentDomain.BaseDirectory;
            string parentDirectory = Directory.GetParent(Directory.GetParent(codeDirectoryPath).FullName).FullName;
            string zipPath = Path.Combine(parentDirectory, "Updata.zip");
            if (File.Exists(zipPath))
            {
                File.Delete(zipPath);
            }
            // 更新失败时提示，仍启动原有的启动器并关闭更新程序
            DownloadUpdataPak(DownloadProgress).ContinueWith(t =>
            {
                MessageBox.Show("更新失败：" + t.Exception!.GetBaseException().Message);
                ShellExecute(IntPtr.Zero, "open", parentDirectory + "\\AIEngineLauncher.exe", "", parentDirectory, 1);
                this.Close();
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

        }

        //获取下载资源的地址
        public string GetUrl(out string localPath)
        {
            string filePath = "UpdataUrl.txt";
            string codeDirectoryPath = AppDomain.CurrentDomain.BaseDirectory;
            string parentDirectory = Directory.GetParent(Directory.GetParent(codeDirectoryPath).FullName).FullName;
            string target= Path.Combine(parentDirectory,filePath);
            localPath = parentDirectory ;
            try
            {
                return   File.ReadAllText(target);
            }
            catch (IOException e)
            {
                MessageBox.Show("An error occurred while reading the file: " + e.Message);
            }
            return "";
           
        }

        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        private static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
        private void MainBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void MiniWindowButtonDown(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void ExitButtonDown(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


       
        private async Task DownloadUpdataPak(IProgress<DownloadProgressReport> DownloadProgress)
        {
            string localPath = "";
            string url = GetUrl(out localPath);
            if (string.IsNullOrEmpty(url))
            {
                this.Close();
                return;
            }
            localPath += "\\Updata.zip";
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.Timeout = TimeSpan.FromSeconds(600);

        
                httpClient.DefaultRequestHeaders.Range = new RangeHeaderValue(0, null);

                try
                {
                    using (HttpResponseMessage response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            long? contentLength = response.Content.Headers.ContentLength;
                            long totalLength = contentLength.HasValue ? contentLength.Value : -1;

                            using (FileStream fileStream = new FileStream(localPath, FileMode.Create, FileAccess.Write, FileShare.None))
                            using (Stream contentStream = await response.Content.ReadAsStreamAsync())
                            {
                                byte[] buffer = new byte[8192];
                                long readLength = 0;
                                int bytesRead;

                                DownloadProgressReport report = new DownloadProgressReport();

                                //开始计时
                                DateTime downloadStartTime = DateTime.Now;

                                //记录上次计算下载速度时间
                                DateTime previousTime = DateTime.Now;

                                //记录上次计算下载速度时间的下载文件大小
                                long previousReadLength = 0L;

                                //记录上一次触发下载事件时间，限制事件过快的触发会影响异步下载速度
                                DateTime lastReportTime = DateTime.Now;
                                

                                while (true)
                                {
                                    try
                                    {

                                        bytesRead = await contentStream.ReadAsync(buffer, cts.Token);
                                        if (bytesRead == 0)
                                        {
                                            break;
                                        }
                                        await fileStream.WriteAsync(buffer, 0, bytesRead, cts.Token);
                                        readLength += bytesRead;

                                        if (totalLength > 0)
                                        {
                                            //计算进度（百分比）
                                            double progress = Math.Round((readLength * 100.0) / totalLength, 2);
                                            //当进度改变时收集参数
                                            if (progress != report.Progress)
                                            {
                                                report.Progress = Math.Round(progress, 2);

                                                report.Downloaded = readLength;
                                                report.Total = totalLength;

                                                //下载速度
                                                DateTime nowTime = DateTime.Now; //当前时间
                                                //计算瞬时速度：（当前文件大小-前一次计算的文件大小）/间隔时间
                                                //间隔为0时（时钟精度内）不计算，字节计入下一次
                                                if (nowTime > previousTime)
                                                {
                                                    report.Speed = (readLength - previousReadLength) / (nowTime - previousTime).TotalSeconds;

                                                    //更新记录数据
                                                    previousTime = nowTime;
                                                    previousReadLength = readLength;
                                                }

                                                //预估剩余时间
                                                double remainingProgress = 100 - report.Progress;
                                                report.Remaining = TimeSpan.FromSeconds(remainingProgress / (report.Progress / (nowTime - downloadStartTime).TotalSeconds));

                                                //当事件触发时间间隔大于500毫秒在调用一次，控制调用频率
                                                double reportIntervalSeconds = (nowTime - lastReportTime).TotalSeconds;
                                                if (reportIntervalSeconds >= 0.5)
                                                {
                                                    DownloadProgress?.Report(report);
                                                    lastReportTime = nowTime;
                                                }


                                            }
                                        }
                                    }
                                    catch (TaskCanceledException e)
                                    {
                                        Trace.WriteLine("中断:" + e.Message);
                                        break;
                                    }
                                }
                                await Task.Delay(2000);
                            }
                        }
                        else
                        {
                            throw new HttpRequestException($"响应失败：{response.StatusCode}");
                        }
                    }
                }
                catch (HttpRequestException ex)
                {
                    Trace.WriteLine("网络请求异常：" + ex.Message);
                    throw;
                }
                catch (TaskCanceledException ex)
                {
                    Trace.WriteLine("任务取消异常：" + ex.Message);
                    throw;
                }

                var unzipProgress = new Progress<double>(Report =>
                {
                    // 更新进度条显示
                    progressBar.Value = Report;
                    PercentText.Text = Report.ToString()+"%";
                    ActionNameInfo.Text = "正在更新启动器...";
                });

                // 获取程序启动目录的路径
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

                // 获取上上级目录的路径
                string parentDirectory = Directory.GetParent(Directory.GetParent(baseDirectory).FullName).FullName;
                // 获取上两级目录路径
                string grandParentDirectory = Directory.GetParent(parentDirectory).FullName;

                // 在新线程中执行文件解压操作
                await Task.Run(() => UnzipFileAsync(parentDirectory + "\\Updata.zip", grandParentDirectory, unzipProgress));

                // 启动exe程序
                await Task.Delay(500);
                ShellExecute(IntPtr.Zero, "open", parentDirectory + "\\AIEngineLauncher.exe", "", parentDirectory, 1);

                this.Close();
            }

        }

        /// <summary>
        /// 解压缩文件强制解压覆盖
        /// </summary>
        /// <param name="zipPath">压缩文件路径</param>
        /// <param name="destinationPath">目标文件存放路径</param>
        /// <param name="outProgress">进度条委托</param>
        /// <returns></returns>
        public static async Task UnzipFileAsync(string zipPath, string destinationPath, IProgress<double> outProgress)
        {
            //解决乱码问题
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);//注册需要共享的编码值
            var encoding = Encoding.GetEncoding("GBK");//创建特定编码值

            using (ZipArchive archive = new ZipArchive(System.IO.File.OpenRead(zipPath), ZipArchiveMode.Read, false, encoding))
            {
                long totalSize = 0;

                // 计算总大小
                foreach (var entry in archive.Entries)
                {
                    totalSize += entry.CompressedLength;
                }

                long currentSize = 0;

                string destinationRoot = Path.GetFullPath(string.IsNullOrEmpty(destinationPath) ? Directory.GetCurrentDirectory() : destinationPath);
                if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar))
                {
                    destinationRoot += Path.DirectorySeparatorChar;
                }

                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string entryPath = Path.GetFullPath(Path.Combine(destinationRoot, entry.FullName));

                    //只解压位于目标目录内的条目
                    if (!entryPath.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    //创建文件夹(如果entr.FullName中表示的路径文件是文件夹的话，使用File.Exists()判断会提示压缩的文件夹已经存在)
                    if (entryPath != null && !Directory.Exists(entryPath))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                    }


                    try
                    {
                        entry.ExtractToFile(entryPath, true); //文件存在则覆盖
                    }
                    catch
                    {
                        continue;
                        //包含了一丘zip包里就把那些文件写成了文件夹（类似xxx01.ui.cs）//加上这个continue;
                    }


                    // 按照压缩包总大小计算进度
                    currentSize += entry.CompressedLength;

                    double progressValue = Math.Round(((double)currentSize / totalSize) * 100, 2);

                    outProgress.Report(progressValue);
                }
                // 打开或创建配置文件进行读写
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                // 判断配置项是否已存在
                if (config.AppSettings.Settings["FilePath"] == null)
                {
                    // 不存在，则添加配置项
                    config.AppSettings.Settings.Add("FilePath", destinationPath);
                }
                else
                {
                    // 更新配置项
                    config.AppSettings.Settings["FilePath"].Value = destinationPath;
                }
                config.Save(ConfigurationSaveMode.Modified);
                archive.Dispose();
            }

            //设置一个延时、删除解压包
            await Task.Delay(3000);

            if (File.Exists(zipPath))
            {
                try
                {
                    File.Delete(zipPath);
                }
                catch (IOException e)
                {
                    Trace.WriteLine("无法删除文件: " + e.Message);
                }
            }
        }

    }



}
