using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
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
    public class FileView : UserControl, IComponentConnector
    {
        private FileViewModel _viewModel;
        internal Grid MainGrid;
        internal TextBox EditAliasTextBox;
        internal Button MembersButton;
        internal Popup MembersPanel;
        internal Grid SaveChangedConfirmationPanel;
        internal VisualStateGroup CommonStates;
        internal VisualState Normal;
        internal VisualState ShowFileAlias;
        internal VisualState ShowMembers;
        internal Grid HistoryPanel;
        internal VisualState ShowHistory;
        private bool _contentLoaded;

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
            _viewModel = (FileViewModel) DataContext;
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            _viewModel.Members.CollectionChanged += Members_CollectionChanged;
        }

        private void Members_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_viewModel.State == FileViewModel.VisualState.ShowMembers && !_viewModel.IsInnerChanging)
            {
                ShowSaveChangedConfirmation();
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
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
                box.SelectionStart = 0;
                box.SelectionLength = box.Text.Length;
            }
        }

        private void TextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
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

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this,
                new Uri("/Welrora;component/views/fileview.xaml", UriKind.Relative));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate _CreateDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        #region IComponentConnector Members

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    MainGrid = (Grid) target;
                    break;
                case 2:
                    EditAliasTextBox = (TextBox) target;
                    EditAliasTextBox.IsVisibleChanged += TextBox_OnIsVisibleChanged;
                    EditAliasTextBox.LostFocus += TextBox_OnLostFocus;
                    break;
                case 3:
                    MembersButton = (Button) target;
                    break;
                case 4:
                    MembersPanel = (Popup) target;
                    break;
                case 5:
                    SaveChangedConfirmationPanel = (Grid) target;
                    break;
                case 6:
                    ((Button) target).Click +=
                        CancelSaveChangedButton_OnClick;
                    break;
                case 7:
                    ((Button) target).Click +=
                        SaveChangesConfirmationButton_OnClick;
                    break;
                case 8:
                    HistoryPanel = (Grid) target;
                    break;
                case 9:
                    CommonStates = (VisualStateGroup) target;
                    break;
                case 10:
                    Normal = (VisualState) target;
                    break;
                case 11:
                    ShowFileAlias = (VisualState) target;
                    break;
                case 12:
                    ShowMembers = (VisualState) target;
                    break;
                case 13:
                    ShowHistory = (VisualState) target;
                    break;
                default:
                    _contentLoaded = true;
                    break;
            }
        }

        #endregion
    }
}
