/*
 * A user control that loads its XAML and lets callers set the displayed page name.
 */
using System.Windows.Controls;
namespace AIEngineLauncher.CustomWidget;

public partial class EditingPage : UserControl
{
    public EditingPage()
    {
        this.InitializeComponent();
    }

    public void SetPageName(String pageName)
    {
        this.PageName.Text = pageName;
    }
}
