using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AIEngineLauncher.ApiFunction;
using AIEngineLauncher.CustomWidget;
using Nakama;
using Newtonsoft.Json.Linq;

namespace AIEngineLauncher
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Role flags from the user_info RPC. They choose the mirror download host and are cleared
        /// on logout.
        /// </summary>
        public bool isStudent;
        public bool isTeacher;
        public bool isCreator;
        public long MyQuotaTok;
        public bool IsLogin;
        public Nakama.ISession? nakamaSession;
        public Userinfo userinfo;
        public bool Downloading;
        /// <summary>
        /// Null or true means the exit button closes the window; only false minimizes it.
        /// </summary>
        public bool? CloseWindow;

        public string VersionType => GetConfigValue("VersionType")!;
        /// <summary>
        /// HTTP Basic value with the server key as user and an empty password: key "abc" gives
        /// "abc:", then "YWJjOg==".
        /// </summary>
        public string Nakama_Basic => Convert.ToBase64String(Encoding.UTF8.GetBytes(GetConfigValue("ServerKey") + ":"));
        public string Web_AiUrl => GetConfigValue("Web_AiUrl")!;

        private static readonly HttpClient httpClient = new HttpClient();
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };
        private readonly Nakama.Client nakamaClient;
        private readonly Mainpage mainPage;
        private bool? isForeignNetwork;

        public MainWindow()
        {
            InitializeComponent();
            // int.Parse throws when ServerPort is missing or not a number, so the window cannot be
            // built without it.
            nakamaClient = new Nakama.Client(GetConfigValue("ServerScheme"), GetConfigValue("ServerHost"), int.Parse(GetConfigValue("ServerPort")!), GetConfigValue("ServerKey"));

            var closeWindow = GetConfigValue("CloseWindow");
            // A missing or empty CloseWindow counts as true.
            CloseWindow = string.IsNullOrEmpty(closeWindow) || closeWindow.ToLower() == "true";

            mainPage = new Mainpage(this);
            MainPageHost.Content = mainPage;
            ChangeBackgroundImage(mainPage.localVer ? "pack://application:,,,/Source/Image/BackgroundLocal.png" : "pack://application:,,,/Source/Image/BackGroundCloud.png");
            TipsHost.Content = new Tips(this);
        }

        #region 配置文件

        /// <summary>
        /// Returns null for a missing key.
        /// </summary>
        public string? GetConfigValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Adds the key or updates its value, then saves the exe's config at once.
        /// </summary>
        public void AddConfigItem(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (config.AppSettings.Settings[key] == null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            else
            {
                config.AppSettings.Settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Modified);
            // Drops the cached section, so the next GetConfigValue returns the value just saved.
            ConfigurationManager.RefreshSection("appSettings");
        }

        #endregion

        #region 网络

        /// <summary>
        /// Synchronous: the caller waits for the reply. A network failure throws
        /// HttpRequestException.
        /// </summary>
        public string SendPostRequest(string url, JObject json, string token, string type)
        {
            string baseUrl = $"{GetConfigValue("ServerScheme")}://{GetConfigValue("ServerHost")}:{GetConfigValue("ServerPort")}";
            using var request = new HttpRequestMessage(HttpMethod.Post, baseUrl + url)
            {
                Content = new StringContent(json.ToString(), Encoding.UTF8, "application/json")
            };
            request.Headers.Authorization = new AuthenticationHeaderValue(type, token);
            using HttpResponseMessage response = httpClient.Send(request);
            // The body is read whatever the status code, so an error status does not throw here.
            using var reader = new StreamReader(response.Content.ReadAsStream());
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Worked out on the first call and kept: true when ForeignProbeUrl is reached directly.
        /// </summary>
        public bool IsForeignNetwork()
        {
            // Task.Run keeps the async probe off the caller's context, so blocking on Result does
            // not wait on a thread that is itself blocked.
            isForeignNetwork ??= Task.Run(() => NetworkDiagnoser.GetRouteAsync(GetConfigValue("ForeignProbeUrl")!)).Result == NetworkRoute.Direct;
            return isForeignNetwork.Value;
        }

        #endregion

        #region 登录

        public void OpenLoginPage()
        {
            LoginMessageText.Text = "";
            LoginPanel.Visibility = Visibility.Visible;
        }

        private void CloseLoginPanelButtonDown(object sender, RoutedEventArgs e)
        {
            LoginPanel.Visibility = Visibility.Collapsed;
        }

        private async void LoginButtonDown(object sender, RoutedEventArgs e)
        {
            string account = AccountTextBox.Text;
            string password = PasswordBox.Password;
            try
            {
                // With create set to false, only existing accounts can sign in.
                ISession session = await nakamaClient.AuthenticateEmailAsync(account, password, create: false);
                IApiRpc info = await nakamaClient.RpcAsync(session, "user_info");
                JsonData jsonData = JsonSerializer.Deserialize<JsonData>(info.Payload, jsonOptions);
                userinfo = JsonSerializer.Deserialize<Userinfo>(jsonData.data, jsonOptions);
                // Roles match by substring, case-insensitively, and missing roles give none.
                string roles = (userinfo.roles ?? "").ToLower();
                isStudent = roles.Contains("student");
                isTeacher = roles.Contains("teacher");
                isCreator = roles.Contains("creator");
                nakamaSession = session;
                mainPage.GetInfos(account, password, session);

                IApiRpc quota = await nakamaClient.RpcAsync(session, "user_quota");
                mainPage.ShowEnergyCount(quota.Payload);
            }
            catch (Exception ex)
            {
                // Any failed step shows its message and leaves IsLogin false.
                Trace.WriteLine("登录失败: " + ex.Message);
                LoginMessageText.Text = ex.Message;
                return;
            }

            IsLogin = true;
            LoginPanel.Visibility = Visibility.Collapsed;
            // Compared case-insensitively; only "true" starts the game after login.
            if (string.Equals(GetConfigValue("AutoOpen"), "true", StringComparison.OrdinalIgnoreCase))
            {
                mainPage.ShowTaskError(mainPage.OpenGameButtonDownFunc());
            }
        }

        /// <summary>
        /// Undoes the state a login sets.
        /// </summary>
        public void QuitLoginFunc()
        {
            IsLogin = false;
            nakamaSession = null;
            userinfo = new Userinfo();
            isStudent = false;
            isTeacher = false;
            isCreator = false;
            MyQuotaTok = 0;
            mainPage.EnergyCountTextBlock.Text = "0";
        }

        #endregion

        #region 界面

        public void CloseUserMenu()
        {
            UserMenuHost.Content = null;
            mainPage.SelectRunVerControl.Content = null;
        }

        public void ChangeBackgroundImage(string uri)
        {
            BackgroundImageBrush.ImageSource = new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
        }

        public void ClearTipsWindow()
        {
            TipsHost.Content = null;
        }

        public void SaveSettingJson()
        {
            if (mainPage.contentControl.Content is UserSettingsMain userSettings)
            {
                userSettings.SaveJsonStringFile();
            }
        }

        private void UserButtonDown(object sender, RoutedEventArgs e)
        {
            if (!IsLogin)
            {
                OpenLoginPage();
                return;
            }
            UserMenuHost.Content = new UserButtonMenu(this);
        }

        private void VersionButtonDown(object sender, RoutedEventArgs e)
        {
            PageHost.Content = null;
            mainPage.SelectRunVerControl.Content = new SelectRunningVersion(mainPage, this);
        }

        private void LauncherSettingsButtonDown(object sender, RoutedEventArgs e)
        {
            PageHost.Content = null;
            mainPage.contentControl.Content = new LauncherSettings(mainPage);
        }

        private void HomePageButtonDown(object sender, RoutedEventArgs e)
        {
            PageHost.Content = null;
        }

        private void SubscribePageButtonDown(object sender, RoutedEventArgs e)
        {
            PageHost.Content = new SubscribeWebPage();
        }

        private void ScreenShootPageButtonDown(object sender, RoutedEventArgs e)
        {
            PageHost.Content = new ScreenShootPage();
        }

        private void UserCenterPageButtonDown(object sender, RoutedEventArgs e)
        {
            PageHost.Content = new UserCenterPage();
        }

        private void CustomerServiceButtonDown(object sender, RoutedEventArgs e)
        {
            var customerService = new CustomerService();
            customerService.QRCodePanel.Children.Add(new QRCodeControl("/Source/Image/QRCode_Service.png", "扫码添加客服"));
            customerService.QRCodePanel.Children.Add(new QRCodeWithUrlControl("/Source/Image/QRCode_Web.png", "扫码访问官网", "打开官网", Web_AiUrl));
            PageHost.Content = customerService;
        }

        private void MorePageButtonDown(object sender, RoutedEventArgs e)
        {
            var editingPage = new EditingPage();
            editingPage.SetPageName("更多");
            PageHost.Content = editingPage;
        }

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
            // While downloading, exiting needs confirmation, and declining leaves the window as it
            // is.
            if (Downloading && MessageBox.Show("正在下载，确定要退出吗？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            if (CloseWindow != false)
            {
                this.Close();
            }
            else
            {
                this.WindowState = WindowState.Minimized;
            }
        }

        #endregion

        /// <summary>
        /// 启动器自更新：有新版本时写下最新的下载地址，启动更新程序并退出
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkVersion = new CheckVersion();
                await checkVersion.CheckVersionFunction("launcher", GetConfigValue("LauncherVer")!, this);
                if (!checkVersion.needUpdata)
                {
                    return;
                }
                // Only the newest entry is used, so intermediate versions are skipped. An empty
                // queue throws here and is logged below.
                versionUrl newest = checkVersion.updataUrlQueue.Last();
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // UpdataUrl.txt hands the address to the updater, so it is written before the
                // updater starts. LauncherVer is saved at the same point, before the update has
                // run.
                File.WriteAllText(Path.Combine(baseDirectory, "UpdataUrl.txt"), newest.url);
                AddConfigItem("LauncherVer", newest.version);
                Process.Start(Path.Combine(baseDirectory, "LauncherUpdata", "LauncherUpdata.exe"));
                this.Close();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("启动器更新检查失败: " + ex.Message);
            }
        }
    }
}
