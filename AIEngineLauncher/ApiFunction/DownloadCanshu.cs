/*
 * Plain data holders with no logic: one carries a download's speed, byte counts, remaining time
 * and progress, the other a count of items already loaded.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Reflection.Emit;
using System.Windows;

namespace AIEngineLauncher.ApiFunction
{
    public class DownloadProgressReport
    {
        public double Speed { get; set; }
        public long Total { get; set; }
        public long Downloaded { get; set; }
        public TimeSpan Remaining { get; set; }
        public double Progress { get; set; }
    }

    public class RedownloadData
    {
        public long LoadedCount { set; get; }
    }
}
