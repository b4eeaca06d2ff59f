/*
 * Builds five labelled option rows for system settings and moves their selections to and from a
 * UserSettingInfo. The constructor must run first, so that each row has its labels, the main
 * window and a back-reference. GetSystemOptionLevel then copies each row's selected index into the
 * matching field, and SetCurrentSettingsLevel pushes saved indexes back into the rows. Unlike the
 * speech panel, no value is converted here: every field holds the raw index.
 */
using System.Windows.Controls;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// SystemSettingsOptions.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingsOptions : System.Windows.Controls.UserControl
    {
        public MainWindow window;
        /// <summary>
        /// Same pattern as the speech panel: the stored values are indexes into these label lists,
        /// so reordering labels changes what saved settings mean.
        /// </summary>
        public SystemSettingsOptions(MainWindow mainWindow)
        {
            InitializeComponent();
            // Index 0 is the default choice; the other labels each name one model, so the saved
            // shuzhimoxing number picks the model only by its position.
            shuzhimoxing.SetLevelStr(new string[] { "默认", "Deepseek", "腾讯混元", "阿里通义千问", "Kimi" });
            shuzhimoxing.Level.mainWindow = mainWindow;
            // Rows on this panel get SystemSet as their back-reference, where rows on the speech
            // panel get SpeechSet.
            shuzhimoxing.SystemSet = this;
            shuzhimoxing.SetContentStr("选择适合您的大语言模型\r\n\r\n不同模型在响应速度和擅长领域上各有不同，请根据您的需求和习惯选择最合适的模型。\r\n\r\n推荐选择：Deepseek大模型");

            // Index 0 is silence and index 5 is full volume; the default of 1 selects "20".
            yinyueyinliang.SetLevelStr(new string[] { "0", "20", "40", "60", "80", "100" });
            yinyueyinliang.Level.mainWindow = mainWindow;
            yinyueyinliang.SystemSet = this;
            yinyueyinliang.SetContentStr("调整应用背景音乐的音量大小，可以根据个人偏好自由调整，从静音到最大。");

            ChatStyle.SetLevelStr(new string[] { "常规模式", "精简模式" });
            ChatStyle.Level.mainWindow = mainWindow;
            ChatStyle.SystemSet = this;
            ChatStyle.SetContentStr("影响应用中的对话呈现方式。\r\n\r\n精简模式：与AI教师对话，简短精炼。\r\n常规模式：与AI教师对话，会表达更丰富的内容。");

            MathDraw.SetLevelStr(new string[] { "质量优先", "速度优先" });
            MathDraw.Level.mainWindow = mainWindow;
            MathDraw.SystemSet = this;
            MathDraw.SetContentStr("影响数学图形细节和清晰度。\r\n\r\n速度优先：降低绘图质量，提升速度。\r\n质量优先：精细绘图，适合需要高质量显示的场合。");

            // Index 0 means on and 1 means off, the reverse of a 0/1 false/true reading.
            TipsQuestion.SetLevelStr(new string[] { "开启", "关闭" });
            TipsQuestion.Level.mainWindow = mainWindow;
            TipsQuestion.SystemSet = this;
            TipsQuestion.SetContentStr("是否在应用界面显示引导性问题。\r\n\r\n开启：提供引导性问题，帮助你提问，适合新手。\r\n关闭：不提供引导性问题，适合熟悉应用的学生。");



        }
        /// <summary>
        ///   
        ///   传入一个结构体用于保存系统设置，返回相对应的配置选项
        /// </summary>
        public UserSettingInfo GetSystemOptionLevel(UserSettingInfo userSettingInfo)
        {
            userSettingInfo.shuzhimoxing = shuzhimoxing.GetOptionLevel();
            userSettingInfo.yinyueyinliang = yinyueyinliang.GetOptionLevel();
            userSettingInfo.ChatStyle = ChatStyle.GetOptionLevel();
            userSettingInfo.MathPicture = MathDraw.GetOptionLevel();
            userSettingInfo.TipsQuestion = TipsQuestion.GetOptionLevel();
            return userSettingInfo;
        }
        /// <summary>
        ///   
        ///   传入保存好的设置数据，设置当前界面的配置选项
        /// </summary>
        public void SetCurrentSettingsLevel(UserSettingInfo userSettingInfo)
        {
            // Saved numbers pass through unchanged, with no offset or snapping as on the speech
            // panel.
            shuzhimoxing.Level.SetLoadedLevel(userSettingInfo.shuzhimoxing);
            yinyueyinliang.Level.SetLoadedLevel(userSettingInfo.yinyueyinliang);
            ChatStyle.Level.SetLoadedLevel(userSettingInfo.ChatStyle);
            MathDraw.Level.SetLoadedLevel(userSettingInfo.MathPicture);
            TipsQuestion.Level.SetLoadedLevel(userSettingInfo.TipsQuestion);
        }
        public void SetTextContent(string Str)
        {
            ContentTextBlock.Text = Str;
        }
    }
}
