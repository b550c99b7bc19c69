/*
 * Login dialog bound to the shared LoginViewModel that keeps its PasswordBox in step with the view
 * model's stored PasswordHash. The box never shows the hash itself: it shows a six-asterisk
 * placeholder when a hash exists, and text the user types is passed to SetPassword. The
 * _manualPasswordChanging flag stops these two directions from triggering each other. When Logined
 * is raised, the window records NeedUpdateLogin and closes with a true DialogResult; that handler
 * is attached only between Loaded and Unloaded.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Welrora.Windows.ViewModels;

namespace Welrora.Windows.Windows
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow
    {
        /// <summary>
        /// True while this code itself writes the box or calls SetPassword, so the PasswordChanged
        /// or PropertyChanged event that results is ignored.
        /// </summary>
        private bool _manualPasswordChanging;

        public LoginWindow()
        {
            InitializeComponent();
            DataContext = App.ViewModels.LoginViewModel;
            App.ViewModels.LoginViewModel.Init();
            if (App.ViewModels.LoginViewModel.RememberPassword)
            {
                _manualPasswordChanging = true;
                // A remembered password appears only as the placeholder, and this is set before
                // the PropertyChanged handler is attached.
                PasswordBox.Password = "******";
                _manualPasswordChanging = false;
            }

            App.ViewModels.LoginViewModel.PropertyChanged += LoginViewModel_PropertyChanged;
            Loaded += LoginWindow_Loaded;
            Unloaded += LoginWindow_Unloaded;
        }

        private void LoginViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PasswordHash" && !_manualPasswordChanging)
            {
                _manualPasswordChanging = true;
                // A null hash clears the box; any other hash shows the placeholder.
                PasswordBox.Password = App.ViewModels.LoginViewModel.PasswordHash != null
                    ? "******"
                    : null;
                _manualPasswordChanging = false;
            }
        }

        private void LoginWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            App.ViewModels.LoginViewModel.Logined -= Logined;
            App.ViewModels.LoginViewModel.PropertyChanged -= LoginViewModel_PropertyChanged;
        }

        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            App.ViewModels.LoginViewModel.Logined += Logined;
        }

        private void Logined(object sender, LoginedEventArgs e)
        {
            // Runs on the window's UI thread, so setting DialogResult and calling Close work even
            // if Logined is raised from another thread.
            this.Dispatcher.Invoke(() =>
                                       {
                                           NeedUpdateLogin = e.NeedUpdateLogin;
                                           DialogResult = true;
                                           Close();
                                       });
        }

        public bool NeedUpdateLogin { get; set; }

        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!_manualPasswordChanging)
            {
                _manualPasswordChanging = true;
                // The flag stays set during this call, so a PasswordHash change raised by
                // SetPassword does not replace the typed text with asterisks.
                App.ViewModels.LoginViewModel.SetPassword(((PasswordBox)sender).Password);
                _manualPasswordChanging = false;
            }
        }
    }
}
