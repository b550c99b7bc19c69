/*
 * Splits a Windows command line into arguments with shell32's CommandLineToArgvW, copies each
 * native wide string into a managed array, then frees the native block with LocalFree.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace Microsoft.Shell
{
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        public delegate nint MessageHandler(WM uMsg, nint wParam, nint lParam, out bool handled);

        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern nint _CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        private static extern nint _LocalFree(nint hMem);

        public static string[] CommandLineToArgvW(string cmdLine)
        {
            nint unmanagedArray = IntPtr.Zero;
            try
            {
                int numArgs = 0;
                unmanagedArray = _CommandLineToArgvW(cmdLine, out numArgs);

                if (unmanagedArray == IntPtr.Zero)
                {
                    // SetLastError is enabled, so the parameterless Win32Exception takes the error
                    // code left by the failed call.
                    throw new Win32Exception();
                }

                var args = new string[numArgs];

                for (int i = 0; i < numArgs; i++)
                {
                    // The native result is an array of pointers, and entry i sits at i times the
                    // pointer size: for i = 2 in a 64-bit process that is byte 16.
                    var unmanagedString = Marshal.ReadIntPtr(unmanagedArray, i * Marshal.SizeOf(typeof(nint)));
                    args[i] = Marshal.PtrToStringUni(unmanagedString);
                }

                return args;
            }
            finally
            {
                // The block is freed whether copying succeeds or an exception is thrown.
                _LocalFree(unmanagedArray);
            }
        }
    }
}
