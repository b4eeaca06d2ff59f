/*
 * User menu that shows the signed-in nickname and offers two actions: opening the user's web page
 * in the browser, and logging out. Both handlers close the menu through MainWindow after acting,
 * and all of the menu's state comes from the MainWindow passed to the constructor.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// UserButtonMenu.xaml 的交互逻辑
    /// </summary>
    public partial class UserButtonMenu : System.Windows.Controls.UserControl
    {
        public MainWindow mainWindow;
        public UserButtonMenu(MainWindow outMainWindow)
        {
            InitializeComponent();
            mainWindow = outMainWindow;
            Trace.WriteLine(mainWindow.userinfo.nickname);
            // With a null or empty nickname the text block keeps whatever its XAML sets;
            // mainWindow.userinfo must already exist here.
            if (!String.IsNullOrEmpty(mainWindow.userinfo.nickname))
            {
                Trace.WriteLine("设置··" +  mainWindow.userinfo.nickname);
                UserNameTextBlock.Text = mainWindow.userinfo.nickname;

            }
        }
        public void UserCenterButtonDown(object sender, RoutedEventArgs e)
        {
            if (!mainWindow.IsLogin) return;
            // The address carries the user id and the auth and refresh tokens of nakamaSession as
            // query parameters, so nakamaSession must be non-null whenever IsLogin is true.
            string url = $"{mainWindow.Web_AiUrl}/my?id={mainWindow.userinfo.id}&token={mainWindow.nakamaSession.AuthToken}&refresh_token={mainWindow.nakamaSession.RefreshToken}";

            if (mainWindow.IsLogin)
            {
                try
                {
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = url,
                        UseShellExecute = true // 使用shell执行浏览器打开链接
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
        private void UserNameButtondown(object sender, RoutedEventArgs e)
        {
            UserCenterButtonDown(sender, e);
            mainWindow.CloseUserMenu();
        }
        private void QuitLoginButtonDown(object sender, RoutedEventArgs e)
        {
            // Logout runs before the menu closes.
            mainWindow.QuitLoginFunc();
            mainWindow.CloseUserMenu();

        }
    }
}
