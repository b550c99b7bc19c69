/*
 * Keeps one running instance of the application for each Windows user name. The first launch
 * creates a named mutex built from the unique name and the user name, then starts a background
 * thread that serves a named pipe. A later launch finds the mutex already there and writes its
 * command line into that pipe. The listener reads a count followed by that many strings and hands
 * them to the application's SignalExternalCommandLineArgs on the UI thread. Cleanup closes the
 * mutex handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Shell
{
    /// <summary>
    /// Window messages named by NativeMethods.MessageHandler.
    /// </summary>
    internal enum WM
    {
        NULL = 0x0000,
        CLOSE = 0x0010,
        HOTKEY = 0x0312
    }

    /// <summary>
    /// Implemented by the application that takes the command lines of later launches.
    /// </summary>
    public interface ISingleInstanceApp
    {
        /// <summary>
        /// Called on the application's dispatcher with the arguments of a later launch; Listen
        /// ignores the returned value.
        /// </summary>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    /// <summary>
    /// Keeps one instance of the application per user. The first launch owns a named mutex and
    /// listens on a named pipe; a later launch sends its command line through the pipe and is told
    /// to exit.
    /// </summary>
    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Appended to the identifier so the pipe name differs from the mutex name while both stay
        /// per user.
        /// </summary>
        private const string ChannelNameSuffix = ":SingleInstanceIPCChannel";
        /// <summary>
        /// Milliseconds a later launch waits for the first instance's pipe before it gives up.
        /// </summary>
        private const int ConnectTimeout = 5000;

        /// <summary>
        /// Held open until Cleanup, so the named mutex keeps existing and later launches see that
        /// it was not newly created.
        /// </summary>
        private static Mutex _singleInstanceMutex;

        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            // For example "App" with user "user1" gives the mutex name "Appuser1" and the pipe
            // name "Appuser1:SingleInstanceIPCChannel".
            var applicationIdentifier = uniqueName + Environment.UserName;
            var channelName = applicationIdentifier + ChannelNameSuffix;

            bool firstInstance;
            // firstInstance comes back true only when this call created the mutex.
            _singleInstanceMutex = new Mutex(true, applicationIdentifier, out firstInstance);

            if (firstInstance)
            {
                // A background thread, so the endless listen loop does not keep the process alive
                // after the application exits.
                new Thread(() => Listen(channelName)) { IsBackground = true }.Start();
            }
            else
            {
                SignalFirstInstance(channelName, NativeMethods.CommandLineToArgvW(Environment.CommandLine));
            }

            return firstInstance;
        }

        public static void Cleanup()
        {
            if (_singleInstanceMutex != null)
            {
                _singleInstanceMutex.Close();
                _singleInstanceMutex = null;
            }
        }

        /// <summary>
        /// Serves one client per pipe instance, then disposes it and creates a new one. The reads
        /// mirror SignalFirstInstance: an Int32 count, then length-prefixed strings.
        /// </summary>
        private static void Listen(string channelName)
        {
            while (true)
            {
                using (var pipe = new NamedPipeServerStream(channelName, PipeDirection.In))
                {
                    pipe.WaitForConnection();
                    var reader = new BinaryReader(pipe);
                    var args = new string[reader.ReadInt32()];
                    for (var i = 0; i < args.Length; i++)
                    {
                        args[i] = reader.ReadString();
                    }

                    // If the current application is not a TApplication, the received arguments are
                    // dropped.
                    var application = Application.Current as TApplication;
                    if (application != null)
                    {
                        // BeginInvoke queues the call onto the UI thread, because this loop runs
                        // on the background thread.
                        application.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                            new Action(() => application.SignalExternalCommandLineArgs(args)));
                    }
                }
            }
        }

        /// <summary>
        /// IO and timeout errors are swallowed, so if the first instance does not answer within
        /// ConnectTimeout, the arguments are lost.
        /// </summary>
        private static void SignalFirstInstance(string channelName, IList<string> args)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", channelName, PipeDirection.Out))
                {
                    pipe.Connect(ConnectTimeout);
                    var writer = new BinaryWriter(pipe);
                    // The count goes first so the reader can size its array before reading the
                    // strings.
                    writer.Write(args.Count);
                    foreach (var arg in args)
                    {
                        writer.Write(arg);
                    }
                    writer.Flush();
                }
            }
            catch (IOException)
            {
            }
            catch (TimeoutException)
            {
            }
        }
    }
}
