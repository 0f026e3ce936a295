/*
 * Keeps an application to one running instance per user. The first instance holds a named mutex
 * and listens on a named pipe; a later instance sends its command line down the pipe and ends, and
 * the first instance splits that command line and hands the arguments to its application's
 * SignalExternalCommandLineArgs on the application's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace Microsoft.Shell
{
    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        // Time a later instance waits for the first one to take its command line.
        private const int ConnectTimeout = 3000;

        private static Mutex singleInstanceMutex;
        private static string channelName;

        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            string applicationIdentifier = uniqueName + Environment.UserName;
            channelName = applicationIdentifier + ":SingleInstanceIPCChannel";

            bool firstInstance;
            singleInstanceMutex = new Mutex(true, applicationIdentifier, out firstInstance);
            if (firstInstance)
            {
                var listener = new Thread(ListenForCommandLines) { IsBackground = true };
                listener.Start();
            }
            else
            {
                SignalFirstInstance(Environment.CommandLine);
            }
            return firstInstance;
        }

        public static void Cleanup()
        {
            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.ReleaseMutex();
                singleInstanceMutex.Dispose();
                singleInstanceMutex = null;
            }
        }

        private static void SignalFirstInstance(string commandLine)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", channelName, PipeDirection.Out))
                {
                    client.Connect(ConnectTimeout);
                    using (var writer = new StreamWriter(client))
                    {
                        writer.Write(commandLine);
                    }
                }
            }
            catch (TimeoutException)
            {
                // The first instance did not take the command line; this one ends all the same.
            }
        }

        private static void ListenForCommandLines()
        {
            // A background thread: it ends with the process.
            while (true)
            {
                string commandLine;
                using (var channel = new NamedPipeServerStream(channelName, PipeDirection.In))
                {
                    channel.WaitForConnection();
                    commandLine = new StreamReader(channel).ReadToEnd();
                }

                IList<string> args = NativeMethods.CommandLineToArgvW(commandLine);
                var application = Application.Current as TApplication;
                if (application != null)
                {
                    application.Dispatcher.BeginInvoke(new Action(() => application.SignalExternalCommandLineArgs(args)));
                }
            }
        }
    }
}
