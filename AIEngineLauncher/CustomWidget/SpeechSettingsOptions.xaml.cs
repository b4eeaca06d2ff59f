/*
 * Builds the speech settings panel from seven option widgets and converts between their selected
 * indexes and the fields of a UserSettingInfo. The constructor gives each widget its labels, the
 * MainWindow, a back reference to this panel and a description. GetSpeechOptionLevel and
 * SetCurrentSettingsLevel use inverse mappings for the finish time and the microphone value, so a
 * change to one must be matched in the other.
 */
using System.Windows;
using System.Windows.Controls;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// SpeechSettingsOptions.xaml 的交互逻辑
    /// </summary>
    public partial class SpeechSettingsOptions : System.Windows.Controls.UserControl
    {
        public MainWindow window;
        public SpeechSettingsOptions(MainWindow mainWindow)
        {
            InitializeComponent();
            // The order of each label array fixes the index that GetOptionLevel returns and
            // SetLoadedLevel accepts, so reordering labels changes the meaning of stored settings.
            StreamAsr.SetLevelStr(new string[] { "开启", "关闭" });
            StreamAsr.Level.mainWindow = mainWindow;
            StreamAsr.SpeechSet = this;
            StreamAsr.SetContentStr("开启状态下，识别到的语音实时转对话，可编辑。建议开启。");

            AutoSend.SetLevelStr(new string[] { "开启", "关闭" });
            AutoSend.Level.mainWindow = mainWindow;
            AutoSend.SpeechSet = this;
            AutoSend.SetContentStr("开启状态下，语音录入结束后自动发送内容，无需按发送键。");

            FreeSpeech.SetLevelStr(new string[] { "开启", "关闭" });
            FreeSpeech.Level.mainWindow = mainWindow;
            FreeSpeech.SpeechSet = this;
            FreeSpeech.SetContentStr("开启状态下，用户说话会自动激活语音对话");

            AllowBreak.SetLevelStr(new string[] { "开启", "关闭" });
            AllowBreak.Level.mainWindow = mainWindow;
            AllowBreak.SpeechSet = this;
            AllowBreak.SetContentStr("开启状态下，用户可用对话随时打断AI领航员说话。");

            SpeechFinishTime.SetLevelStr(new string[] { "2秒", "3秒", "4秒", "5秒","6秒" });
            SpeechFinishTime.Level.mainWindow = mainWindow;
            SpeechFinishTime.SpeechSet = this;
            SpeechFinishTime.SetContentStr("超过设置的时间没有听到语音，自动结束录音。根据个人习惯设置。");

            SpeedOfTeacher.SetLevelStr(new string[] { "0.6", "0.8", "1.0", "1.2", "1.4" });
            SpeedOfTeacher.Level.mainWindow = mainWindow;
            SpeedOfTeacher.SpeechSet = this;
            SpeedOfTeacher.SetContentStr("调整AI领航员的语速。低年级小朋友建议调慢。");


            // Indexes 0 to 4 stand for thresholds 20 to 100 in steps of 20.
            MicPhoneValue.SetLevelStr(new string[] { "20", "40", "60", "80", "100" });
            MicPhoneValue.Level.mainWindow = mainWindow;
            MicPhoneValue.SpeechSet = this;
            MicPhoneValue.SetContentStr("值越高，唤醒自动录音所需要的音量越大。");
        }
        /// <summary>
        ///   
        ///   传入一个结构体用于保存语音设置，返回相对应的配置选项
        /// </summary>
        public UserSettingInfo GetSpeechOptionLevel(UserSettingInfo userSettingInfo)
        {
            // UserSettingInfo is a struct, so the argument is a copy and callers must keep the
            // returned value. The four on/off options store the raw index.
            userSettingInfo.ASRStreaming = StreamAsr.GetOptionLevel();
            userSettingInfo.AutoCommitade = AutoSend.GetOptionLevel();
            userSettingInfo.MicphoneCapture = FreeSpeech.GetOptionLevel();
            userSettingInfo.AllowBreak = AllowBreak.GetOptionLevel();
            // Converts the index to seconds by adding 2, e.g. index 1 gives 3; an index outside 0
            // to 4 leaves EndCaptureTimer as it came in.
            switch (SpeechFinishTime.GetOptionLevel())
            {
                case 0:
                    userSettingInfo.EndCaptureTimer = 2;
                    break;
                case 1:
                    userSettingInfo.EndCaptureTimer = 3;
                    break;
                case 2:
                    userSettingInfo.EndCaptureTimer = 4;
                    break;
                case 3:
                    userSettingInfo.EndCaptureTimer = 5;
                    break;
                case 4:
                    userSettingInfo.EndCaptureTimer = 6;
                    break;
            }
            // Stores the index, not the speed label: index 2 stands for the third label, 1.0.
            userSettingInfo.SpeedOfTeacher = SpeedOfTeacher.GetOptionLevel();
            userSettingInfo.CaptureValue = MicPhoneValue.GetOptionLevel();
            // Replaces the raw index written just above with the threshold, e.g. index 3 gives 80;
            // only an index outside 0 to 4 keeps the raw index.
            switch (MicPhoneValue.GetOptionLevel())
            {
                case 0:
                    userSettingInfo.CaptureValue = 20;
                    break;
                case 1:
                    userSettingInfo.CaptureValue = 40;
                    break;
                case 2:
                    userSettingInfo.CaptureValue = 60; break;
                case 3:
                    userSettingInfo.CaptureValue = 80; break;
                case 4:
                    userSettingInfo.CaptureValue = 100; break;
            }
            return userSettingInfo;
        }

        /// <summary>
        ///   
        ///   传入保存好的设置数据，设置当前界面的配置选项
        /// </summary>
        public void SetCurrentSettingsLevel(UserSettingInfo userSettingInfo)
        {
            StreamAsr.Level.SetLoadedLevel(userSettingInfo.ASRStreaming);
            AutoSend.Level.SetLoadedLevel(userSettingInfo.AutoCommitade);
            FreeSpeech.Level.SetLoadedLevel(userSettingInfo.MicphoneCapture);
            AllowBreak.Level.SetLoadedLevel(userSettingInfo.AllowBreak);
            // Inverts the seconds mapping: a stored 4 selects index 2.
            SpeechFinishTime.Level.SetLoadedLevel(userSettingInfo.EndCaptureTimer - 2);
            SpeedOfTeacher.Level.SetLoadedLevel(userSettingInfo.SpeedOfTeacher);
            MicPhoneValue.Level.SetLoadedLevel(GetClosestValue(userSettingInfo.CaptureValue));
        }

        public int GetClosestValue(int input)
        {
            // Cut points lie halfway between 20, 40, 60, 80 and 100, so 55 gives 2 and 95 gives 4;
            // a tie such as 50 goes to the lower level, and any value at or below 30, including
            // the struct default of 3, gives 0.
            if (input <= 30) return 0;
            else if (input <= 50) return 1;
            else if (input <= 70) return 2;
            else if (input <= 90) return 3;
            else return 4;
        }
        public void SetTextContent(string Str)
        {
            // Each option widget holds this panel in SpeechSet.
            ContentTextBlock.Text = Str;
        }
    }
}
