using System.Windows.Controls;

namespace Welrora.Windows.Views
{
    /// <summary>
    /// User controle for viewing contact list.
    /// </summary>
    public partial class ContactsView : UserControl
    {
        /// <summary>
        /// Creates UI element instance.
        /// </summary>
        public ContactsView()
        {
            InitializeComponent();
        }
    }
}
