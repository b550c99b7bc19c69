/*
 * A dialog bound to the shared AddPasswordViewModel that closes with a true DialogResult when the
 * view model raises Saved.
 */
using System;
using System.Windows;
using Welrora.Windows.ViewModels;

namespace Welrora.Windows.Windows
{
    /// <summary>
    /// Interaction logic for AddPasswordWindow.xaml
    /// </summary>
    public partial class AddPasswordWindow
    {
        private readonly AddPasswordViewModel _viewModel;

        public AddPasswordWindow()
        {
            InitializeComponent();
            _viewModel = App.ViewModels.AddPasswordViewModel;
            DataContext = _viewModel;
            _viewModel.Saved += _viewModel_Saved;
        }

        void _viewModel_Saved(object sender, EventArgs e)
        {
            // Setting DialogResult works only when the window was opened with ShowDialog;
            // otherwise WPF throws.
            DialogResult = true;
            Close();
        }
    }
}
