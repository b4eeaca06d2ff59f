/*
 * Shows an image, a caption and a link label, all set by the constructor, which also stores the
 * link target; GotoUrl opens that target when the link is used.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// QRCodeWithUrlControl.xaml 的交互逻辑
    /// </summary>
    public partial class QRCodeWithUrlControl : UserControl
    {
        private string BindUrlStr = "null";

        public QRCodeWithUrlControl(string imagePath, string text, string urlTitle, string urlStr)
        {
            InitializeComponent();
            BindUrlStr = urlStr;
            ControlImage.Source = new BitmapImage(new Uri(imagePath, UriKind.Relative));
            ControlTextBlock.Text = text;
            UrlTextBlock.Text = urlTitle;
        }

        private void GotoUrl(object sender, RoutedEventArgs e)
        {
            try
            {
                // The stored string goes to the shell as given, so the system picks the program
                // from its form; a failure is only written to the console.
                var psi = new ProcessStartInfo
                {
                    FileName = BindUrlStr, 
                    UseShellExecute = true  // 必须设置为 true 才能通过系统默认浏览器打开
                };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
