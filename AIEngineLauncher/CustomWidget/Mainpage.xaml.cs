/*
 * Main page of a WPF launcher that installs, updates and starts the client T.exe. The localVer
 * flag chooses between a local and a cloud install, and that choice sets the config keys, folder
 * names and whether local ASR and TTS servers start. The main button requires a login, then shows
 * a DownloadPage for the version check. If the client is installed and nothing is pending, it
 * writes the session tokens to disk, rewrites user settings, starts the servers if needed and
 * launches the client. The launcher hides while the client runs and comes back when it exits. The
 * page also handles a banner carousel, a settings/uninstall menu, the math plugin installers and
 * the energy counter.
 */
using AIEngineLauncher.Utils;
using Nakama;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using JsonSerializer = System.Text.Json.JsonSerializer;
using static AIEngineLauncher.CustomWidget.Mainpage;

namespace AIEngineLauncher.CustomWidget
{
    public partial class Mainpage : UserControl
    {
        /// <summary>
        /// Read after the version check in OpenGameButtonDownFunc. When false at that point, the
        /// launch is abandoned and the start button is restored.
        /// </summary>
        public bool DownCloudFlare = true;
        // 定义图片列表，方便动态修改
        private List<string> imageList = new List<string>();

        /// <summary>
        /// The DownloadPage created by the most recent main-button press. PauseDownload forwards to
        /// it, so it stays unassigned until the main button has been pressed once.
        /// </summary>
        DownloadPage saveDownloadPage;

        string? outAccount;
        string? outPassword;


        /// <summary>
        /// True selects the local install: keys FilePath and Version, folder "AI数智课堂", and the
        /// ASR/TTS servers. False selects keys C_FilePath and C_Version and folder "AI数智课堂_C".
        /// </summary>
        public bool localVer;

        private MainWindow mainWindow;
        /// <summary>
        /// Index into imageList of the banner shown in CurrentImage. It changes only when a slide
        /// animation completes.
        /// </summary>
        private int currentImageIndex;
        /// <summary>
        /// Stops a second slide from starting while one is running. It is cleared in the
        /// storyboard's Completed handler or when starting the slide throws.
        /// </summary>
        private bool isAnimating;

        /// <summary>
        /// Order matters here. InitializeComponent must run before InitImageList touches
        /// CurrentImage, and mainWindow must be assigned before any config read and before
        /// RefreshInstallState.
        /// </summary>
        public Mainpage(MainWindow outMainWindow)
        {
            // 初始化页面的一些设置
            InitializeComponent();
            InitImageList();
            mainWindow = outMainWindow;
            string? localVerValue = mainWindow.GetConfigValue("LocalVer");
            // A missing LocalVer setting defaults to the local install.
            if (localVerValue == null)
            {
                localVer = true;
            }
            else
            {
                // The comparison is exact and case-sensitive, so "True" or "1" selects the cloud
                // install.
                localVer = localVerValue.Equals("true");
            }
            // Gives the uninstall menu a back-reference to this page.
            UninstallMenu.mainPage = this;
            RefreshInstallState();
        }

        /// <summary>
        /// The "data" property is itself a JSON string holding a second document. For example,
        /// {"data":"{\"quota_tok\":1200}"} stores 1200 in MyQuotaTok and displays it. Malformed
        /// JSON, a missing property or a wrong type all land in the catch.
        /// </summary>
        public void ShowEnergyCount(string str)
        {
            try
            {
                // 解析第一层JSON
                var outerJson = JsonSerializer.Deserialize<JsonElement>(str);

                // 获取data字段
                var data = outerJson.GetProperty("data").GetString();

                // 解析第二层JSON
                var innerJson = JsonSerializer.Deserialize<JsonElement>(data);

                // 获取quota_tok值
                mainWindow.MyQuotaTok = innerJson.GetProperty("quota_tok").GetInt64();

                EnergyCountTextBlock.Text = mainWindow.MyQuotaTok.ToString();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("解析能量值时出错: " + ex.Message);
                // Only the display is reset to "0"; MyQuotaTok keeps its previous value.
                EnergyCountTextBlock.Text = "0";
            }
        }

        /// <summary>
        /// Set by GetInfos. Its auth and refresh tokens are written to Session.json just before the
        /// client starts.
        /// </summary>
        private Nakama.ISession? outSession;
        /// <summary>
        /// asrProcess and ttsProcess are started only for the local install; clientProcess is used
        /// only by StartAndMonitorProcess.
        /// </summary>
        private Process? asrProcess = null;
        private Process? clientProcess = null;
        private Process? ttsProcess = null;  // TTS服务的进程

