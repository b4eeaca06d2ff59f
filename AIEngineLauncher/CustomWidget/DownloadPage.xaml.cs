/*
 * Downloads, installs and updates an archive-packaged program from a single page. The user picks a
 * folder, and BeginDownloadButtonDown starts DownloadItem; the same button later pauses by
 * cancelling the shared CancellationTokenSource. DownloadItem fetches one archive through
 * DownloadFunction and treats a nonzero LoadedCount afterwards as a pause. Otherwise it extracts
 * the archive with UnzipFileAsync, records path and version in the main window's configuration,
 * and runs LoadAndCheckVersionInfo unless the math-plugin prompt ends the flow.
 * LoadAndCheckVersionInfo drains CheckVersion's update queue one archive at a time with the same
 * download, extract and record steps, and all progress goes to the Mainpage's state text blocks.
 */
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using AIEngineLauncher.ApiFunction;
using IOPath = System.IO.Path;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using MessageBox = System.Windows.MessageBox;
using Trace = System.Diagnostics.Trace;
using UserControl = System.Windows.Controls.UserControl;

namespace AIEngineLauncher.CustomWidget;
/// <summary>
/// Snapshot sent by UnzipFileAsync after each extracted file. Total and Unziped count compressed
/// bytes, not extracted bytes, and Progress is their ratio as a percent rounded to two places.
/// </summary>
public class UnzipReport
{
    public long Total { set; get; }
    public long Unziped { set; get; }
    public double Progress { set; get; }
}

public partial class DownloadPage : UserControl
{ 
    /// <summary>
    /// Resume state for the first-time download, passed to every DownloadItem call. A LoadedCount
    /// above zero after DownloadFile returns is read as a pause, and extraction is skipped.
    /// </summary>
    private AIEngineLauncher.ApiFunction.RedownloadData data = new AIEngineLauncher.ApiFunction.RedownloadData();
    public Mainpage? MainpageInstance { set; get; }
    /// <summary>
    /// Install folder chosen in the folder dialog. An empty string means none has been chosen yet,
    /// which makes the start button open the dialog instead of downloading.
    /// </summary>
    String? LocalPath;
    /// <summary>
    /// Shared by the first download and every update download. Each download stores a new source
    /// here, and the start button and CloseSelf cancel whichever is current.
    /// </summary>
    public CancellationTokenSource? cancellationToken = null;
    /// <summary>
    /// Toggles the start button between starting DownloadItem and cancelling it during the
    /// first-time download.
    /// </summary>
    bool isDownloading = false;
    /// <summary>
    /// True while an update download runs, so a press pauses it. False in update mode means the
    /// next press reruns LoadAndCheckVersionInfo.
    /// </summary>
    bool isUpdataing = false;
    /// <summary>
    /// Set once a download finishes, and while it is true the start button does nothing. Each
    /// update iteration clears it when it begins.
    /// </summary>
    public bool actionCompleted;
    /// <summary>
    /// Puts the start button into update pause/resume mode. It is set when an update item begins
    /// and cleared when that item's download finishes.
    /// </summary>
    public bool isUpdataAction = false;
    MainWindow? mainWindow;
    /// <summary>
    /// Resume state for update downloads, kept apart from data. A LoadedCount above zero after
    /// DownloadFile marks the update as paused, and DownloadItem checks it to keep the
    /// download-state view open.
    /// </summary>
    public AIEngineLauncher.ApiFunction.RedownloadData updataLoadedData = new AIEngineLauncher.ApiFunction.RedownloadData();

    public DownloadPage(Mainpage outMainpageInstance)
    {
        InitializeComponent();
        this.MainpageInstance = outMainpageInstance;
        // Resolved once from the window hosting the Mainpage. The rest of the class uses it for
        // configuration reads and writes and for the Downloading flag.
        mainWindow = (MainWindow?) Window.GetWindow(MainpageInstance);
        // localVer picks the local or cloud edition throughout this class, including the
        // FilePath/Version versus C_FilePath/C_Version config keys.
        VolumeTextBlock.Text = MainpageInstance!.localVer ? "12.86GB" : "5.81GB";
        NameTextBlock.Text = MainpageInstance.localVer ? "无尽探寻者-本地版" : "无尽探寻者-云端版";
        isDownloading = false;
        LocalPath = "";
        data.LoadedCount = 0;
    }
    
