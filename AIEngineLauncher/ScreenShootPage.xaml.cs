/*
 * A user control whose constructor only loads its XAML layout, with no other code-behind.
 */
using System.Windows;
using System.Windows.Controls;
using AIEngineLauncher.ApiFunction;
using Microsoft.Win32;
using System.IO.Compression;

namespace AIEngineLauncher;
public partial class ScreenShootPage : UserControl
{
    public ScreenShootPage()
    {
        this.InitializeComponent();
    }
}
