using System.Windows.Controls;

namespace Welrora.Windows.Views
{
    /// <summary>
    /// User control for viewing files list and file's content.
    /// </summary>
    public partial class FilesView : UserControl
    {
        /// <summary>
        /// Creates UI element instance.
        /// </summary>
        public FilesView()
        {
            InitializeComponent();
        }
    }
}