    /// <summary>
    /// Removes this page without cancelling a running download, unlike CloseSelf.
    /// </summary>
    private void CloseLauncherSettingPage(object sender, RoutedEventArgs e)
    {
        MainpageInstance?.ClearDownloadPage();
    }
    
    /// <summary>
    /// Downloads one archive into LocalPath, extracts it there, and records path and version. It
    /// then either offers the math plugin or continues into the update check, and returns early
    /// with the download state still shown when the download ends paused.
    /// </summary>
    private async Task DownloadItem(string LocalPath, string itemLink)
    {
        DownloadFunction df = new DownloadFunction((MainWindow?)Window.GetWindow(MainpageInstance));
        // Hides this page and switches the Mainpage to its download-state view, which receives all
        // progress text below.
        Visibility = Visibility.Hidden;
        MainpageInstance?.ShowDownloadState();
        // Progress<T> captures the UI synchronization context here, so the callbacks run on the UI
        // thread even though DownloadFile runs inside Task.Run.
        IProgress<DownloadProgressReport> DownloadProgress = new Progress<DownloadProgressReport>((p) =>
        {
            var progress = Math.Round(p.Progress, 1);
            MainpageInstance!.StateTextBlock.Text = "下载中"; 
            MainpageInstance!.PercentTextBlock.Text = $"{progress:0.0}%";
            // Speed is in bytes per second. For example, 524288 gives 0.5 MB/s, which is below 1
            // and so is shown as 512.00KB/s.
            var speed = p.Speed / 1024 / 1024;
            var unit = "MB/s";
            if (speed < 1) { speed *= 1024; unit = "KB/s"; }
            MainpageInstance!.SpeedTextBlock.Text = $"{speed:0.00}{unit}";

            // Uses the TimeSpan's hours component (0–23) with zero-padded minutes and seconds, so
            // 1h 5m 3s shows as 1:05:03.
            var hours = p.Remaining.Hours; var minutes = p.Remaining.Minutes; var seconds = p.Remaining.Seconds;
            MainpageInstance.TimeTextBlock.Text = $"{hours}:{minutes.ToString().PadLeft(2, '0')}:{seconds.ToString().PadLeft(2, '0')}";
        });
        // Uri.LocalPath unescapes percent-encoding, so a link ending in a%20b.zip gives \a b.zip.
        // The leading backslash lets the name be appended directly to LocalPath when the archive
        // is opened for extraction.
        var fileName = $@"\{IOPath.GetFileName(new Uri(itemLink).LocalPath)}";
        // A fresh source for each download, stored in the field so the start button and CloseSelf
        // can cancel it.
        cancellationToken = new CancellationTokenSource();
        await Task.Run(async () => { await df.DownloadFile(itemLink, LocalPath, DownloadProgress, cancellationToken, data); });
        // A LoadedCount above zero is treated as a pause. The state shows paused, extraction is
        // skipped, and a later press calls DownloadItem again with the same data object.
        if (data.LoadedCount > 0)
        {
            MainpageInstance.StateTextBlock.Text = "已暂停"; 
            return;
        }
        else
        {
            mainWindow!.Downloading = false;
            actionCompleted = true;
        }
        await Task.Delay(3000);
        // Created on the UI thread, so reports from the extraction worker update the percent text
        // on the UI thread.
        Progress<UnzipReport> UnzipProgress = new Progress<UnzipReport>((p) =>
        {
            MainpageInstance!.PercentTextBlock.Text =$"{p.Progress:0.0}%";
        });
                    
        // 下载完成触发解压安装
        
        MainpageInstance.TimeTextBlock.Text = "";
        MainpageInstance.SpeedTextBlock.Text = "";
        MainpageInstance.StateTextBlock.Text = "正在安装"; 
        MainpageInstance.PercentTextBlock.Text = "0.0%";
        // UnzipFileAsync deletes the archive afterwards. Extraction errors other than folder
        // entries propagate out of DownloadItem.
        await Task.Run(() => { return UnzipFileAsync(LocalPath+fileName, LocalPath, UnzipProgress); });
        // The install path is stored only after extraction returns.
        mainWindow!.AddConfigItem(MainpageInstance.localVer ? "FilePath" : "C_FilePath", LocalPath);
        // 获取最新版本号
        var curVersion = mainWindow!.GetConfigValue(MainpageInstance.localVer ? "Version" : "C_Version");
        // This version comes from the LocalVer config value, not from the Mainpage's localVer. It
        // is saved unless the stored version reads as an empty string.
        string localVersion = mainWindow!.GetConfigValue("LocalVer").ToLower().Equals("true") ? "0.23.55.50819" : "0.00.55.50819";
        if (curVersion != "")
            mainWindow!.AddConfigItem(MainpageInstance.localVer ? "Version" : "C_Version", localVersion);
        // The label shows that version whether or not it was saved.
        MainpageInstance.SetVersionText(localVersion);
        // 检查是否下载安装数学插件
        if (actionCompleted)
        {
            // With the math option ticked, the user is asked. OpenGameButtonDownFunc runs whatever
            // the answer, and the page closes without running the update check.
            if (MathPluginCheckBox.IsChecked == true)
            {
                var mbResult = MessageBox.Show("是否安装数学绘图模块？", "", MessageBoxButton.YesNo, MessageBoxImage.Information);
                if (mbResult == MessageBoxResult.Yes)
                {
                    MainpageInstance!.DownloadMath();
                    MainpageInstance!.ShowTaskError(MainpageInstance!.OpenGameButtonDownFunc());
                }
                else
                {
                    MainpageInstance!.ShowTaskError(MainpageInstance!.OpenGameButtonDownFunc());
                }
                // CloseSelf also cancels cancellationToken, whose download has already completed
                // at this point.
                CloseSelf();
                return;
            }
        }
        // Without the math prompt, a fresh install goes straight into the update check, which may
        // download further archives before the state view closes.
        await LoadAndCheckVersionInfo();
        // A paused update keeps the download state, so the same button resumes it.
        if (updataLoadedData.LoadedCount > 0)
            return;
        MainpageInstance.CloseDownloadState();
    }

