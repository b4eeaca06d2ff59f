/*
 * A user control whose code-behind only loads its XAML content in the constructor.
 */
namespace AIEngineLauncher.CustomWidget;

    /// <summary>
    /// CustomerService.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerService : System.Windows.Controls.UserControl
    {
        public CustomerService()
        {
            InitializeComponent();
        }
    }
