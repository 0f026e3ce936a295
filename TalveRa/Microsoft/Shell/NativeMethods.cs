/*
 * Wraps the shell's command-line splitter, turning one command-line string into a managed argument
 * array and freeing the native buffer afterwards.
 */
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Microsoft.Shell
{
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        /// <summary>
        /// This is the signature for a message callback; it returns a result and sets handled to
        /// report whether it dealt with the message.
        /// </summary>
        public delegate IntPtr MessageHandler(WM uMsg, IntPtr wParam, IntPtr lParam, out bool handled);

        // Marshals data from an unmanaged block of memory to a newly allocated 
        // managed array of strings.
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "CommandLineToArgvW")]
        private static extern IntPtr _CommandLineToArgvW(
            [MarshalAs(UnmanagedType.LPWStr)] string cmdLine, 
            out int numArgs);

        // Frees memory allocated by Windows Application Programming Interface 
        // (API) functions.
        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        private static extern IntPtr _LocalFree(IntPtr hMem);

        /// <summary>
        /// Converts a string of command line arguments to an array of strings in
        /// the same manner as the common language runtime.        
        /// </summary>
        public static string[] CommandLineToArgvW(string cmdLine)
        {
            // Starting at zero gives the finally block a defined value even if the native call
            // throws.
            IntPtr argv = IntPtr.Zero;
            try
            {
                int numArgs = 0;

                // Make the call
                argv = _CommandLineToArgvW(cmdLine, out numArgs);
                // A zero pointer means the shell call failed, so an exception is thrown and
                // finally still runs.
                if (argv == IntPtr.Zero)
                {
                    throw new System.ComponentModel.Win32Exception();
                }
                string[] argArray = new string[numArgs];
                for (int i = 0; i < numArgs; i++)
                {
                    // The buffer holds numArgs pointers, and entry i sits at i times the pointer
                    // size, e.g. byte 16 for i = 2 in a 64-bit process; each one points to a
                    // UTF-16 string.
                    IntPtr currArg = Marshal.ReadIntPtr(argv, i * Marshal.SizeOf(typeof(IntPtr)));
                    argArray[i] = Marshal.PtrToStringUni(currArg);
                }
                return argArray;
            }
            finally
            {
                // Free the memory
                _LocalFree(argv);
            }
        }
    }
}
