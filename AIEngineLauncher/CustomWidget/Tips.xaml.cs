/*
 * Tip panel that is removed through the MainWindow passed to its constructor when its close button
 * is clicked.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// Tips.xaml 的交互逻辑
    /// </summary>
    public partial class Tips : System.Windows.Controls.UserControl
    {
        MainWindow window;
        public Tips(MainWindow mainWindow)
        {
            InitializeComponent();
            window = mainWindow;
        }
        private void CloseButtonDown(object sender, RoutedEventArgs e)
        {
            Trace.WriteLine("CloseButtonDown");
            // Relies on the window set in the constructor; the MainWindow does the actual removal.
            window.ClearTipsWindow();
        }
    }
}
