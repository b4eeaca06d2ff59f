/*
 * Turns launch-at-sign-in on or off for the current user. It adds or removes a value named after
 * the launcher under the HKCU Run key, pointing at the running executable's path. IsStartupEnabled
 * only checks whether that value exists.
 */
using Microsoft.Win32;
using System;

namespace AIEngineLauncher.ApiFunction
{
    public class StartupManager
    {
        private const string RUN_LOCATION = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static void SetStartup(bool enable)
        {
            string appName = "无尽探寻者启动器";
            string appPath = Environment.ProcessPath!;

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RUN_LOCATION, true))
            {
                if (enable)
                {
                    key.SetValue(appName, appPath);
                }
                else
                {
                    // The existence check comes first because RegistryKey.DeleteValue throws when
                    // the named value is absent.
                    if (key.GetValue(appName) != null)
                    {
                        key.DeleteValue(appName);
                    }
                }
            }
        }

        public static bool IsStartupEnabled()
        {
            string appName = "无尽探寻者启动器";
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RUN_LOCATION))
            {
                return key.GetValue(appName) != null;
            }
        }
    }
}
