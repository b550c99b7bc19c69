/*
 * Code-behind for one password entry: it follows whichever PasswordViewModel is the DataContext
 * and listens to its property changes and its Members collection. When a tracked edit happens
 * while the matching editing state is active and IsInnerChanging is false, it shows the
 * save-changes confirmation panel. The save and delete confirmation panels are never both visible.
 * Editors take keyboard focus when they appear, and when an editor loses focus to something other
 * than a button, the view model returns to the Normal state.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrora.Windows.Common;
using Welrora.Windows.Controls;
using Welrora.Windows.ViewModels;

namespace Welrora.Windows.Views
{
    /// <summary>
    /// Interaction logic for PasswordView.xaml
    /// </summary>
    public partial class PasswordView
    {
        /// <summary>
        /// Keeps the view model that is currently subscribed to, so its handlers can be detached
        /// when the DataContext changes.
        /// </summary>
        private PasswordViewModel _viewModel;
        public PasswordView()
        {
            InitializeComponent();
            // DataContext is usually set later by binding or inheritance, so the subscription is
            // made here rather than by reading DataContext in the constructor.
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Leaves the previous PasswordViewModel and subscribes to a new one. Any other value, such
        /// as the disconnected-item sentinel a row gets when it leaves its list, is ignored.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                _viewModel.Members.CollectionChanged -= Members_CollectionChanged;
            }
            if (!(DataContext is PasswordViewModel)) return;
            _viewModel = (PasswordViewModel) DataContext;
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            _viewModel.Members.CollectionChanged += Members_CollectionChanged;
        }

        private void Members_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Member list changes count only in the ShowMembers state, and changes made while
            // IsInnerChanging is true are ignored.
            if (_viewModel.State == PasswordViewModel.VisualState.ShowMembers)
            {
                if (!_viewModel.IsInnerChanging)
                    ShowSaveChangedConfirmation();
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as plain strings, so renaming these properties in the
            // view model would silently stop the confirmation from appearing.
            if (e.PropertyName == "Login" || e.PropertyName == "Password" || e.PropertyName == "Name")
            {
                // Any of the three editing states is accepted for any of the three properties; for
                // example, a Login change while in ShowName still shows the confirmation.
                if (_viewModel.State == PasswordViewModel.VisualState.ShowLogin || _viewModel.State == PasswordViewModel.VisualState.ShowPassword || _viewModel.State == PasswordViewModel.VisualState.ShowName)
                {
                    if (!_viewModel.IsInnerChanging)
                        ShowSaveChangedConfirmation();
                }
            } 
        }

        /// <summary>
        /// Collapsing the other panel first keeps at most one confirmation visible.
        /// </summary>
        private void ShowSaveChangedConfirmation()
        {
            DeleteConfirmationPanel.Visibility = Visibility.Collapsed;
            SaveChangedConfirmationPanel.Visibility = Visibility.Visible;
        }

        private void ShowDeleteConfirmation()
        {
            SaveChangedConfirmationPanel.Visibility = Visibility.Collapsed;
            DeleteConfirmationPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs on IsVisibleChanged but checks Visibility, so focus is taken only when the box has
        /// been made visible.
        /// </summary>
        private void WelroraPasswordTextBox_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var value = (PasswordBox) sender;
            if (value.Visibility == Visibility.Visible)
            {
                value.Focus();
            }
        }

        private void MembersAutocompleteBox_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var value = (MultiselectAutocompleteBox)sender;
            if (value.Visibility == Visibility.Visible)
            {
                value.Focus();
            }
        }

        /// <summary>
        /// Selects all the text so typing replaces it; for a text of "abc" this gives start 0 and
        /// length 3.
        /// </summary>
        private void TextBox_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var value = (TextBox)sender;
            if (value.Visibility == Visibility.Visible)
            {
                value.Focus();
                value.SelectionStart = 0;
                value.SelectionLength = value.Text.Length;
            }
        }

        private void TextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {

            // Editing stays open if focus moved to a Button, such as a confirmation button, or if
            // the FindChild lookup from the sender returns the newly focused element; otherwise
            // the view leaves edit mode.
            if (!(Keyboard.FocusedElement is Button) && ((DependencyObject)sender).FindChild<DependencyObject>((DependencyObject)Keyboard.FocusedElement) == null)
            { 
                _viewModel.State = PasswordViewModel.VisualState.Normal;
            }
        }

        

        private void CancelDeleteButton_OnClick(object sender, RoutedEventArgs e)
        {
            DeleteConfirmationPanel.Visibility = Visibility.Collapsed;
        }

        private void CancelSaveChangedButton_OnClick(object sender, RoutedEventArgs e)
        {
            SaveChangedConfirmationPanel.Visibility = Visibility.Collapsed;
        }

        private void DeleteButton_OnClick(object sender, RoutedEventArgs e)
        {
            ShowDeleteConfirmation();
        }

        /// <summary>
        /// In this code-behind, confirming only hides the panel.
        /// </summary>
        private void SaveChangesConfirmationButton_OnClick(object sender, RoutedEventArgs e)
        {
            SaveChangedConfirmationPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// In this code-behind, confirming only hides the panel.
        /// </summary>
        private void DeleteConfirmationButton_OnClick(object sender, RoutedEventArgs e)
        {
            DeleteConfirmationPanel.Visibility = Visibility.Collapsed;
        }
    }
}
