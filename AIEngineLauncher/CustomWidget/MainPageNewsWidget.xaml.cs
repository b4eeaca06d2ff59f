/*
 * Shows news in three category tabs, two rows at a time, from a server list. On load,
 * PostNewsContent runs for 活动, 公告 and 帮助. Each call posts through the hosting MainWindow, takes
 * the first two items and caches them in newsDict by category. Tab handlers move the TagsLine
 * marker and call SetNewInfo, which copies a cached entry into the two NewsOptions rows or blanks
 * them.
 */
using AIEngineLauncher;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Nakama;
using System.Security.Policy;
using AIEngineLauncher.CustomWidget;
using System.Diagnostics;


namespace AIEngineLauncher.CustomWidget
{
    /// <summary>
    /// MainPageNewsWidget.xaml 的交互逻辑
    /// </summary>
    public partial class MainPageNewsWidget : UserControl
    {
        /// <summary>
        /// Rebuilt in the constructor from News_1 and News_2; index 0 shows an entry's first item
        /// and index 1 its second.
        /// </summary>
        NewsOptions[] newsOptionsArray = new NewsOptions[2];

        public MainWindow mainWindowInstance;

        /// <summary>
        /// Holds the latest two items per category; a later fetch for a category replaces its
        /// entry.
        /// </summary>
        private Dictionary<string,NewsItem> newsDict = new Dictionary<string, NewsItem>();
        public MainPageNewsWidget()
        {
            InitializeComponent();
            newsOptionsArray = new NewsOptions[2] { News_1,News_2 };
            this.Loaded += UserControl_Loaded;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Grid.SetColumn(TagsLine, 1);
            // PostNewsContent has no await and SendPostRequest returns a string, so each call
            // finishes before the next line runs, and SetNewInfo below sees all three results.
            PostNewsContent("活动");
            PostNewsContent("公告");
            PostNewsContent("帮助");
            SetNewInfo("活动");
        }

        /// <summary>
        /// Requests page 1 with up to 4 items of one category, and returns early when there is no
        /// host window or the response is empty.
        /// </summary>
        public async Task PostNewsContent(string postType)
        {
            mainWindowInstance = (MainWindow)Window.GetWindow(this);

            if (mainWindowInstance == null)
            {
                return;
            }
            
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    JObject json = new JObject
                    {
                        ["limit"] = 4,
                        ["page"] = 1,
                        ["category_name"] = postType
                    };

                    string newUrlName = @"/v2/news/list";

                    string response = mainWindowInstance.SendPostRequest(newUrlName,json,mainWindowInstance.Nakama_Basic,"Basic");

                    if(response.Equals(""))
                    {
                        Trace.WriteLine("返回内容为空");
                        return;
                    }

                    JObject jsonObject = JObject.Parse(response);

                    // Only code 1 carries data; any other answer is traced as a failure.
                    if(jsonObject.ContainsKey("code") && jsonObject["code"].ToString() == "1")
                    {
                        // The item array is nested: the outer "data" holds an object whose own
                        // "data" is the list, so both levels are parsed from text.
                        var msgItem = JObject.Parse(jsonObject["data"].ToString());
                        // Text of 4 characters or fewer is taken as an empty list (for example
                        // "[]" is 2 characters). Both rows are then blanked whichever tab is
                        // showing, and nothing is cached.
                        if(msgItem["data"].ToString().Length > 4)
                        {
                            var jsonArray = JArray.Parse(msgItem["data"].ToString());
                            // Rows 0 and 1 are both read, so two items are needed; a one-item list
                            // leaves this category's cache as it was.
                            if (jsonArray != null && jsonArray.Count > 1)
                            {
                                NewsItem newsItem = new NewsItem();
                                newsItem.Title = jsonArray[0]["title"].ToString();
                                // The server time must match "yyyy-MM-dd HH:mm" exactly, or
                                // ParseExact throws a FormatException, which is traced below.
                                // Example: "2024-03-05 14:30" is shown as "03/05".
                                DateTime dateTime = DateTime.ParseExact(jsonArray[0]["published_time"].ToString(), "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                string formattedDate = dateTime.ToString("MM/dd");
                                newsItem.Time = formattedDate;
                                newsItem.Url = jsonArray[0]["url"].ToString();

                                newsItem.Title2 = jsonArray[1]["title"].ToString();
                                dateTime = DateTime.ParseExact(jsonArray[1]["published_time"].ToString(), "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                formattedDate = dateTime.ToString("MM/dd");
                                newsItem.Time2 = formattedDate;
                                newsItem.Url2 = jsonArray[1]["url"].ToString();


                                // The return skips Add, which would throw on an existing key.
                                if (newsDict.ContainsKey(postType))
                                {
                                    newsDict[postType] = newsItem;
                                    return;
                                }
                                newsDict.Add(postType, newsItem);
                            }
                        }
                        else
                        {
                            foreach (var item in newsOptionsArray)
                            {
                                item.SetNewInfo("", "", "null");
                            }
                        }   
                        return;
                    }
                    else
                    {
                        Trace.WriteLine("获取失败");
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Missing fields, bad JSON and ParseExact failures end here, leaving the cache and
                // the rows unchanged.
                Trace.WriteLine($"{ex}");
                return;
            }
        }

        /// <summary>
        /// Reads only newsDict and makes no request, so it shows whatever the last fetch for that
        /// key left.
        /// </summary>
        public void SetNewInfo(string key)
        {
            if (!newsDict.TryGetValue(key, out NewsItem newsItem))
            {
                // Nothing cached for this tab: both rows are blanked, not left with another tab's news.
                foreach (var item in newsOptionsArray)
                {
                    item.SetNewInfo("", "", "null");
                }
                return;
            }

            newsOptionsArray[0].SetNewInfo(newsItem.Title, newsItem.Time, newsItem.Url);
            newsOptionsArray[1].SetNewInfo(newsItem.Title2, newsItem.Time2,newsItem.Url2);
        }

        /// <summary>
        /// Marker columns 1, 3 and 5 pair with the 活动, 公告 and 帮助 tabs; the load handler uses column
        /// 1 to match its default 活动 view.
        /// </summary>
        private void ActivityButtonDown(object sender, RoutedEventArgs e)
        {
            Grid.SetColumn(TagsLine,1);
            SetNewInfo("活动");
        }
        private void NewsButtonDown(object sender, RoutedEventArgs e)
        {
            Grid.SetColumn(TagsLine, 3);
            SetNewInfo("公告");
        }
        private void HelpButtonDown(object sender, RoutedEventArgs e)
        {
            Grid.SetColumn(TagsLine, 5);
            SetNewInfo("帮助");
        }
    }
    
}
