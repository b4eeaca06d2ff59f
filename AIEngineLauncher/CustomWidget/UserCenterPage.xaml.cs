/*
 * User control defined wholly in XAML; its code only loads the markup in the constructor.
 */
using System.Windows.Controls;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// UserCenterPage.xaml 的交互逻辑
    /// </summary>
    public partial class UserCenterPage : System.Windows.Controls.UserControl
    {
        public UserCenterPage()
        {
            InitializeComponent();
        }
    }
}
