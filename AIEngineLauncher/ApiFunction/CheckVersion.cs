/*
 * Asks the server which versions exist for one product type and queues each one newer than the
 * running client for download. CheckVersionFunction stores the type and current version, posts the
 * request through the MainWindow passed in, and hands the reply to HttpResponseGet.
 * HttpResponseGet parses the reply, may rewrite download hosts, and fills updataUrlQueue,
 * needUpdata and lastVersion. HttpResponseGet reads mainWindowInstance and currentClientVersion,
 * so CheckVersionFunction must run first.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows;
using AIEngineLauncher;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Threading.Tasks;

namespace AIEngineLauncher.ApiFunction
{
    public class CheckVersion
    {
        /// <summary>
        /// Formatted version of the last processed entry, or a fixed fallback when that entry has
        /// no version. It is overwritten for every entry, so it ends up as the last one listed, not
        /// the highest.
        /// </summary>
        public string lastVersion = "";

        private MainWindow mainWindowInstance;
        private Version currentClientVersion;
        /// <summary>
        /// Entries are added in the order the server lists them; nothing in this class removes
        /// them.
        /// </summary>
        public Queue<versionUrl> updataUrlQueue = new Queue<versionUrl>();
        /// <summary>
        /// Set to true once any newer version is found; this class never sets it back to false.
        /// </summary>
        public bool needUpdata;

        public string softType = "";
        public async Task CheckVersionFunction(string type, string currentVersion, MainWindow parent)
        {
            softType = type;

            // Throws for text System.Version can't parse, such as "1.2.x". This runs before the
            // try, and inside the try only HttpRequestException is caught.
            currentClientVersion = new Version(currentVersion);

            try
            {
                mainWindowInstance = parent;

                //获取服务器版本接口
                string url = $"/v2/infe_version/update";

                // 发起 Http 请求
                JObject jsonObj = new JObject();
                Trace.WriteLine($"调用====Type===={type}");
                jsonObj["type"] = type;
                Trace.WriteLine($"调用====VersionType===={parent.VersionType}");
                // Test builds, matched in any letter case, ask for versions of every status; all
                // others send status "2".
                if (parent.VersionType.ToUpper() == "TEST")
                {
                    jsonObj["status"] = "ALL";
                }
                else
                {
                    jsonObj["status"] = "2";
                }
                // A synchronous call whose reply string goes straight to the parser.
                string ResponseJson = mainWindowInstance.SendPostRequest(url, jsonObj, mainWindowInstance.Nakama_Basic, "Basic");

                // HttpResponseGet finishes synchronously and returns an already-completed task. A
                // JSON or version-parse error inside it leaves this method, because only
                // HttpRequestException is caught.
                await HttpResponseGet(ResponseJson);
            }
            catch (HttpRequestException ex)
            {
                Trace.WriteLine(ex.Message ?? "");
            }
        }
  
        public Task HttpResponseGet(string ResponseJson)
        {
            bool isForeignNetwork = mainWindowInstance.IsForeignNetwork();
            bool IsCos = false;
            // Hosts are swapped only for users not on a foreign network who also use the launcher
            // type, are student, teacher or creator, or have MyQuotaTok of at least 600.
            if (!isForeignNetwork)
            {
                if (softType == "launcher" || mainWindowInstance.isStudent || mainWindowInstance.isTeacher || mainWindowInstance.isCreator || mainWindowInstance.MyQuotaTok >= 600)
                {
                    IsCos = true;
                }
            }

            JObject json = JObject.Parse(ResponseJson);

            if (json.ContainsKey("code"))
            {
                if (json["code"].ToString() == "1")
                {
                    JArray versionArray = JArray.Parse(json["data"].ToString());

                    for (int i = 0; i < versionArray.Count; i++)
                    {
                        JObject versionInfo = JObject.Parse(versionArray[i].ToString());

                        // This local shadows the lastVersion field; the field is written only
                        // through this. further down.
                        string lastVersion = versionInfo["version"]?.ToString();
                        string url = versionInfo["downUrl"]?.ToString();
                        if(lastVersion != null)
                        {
                            if (url == null)
                            {
                                // A missing downUrl becomes the literal text "null", which the
                                // host replace leaves unchanged, so no queued url is null.
                                url = "null";
                            }
                            Version lv = new Version(lastVersion);
                            // Only strictly newer versions are queued: with client 0.28.37.7819,
                            // 0.28.37.7820 is queued and 0.28.37.7819 is not.
                            if (lv > currentClientVersion)
                            {
                                if (IsCos)
                                {
                                    string Cosurl = "downloads-cn.example";
                                    string R2url = "downloads-global.example";
                                    // Replaces the R2url host text with the Cosurl host text
                                    // anywhere in the URL; URLs without it stay as they are.
                                    url = url.Replace(R2url, Cosurl);
                                }

                                // versionUrl is a value type, so its fields can be set one by one
                                // without construction. The version text pads the minor part to
                                // two digits: 0.5.37.7819 is stored as "0.05.37.7819".
                                versionUrl queueItem;

                                //0.28.37.7819
                                queueItem.version = $"{lv.Major}.{lv.Minor.ToString("D2")}.{lv.Build}.{lv.Revision}";
                                queueItem.url = url;
                                updataUrlQueue.Enqueue(queueItem);
                                needUpdata = true;
                            }
                            this.lastVersion = $"{lv.Major}.{lv.Minor.ToString("D2")}.{lv.Build}.{lv.Revision}";
                        }
                        else
                        {
                            // Entries without a version fall back to one of two fixed strings,
                            // chosen by whether the LocalVer config value is "true" in any letter
                            // case.
                            bool localVersion = mainWindowInstance.GetConfigValue("LocalVer").ToLower().Equals("true");
                            this.lastVersion = localVersion ? "0.23.55.50819":"0.00.55.50819";
                        }
                    }
                }
                else
                {
                    // A code other than "1" is only traced; the queue and flags stay as they were.
                    Trace.WriteLine("访问失败");
                }
            }
            else
            {
               
                //错误提示
                MessageBox.Show("版本信息获取失败", "访问错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return Task.FromResult("");
        }
    }
}
