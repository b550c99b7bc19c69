/*
 * Profile dialog bound to the shared ProfileViewModel. On load, it initialises the view model and
 * listens for ProfileChanged, which closes the window with a true DialogResult. The listener is
 * removed on unload so the shared view model does not keep calling a closed window.
 */
using System;
using System.Windows;

namespace Welrora.Windows.Windows
{
    /// <summary>
    /// Interaction logic for ProfileWindow.xaml
    /// </summary>
    public partial class ProfileWindow
    {
        public ProfileWindow()
        {
            InitializeComponent();
            DataContext = App.ViewModels.ProfileViewModel;
            Loaded += ProfileWindow_Loaded;
            Unloaded += ProfileWindow_Unloaded;
        }

        private void ProfileWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            App.ViewModels.ProfileViewModel.ProfileChanged -= ProfileChanged;
        }

        private void ProfileWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Init runs on every Loaded, not once in the constructor.
            App.ViewModels.ProfileViewModel.Init();
            App.ViewModels.ProfileViewModel.ProfileChanged += ProfileChanged;
        }

        private void ProfileChanged(object sender, EventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