        //更新程序是否存在，存在才会改变按钮字体和当前版本文字
        public void RefreshInstallState()
        {
            // A null path concatenates as an empty string, so the check then looks for the
            // relative path "\AI数智课堂\Client\T.exe".
            string? installPath = mainWindow.GetConfigValue(localVer ? "FilePath" : "C_FilePath");

            // An install counts as present only if Client\T.exe exists; this sets the main
            // button's caption.
            if (File.Exists(installPath + (localVer ? @"\AI数智课堂\Client\T.exe" : @"\AI数智课堂_C\Client\T.exe")))
            {
                MainButtonTextBlock.Text = @"开  始  探  险";
            }
            else
            {
                MainButtonTextBlock.Text = localVer ? @"获 取 本 地 应 用" : @"获 取 云 端 应 用";
            }

            string versionKey = "Version";

            if (!localVer)
                versionKey = "C_Version";

            string version = mainWindow.GetConfigValue(versionKey);

            // The version label depends only on the path being configured, not on T.exe existing.
            // A missing version value shows the label with nothing after it.
            if (!string.IsNullOrEmpty(installPath))
            {
                VersionCodeTextBlock.Text = @"当前版本: " + version;
            }
            else
            {
                VersionCodeTextBlock.Text = "";
            }
        }

        public void SetVersionText(string ver)
        {
            VersionCodeTextBlock.Text = @"当前版本: " + ver;
            Trace.WriteLine("VersionCodeTextBlock.Text=" + VersionCodeTextBlock.Text);
        }

        /// <summary>
        /// Stores the login credentials and the Nakama session for later use by
        /// OpenGameButtonDownFunc.
        /// </summary>
        public void GetInfos(string outAccount, string outPassword, Nakama.ISession session)
        {
            this.outAccount = outAccount;
            this.outPassword = outPassword;
            outSession = session;
        }

