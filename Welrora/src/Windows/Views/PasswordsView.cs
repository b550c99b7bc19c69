/*
 * Code-behind for the passwords list view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;
using Welrora.Windows.Controls;

namespace Welrora.Windows.Views
{
    /// <summary>
    /// Interaction logic for PasswordsView.xaml
    /// </summary>
    public partial class PasswordsView : UserControl
    {
        public PasswordsView()
        {
            InitializeComponent();
        }
    }
}