    /// <summary>
    /// Reads the stored version, asks CheckVersion for pending updates, and installs them in queue
    /// order, recording each version after it is extracted. A later call therefore starts from the
    /// last recorded version. Returns early, leaving the download state shown, on a pause, a failed
    /// probe, a null path or a missing archive.
    /// </summary>
    public async Task LoadAndCheckVersionInfo()
    {
        var checkVersion = new CheckVersion();
        // 读取本地版本
        ConfigurationManager.RefreshSection("appSettings");
        var currentVer = mainWindow!.GetConfigValue(MainpageInstance!.localVer ? "Version" : "C_Version");
        Trace.WriteLine(currentVer??"");
        if (currentVer == "0.0.0.0" || string.IsNullOrEmpty(currentVer) || currentVer == "")
        {
            currentVer = MainpageInstance.localVer ? "0.23.55.50819" : "0.00.55.50819";
            Trace.WriteLine("localVer" +$"{MainpageInstance.localVer}"+ "currentVer == "+ currentVer);
            mainWindow!.AddConfigItem(MainpageInstance.localVer? "Version": "C_Version", currentVer);
        }
        // After this call, the loop below reads checkVersion's needUpdata, updataUrlQueue and
        // lastVersion.
        await checkVersion.CheckVersionFunction(MainpageInstance.localVer ? "local" : "cloud", currentVer, mainWindow!);
        if (currentVer != null)
        {
            // Updates go to the folder recorded in config, not to LocalPath.
            string localPath = mainWindow!.GetConfigValue(MainpageInstance.localVer ? "FilePath" : "C_FilePath");
            while (true)
            {
                Trace.WriteLine("currentVer = " + currentVer + "---checkVersion.lastVersion=" +checkVersion.lastVersion);
                // Stops when no update is needed or the queue is empty. Each pass consumes exactly
                // one queued item.
                if (!checkVersion.needUpdata || checkVersion.updataUrlQueue.Count <= 0) 
                    break; 
                // These flags turn the start button into pause/resume for this update.
                isUpdataAction = true;
                actionCompleted = false;
                isUpdataing = true; 
                DownloadFunction df = new DownloadFunction(mainWindow);
                var item = checkVersion.updataUrlQueue.Dequeue();
                var downloadUrl = item.url;
                // lastVersion advances as soon as the item is dequeued, but config records it only
                // after extraction.
                checkVersion.lastVersion = item.version;
                var fileName = $@"\{IOPath.GetFileName(new Uri(downloadUrl).LocalPath)}";
                IProgress<DownloadProgressReport> DownloadProgress = new Progress<DownloadProgressReport>((p) =>
                {
                    var progress = Math.Round(p.Progress, 1);
                    MainpageInstance.PercentTextBlock.Text = $"{progress:0.0}%";
                    MainpageInstance!.StateTextBlock.Text = $"更新中";
                    var speed = p.Speed / 1024 / 1024;
                    var unit = "MB/s";
                    if (speed < 1)
                    {
                        speed *= 1024;
                        unit = "KB/s";
                    }

                    MainpageInstance!.SpeedTextBlock.Text = $"{speed:0.0}{unit}";

                    var hours = p.Remaining.Hours;
                    var minutes = p.Remaining.Minutes;
                    var seconds = p.Remaining.Seconds;

                    MainpageInstance.TimeTextBlock.Text =
                        $"{hours}:{minutes.ToString().PadLeft(2, '0')}:{seconds.ToString().PadLeft(2, '0')}";
                });
                cancellationToken = new CancellationTokenSource();
                // A null stored path stops the update with the download state still shown.
                if (localPath == null)
                    return;
                // 针对更新数据
                if (!downloadUrl.Contains("cn-launcher.example"))
                {
                    MainpageInstance.DownCloudFlare = true;
                    // Links without the mirror host substring are probed first with a 1500 ms
                    // timeout and the listed options. Any non-success result resets
                    // DownCloudFlare, shows the subscription warning and stops, and the item stays
                    // dequeued.
                    var probe = await CloudflareProbe.ProbeAsync(downloadUrl, new CloudflareProbe.Options()
                    {
                        DisableProxy = true, SkipHead = true, ForceHttp11 = true, HttpTimeoutMs = 1500,
                    });

                    if (probe.Type != CloudflareProbe.ResultType.Success)
                    {
                        MainpageInstance.DownCloudFlare = false;
                        MessageBox.Show("下载功能仅对订阅用户开放，请订阅或充值后再下载", "温馨提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
                // Runs off the UI thread with updataLoadedData, so update progress and pause state
                // stay separate from the first download's data.
                await Task.Run(async () =>
                    { await df.DownloadFile(downloadUrl, localPath, DownloadProgress, cancellationToken, updataLoadedData); });
                // On a pause, the flags remain in update mode, so the next press reruns this
                // method. The stored version still names the last fully installed item.
                if (updataLoadedData.LoadedCount > 0)
                {
                    MainpageInstance.StateTextBlock.Text = "已暂停"; 
                    return;
                }
                else
                {
                    mainWindow!.Downloading = false;
                    isUpdataAction = false;
                    actionCompleted = true;
                }
                await Task.Delay(2000);
                Progress<UnzipReport> UnzipProgress = new Progress<UnzipReport>((p) =>
                {
                    MainpageInstance!.PercentTextBlock.Text =$"{p.Progress:0.0}%";
                });
                
                // 下载完成触发解压安装
                if (!File.Exists(localPath + fileName))
                {
                    // A missing archive after an unpaused download ends the update with the
                    // failure label and no version recorded.
                    MainpageInstance.StateTextBlock.Text = "安装失败";
                    return;
                }
                // Extraction starts first and is awaited after the labels reset. Its reports still
                // arrive through UnzipProgress on the UI thread.
                var currentDecompress = Task.Run(() => { return UnzipFileAsync(localPath+fileName, localPath, UnzipProgress); });
                MainpageInstance.StateTextBlock.Text = "安装更新"; 
                MainpageInstance.PercentTextBlock.Text = "0.0%";
                MainpageInstance.SpeedTextBlock.Text = "";
                MainpageInstance.TimeTextBlock.Text = "";
                await currentDecompress; 
                // 本地读取配置中的版本
                currentVer = checkVersion.lastVersion;
                // The version is recorded only after a successful extraction, so a later run
                // starts from this version.
                mainWindow!.AddConfigItem(MainpageInstance!.localVer ? "Version" : "C_Version", currentVer);
                mainWindow!.AddConfigItem(MainpageInstance!.localVer ? "FilePath" : "C_FilePath", localPath);
                MainpageInstance.SetVersionText(currentVer);
            }
            // lastVersion is saved again even when the loop ran zero times, so the stored version
            // becomes whatever CheckVersionFunction left there.
            MainpageInstance.CloseDownloadState();
            currentVer = checkVersion.lastVersion;
            mainWindow!.AddConfigItem(MainpageInstance!.localVer ? "Version" : "C_Version", currentVer);
        }
    }
    
    /// <summary>
    /// 异步解压 ZIP 文件（支持 GBK 编码名，解决乱码问题）
    /// </summary>
    /// <param name="zipPath">压缩包完整路径</param>
    /// <param name="destinationPath">解压目标文件夹路径</param>
    /// <param name="outProgress"></param>
    /// <returns></returns>
    public async static Task UnzipFileAsync(string zipPath, string destinationPath, IProgress<UnzipReport> outProgress)
    {
        // 1. 注册编码提供程序（.NET Core 3.1+ 加载 GBK）
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        // 2. 指定 GBK 编码（适配中文压缩包）
        Encoding gbkEncoding = Encoding.GetEncoding("GBK");

        // A missing archive returns without reporting progress or deleting anything.
        if (!File.Exists(zipPath))
            return;

        // FileMode.Open requires the archive to exist. This using closes the stream even though
        // ZipArchive is told to leave it open.
        using (FileStream zipFileToOpen = new FileStream(zipPath, FileMode.Open))
        {
            // 传入自定义的entryNameEncoding参数
            using (ZipArchive archive = new ZipArchive(zipFileToOpen, ZipArchiveMode.Read, true, gbkEncoding))
            {
                // Progress counts compressed bytes, so entries of 30 and 70 give 30 and then 100.
                // If every entry is empty, total stays 0, and the double division yields NaN
                // instead of throwing.
                long total = 0;
                foreach (var item in archive.Entries)
                    total += item.CompressedLength;

                // The trailing separator keeps the prefix check exact: with base C:\game\, a path
                // under C:\game2 does not match.
                string baseFullPath = IOPath.GetFullPath(string.IsNullOrEmpty(destinationPath) ? "." : destinationPath);
                if (!baseFullPath.EndsWith(IOPath.DirectorySeparatorChar))
                    baseFullPath += IOPath.DirectorySeparatorChar;

                long done = 0;
                // Entries resolving outside the destination, for example through ..\ segments, are
                // skipped and never added to done, so progress can end below 100.
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // 拼接解压路径
                    string destinationFile = IOPath.GetFullPath(IOPath.Combine(destinationPath, entry.FullName));
                    // 只解压到目标文件夹之内
                    if (!destinationFile.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Folder entries resolve to a path ending in a separator, so GetDirectoryName
                    // yields that folder, which is created before ExtractToFile throws on the
                    // empty name and the filter skips the entry. An already existing folder path
                    // is skipped here.
                    if (!Directory.Exists(destinationFile))
                    {
                        // 创建文件夹（处理中文路径）
                        Directory.CreateDirectory(IOPath.GetDirectoryName(destinationFile));
                        
                        // 解压文件
                        try
                        {
                            // Overwrites existing files, so reinstalling over an earlier install
                            // replaces them.
                            entry.ExtractToFile(destinationFile, true);
                        }
                        // 文件夹条目无法写成文件，跳过；其余条目解压失败时抛给调用方
                        catch when (entry.Name == "") { continue; }

                        // Only extracted files add to done; skipped entries don't.
                        done += entry.CompressedLength;
                        double progress = Math.Round((double)done / total * 100, 2);
                        UnzipReport report = new UnzipReport
                        {
                            Progress = progress, Unziped = done, Total = total,
                        };
                        // With the Progress<UnzipReport> instances the callers pass, this posts to
                        // the UI thread rather than touching controls from the worker.
                        outProgress.Report(report);
                    }
                }
            }
        }
        // The archive is deleted three seconds after it is closed. An IOException, such as the
        // file still being in use, is only logged, and the zip stays.
        await Task.Delay(3000);
        if (File.Exists(zipPath))
        {
            try
            {
                // 删除文件
                File.Delete(zipPath);
            }
            catch(IOException  e)
            {
                Trace.WriteLine("无法删除文件: " + e.Message);
            }
        }
    }

    /// <summary>
    /// A single button with several roles. It is ignored once a download completes, resumes or
    /// pauses in update mode, and otherwise opens the folder dialog, starts the first download or
    /// cancels it.
    /// </summary>
    public void BeginDownloadButtonDown(object sender, RoutedEventArgs e)
    {
        if (actionCompleted)
            return;
        if (isUpdataAction)
        {
            if (!isUpdataing)
            {
                isUpdataing = true;
                // Resuming reruns the whole version check, which reads the last recorded version
                // and rebuilds the queue.
                MainpageInstance!.ShowTaskError(LoadAndCheckVersionInfo());
            }
            else
            {
                // Pausing cancels the current update download. If that source was already
                // cancelled, the press is only logged and the update state is unchanged.
                if (cancellationToken != null)
                {
                    if (cancellationToken.Token.IsCancellationRequested)
                    {
                        Trace.WriteLine("更新程序还未启动，本次暂停操作无效");
                        return;
                    }
                    isUpdataing = false;
                    cancellationToken?.Cancel();
                }
            }
            return;
        }

        
        if (LocalPath != "")
        {
            mainWindow!.Downloading = true;
            // 如果该文件夹存在则进行文件资源下载
            if (Directory.Exists(LocalPath))
            {
                // Fixed archive links, one per edition, chosen below by localVer.
                string localUrl = "https://downloads.launcher-files.example/local/AI%E6%95%B0%E6%99%BA%E8%AF%BE%E5%A0%82.zip";
                string cloudUrl = "https://downloads.launcher-files.example/cloud/AI%E6%95%B0%E6%99%BA%E8%AF%BE%E5%A0%82_C.zip";
                // 先保存路径
                mainWindow!.AddConfigItem(MainpageInstance!.localVer ? "FilePath" : "C_FilePath", LocalPath);
                // 开始下载
                if (!isDownloading)
                {
                    isDownloading = true;
                    var itemLink = MainpageInstance.localVer ? localUrl : cloudUrl;
                    // On a non-foreign network, student, teacher and creator accounts get the link
                    // with its host swapped for the mirror host. Everyone else keeps the original
                    // link.
                    if (!mainWindow!.IsForeignNetwork())
                    {
                        if (mainWindow!.isStudent  || mainWindow!.isTeacher || mainWindow!.isCreator)
                        {
                            string replacement = "mirror.cn-launcher.example";
                            string target = "downloads.launcher-files.example";
                            itemLink = itemLink.Replace(target, replacement);
                        }
                    }
                    // DownloadItem's task is handed to ShowTaskError rather than awaited, so this
                    // handler returns at once.
                    MainpageInstance.ShowTaskError(DownloadItem(LocalPath, itemLink));
                    
                }
                else
                {
                    // A second press cancels the running download and resets isDownloading, so the
                    // next press starts DownloadItem again with the same data.
                    isDownloading = false;
                    cancellationToken?.Cancel();
                }
            }
            else
            {
                MessageBox.Show("安装路径不正，请重新选择\n" + LocalPath, "安装失败", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        else
        {
            OpenFileSelecterFunc();
        }
    }
    
    /// <summary>
    /// Preselects the edition's stored install path, falling back to the C drive root if reading
    /// config throws. Cancelling the dialog leaves LocalPath unchanged, so an empty path keeps
    /// reopening it.
    /// </summary>
    private void OpenFileSelecterFunc()
    {
        FolderBrowserDialog dialog = new FolderBrowserDialog();
        dialog.Description = "请选择安装路径"; // 设置描述信息
        try
        {
            string? path = mainWindow!.GetConfigValue(MainpageInstance!.localVer ? "FilePath" : "C_FilePath");
            dialog.SelectedPath = path;
        }
        catch
        {
            dialog.SelectedPath = "C:\\";
        }

        // 显示对话框
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            LocalPath = dialog.SelectedPath;
            PathText.Text = LocalPath;
        }
    }

    private void OpenFileSelecter(object sender, MouseButtonEventArgs e)
    {
        OpenFileSelecterFunc();
    }

    private void ExitButtonDown(object sender, RoutedEventArgs e)
    {
        CloseSelf();
    }

    /// <summary>
    /// Cancels whichever download or update owns cancellationToken, then removes the page from the
    /// Mainpage.
    /// </summary>
    public void CloseSelf()
    {
        cancellationToken?.Cancel();
        MainpageInstance?.ClearDownloadPage();
    }
    
    /// <summary>
    /// Hides this page and sets the download-state view to a version-checking label with blank
    /// percent, speed and time. LoadAndCheckVersionInfo later overwrites or closes that view.
    /// </summary>
    public void CheckVersionViewFunc()
    {
        Visibility = Visibility.Hidden;
        MainpageInstance!.ShowDownloadState();
        MainpageInstance!.StateTextBlock.Text = $"正在检查版本信息";
        MainpageInstance!.TimeTextBlock.Text = $"";
        MainpageInstance!.SpeedTextBlock.Text = $"";
        MainpageInstance!.PercentTextBlock.Text = $"";
    }

    private void Click_SelectInstallPath(object sender, MouseButtonEventArgs e)
    {
        OpenFileSelecterFunc();
    }
}
