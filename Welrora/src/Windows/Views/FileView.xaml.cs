/*
 * Shows a save-confirmation panel when the bound file view model's alias or member list changes.
 * This happens only while the matching editing state is shown and IsInnerChanging is false. The
 * view follows whichever FileViewModel is its DataContext and moves its two event subscriptions
 * when that changes. Visibility handlers focus each editor as it appears, and losing focus can
 * return the view model to Normal.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrora.Windows.Common;
using Welrora.Windows.Controls;
using Welrora.Windows.ViewModels;
using Button = System.Windows.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;

namespace Welrora.Windows.Views
{
    /// <summary>
    /// User control for viewing selected file.
    /// </summary>
    public partial class FileView : UserControl
    {
        /// <summary>
        /// The view model whose events are currently hooked, kept so those handlers can be removed
        /// when the DataContext is replaced.
        /// </summary>
        private FileViewModel _viewModel;

        /// <summary>
        /// Creates UI element instance.
        /// </summary>
        public FileView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_viewModel != null)
            {
                // Unhook the old model first so a replaced view model can no longer open the panel
                // for this view.
                _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                _viewModel.Members.CollectionChanged -= Members_CollectionChanged;
            }
            // A row that leaves its list gets WPF's disconnected-item sentinel as DataContext.
            if (!(DataContext is FileViewModel)) return;
            _viewModel = (FileViewModel) DataContext;
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            _viewModel.Members.CollectionChanged += Members_CollectionChanged;
        }

        private void Members_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Member changes outside the ShowMembers state, or made while IsInnerChanging is set,
            // leave the panel hidden.
            if (_viewModel.State == FileViewModel.VisualState.ShowMembers && !_viewModel.IsInnerChanging)
            {
                ShowSaveChangedConfirmation();
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only FileAlias changes count, and only in the ShowFileAlias state; all other
            // property changes are ignored.
            if (e.PropertyName == "FileAlias" && _viewModel.State == FileViewModel.VisualState.ShowFileAlias && !_viewModel.IsInnerChanging)
            {
                ShowSaveChangedConfirmation();
            }
        }

        private void ShowSaveChangedConfirmation()
        {
            SaveChangedConfirmationPanel.Visibility = Visibility.Visible;
        }

        private void MembersAutocompleteBox_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MultiselectAutocompleteBox box = (MultiselectAutocompleteBox) sender;
            if (box.Visibility == Visibility.Visible)
            {
                box.Focus();
            }
        }

        private void TextBox_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox box = (TextBox) sender;
            if (box.Visibility == Visibility.Visible)
            {
                box.Focus();
                // Selecting the whole text lets the first keystroke replace the current value.
                box.SelectionStart = 0;
                box.SelectionLength = box.Text.Length;
            }
        }

        private void TextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // The editing state stays open when focus moved to a Button or when FindChild on the
            // sender finds the focused element; otherwise the view model returns to Normal.
            if (!(Keyboard.FocusedElement is Button) && ((DependencyObject)sender).FindChild<DependencyObject>((DependencyObject)Keyboard.FocusedElement) == null)
            {
                ((FileViewModel)DataContext).State = FileViewModel.VisualState.Normal;
            }
        }

        private void CancelSaveChangedButton_OnClick(object sender, RoutedEventArgs e)
        {
            SaveChangedConfirmationPanel.Visibility = Visibility.Collapsed;
        }

        private void SaveChangesConfirmationButton_OnClick(object sender, RoutedEventArgs e)
        {
            SaveChangedConfirmationPanel.Visibility = Visibility.Collapsed;
        }
    }
}
