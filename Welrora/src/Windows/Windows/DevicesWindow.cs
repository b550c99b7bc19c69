/*
 * A window bound to the shared DevicesViewModel that calls the view model's Init once the window
 * has loaded, not in the constructor.
 */
using System.Windows;

namespace Welrora.Windows.Windows
{
    /// <summary>
    /// Interaction logic for DevicesWindow.xaml
    /// </summary>
    public partial class DevicesWindow
    {
        public DevicesWindow()
        {
            InitializeComponent();
            DataContext = App.ViewModels.DevicesViewModel;
            Loaded += DevicesWindow_Loaded;
        }

        private void DevicesWindow_Loaded(object sender, RoutedEventArgs e)
        {
            App.ViewModels.DevicesViewModel.Init();
        }
    }
}
