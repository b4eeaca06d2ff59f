/*
 * Shows one settings row: a label bound through the Text dependency property, a SettingLevel
 * selector named Level, and a description string. Hovering turns the row white and passes
 * settingContent to whichever of the three settings pages was assigned. Leaving the row restores a
 * transparent background.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// SettingOption.xaml 的交互逻辑
    /// </summary>
    public partial class SettingOption : UserControl
    {
        // 定义依赖属性
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(SettingOption), new PropertyMetadata(null));

        // 属性包装器
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// This text is shown on hover; it is set through SetContentStr and stays null until then.
        /// </summary>
        public string settingContent;

        /// <summary>
        /// These references are public and are not set in this class; hovering the option shows
        /// settingContent on the page that set one.
        /// </summary>
        public ViewSettingsOptions viewSet;

        public SystemSettingsOptions SystemSet;

        public SpeechSettingsOptions SpeechSet;


        public SettingOption()
        {
            InitializeComponent();
        }

        // 用于设置Level的数量与Level的内容
        public void SetLevelStr(string[] strings)
        {
            // Refreshing the label right away also saves settings if Level already has a
            // mainWindow.
            Level.SetArrayContent(strings);
            Level.SetLevelText();
        }

        public void SetContentStr(string contentStr)
        {
            settingContent = contentStr;
        }

        public int GetOptionLevel()
        {
            // Returns a zero-based position in the array given to SetLevelStr.
            return Level.LevelIndex;
        }

        private void MouseEnterBorder(object sender, MouseEventArgs e)
        {
            OptionBorder.Background = Brushes.White;
            // Page references that were never set are skipped, so one option type can serve any of
            // the three pages.
            viewSet?.SetTextContent(settingContent);
            SystemSet?.SetTextContent(settingContent);
            SpeechSet?.SetTextContent(settingContent);
        }
        
        private void MouseLeaveBorder(object sender, MouseEventArgs e)
        {
            OptionBorder.Background = Brushes.Transparent;
        }
    }
}
