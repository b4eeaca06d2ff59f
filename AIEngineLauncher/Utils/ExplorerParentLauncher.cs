using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace AIEngineLauncher.Utils
{
    /// <summary>
    /// 以 explorer.exe 为父进程启动程序，使客户端不作为启动器的子进程运行
    /// </summary>
    public static class ExplorerParentLauncher
    {
        private const uint PROCESS_CREATE_PROCESS = 0x0080;
        private const uint EXTENDED_STARTUPINFO_PRESENT = 0x00080000;
        private const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;
        private static readonly IntPtr PROC_THREAD_ATTRIBUTE_PARENT_PROCESS = (IntPtr)0x00020000;

        /// <summary>
        /// Starts exePath in its own folder, calls onStarted, waits until the program exits or the
        /// token is cancelled, then calls onExited.
        /// </summary>
        public static async Task StartAsync(string exePath, string arguments, CancellationToken cancellationToken, Action? onStarted = null, Action? onExited = null)
        {
            int sessionId = Process.GetCurrentProcess().SessionId;
            using Process explorer = Process.GetProcessesByName("explorer").First(p => p.SessionId == sessionId);
            using var parentHandle = new SafeProcessHandle(OpenProcess(PROCESS_CREATE_PROCESS, false, explorer.Id), true);
            if (parentHandle.IsInvalid)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            IntPtr size = IntPtr.Zero;
            InitializeProcThreadAttributeList(IntPtr.Zero, 1, 0, ref size);
            IntPtr attributeList = Marshal.AllocHGlobal(size);
            IntPtr parentValue = Marshal.AllocHGlobal(IntPtr.Size);
            try
            {
                if (!InitializeProcThreadAttributeList(attributeList, 1, 0, ref size))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                Marshal.WriteIntPtr(parentValue, parentHandle.DangerousGetHandle());
                if (!UpdateProcThreadAttribute(attributeList, 0, PROC_THREAD_ATTRIBUTE_PARENT_PROCESS, parentValue, (IntPtr)IntPtr.Size, IntPtr.Zero, IntPtr.Zero))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                var startupInfo = new STARTUPINFOEX { lpAttributeList = attributeList };
                startupInfo.StartupInfo.cb = Marshal.SizeOf<STARTUPINFOEX>();
                if (!CreateProcess(exePath, $"\"{exePath}\" {arguments}", IntPtr.Zero, IntPtr.Zero, false,
                        EXTENDED_STARTUPINFO_PRESENT | CREATE_UNICODE_ENVIRONMENT, IntPtr.Zero,
                        Path.GetDirectoryName(exePath), ref startupInfo, out PROCESS_INFORMATION processInfo))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                DeleteProcThreadAttributeList(attributeList);
                CloseHandle(processInfo.hThread);

                using var exited = new ManualResetEvent(false) { SafeWaitHandle = new SafeWaitHandle(processInfo.hProcess, true) };
                onStarted?.Invoke();
                await Task.Run(() => WaitHandle.WaitAny(new[] { exited, cancellationToken.WaitHandle }));
                onExited?.Invoke();
            }
            finally
            {
                Marshal.FreeHGlobal(parentValue);
                Marshal.FreeHGlobal(attributeList);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct STARTUPINFOEX
        {
            public STARTUPINFO StartupInfo;
            public IntPtr lpAttributeList;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess, hThread;
            public int dwProcessId, dwThreadId;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool InitializeProcThreadAttributeList(IntPtr lpAttributeList, int dwAttributeCount, int dwFlags, ref IntPtr lpSize);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool UpdateProcThreadAttribute(IntPtr lpAttributeList, uint dwFlags, IntPtr attribute, IntPtr lpValue, IntPtr cbSize, IntPtr lpPreviousValue, IntPtr lpReturnSize);

        [DllImport("kernel32.dll")]
        private static extern void DeleteProcThreadAttributeList(IntPtr lpAttributeList);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcess(string lpApplicationName, string lpCommandLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes,
            bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string? lpCurrentDirectory, ref STARTUPINFOEX lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);
    }
}
