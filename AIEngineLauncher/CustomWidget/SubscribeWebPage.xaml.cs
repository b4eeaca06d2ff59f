/*
 * Plain user control whose content comes entirely from its XAML; the constructor only loads that
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// SubscribeWebPage.xaml 的交互逻辑
    /// </summary>
    public partial class SubscribeWebPage : System.Windows.Controls.UserControl
    {

        public SubscribeWebPage()
        {
            InitializeComponent();
        }
    }
}
