/*
 * A settings panel that switches between system, view and speech option pages and keeps their
 * values in a JSON file under the client install folder. The constructor builds all three pages
 * once, shows the view page, and fills each page from the file. Page records the selected tab so
 * the tab buttons and hover handlers agree on highlighting. Saving collects values from the three
 * pages in turn, writes them, and then clears the panel through mainPage; closing clears it
 * without saving.
 */
using AIEngineLauncher;
using Newtonsoft.Json;
using Nakama;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using System.IO;
using System.Diagnostics;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// UserSettingsMain.xaml 的交互逻辑
    /// </summary>
    public partial class UserSettingsMain : UserControl
    {
        /// <summary>
        /// 1:视图
        /// </summary>
        private int Page = -1;

        /// <summary>
        /// Each page is created once and reused, so switching tabs keeps any unsaved edits on the
        /// other pages.
        /// </summary>
        private SystemSettingsOptions systemSettingsPage;
        private ViewSettingsOptions viewSettingsPage;
        private SpeechSettingsOptions speechSettingsPage;

        public MainWindow window { get; set; }
        public Mainpage mainPage { get; set; }

        public UserSettingsMain(MainWindow mainWindow, Mainpage outMainPage)
        {
            InitializeComponent(); 

            window = mainWindow;
            mainPage = outMainPage;
            //创建系统设置页面
            systemSettingsPage = new SystemSettingsOptions(mainWindow);
            //创建视频设置页面
            viewSettingsPage = new ViewSettingsOptions(mainWindow);
            //创建语音设置页面
            speechSettingsPage = new SpeechSettingsOptions(mainWindow);
            // View is the first tab shown, and Page must match it so hover leaves its white
            // highlight alone.
            Page = 1;
            SystemButton.Background = Brushes.Transparent;
            ViewButton.Background = Brushes.White;
            SpeechButton.Background = Brushes.Transparent;
           
            SettingsOptionUserControl.Content = viewSettingsPage;

            // 读取用户设置的json文件并赋值给各设置页面
            ReloadSettingsInfo();
        }

        public void ReloadSettingsInfo()
        {

            // Each page gets its own freshly loaded UserSettingInfo, so the file is read three
            // times. When the file is absent, the first call creates it with defaults and the next
            // two read that back.
            systemSettingsPage.SetCurrentSettingsLevel(LoadSettingJsonToStruct());
            viewSettingsPage.SetCurrentSettingsLevel(LoadSettingJsonToStruct());
            speechSettingsPage.SetCurrentSettingsLevel(LoadSettingJsonToStruct());
        }

        #region 按钮控件按钮

        private void SystemSettingsButtonDown(object sender, RoutedEventArgs e)
        {
            // 0 is system, 1 is view, 2 is speech; the hover handlers compare against these
            // numbers.
            Page = 0;
            ViewButton.Background = Brushes.Transparent;
            SystemButton.Background = Brushes.White;
            SpeechButton.Background = Brushes.Transparent;
            SettingsOptionUserControl.Content = systemSettingsPage;

        }


        private void SpeechSettingsButtonDown(object sender, RoutedEventArgs e)
        {
            Page = 2;
            ViewButton.Background = Brushes.Transparent;
            SystemButton.Background = Brushes.Transparent;
            SpeechButton.Background = Brushes.White;
            SettingsOptionUserControl.Content = speechSettingsPage;
        }

        private void ViewSettingsButtonDown(object sender, RoutedEventArgs e)
        {
            Page = 1;
            SystemButton.Background = Brushes.Transparent;
            ViewButton.Background = Brushes.White;
            SpeechButton.Background = Brushes.Transparent;
            SettingsOptionUserControl.Content = viewSettingsPage;

        }

        #endregion


        #region 按钮鼠标交互逻辑
        /// <summary>
        /// Hover effects skip the selected page so its highlight is not dimmed or cleared. Each gets a
        /// new brush: the Brushes the buttons hold are frozen and their Opacity can't be set.
        /// </summary>
        private void SystemSettingsButtonEnter(object sender, MouseEventArgs e)
        {
            if (Page == 0)
                return;
            SystemButton.Background = new SolidColorBrush(Colors.White) { Opacity = 0.5 };
        }

        private void SystemSettingsButtonLeave(object sender, MouseEventArgs e)
        {
            if (Page == 0)
                return;
            SystemButton.Background = new SolidColorBrush(Colors.White) { Opacity = 0.0 };
        }
        private void ViewSettingsButtonEnter(object sender, MouseEventArgs e)
        {
            if (Page == 1)
                return;
            ViewButton.Background = new SolidColorBrush(Colors.White) { Opacity = 0.5 };
        }

        private void ViewSettingsButtonLeave(object sender, MouseEventArgs e)
        {
            if (Page == 1)
                return;
            ViewButton.Background = new SolidColorBrush(Colors.White) { Opacity = 0.0 };
        }
        #endregion

        /// <summary>
        /// 将UserSettingInfo序列化为Json字符串返回
        /// </summary>
        public string SerializeUserSettingToJson(UserSettingInfo userSettingInfo)
        {
            return JsonConvert.SerializeObject(userSettingInfo);
        }

        public void ExitUserSettingPage()
        {
            // Clearing the host's content removes this panel from view; nothing is saved here.
            mainPage.contentControl.Content = null;
        }

        public UserSettingInfo LoadSettingJsonToStruct()
        {
            try
            {
                // 获取 FilePath 配置项
                string installPath = mainPage.localVer ? window.GetConfigValue("FilePath") : window.GetConfigValue("C_FilePath");
                string logsPath = "F:\\Server\\AI数智课堂\\CLient\\T\\Saved\\Logs";

                // A null or empty install path gives default settings without touching the disk.
                if (!string.IsNullOrEmpty(installPath))
                {
                    // localVer picks both the config key and the folder: FilePath with the plain
                    // folder, otherwise C_FilePath with the _C folder.
                    string logsSubPath = mainPage.localVer ? "\\AI数智课堂\\CLient\\T\\Saved\\Logs" : "\\AI数智课堂_C\\CLient\\T\\Saved\\Logs";
                    logsPath = installPath + logsSubPath;
                }
                else
                {
                    return new UserSettingInfo();
                }

                string filePath = Path.Combine(logsPath, "SettingInfo.json");

                // 如果目录不存在，创建目录
                if (!Directory.Exists(logsPath))
                {
                    // Creating the directory first lets the default file below be written on a
                    // fresh install.
                    Directory.CreateDirectory(logsPath);
                }
                // 检查文件是否存在
                if (!File.Exists(filePath))
                {
                    // A missing file is written with default values, indented, so later loads read
                    // the same defaults back.
                    var newSettings = new UserSettingInfo();

                    // 生成 JSON 字符串
                    string jsonString = JsonConvert.SerializeObject(newSettings, Formatting.Indented);

                    // 保存到文件
                    File.WriteAllText(filePath, jsonString);

                    // 返回默认设置
                    return newSettings;
                }

                // 读取文件内容

                return JsonConvert.DeserializeObject<UserSettingInfo>(File.ReadAllText(filePath));
            }
            catch (Exception e)
            {
                // Any read, write or JSON error is shown to the user and defaults are returned, so
                // each page still gets a value.
                MessageBox.Show($"加载设置文件时出错：{e.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);

                return new UserSettingInfo(); // 返回默认设置
            }
        }

        /// <summary>
        /// 将当前各个设置项的状态以struct形式保存为json文件
        /// </summary>
        public void SaveJsonStringFile()
        {
            //获取当前用户选择的等级 写入json
            string installPath = mainPage.localVer ? window.GetConfigValue("FilePath") : window.GetConfigValue("C_FilePath");
            // Only a null path stops the save here; errors further on are caught below.
            if (installPath == null) return;

            Trace.WriteLine("SaveJsonStringFilestr---" + installPath);

            string folderName = mainPage.localVer ? "AI数智课堂" : "AI数智课堂_C";

            Trace.WriteLine("SaveJsonStringFileDirName---" + folderName);

            // 构造完整路径
            string dirPath = Path.Combine(installPath, folderName, "Client", "T", "Saved", "Logs");
            Trace.WriteLine("SaveJsonStringFiledirPath---" + dirPath);
            // For example, install path D:\Apps with localVer true gives
            // D:\Apps\AI数智课堂\Client\T\Saved\Logs\SettingInfo.json.
            string filePath = Path.Combine(dirPath, "SettingInfo.json");
            Trace.WriteLine("SaveJsonStringFilefileName---" + filePath);
            try
            {
                // 如果目录不存在，创建目录
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                // Starts from defaults and passes the value through each page in turn. Each getter
                // returns the updated value, which must be assigned back for its changes to carry
                // forward.
                UserSettingInfo userSettingInfo = new UserSettingInfo();
                userSettingInfo = systemSettingsPage.GetSystemOptionLevel(userSettingInfo);
                userSettingInfo = viewSettingsPage.GetViewOptionLevel(userSettingInfo);
                userSettingInfo = speechSettingsPage.GetSpeechOptionLevel(userSettingInfo);

                // Records which install variant the file belongs to: 0 when localVer is set, 1
                // otherwise.
                userSettingInfo.CloudVersion = mainPage.localVer ? 0 : 1;

                // Written unindented, unlike the default file created on load; the JSON parser
                // reads both the same way.
                string jsonString = SerializeUserSettingToJson(userSettingInfo);

                File.WriteAllText(filePath, jsonString);
            }
            catch (Exception e)
            {
                MessageBox.Show($"保存设置时出错：{e.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);

            }
        }

        #region 底部按钮

        private void CloseUserSettingPage(object sender, RoutedEventArgs e)
        {
            ExitUserSettingPage();
        }


        private void SaveSetOptions(object sender, RoutedEventArgs e)
        {
            // Save runs before the panel is cleared. If the save fails, the error box is shown and
            // the panel still closes.
            SaveJsonStringFile();
            ExitUserSettingPage();
        }

        #endregion
    }
}
