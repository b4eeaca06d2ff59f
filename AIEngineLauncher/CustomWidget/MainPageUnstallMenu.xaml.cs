/*
 * Provides menu actions for the program edition chosen by mainPage.localVer: uninstall it, show
 * its folder in Explorer, or open the client settings page. Each action finds the MainWindow
 * hosting mainPage. It reads the install root from config key "FilePath" when localVer is true and
 * "C_FilePath" otherwise, and uses folder "AI数智课堂" or "AI数智课堂_C" under it. mainPage must be set
 * before any button is used.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// MainPageUnstallMenu.xaml 的交互逻辑
    /// </summary>
    public partial class MainPageUnstallMenu : UserControl
    {
        public Mainpage mainPage { get; set; }
        private MainWindow mainWindow{ get; set; }

        public MainPageUnstallMenu()
        {
            InitializeComponent();
        }

        private void UnstallButtonDown(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("确认要卸载?", "注意", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                UninstallMainProgram();
            }
        }

        /// <summary>
        /// Deletes the edition folder, then clears its version entry ("Version" or "C_Version") and
        /// the page's version text. An empty root or a missing folder ends the call with no
        /// message.
        /// </summary>
        private void UninstallMainProgram()
        {
            var mainWindow = Window.GetWindow(mainPage) as MainWindow;
            string? installPath = mainWindow.GetConfigValue(mainPage.localVer ? "FilePath" : "C_FilePath");

            if (string.IsNullOrEmpty(installPath))
            {
                return;
            }

            string? fullName = System.IO.Path.Combine(installPath, mainPage.localVer? "AI数智课堂":"AI数智课堂_C");

            Trace.WriteLine(fullName);

            if (System.IO.Directory.Exists(fullName))
            {
                try
                {
                    // The delete is recursive and removes every file and subfolder; if it throws,
                    // the version entry and the version text are left unchanged.
                    System.IO.Directory.Delete(fullName, true);
                    mainWindow.AddConfigItem(mainPage.localVer ? "Version" : "C_Version", "");
                    mainPage.SetVersionText("");

                    MessageBox.Show("卸载完成", "", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch
                {
                    MessageBox.Show("卸载失败", "", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        private void OpenDirectorButtonDown(object sender, RoutedEventArgs e)
        {
            var mainWindow = Window.GetWindow(mainPage) as MainWindow;

            // Unlike uninstall, each failure here shows an error box instead of returning
            // silently.
            string installPath = mainWindow.GetConfigValue(mainPage.localVer ? "FilePath" : "C_FilePath");

            // 检查安装路径是否为空
            if (string.IsNullOrEmpty(installPath))
            {
                MessageBox.Show("目标路径未设置", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // 组合文件夹名
            string fullPath = System.IO.Path.Combine(installPath, mainPage.localVer ? "AI数智课堂" : "AI数智课堂_C");

            // 检查文件夹是否存在
            if (!System.IO.Directory.Exists(fullPath))
            {
                MessageBox.Show("目标文件夹不存在", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // 打开 Windows 资源文件夹管理器
            try
            {
                // The /select, switch opens the parent folder with the target highlighted instead
                // of opening the target itself.
                System.Diagnostics.Process.Start("explorer.exe", $"/select,\"{fullPath}\"");
            }
            catch (Exception ex)
            {
                MessageBox.Show("打开文件夹失败：" + ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OpenClientSettingsButtonDown(object sender, RoutedEventArgs e)
        {
            var mainWindow = Window.GetWindow(mainPage) as MainWindow;
            UserSettingsMain userSettingMain = new UserSettingsMain(mainWindow,mainPage);
            // Replaces whatever mainPage.contentControl shows with a new settings page built for
            // this window and page.
            mainPage.contentControl.Content = userSettingMain;
        }
    }
}
