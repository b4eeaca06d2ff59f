/*
 * A settings page that loads the startup, auto-open and close-behaviour options into its controls
 * and writes them back to the main window's configuration on save. Startup state comes from
 * StartupManager, and the other two options come from config values compared case-insensitively
 * with "true". SaveSetOptions stores all three as bool text and closes the page through the
 * Mainpage. The startup checkbox handlers call StartupManager right away, whether or not the page
 * is saved.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AIEngineLauncher.ApiFunction;
using Trace = System.Diagnostics.Trace;
using UserControl = System.Windows.Controls.UserControl;

namespace AIEngineLauncher.CustomWidget;
public partial class LauncherSettings : UserControl
{
    private Mainpage? mainPage;
    private MainWindow? mainWindow;
    public LauncherSettings(Mainpage outMainPage)
    {
        this.InitializeComponent();
        this.mainPage = outMainPage;
        mainWindow = (System.Windows.Window.GetWindow(mainPage) as MainWindow);

        // 读取当前开机启动设置状态
        bool isStartupEnabled = StartupManager.IsStartupEnabled();
        ShellWithSystemButton.IsChecked = isStartupEnabled;

        // 读取打开启动器就自动打开游戏设置状态
        var isAutoOpen = mainWindow!.GetConfigValue("AutoOpen");
        // 更新启动器版本
        LauncherVersionText.Text = "启动器版本: " + mainWindow!.GetConfigValue("LauncherVer");
        if (!string.IsNullOrEmpty(isAutoOpen))
        {
            isAutoOpen = isAutoOpen.ToLower();
            AutoOpenButton.IsChecked = isAutoOpen == "true";
        }
        else
        {
            AutoOpenButton.IsChecked = false;
        }

        var closeWindow = mainWindow!.GetConfigValue("CloseWindow");
        if (!string.IsNullOrEmpty(closeWindow))
        {
            closeWindow = closeWindow.ToLower();
            mainWindow!.CloseWindow = closeWindow == "true";
        }
        else
        {
            // A missing CloseWindow value defaults to closing the window, and this default is
            // pushed to mainWindow before the radio buttons mirror it.
            mainWindow!.CloseWindow = true;
        }
        // 当前选择配置
        ExitRadioButton.IsChecked = mainWindow.CloseWindow;
        MinimizeRadioButton.IsChecked = !mainWindow!.CloseWindow;
    }

    private void CloseLauncherSettingPage(object sender, RoutedEventArgs e)
    {
        mainPage?.ClearDownloadPage();
    }

    private void SaveSetOptions(object sender, RoutedEventArgs e)
    {
        mainWindow!.CloseWindow = ExitRadioButton.IsChecked;
        // bool.ToString writes True or False, which the constructor's lowercase comparison reads
        // back. An unset IsChecked writes an empty string, which is read back as the default.
        mainWindow!.AddConfigItem("CloseWindow", mainWindow!.CloseWindow.ToString());
        mainWindow!.AddConfigItem("AutoOpen", AutoOpenButton.IsChecked.ToString());
        mainWindow!.AddConfigItem("ShellWithSystem", ShellWithSystemButton.IsChecked.ToString());

        CloseLauncherSettingPage(sender, e);
    }

    /// <summary>
    /// Lets a label select its RadioButton: the TextBlock's Tag holds the button, and only a
    /// left-button press checks it.
    /// </summary>
    private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
    {
        try
        {
            // 通过 TextBlock 的 Tag 属性获取对应的 RadioButton
            if (sender is TextBlock textBlock && textBlock.Tag is RadioButton radioButton)
            {
                // 手动选中 RadioButton
                if (e.LeftButton == MouseButtonState.Pressed)
                    radioButton.IsChecked = true;
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine("RadioButton selection failed: " + ex.Message);
        }
    }

    // 开机自动运行启动器
    private void ChkStartWithWindows_Checked(object sender, RoutedEventArgs e)
    {
        // 勾选时设置开机启动
        StartupManager.SetStartup(true);
    }

    private void ChkStartWithWindows_Unchecked(object sender, RoutedEventArgs e)
    {
        // 取消勾选时移除开机启动
        StartupManager.SetStartup(false);
    }
}
