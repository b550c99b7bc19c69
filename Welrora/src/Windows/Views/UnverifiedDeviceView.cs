using System.Windows.Controls;

namespace Welrora.Windows.Views
{
    /// <summary>
    /// Interaction logic for UnverifiedDeviceView.xaml
    /// </summary>
    public partial class UnverifiedDeviceView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this view has no code-behind logic.
        /// </summary>
        public UnverifiedDeviceView()
        {
            InitializeComponent();
        }
    }
}
