/*
 * Shows one clickable news row: SetNewInfo fills the title and date and binds a link, and a click
 * opens that link with the default handler. The string "null" marks a row with no link.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// NewsOptions.xaml 的交互逻辑
    /// </summary>
    public partial class NewsOptions : UserControl
    {
        public string BindUrl = "null";

        public NewsOptions()
        {
            InitializeComponent();
        }

        private void ClickNews(object sender, RoutedEventArgs e)
        {
            Trace.WriteLine("Has Clicked In News Framebuffer");
            if (BindUrl != "null")
            {
                // Only absolute http or https addresses are opened; anything else, such as a
                // relative path or a file URI, is traced and ignored.
                if (!Uri.TryCreate(BindUrl, UriKind.Absolute, out Uri? uri) ||
                    (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    Trace.WriteLine("Unsupported news url: " + BindUrl);
                    return;
                }

                try
                {
                    var startInfo = new ProcessStartInfo
                    {
                        FileName = uri.AbsoluteUri,
                        UseShellExecute = true // 必须为 true，用于打开链接
                    };
                    Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Url may be "null" to disable clicks, as MainPageNewsWidget does when it blanks rows.
        /// </summary>
        public void SetNewInfo(string Title,string Date,string Url)
        {
            NewsTitle.Text = Title;
            DateInfo.Text = Date;
            BindUrl = Url;
        }
    }
}
