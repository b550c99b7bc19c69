/*
 * Opens, shows, hides and closes windows for code that holds no window reference. ShowDialog and
 * Show create a new window of the requested type through its parameterless constructor. Close,
 * Open and Hide act on the last window in Application.Current.Windows, and CloseAll closes every
 * window of the application.
 */
using System;
using System.Windows;

namespace Welrora.Windows.Common
{
    public class WindowsManager
    {
        public NotifyIconManager NotifyIcon { get; set; }

        public bool? ShowDialog<T>() where T : Window
        {
            var w = Activator.CreateInstance<T>();
            return w.ShowDialog();

        }

        public void Show<T>() where T : Window
        {
            var w = Activator.CreateInstance<T>();
            w.Show();
        }

        public void Close(bool result)
        {
            var window = Application.Current.Windows[Application.Current.Windows.Count - 1];
            
            // DialogResult becomes the return value of the ShowDialog call that opened this
            // window.
            window.DialogResult = result;
            window.Close();
        }

        public void Open()
        {
            var window = Application.Current.Windows[Application.Current.Windows.Count - 1];
            // Restoring to Normal brings back a minimized window before it is shown.
            window.WindowState = WindowState.Normal;
            window.Show();
        }

        public void Hide()
        {
            var window = Application.Current.Windows[Application.Current.Windows.Count - 1];
            window.Hide();
        }

        public void CloseAll()
        {
            foreach (var window in Application.Current.Windows)
            {
                var mainWindow = window as MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.Close();
                }
                else
                {
                    ((Window)window).Close();
                }
            }
        }

    }
}
