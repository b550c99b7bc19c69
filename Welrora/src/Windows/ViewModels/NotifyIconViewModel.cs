using System.Windows;
using Welrora.Windows.Common;

namespace Welrora.Windows.ViewModels
{
    /// <summary>
    /// Commands bound to the tray icon menu.
    /// </summary>
    public class NotifyIconViewModel : Common.BaseViewModel
    {
        public NotifyIconViewModel()
        {
            ShowWindowCommand = new RelayCommand(() => {
                // Creates the main window if none exists yet, then shows it.
                if (Application.Current.MainWindow == null) Application.Current.MainWindow = new MainWindow();
                Application.Current.MainWindow.Show();
            }, () => Application.Current.MainWindow == null || !Application.Current.MainWindow.IsVisible);

            // Can run only when a main window exists and is visible.
            HideWindowCommand = new RelayCommand(() => Application.Current.MainWindow.Hide(),
                                                 () => Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible);

            ExitApplicationCommand = new RelayCommand(() => Application.Current.Shutdown());
            ShowEncrypedForMessageCommand = new RelayCommand(() => App.ViewModels.MainViewModel.ShowEncrypedForMessage());
            ActivateWindowCommand = new RelayCommand(() =>
            {
                // A hidden or missing window is shown; a visible one is only brought to the front.
                if (ShowWindowCommand.IsCanExecute) ShowWindowCommand.Execute(null);
                else Application.Current.MainWindow.Activate();
            });
        }

        /// <summary>
        /// Visibility changes re-evaluate whether Show and Hide can run. Every MainWindow wires
        /// this when it is made, at sign-in or by the show command.
        /// </summary>
        internal void MainWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ShowWindowCommand.RaiseCanExecuteChanged();
            HideWindowCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Activates Window
        /// </summary>
        public RelayCommand ActivateWindowCommand { get; private set; }

        /// <summary>
        /// Shows the main window.
        /// </summary>
        public RelayCommand ShowWindowCommand { get; private set; }

        /// <summary>
        /// Hides the main window.
        /// </summary>
        public RelayCommand HideWindowCommand { get; private set; }

        /// <summary>
        /// Shuts down the application.
        /// </summary>
        public RelayCommand ExitApplicationCommand { get; private set; }

        /// <summary>
        /// Shows dialog for encrypting message
        /// </summary>
        public RelayCommand ShowEncrypedForMessageCommand { get; private set; }
    }
}
