/*
 * Builds the view settings tab as a set of option widgets and moves their chosen indices to and
 * from a UserSettingInfo. The constructor gives every widget its label list, its description text,
 * the main window (through Level) and this control (through viewSet). UserSettingsMain builds this
 * page and then fills it through SetCurrentSettingsLevel with indices read from SettingInfo.json.
 * On save it passes its UserSettingInfo through GetViewOptionLevel, chained with the system and
 * speech pages. SetTextContent replaces the text in the shared ContentTextBlock.
 */
using AIEngineLauncher;
using System.Windows.Controls;

namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// ViewSettingsOptions.xaml 的交互逻辑
    /// </summary>
    public partial class ViewSettingsOptions : UserControl
    {
        /// <summary>
        /// Each option's stored value is an index into its label array, e.g. fenbianlv index 2 is
        /// "1920x1080". Reordering or inserting labels changes the meaning of saved files.
        /// </summary>
        public ViewSettingsOptions(MainWindow mainWindow)
        {

            // This must run first: the named option controls used below are created here and are
            // null before it.
            InitializeComponent();
            ViewDistance.SetLevelStr(new string[] { "低", "中", "高", "最高" });
            // The same three steps repeat for every option below: labels, main window on Level,
            // then this control as viewSet.
            ViewDistance.Level.mainWindow = mainWindow;
            ViewDistance.viewSet = this; 
            ViewDistance.SetContentStr("决定应用中能见到多远的距离内物体，影响世界细节。\r\n\r\n低：渲染附近物体，提升性能，适合低配置电脑。\r\n中：渲染中等距离物体，平衡画面效果与性能。\r\n高：渲染远距离物体，画面最佳，适合高配电脑。\r\n\r\n推荐选项：中质量");

            // Only three entries here, so valid indices are 0 to 2.
            chuangkoumoshi.SetLevelStr(new string[] { "窗口", "无边框窗口", "全屏" });
            chuangkoumoshi.Level.mainWindow = mainWindow;
            chuangkoumoshi.viewSet = this; 
            chuangkoumoshi.SetContentStr("决定应用在屏幕上的显示方式，影响便利性和性能。\r\n\r\n窗口：方便切换应用，但可能影响性能。\r\n无边框窗口：兼顾全屏和窗口的优势，稍微影响性能。\r\n全屏：性能最佳，提供完全沉浸的体验。\r\n\r\n推荐选项：窗口");





            // Five resolutions, indices 0 to 4.
            fenbianlv.SetLevelStr(new string[] { "1280x720", "1440x810", "1920x1080", "2560x1440", "3840x2160" });
            // Index 2 here is the "1920x1080" entry.
            fenbianlv.Level.mainWindow = mainWindow;
            fenbianlv.viewSet = this; 
            fenbianlv.SetContentStr("应用画面清晰度以像素数为衡量标准。高分辨率呈现精细细节，震撼视觉体验。低分辨率提升应用性能，但牺牲画面清晰度、细腻度与真实感。\r\n\r\n推荐选项：1920*1080");

            // Index 3 means no frame cap.
            zuigaozhenshu.SetLevelStr(new string[] { "30", "60", "120", "不限" });
            // The four labels map to indices 0 to 3.
            zuigaozhenshu.Level.mainWindow = mainWindow;
            zuigaozhenshu.viewSet = this;
            zuigaozhenshu.SetContentStr("限制每秒显示的画面帧数，影响应用流畅度。\r\n\r\n30 FPS：最低流畅度标准，适合较低配置。\r\n60 FPS：提供流畅的应用体验，适合中高配置。\r\n120 FPS：极致流畅，适合追求最佳应用体验的高端玩家。\r\n不限：充分发挥显卡性能，适合高配电脑。\r\n\r\n推荐选项：60 FPS");

            // This four-step scale (低 to 最高, indices 0 to 3) is shared by ViewDistance and the
            // quality options below.
            yinyingzhiliang.SetLevelStr(new string[] { "低", "中", "高", "最高" });
            yinyingzhiliang.Level.mainWindow = mainWindow;
            yinyingzhiliang.viewSet = this; 
            yinyingzhiliang.SetContentStr("决定应用中阴影的细节和清晰度，增强场景的真实感。\r\n\r\n低：简单或无阴影，提升性能，适合低配置。\r\n中：中等细节，平衡阴影效果和性能。\r\n高：细节丰富的阴影，画面质量高，但会影响性能，适合高配电脑。\r\n\r\n推荐选项：中质量");

            wenlizhilaing.SetLevelStr(new string[] { "低", "中", "高", "最高" });
            wenlizhilaing.Level.mainWindow = mainWindow;
            wenlizhilaing.viewSet = this; 
            wenlizhilaing.SetContentStr("影响物体表面的细节程度和清晰度。\r\n\r\n低：使用低分辨率纹理，减少显存占用，提高性能。\r\n中：适中纹理质量，兼顾细节和性能。\r\n高：高分辨率纹理，增加画面细节，需更高配置显卡。\r\n\r\n推荐选项：中质量");
            
            kangjuchi.SetLevelStr(new string[] { "低", "中", "高", "最高" });
            kangjuchi.Level.mainWindow = mainWindow;
            kangjuchi.viewSet = this; 
            kangjuchi.SetContentStr("平滑画面中物体边缘，减少锯齿状边缘效果。\r\n\r\n低：最少的抗锯齿效果，提升性能，但边缘不平滑。\r\n中：平衡边缘平滑度和性能。\r\n高：边缘最平滑，画质最佳，但对性能有较高要求。\r\n\r\n推荐选项：中质量");

            houqichulizhiliang.SetLevelStr(new string[] { "低", "中", "高", "最高" });
            houqichulizhiliang.Level.mainWindow = mainWindow;
            houqichulizhiliang.viewSet = this; 
            houqichulizhiliang.SetContentStr("控制光影、模糊和其他视觉效果的丰富程度。\r\n\r\n低：关闭或弱化后期效果，提升性能。\r\n中：一般后期处理效果，平衡视觉效果与性能。\r\n高：丰富的光影和效果，适合画质追求者，高配置需求。\r\n\r\n推荐选项：中质量");

            zhiwuzhiliang.SetLevelStr(new string[] { "低", "中", "高", "最高" });
            zhiwuzhiliang.Level.mainWindow = mainWindow;
            zhiwuzhiliang.viewSet = this; 
            zhiwuzhiliang.SetContentStr("影响应用中植物的密度和细节。\r\n\r\n低：减少植物细节和数量，适合低配电脑。\r\n中：适中植物复杂度，平衡视觉效果和性能。\r\n高：植物细节丰富，画面逼真，但需要高性能支持。\r\n\r\n推荐选项：中质量");

            zhuosezhiliang.SetLevelStr(new string[] { "低", "中", "高", "最高" });
            zhuosezhiliang.Level.mainWindow = mainWindow;
            zhuosezhiliang.viewSet = this; 
            zhuosezhiliang.SetContentStr("影响材质和光照的表现力。\r\n\r\n低：基础着色，减少显卡负担。\r\n中：平衡光照效果和性能。\r\n高：精细着色效果，适合高品质画面，高配置要求。\r\n\r\n推荐选项：中质量");

            shijuexiaoguozhilaing.SetLevelStr(new string[] { "低", "中", "高", "最高" });
            shijuexiaoguozhilaing.Level.mainWindow = mainWindow;
            shijuexiaoguozhilaing.viewSet = this; 
            shijuexiaoguozhilaing.SetContentStr("决定特效的表现力和细节。\r\n\r\n低：减少特效细节，提升应用性能。\r\n中：适中效果，保持视觉和性能平衡。\r\n高：特效丰富，画面震撼，需较高性能支持。\r\n\r\n推荐选项：中质量");
        }

        /// <summary>
        /// ViewDistance reads Level.LevelIndex directly, while the others go through
        /// GetOptionLevel. Keep the field list in step with SetCurrentSettingsLevel.
        /// </summary>
        public UserSettingInfo GetViewOptionLevel(UserSettingInfo userSettingInfo)
        {
            // Only the view fields are written; CloudVersion and the fields the other pages own
            // keep whatever the incoming instance held.
            userSettingInfo.ViewDistance = ViewDistance.Level.LevelIndex;
            userSettingInfo.chuangkoumoshi = chuangkoumoshi.GetOptionLevel();
            // A saved value of 4 here stands for "3840x2160" in the label array above.
            userSettingInfo.fenbianlv = fenbianlv.GetOptionLevel();
            userSettingInfo.zuigaozhenshu = zuigaozhenshu.GetOptionLevel();
            userSettingInfo.yinyingzhiliang = yinyingzhiliang.GetOptionLevel();
            userSettingInfo.wenlizhilaing = wenlizhilaing.GetOptionLevel();
            userSettingInfo.kangjuchi = kangjuchi.GetOptionLevel();
            userSettingInfo.houqichulizhiliang = houqichulizhiliang.GetOptionLevel();
            userSettingInfo.zhiwuzhiliang = zhiwuzhiliang.GetOptionLevel();
            userSettingInfo.zhuosezhiliang = zhuosezhiliang.GetOptionLevel();
            userSettingInfo.shijuexiaoguozhilaing = shijuexiaoguozhilaing.GetOptionLevel();
            // Returns the same instance it was given, so SaveJsonStringFile can chain the pages
            // onto one object.
            return userSettingInfo;
        }

        /// <summary>
        /// Restores each option from the loaded indices. Every option set in GetViewOptionLevel
        /// must be restored here too, or a save would write back a value the user never saw.
        /// </summary>
        public void SetCurrentSettingsLevel(UserSettingInfo userSettingInfo)
        {
            // ReloadSettingsInfo calls this after construction with a freshly read instance, so
            // the widgets already have their label arrays when the indices arrive.
            ViewDistance.Level.SetLoadedLevel(userSettingInfo.ViewDistance);
            chuangkoumoshi.Level.SetLoadedLevel(userSettingInfo.chuangkoumoshi);
            // For example, a loaded value of 2 restores the "1920x1080" entry and 4 restores
            // "3840x2160".
            fenbianlv.Level.SetLoadedLevel(userSettingInfo.fenbianlv);
            // A loaded 3 restores the "不限" entry, the one with no frame cap.
            zuigaozhenshu.Level.SetLoadedLevel(userSettingInfo.zuigaozhenshu);
            yinyingzhiliang.Level.SetLoadedLevel(userSettingInfo.yinyingzhiliang);
            wenlizhilaing.Level.SetLoadedLevel(userSettingInfo.wenlizhilaing);
            kangjuchi.Level.SetLoadedLevel(userSettingInfo.kangjuchi);
            houqichulizhiliang.Level.SetLoadedLevel(userSettingInfo.houqichulizhiliang);
            zhiwuzhiliang.Level.SetLoadedLevel(userSettingInfo.zhiwuzhiliang);
            zhuosezhiliang.Level.SetLoadedLevel(userSettingInfo.zhuosezhiliang);
            shijuexiaoguozhilaing.Level.SetLoadedLevel(userSettingInfo.shijuexiaoguozhilaing);
        }  

        /// <summary>
        /// Public because the option widgets receive this control as viewSet.
        /// </summary>
        public void SetTextContent(string Str)
        { 
            // Replaces the whole text rather than adding to it, so only the most recent string
            // stays visible.
            ContentTextBlock.Text = Str;
        }
     
    }
}
