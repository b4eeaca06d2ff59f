/*
 * Value type holding each user setting as an int, most of them as option indexes, with defaults
 * set by the parameterless constructor.
 */
namespace AIEngineLauncher.CustomWidget
{
    public struct UserSettingInfo
    {
        public int ViewDistance;
        public int chuangkoumoshi;
        public int fenbianlv;
        public int zuigaozhenshu;
        public int yinyingzhiliang;
        public int wenlizhilaing;
        public int kangjuchi;
        public int houqichulizhiliang;
        public int zhiwuzhiliang;
        public int zhuosezhiliang;
        public int shijuexiaoguozhilaing;
        public int shuzhimoxing;
        public int yinyueyinliang;
        public int ChatStyle;
        public int MathPicture;
        public int TextStreamSpeed;
        public int TipsQuestion;
        public int ASRStreaming;
        public int AutoCommitade;
        public int MicphoneCapture;
        public int AllowBreak;
        public int EndCaptureTimer;
        public int SpeedOfTeacher;
        public int CaptureValue;
        public int CloudVersion;
        /// <summary>
        /// This constructor runs only for new UserSettingInfo(); default(UserSettingInfo), array
        /// elements and uninitialised fields get all zeros instead. As written by
        /// SpeechSettingsOptions, EndCaptureTimer holds seconds (2 to 6) and CaptureValue holds a
        /// threshold (20 to 100), while the other speech fields hold indexes.
        /// </summary>
        public UserSettingInfo()
        {
            ViewDistance = 1;
            chuangkoumoshi = 1;
            fenbianlv = 2;
            zuigaozhenshu = 1;
            yinyingzhiliang = 1;
            wenlizhilaing = 1;
            kangjuchi = 1;
            houqichulizhiliang = 1;
            zhiwuzhiliang = 1;
            zhuosezhiliang = 1;
            shijuexiaoguozhilaing = 1;
            shuzhimoxing = 0;
            yinyueyinliang = 1;
            ChatStyle = 0;
            MathPicture = 1;
            TextStreamSpeed = 2;
            TipsQuestion = 0;
            ASRStreaming = 0;
            AutoCommitade = 1;
            MicphoneCapture = 1;
            AllowBreak = 1;
            EndCaptureTimer = 2;
            SpeedOfTeacher = 2;
            // GetClosestValue maps this 3 to level 0, the 20 step.
            CaptureValue = 3;
            CloudVersion = 0;
        }
    }
}
