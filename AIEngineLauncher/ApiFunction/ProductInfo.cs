using System.Runtime.CompilerServices;
using System.Windows;
using Newtonsoft.Json.Linq;
using System.IO.Compression;

using Newtonsoft.Json;
using System.Net.Http;
using System.Windows.Threading;

namespace AIEngineLauncher.ApiFunction
{
}
