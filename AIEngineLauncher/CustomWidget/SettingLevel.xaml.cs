/*
 * Provides a cyclic selector that shows one string of strArray and keeps its position in
 * LevelIndex. The arrow buttons step the index with wrap-around and call SetLevelText.
 * SetLevelText updates the label and, once mainWindow is set, saves the settings through it. The
 * hover handlers only swap the arrow images.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// SettingLevel.xaml 的交互逻辑
    /// </summary>
    public partial class SettingLevel : UserControl
    {
        private string[] strArray = new string[] { "元素1" , "元素2", "元素3" };

        public int LevelIndex = 0;

        public MainWindow mainWindow = null;

        public SettingLevel()
        {
            InitializeComponent();
            SetLevelText();
        }

        /// <summary>
        /// Restores a saved position without saving. Indexes outside 1..Length-1 are ignored,
        /// including 0, which leaves the current index in place.
        /// </summary>
        public void SetLoadedLevel(int index)
        {
            if(index<=0||index>=strArray.Length)
            {
                return;
            }
            LevelString.Text = strArray[index];
            LevelIndex = index;
        }

        /// <summary>
        /// LevelIndex is not reset, so the new array must be longer than the current index before
        /// SetLevelText reads it.
        /// </summary>
        public void SetArrayContent(string[] strings)
        {
            strArray = strings;
        }

        public void SetLevelText()
        {
            LevelString.Text = strArray[LevelIndex];

            // The constructor calls this while mainWindow is still null, so building the control
            // saves nothing.
            if(mainWindow!=null)
            {
                mainWindow.SaveSettingJson();
            }
        }

        private void LeftButtonDown(object sender, RoutedEventArgs e)
        {
            // With three items, going left from 0 wraps to 2, and going right from 2 wraps to 0.
            if (LevelIndex <= 0)
            {
                LevelIndex = strArray.Length - 1;
            }
            else
            {
                LevelIndex--;
            }

            SetLevelText();
        }

        private void RightButtonDown(object sender, RoutedEventArgs e)
        {
            if (LevelIndex < (strArray.Length - 1))
            {
                LevelIndex++;
            }
            else
            {
                LevelIndex = 0;
            }

            SetLevelText();
        }

        private void LeftButton_MouseEnter(object sender, MouseEventArgs e)
        {
            LeftButtonImage.Source = new BitmapImage(new Uri(@"/Source/Image/Y_Arrow.png", UriKind.Relative));
        }

        private void LeftButton_MouseLeave(object sender, MouseEventArgs e)
        {
            LeftButtonImage.Source = new BitmapImage(new Uri(@"/Source/Image/Arrow.png", UriKind.Relative));
        }

        private void RightButton_MouseEnter(object sender, MouseEventArgs e)
        {
            RightButtonImage.Source = new BitmapImage(new Uri(@"/Source/Image/Y_Arrow_R.png", UriKind.Relative));
        }

        private void RightButton_MouseLeave(object sender, MouseEventArgs e)
        {
            RightButtonImage.Source = new BitmapImage(new Uri(@"/Source/Image/Arrow_R.png", UriKind.Relative));
        }
    }
}
