/*
 * Shows an image and a caption fixed at construction; imagePath must be a valid relative URI, or
 * the Uri constructor throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// QRCodeControl.xaml 的交互逻辑
    /// </summary>
    public partial class QRCodeControl : UserControl
    {
        public QRCodeControl(string imagePath, string text)
        {
            InitializeComponent();
            ControlImage.Source = new BitmapImage(new Uri(imagePath, UriKind.Relative));
            ControlTextBlock.Text = text;
        }
    }
}
