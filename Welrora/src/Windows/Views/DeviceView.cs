using System.Windows.Controls;
using Welrora.Windows.Controls;

namespace Welrora.Windows.Views
{
    /// <summary>
    /// Interaction logic for DeviceView.xaml
    /// </summary>
    public partial class DeviceView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this view has no code-behind logic.
        /// </summary>
        public DeviceView()
        {
            InitializeComponent();
        }
    }
}