        // 修改按钮点击事件处理方法为异步方法
        public async Task OpenGameButtonDownFunc()
        {
            MainWindow? curmainWindow = (MainWindow)Window.GetWindow(this);
            // Persists the current variant so the constructor picks the same one on the next
            // start.
            curmainWindow.AddConfigItem("LocalVer", (localVer) ? "true" : "false");

            if (curmainWindow != null)
            {
                // Without a login, only the login page opens and no DownloadPage is created.
                if (!curmainWindow.IsLogin)
                {
                    curmainWindow.OpenLoginPage();
                    return;
                }

                string? path = curmainWindow.GetConfigValue(localVer ? "FilePath" : "C_FilePath");

                // Every press builds a fresh DownloadPage and makes it the visible content.
                DownloadPage downloadPage = new(this);
                saveDownloadPage = downloadPage;
                contentControl.Content = downloadPage;

                string exeFileName = path + (localVer ? @"\AI数智课堂\Client\T.exe" : @"\AI数智课堂_C\Client\T.exe");

                // When T.exe is absent, the method ends here and the DownloadPage stays as the
                // content.
                if (File.Exists(exeFileName))
                {
                    downloadPage.CheckVersionViewFunc();
                    // The update flag is set before the awaited version check runs.
                    downloadPage.isUpdataAction = true;
                    await downloadPage.LoadAndCheckVersionInfo();

                    if (DownCloudFlare == false)
                    {
                        CloseDownloadState();
                        return;
                    }

                    // A nonzero LoadedCount after the check stops the launch and leaves the
                    // DownloadPage in place.
                    if (downloadPage.updataLoadedData.LoadedCount > 0L)
                    {
                        return;
                    }

                    string folderName = @"\AI数智课堂";

                    if (!localVer)
                        folderName = @"\AI数智课堂_C";

                    // Windows paths are normally case-insensitive, so "CLient" is the Client
                    // folder. Logs is created only together with a missing Client folder; if
                    // writing the session file fails, the catch logs it and the launch still
                    // continues.
                    if (!Directory.Exists(path + folderName + "\\CLient"))
                    {
                        Directory.CreateDirectory(path + folderName + "\\CLient");
                        Directory.CreateDirectory(path + folderName + "\\CLient\\Logs");
                    }

                    // 保存session信息
                    try
                    {
                        string SessionFilePath = path + folderName + "\\CLient\\Logs\\Session.json";

                        // Session.json gets two lines, the auth token then the refresh token. With
                        // no session, any existing file is left untouched.
                        if (outSession != null)
                        {
                            if (File.Exists(SessionFilePath))
                            {
                                File.Delete(SessionFilePath);
                            }

                            using (StreamWriter writer = new StreamWriter(SessionFilePath))
                            {
                                writer.WriteLine(outSession.AuthToken);
                                writer.WriteLine(outSession.RefreshToken);
                                writer.Close();
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Try失败:" + ex.Message);
                    }

                    // T.exe is checked again because the version check was awaited in between.
                    if (File.Exists(exeFileName))
                    {
                        downloadPage.CloseSelf();

                        string? isMathPlugin = curmainWindow.GetConfigValue("MathPlugin");

                        // The settings JSON is loaded and saved again before any server or the
                        // client starts.
                        UserSettingsMain userSettings = new UserSettingsMain(curmainWindow, this);

                        userSettings.LoadSettingJsonToStruct();
                        userSettings.SaveJsonStringFile();

                        // If either server executable is missing, Start throws. The exception
                        // reaches ShowTaskError, so the client is not launched.
                        if (localVer)
                        {
                            // --- 启动强制使用本地推理的ASR Python 服务程序 ---
                            asrProcess = new Process();

                            string asrPath = path + @"\AI数智课堂\Local_AI_Server\无尽探寻者本地推理_ASR服务.exe";

                            Trace.WriteLine("asrPath---" + asrPath);

                            asrProcess.StartInfo.FileName = asrPath;
                            asrProcess.StartInfo.WorkingDirectory = path + @"\AI数智课堂\Local_AI_Server";
                            asrProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

                            asrProcess.Start();

                            // --- 启动强制使用本地推理的TTS Python 服务程序 ---
                            ttsProcess = new Process();

                            string ttsPath = path + @"\AI数智课堂\Local_AI_Server\无尽探寻者本地推理_TTS服务.exe";

                            Trace.WriteLine("ttsPath---" + ttsPath);

                            ttsProcess.StartInfo.FileName = ttsPath;
                            ttsProcess.StartInfo.WorkingDirectory = path + @"\AI数智课堂\Local_AI_Server";
                            ttsProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

                            ttsProcess.Start();
                        }

                        // Both callbacks marshal onto the window's dispatcher before touching the
                        // window, so they can be invoked from any thread.
                        await ExplorerParentLauncher.StartAsync(
                            exePath: exeFileName,
                            arguments: "",
                            cancellationToken: CancellationToken.None,
                            onStarted: () => {
                                // 主进程启动后隐藏启动器窗口
                                curmainWindow.Dispatcher.Invoke(() => curmainWindow.Hide());
                            },
                            onExited: () => {
                                // 主进程退出后恢复启动器窗口（不结束启动器自身）
                                curmainWindow.Dispatcher.Invoke(() =>
                                {
                                    curmainWindow.Show();
                                    curmainWindow.WindowState = WindowState.Normal;
                                    curmainWindow.Activate();
                                    // Setting Topmost to true and then back to false brings the
                                    // restored window to the front without keeping it above other
                                    // windows.
                                    curmainWindow.Topmost = true;
                                    curmainWindow.Topmost = false;
                                });
                            }
                        );
                        // Resets the buttons and re-reads the install state once StartAsync has
                        // returned.
                        CloseDownloadState();


                    }
                    else
                    {
                        MessageBox.Show("启动失败，路径不正确\n删除本地文件并重新安装后重试", "严重错误", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        /// This method is not called in this class. Process_Exited, which it registers, disposes
        /// clientProcess and shows the window again unless AutoOpen is missing or "false", compared
        /// case-insensitively.
        /// </summary>
        private void StartAndMonitorProcess(string exeFileName)
        {
            try
            {
                // 首先启动进程                         
                clientProcess = new Process();
                                            
                // The client runs with its own folder as the working directory.
                string? aiClientPath = Path.GetDirectoryName(exeFileName);

                Trace.WriteLine("StartAndMonitorProcess---" + exeFileName + "\nWorkingDirectory---" + aiClientPath);

                clientProcess.StartInfo.FileName = exeFileName;
                clientProcess.StartInfo.WorkingDirectory = aiClientPath; // 添加对应的工作目录
                clientProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                clientProcess.StartInfo.Arguments = "";

                // Exited is raised only while EnableRaisingEvents is true, so this must be set
                // before Start.
                clientProcess.EnableRaisingEvents = true; // 激活进程退出事件
                clientProcess.Exited += Process_Exited; // 注册退出事件处理程序

                clientProcess.Start(); // 启动进程
            }
            catch (Exception ex)
            {
                MessageBox.Show("启动进程时发生错误：" + ex.Message);
            }
        }


        // 当T.exe退出时触发的事件处理程序
        private async void Process_Exited(object? sender, EventArgs e)
        {


            // 确保在UI线程上操作窗口
            await Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                try
                {
                    string? IsAutoOpen = mainWindow.GetConfigValue("AutoOpen");

                    // A missing AutoOpen value, or "false" in any letter case, skips re-showing
                    // the window. The finally block still disposes the process.
                    if (IsAutoOpen == null)
                        return;

                    IsAutoOpen = IsAutoOpen.ToLower();

                    if (IsAutoOpen == "false")
                        return;
                    Console.WriteLine("进程已退出");
                    // 添加小延迟确保进程完全退出
                    await Task.Delay(100);

                    // 显示并激活现有的MainWindow窗口
                    if (mainWindow != null)
                    {
                        mainWindow.Show();
                        mainWindow.WindowState = WindowState.Normal;
                        mainWindow.Activate();
                        mainWindow.Focus();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("显示窗口时出错：" + ex.Message);
                }
                finally
                {
                    // 清理资源
                    if (clientProcess != null)
                    {
                        clientProcess.Dispose();
                        clientProcess = null;
                    }
                }
            });
        }

        // 修改按钮点击事件处理方法为同步方法，内部异步调用
        private void OpenGameButtonDown(object sender, RoutedEventArgs e)
        {
            // 异步调用异步方法
            ShowTaskError(OpenGameButtonDownFunc());
        }

        /// <summary>
        /// Awaits an install, update or start that its caller does not wait for: a failure is
        /// shown and the start button comes back in place of the download state.
        /// </summary>
        public async void ShowTaskError(Task task)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                // Clears the window's downloading flag so a new download or start can begin after
                // the failure.
                mainWindow.Downloading = false;
                MessageBox.Show("操作失败：" + ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                CloseDownloadState();
            }
        }

        /// <summary>
        /// Removes the DownloadPage from the page's content area.
        /// </summary>
        public void ClearDownloadPage()
        {
            contentControl.Content = null;
        }

        private void SettingButtonDown(object sender, RoutedEventArgs e)
        {
            // The same button closes the menu when it is open.
            if (UninstallMenu.Visibility == Visibility.Visible)
            {
                UninstallMenu.Visibility = Visibility.Collapsed;
                e.Handled = true;
                return;
            }

            // Path.Combine throws if the path setting is missing, so this handler fails before any
            // check when nothing is configured.
            string? path = mainWindow.GetConfigValue(localVer ? "FilePath" : "C_FilePath");
            Trace.WriteLine(path);

            string folderName = "AI数智课堂";

            if (!localVer)
                folderName = "AI数智课堂_C";

            Trace.WriteLine(folderName);

            Trace.WriteLine(Path.Combine(path!, folderName, "Client", "T.exe"));

            // The menu opens only for an installed client, judged by Client\T.exe in the variant's
            // folder.
            if (File.Exists(Path.Combine(path!, folderName, "Client", "T.exe")))
            {
                UninstallMenu.Visibility = Visibility.Visible;
            }
            else
            {
                MessageBox.Show("您还没有安装无尽探寻者","提示",MessageBoxButton.OK,MessageBoxImage.Information);
            }

            // Marks the click handled so it does not bubble further.
            e.Handled = true;
        }

        /// <summary>
        /// Runs two installers from the client's T\Math folder one after the other: the plugin
        /// installer, then the MiKTeX installer. Each wait blocks the calling thread until that
        /// installer exits. A failure of the first is logged and the second is still tried.
        /// </summary>
        public void DownloadMath()
        {
            string? path = mainWindow.GetConfigValue(localVer ? "FilePath" : "C_FilePath");
            string FinalTexPath = ""; 
            string FinalMathPath = "";

            // Paths are built outside the try blocks, so a missing path setting throws before
            // either installer starts.
            if (localVer)
                FinalMathPath = System.IO.Path.Combine(path, "AI数智课堂", "Client", "T", "Math", "安装数学绘图功能.exe");
            else
                FinalMathPath = System.IO.Path.Combine(path, "AI数智课堂_C", "Client", "T", "Math", "安装数学绘图功能.exe");

            if (localVer)
                FinalTexPath = System.IO.Path.Combine(path, "AI数智课堂", "Client", "T", "Math", "basic-miktex-24.1-x64.exe");
            else
                FinalTexPath = System.IO.Path.Combine(path, "AI数智课堂_C", "Client", "T", "Math", "basic-miktex-24.1-x64.exe");

            Trace.WriteLine("FinalMathPath---" + FinalMathPath);

            Trace.WriteLine("FinalTexPath---" + FinalTexPath);

            // Shell execution lets the installer be launched through the shell rather than
            // directly as a child process.
            ProcessStartInfo psi1 = new()
            {
                FileName = FinalMathPath,
                UseShellExecute = true, // 必须设置为true
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Normal,
                WorkingDirectory = path
            };

            ProcessStartInfo psi2 = new()
            {
                FileName = FinalTexPath,
                UseShellExecute = true, // 必须设置为true
                CreateNoWindow = false,
                WindowStyle = ProcessWindowStyle.Normal,
                WorkingDirectory = path
            };

            try
            {
                // With shell execution Start can return null when no new process is created. The
                // null-conditional wait covers that, and using a null resource is allowed.
                using (Process process = Process.Start(psi1)!) // 注意Process.Start可能会返回null
                {
                    // 可以异步等待或者直接执行其他操作，这里简化处理直接等待
                    process?.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("启动时发生错误: " + ex.Message);
            }

            try
            {
                using (Process process = Process.Start(psi2)!) // 注意Process.Start可能会返回null
                {
                    // 可以异步等待或者直接执行其他操作，这里简化处理直接等待
                    process?.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("启动时发生错误: " + ex.Message);
            }
        }

        /// <summary>
        /// Click handler for the math plugin button; calls DownloadMath on the UI thread, so the
        /// page does not respond until both installers finish.
        /// </summary>
        private void OnClickDownloadMath(object sender, MouseButtonEventArgs e)
        {
            DownloadMath();
        }

        // 初始化图片列表的方法，也可以根据需求动态加载
        private void InitImageList()
        {
            // Pack-relative resource paths for the banner images.
            imageList = new List<string>
            {
                "/Source/Image/Banner_1.png",
                "/Source/Image/Banner_2.png",
                "/Source/Image/Banner_3.png",
                "/Source/Image/Banner_4.png",
                "/Source/Image/Banner_5.png",
                "/Source/Image/Banner_6.png"
            };

            // 初始化显示第一张图片
            if (imageList.Count > 0)
            {
                // Index 0 is shown first, matching the default value of currentImageIndex.
                CurrentImage.Source = new BitmapImage(new Uri(imageList[0], UriKind.Relative));
            }
        }

        #region Swap

        // 展示当前图片
        private void ShowCurrentImage()
        {
            // Redraws CurrentImage from currentImageIndex without animating.
            CurrentImage.Source = new BitmapImage(new Uri(imageList[currentImageIndex], UriKind.Relative));
        }

        // 创建通用的滑动动画 Storyboard
        private Storyboard CreateSlideStoryboard(bool isNext)
        {
            Storyboard storyboard = new();

            // 当前图片移出动画
            DoubleAnimation currentImageAnimation = new()
            {
                Duration = TimeSpan.FromSeconds(0.3),
                From = 0,
                To = isNext ? -430 : 430 // 根据按钮方向决定当前图片的滑动方向
            };
            Storyboard.SetTarget(currentImageAnimation, CurrentImage);
            Storyboard.SetTargetProperty(currentImageAnimation, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));

            // 下一张图片移入动画
            DoubleAnimation nextImageAnimation = new()
            {
                Duration = TimeSpan.FromSeconds(0.3),
                From = isNext ? 430 : -430, // 根据按钮方向决定下一张图片的初始位置
                To = 0
            };
            Storyboard.SetTarget(nextImageAnimation, NextImage);
            Storyboard.SetTargetProperty(nextImageAnimation, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            // 将动画添加到 Storyboard 中
            storyboard.Children.Add(currentImageAnimation);
            storyboard.Children.Add(nextImageAnimation);

            return storyboard;
        }

        // 上一张按钮点击事件处理
        private void PrevButton_Click(object sender, RoutedEventArgs e)
        {
            // Ignores clicks during a slide or when there are no images.
            if (isAnimating || imageList == null || imageList.Count == 0) return;

            isAnimating = true;

            // 计算上一张图片的索引
            int nextIndex = currentImageIndex - 1;
            // Wraps backwards; from index 0 with six images, the previous index is 5.
            if (nextIndex < 0)
            {
                nextIndex = imageList.Count - 1;
            }

            try
            {
                // 设置要显示的下一张图片的源
                NextImage.Source = new BitmapImage(new Uri(imageList[nextIndex], UriKind.Relative));

                // 创建滑动动画
                Storyboard storyboard = CreateSlideStoryboard(false);

                // 动画完成后更新图片和重置位置
                storyboard.Completed += (s, _) =>
                {
                    // After the slide, CurrentImage takes the incoming image and the transforms
                    // are reset: CurrentImage to 0 and NextImage to 430.
                    currentImageIndex = nextIndex;
                    CurrentImage.Source = NextImage.Source;
                    ((TranslateTransform)CurrentImage.RenderTransform).X = 0;
                    ((TranslateTransform)NextImage.RenderTransform).X = 430;
                    isAnimating = false;
                };

                // 开始动画
                storyboard.Begin(this);
            }
            catch (Exception ex)
            {
                Console.WriteLine("切换图片时出错: " + ex.Message);
                // Clearing the flag here keeps the carousel usable after a failed slide.
                isAnimating = false;
            }
        }

        // 下一张按钮点击事件处理
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            if (isAnimating || imageList == null || imageList.Count == 0) return;

            isAnimating = true;

            // 计算下一张图片的索引
            int nextIndex = (currentImageIndex + 1) % imageList.Count;

            try
            {
                // 设置要显示的下一张图片的源
                NextImage.Source = new BitmapImage(new Uri(imageList[nextIndex], UriKind.Relative));

                // 创建滑动动画
                Storyboard storyboard = CreateSlideStoryboard(true);

                // 动画完成后更新图片和重置位置
                storyboard.Completed += (s, _) =>
                {
                    currentImageIndex = nextIndex;
                    CurrentImage.Source = NextImage.Source;
                    ((TranslateTransform)CurrentImage.RenderTransform).X = 0;
                    ((TranslateTransform)NextImage.RenderTransform).X = 430;
                    isAnimating = false;
                };

                // 开始动画
                storyboard.Begin(this);
            }
            catch (Exception ex)
            {
                Console.WriteLine("切换图片时出错: " + ex.Message);
                isAnimating = false;
            }
        }
        #endregion

        private void PauseDownload(object sender, RoutedEventArgs e)
        {
            // Forwards to the last DownloadPage's download button handler.
            saveDownloadPage.BeginDownloadButtonDown(sender, e);
        }

        public void ShowDownloadState()
        {
            // Replaces the start button with the download button while a download runs.
            OpenGameButton.Visibility = Visibility.Hidden;
            DownloadButton.Visibility = Visibility.Visible;
        }

        public void CloseDownloadState()
        {
            // Restores the start button and refreshes its caption and the version label.
            OpenGameButton.Visibility = Visibility.Visible;
            DownloadButton.Visibility = Visibility.Hidden;

            RefreshInstallState();
        }

        private void UserCenterButtonDown(object sender, RoutedEventArgs e)
        {
            // A new UserButtonMenu is created on every click and handles the click itself.
            UserButtonMenu userButtonMenu = new UserButtonMenu(mainWindow);

            userButtonMenu.UserCenterButtonDown(sender, e);
        }

        // 鼠标进入按钮
        private void OnMouseEnterButton(object sender, MouseEventArgs e)
        {
            // Turns on the glow of the button caption while the pointer is over it.
            TextShadowEffect.BlurRadius = 30;
        }

        // 鼠标离开按钮
        private void OnMouseLeaveButton(object sender, MouseEventArgs e)
        {
            TextShadowEffect.BlurRadius = 0;
        }

        /// <summary>
        /// Values for the nShowCmd argument of ShellExecute.
        /// </summary>
        public enum ShowWindowCommands : int
        {
            /// <summary>
            /// Hides the window and activates another window.
            /// </summary>
            SW_HIDE = 0,
        }

        /// <summary>
        /// Win32 ShellExecute from shell32, imported with Unicode strings.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
    }

    // 新闻条目：上下两行各自的标题、日期和链接
    public struct NewsItem
    {
        public string Title { get; set; }
        public string Time { get; set; }
        public string Url { get; set; }
        public string Title2 { get; set; }
        public string Time2 { get; set; }
        public string Url2 { get; set; }
    }
}
