/*
 * Runs the tray-based client as a single instance and shows the login and profile dialogs before
 * the main window. It also opens encrypted files given on the command line or forwarded from a
 * later launch. Opening a file decrypts it to a hidden copy beside it and waits for the associated
 * program to exit. If the copy was saved, it is re-encrypted into the original file, and then the
 * copy is deleted. While a copy exists it is listed in Storage.DecryptedFiles, so OnStartup and
 * OnExit can delete copies left behind. The static containers are set in the constructor and read
 * everywhere else.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.Shell;
using Welrora.Core.Extensions;
using Welrora.Windows.Common;
using Welrora.Windows.Common.Service;
using Welrora.Windows.Properties;
using Welrora.Windows.Views;
using Welrora.Windows.ViewModels;
using Welrora.Windows.Windows;

namespace Welrora.Windows
{
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Key passed to SingleInstance so that a later launch finds the running instance instead
        /// of starting another.
        /// </summary>
        private const string AppId = "280b3407-6c0e-49c4-83b3-2f5088a80aa2";

        public static Storage Storage { get; set; }
        public static ViewModelsContainer ViewModels { get; private set; }
        public static ManagersContainer Managers { get; private set; }
        public static SessionData SessionData { get; private set; }

        public static Service Service { get; private set; }

        public App()
        {
            // Closing the login window or the last window does not end the process; the app runs
            // until Shutdown is called, as OnStartup does when login fails.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            ViewModels = new ViewModelsContainer();
            Managers = new ManagersContainer();
            Managers.WindowsManager = new WindowsManager();
            Storage = new Storage();
            SessionData = new SessionData();
            Service = new Service();
        }

        [STAThread]
        public static void Main()
        {
            // Only the first launch creates the app; a later launch hands its arguments to this
            // instance through SignalExternalCommandLineArgs.
            if (SingleInstance<App>.InitializeAsFirstInstance(AppId))
            {
                var application = new App();

                application.InitializeComponent();
                application.Run();

                // Allow single instance code to perform cleanup operations
                SingleInstance<App>.Cleanup();
            }
        }

        /// <summary>
        /// The file is taken from index 1 here, not index 0 as in OnStartup; the open runs in the
        /// background and the method returns true at once.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            if (args.Count > 1)
            {
                OpenCpyptedFile(args[1]);
            }

            return true;
        }

        /// <summary>
        /// An async lambda passed to StartNew yields a Task&lt;Task&gt;, and Unwrap lets the
        /// continuation see faults from inside it, including after the awaits. Any fault is shown
        /// as a tray error with its innermost message.
        /// </summary>
        private static async Task OpenCpyptedFile(string file)
        {
            // The comparison is exact and case-sensitive, so a file ending in .CRYM is ignored.
            if (Path.GetExtension(file) == Constants.Extension.Crypted)
            {
                // open in new thread
                Task.Factory.StartNew(async () =>
                {
                    // The file holds the encrypted message followed by the 16 bytes of the id
                    // Guid; the tail becomes the id and the rest is the message passed to
                    // DecryptFile.
                    var bytes = File.ReadAllBytes(file);
                    var idBytes = bytes.SubArray(bytes.Length - 16, bytes.Length - 1);
                    var messageBytes = bytes.SubArray(0, bytes.Length - 17);
                    var idGuid = new Guid(idBytes);
                    var id = idGuid.ToString();

                    var message = await ViewModels.MainViewModel.DecryptFile(id, messageBytes);
                    // A null result skips the file: no copy is written and nothing is reported.
                    if (message != null)
                    {
                        var fileName = file.Replace(Constants.Extension.Crypted, "");
                        // Picks a free name for the plain copy. If report.docx exists, it has no
                        // underscore, so n stays 0 and report_1.docx is tried. If that exists too,
                        // the suffix 1 parses, n becomes 2 and report_2.docx follows. A
                        // non-numeric suffix, as in my_notes, leaves n at 0 and yields my_notes_1.
                        while (File.Exists(fileName))
                        {
                            var dir = Path.GetDirectoryName(fileName) + "/";
                            var nameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                            var extension = Path.GetExtension(fileName);
                            var index = nameWithoutExtension.LastIndexOf("_", StringComparison.InvariantCultureIgnoreCase);
                            var n = 0;
                            if (index > 0)
                            {
                                var str = nameWithoutExtension.Substring(index + 1);
                                if (int.TryParse(str, out n))
                                    n++;
                            }

                            fileName = n <= 0 ? dir + nameWithoutExtension + "_1" + extension
                                : dir + nameWithoutExtension.Substring(0, index) + "_" + n + extension;
                        }

                        // The copy is listed before it is written, so a crash after the write
                        // still leaves it for the next startup's cleanup.
                        Storage.DecryptedFiles.Add(fileName);
                        File.WriteAllBytes(fileName, message);
                        File.SetAttributes(fileName, File.GetAttributes(fileName) | FileAttributes.Hidden);

                        // The write time is taken before the program opens and compared after it
                        // exits, to tell whether the copy was saved.
                        var fileTime = File.GetLastWriteTimeUtc(fileName);
                        var proc = System.Diagnostics.Process.Start(fileName);
                        // This blocks the worker thread, not the UI, until the opened program
                        // exits.
                        proc.WaitForExit();

                        var newFileTime = File.GetLastWriteTimeUtc(fileName);

                        if (fileTime != newFileTime)
                        {
                            // RecryptFile returns a new id, which is appended after the message so
                            // the file keeps the message-then-id layout read above.
                            var encryptedMessage = await ViewModels.MainViewModel.RecryptFile(id, File.ReadAllBytes(fileName));
                            var newIdGuid = Guid.Parse(encryptedMessage.Id);
                            var newIdBytes = newIdGuid.ToByteArray();
                            var newMessageBytes = encryptedMessage.Message.AddArray(newIdBytes, 0, newIdBytes.Length - 1);
                            File.WriteAllBytes(file, newMessageBytes);
                        }

                        // The copy leaves the list only after Delete succeeds; if Delete throws,
                        // it stays listed for OnExit or the next start.
                        File.Delete(fileName);
                        Storage.DecryptedFiles.Remove(fileName);
                    }
                }).Unwrap().ContinueWith(t => Managers.WindowsManager.NotifyIcon.ShowError("Welrora", t.Exception.GetBaseException().Message),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        protected override async void OnStartup(StartupEventArgs e)
        {
            // The tray icon, the cleanup and the error handler are set up only after a successful
            // login; otherwise the app shuts down.
            if (Login())
            {
                var notifyIcon = (TaskbarIcon)FindResource("NotifyIcon");
                Managers.WindowsManager.NotifyIcon = new NotifyIconManager(notifyIcon);

                base.OnStartup(e);

                // Loads the saved list first, so copies left by an earlier run can be popped and
                // deleted.
                await Storage.DecryptedFiles.Load();
                // удаляем все ранее сохраненные для расшифровки файлы, если программа была закрыта аварийно
                string file;
                while ((file = Storage.DecryptedFiles.Pop()) != null)
                {
                    try
                    {
                        File.Delete(file);
                        Storage.DecryptedFiles.Remove(file);
                    }
                    catch 
                    {
                        // Pop would only return the same path again. A copy gone with its folder is
                        // dropped; one that cannot be deleted yet, such as one still open in its
                        // program, stays listed for the next exit or start.
                        if (File.Exists(file))
                            break;
                        Storage.DecryptedFiles.Remove(file);
                    }
                }

                // двойной щелчок по файлу
                // The file opens after the cleanup, so the loop cannot delete or drop its copy.
                if (e.Args.Length > 0)
                {
                    OpenCpyptedFile(e.Args[0]);
                }

                // Registered last, so exceptions raised during login or cleanup do not reach this
                // handler.
                DispatcherUnhandledException += App_DispatcherUnhandledException;
            }
            else
                Shutdown(0);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Shows the message in the tray, then marks the exception handled so the dispatcher
            // keeps running instead of the app ending.
            Dispatcher.Invoke(() => Managers.WindowsManager.NotifyIcon.ShowError("Welrora", e.Exception.Message));

            e.Handled = true;
        }

        public static bool Login()
        {
            // Any open windows are closed first, so calling Login again starts from the login
            // dialog alone.
            Managers.WindowsManager.CloseAll();

            var loginWindow = new LoginWindow();

            if (loginWindow.ShowDialog() == true)
            {
                // On a first run the saved Login is empty, so ProfileWindow is shown; if it closes
                // with Login still empty, the check below fails and false is returned.
                if (string.IsNullOrEmpty(Settings.Default.Login) || loginWindow.NeedUpdateLogin)
                    Managers.WindowsManager.ShowDialog<ProfileWindow>();

                if (!string.IsNullOrEmpty(Settings.Default.Login))
                {
                    Managers.WindowsManager.Show<MainWindow>();
                    return true;
                }
            }

            return false;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // NotifyIcon is null when login failed, because it is created only after a successful
            // login.
            if (Managers.WindowsManager.NotifyIcon != null)
                Managers.WindowsManager.NotifyIcon.Dispose();

            // удаляем файлы для расшифровки
            string file;
            // This is the same cleanup as in OnStartup: copies that cannot be deleted yet stay
            // listed for the next start.
            while ((file = Storage.DecryptedFiles.Pop()) != null)
            {
                try
                {
                    File.Delete(file);
                    Storage.DecryptedFiles.Remove(file);
                }
                catch
                {
                    if (File.Exists(file))
                        break;
                    Storage.DecryptedFiles.Remove(file);
                }
            }
        }

        public static void DispatcherInvoke(Action action)
        {
            var dispatchObject = Current.Dispatcher;
            // From another thread the call is queued at Send priority and waited for; the nested
            // call then passes CheckAccess on the UI thread and runs the action directly.
            if (dispatchObject.CheckAccess() == false)
                dispatchObject.Invoke(DispatcherPriority.Send, (Action)(() => DispatcherInvoke(action)));
            else
                action();
        }
    }
}
