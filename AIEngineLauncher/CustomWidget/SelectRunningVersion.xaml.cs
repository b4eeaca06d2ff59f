/*
 * Lets the user pick the local or cloud edition. Each button sets mainPage.localVer, refreshes the
 * install state for that edition, swaps the window background to that edition's image and closes
 * the user menu.
 */
using System.Windows;
using System.Windows.Controls;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// SelectRunningVersion.xaml 的交互逻辑
    /// </summary>
    public partial class SelectRunningVersion : UserControl
    {
        public Mainpage mainPage { get; set; }
        public MainWindow mainWindow{ get; set; }

        public SelectRunningVersion(Mainpage outMainPage, MainWindow outMainWindow)
        {
            // Both references are stored before InitializeComponent, so they are in place for any
            // handler the markup wires up.
            mainPage = outMainPage;
            mainWindow = outMainWindow;
            InitializeComponent();
        }

        /// <summary>
        /// localVer must be set before RefreshInstallState so the refresh reads the newly chosen
        /// edition.
        /// </summary>
        private void ClickLocalVerButton(object sender, RoutedEventArgs e)
        {
            mainPage.localVer = true;
            mainPage.RefreshInstallState();
            mainWindow.ChangeBackgroundImage("pack://application:,,,/Source/Image/BackgroundLocal.png");
            mainWindow.CloseUserMenu();
        }

        private void ClickCloudVerButton(object sender, RoutedEventArgs e)
        {
            // Mirrors the local button, with localVer false and the cloud background.
            mainPage.localVer = false;
            mainPage.RefreshInstallState();
            mainWindow.ChangeBackgroundImage("pack://application:,,,/Source/Image/BackGroundCloud.png");
            mainWindow.CloseUserMenu();
        }
    }
}
