/*
 * Hosts a clickable item that opens the address held in Suburl through the system shell, normally
 * in the default browser.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AIEngineLauncher.CustomWidget
{
    public partial class SubScriptPage : System.Windows.Controls.UserControl
    {
        public string Suburl { get; set; }
        public SubScriptPage()
        {
            InitializeComponent();
        }
        private void MouseDownFunc(object sender, MouseButtonEventArgs e)
        {
            Trace.WriteLine("点击");
            // Suburl must be set before a click; a null or unusable value makes Process.Start
            // throw, and the exception is only written to the console.
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = Suburl,
                    UseShellExecute = true // 使用shell执行浏览器打开链接
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
