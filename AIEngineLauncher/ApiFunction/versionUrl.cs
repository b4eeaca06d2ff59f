/*
 * Pairs a download url with its version string.
 */
using System.Reflection.Emit;

namespace AIEngineLauncher.ApiFunction
{
    public struct versionUrl
    {
        public string url;
        public string version;
    }
}
