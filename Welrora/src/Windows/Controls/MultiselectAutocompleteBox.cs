/*
 * Extends AutoCompleteBox so that several items can be picked, each shown as a removable tag in
 * the template's WrapPanel. Two lists are kept in step: the bound SelectedItems, and the private
 * observable _selectedItems, whose change events add or remove tags and copy each change into
 * SelectedItems. Picking from the drop-down adds an item. Backspace on empty text or a tag's
 * delete button removes one. An outside change to SelectedItems rebuilds both lists from scratch,
 * and items that IsReadonlyMemberBinding marks true get disabled tags and are not removed by
 * backspace.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Welrora.Windows.Common;

namespace Welrora.Windows.Controls
{
	public class MultiselectAutocompleteBox : AutoCompleteBox
	{
		public IList SelectedItems
		{
			get { return (IList)GetValue(SelectedItemsProperty); }
			set { SetValue(SelectedItemsProperty, value); }
		}

		private static void OnSelectedItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var that = d as MultiselectAutocompleteBox;
			that.OnSelectedItemsChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue);
		}

		private const string ElementWrapPanel = "WrapPanel";

		/// <summary>
		/// Defaults to null; every reassignment goes through OnSelectedItemsChanged, which moves
		/// the change subscription to the new list.
		/// </summary>
		public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList), typeof(MultiselectAutocompleteBox), new PropertyMetadata(null, OnSelectedItemsPropertyChanged));

		public MultiselectAutocompleteBox()
		{
			// Makes the control pick up the style keyed to this type instead of the
			// AutoCompleteBox style.
			DefaultStyleKey = typeof(MultiselectAutocompleteBox);

			MouseLeftButtonDown += MultiselectAutocompleteBox_MouseLeftButtonDown;
			GotFocus += MultiselectAutocompleteBox_GotFocus;
			LostFocus += MultiselectAutocompleteBox_LostFocus;
		}

		/// <summary>
		/// Internal mirror of SelectedItems; its CollectionChanged handler is the one place where
		/// tags and the bound list are updated together.
		/// </summary>
		private ObservableCollection<object> _selectedItems;
		private BindingExpression<bool> _isReadonlyBindingExpression;
		private bool _isChangingSelectedItems;

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Key == Key.Back)
			{
				if (TextBox != null && TextBox.Text.Length == 0 && _selectedItems != null && _selectedItems.Count > 0)
				{
					var item = _selectedItems.Last();
					// With no read-only binding, any last item may go; otherwise a read-only last
					// item stays and backspace does nothing.
					if (_isReadonlyBindingExpression == null || !_isReadonlyBindingExpression.GetValue(item))
						_selectedItems.Remove(item);
				}
			}
		}

		private void MultiselectAutocompleteBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			// Focus moving to an element that FindChild locates under this control or inside the
			// drop-down popup is not treated as leaving the box.
			if (VisualTreeExtensions.FindChild<DependencyObject>(this, (DependencyObject)Keyboard.FocusedElement) != null ||
				VisualTreeExtensions.FindChild<DependencyObject>(DropDownPopup.Popup, (DependencyObject)Keyboard.FocusedElement) != null)
			{
				e.Handled = true;
			}
		}

		public System.Windows.Data.Binding IsReadonlyMemberBinding
		{
			get
			{
				if (_isReadonlyBindingExpression == null)
					return null;
				return _isReadonlyBindingExpression.Binding;
			}
			set { _isReadonlyBindingExpression = new BindingExpression<bool>(value); }
		}

		public string IsReadonlyMemberPath
		{
			get
			{
				if (IsReadonlyMemberBinding == null)
					return null;
				return IsReadonlyMemberBinding.Path.Path;
			}
			set { IsReadonlyMemberBinding = value == null ? null : (new Binding(value)); }
		}

		private void MultiselectAutocompleteBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (TextBox != null)
			{
				TextBox.Focus();
			}
			// Marks the click handled after sending focus to the inner text box.
			e.Handled = true;
		}

		void MultiselectAutocompleteBox_GotFocus(object sender, RoutedEventArgs e)
		{
			if (TextBox != null)
			{
				// Skips refocusing while focus is inside the popup, so a click on a drop-down
				// entry is not pulled back to the text box.
				if (VisualTreeExtensions.FindChild<DependencyObject>(DropDownPopup.Popup, (DependencyObject)Keyboard.FocusedElement) == null)
					TextBox.Focus();
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			WrapPanel = GetTemplateChild(ElementWrapPanel) as WrapPanel;

			if (SelectedItems != null)
			{
				// AddItem does nothing while WrapPanel is null, so tags for items chosen before
				// the template was applied are created here.
				foreach (var item in SelectedItems)
				{
					AddItem(item);
				}
			}

			if (IsFocused)
				TextBox.Focus();
			// Whenever the text box becomes visible again while the control has focus, it takes
			// focus back.
			TextBox.IsVisibleChanged += TextBox_IsVisibleChanged;
		}

		private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (TextBox.IsVisible && this.IsFocused)
				TextBox.Focus();
		}

		public WrapPanel WrapPanel { get; set; }

		protected override void OnDropDownClosed(RoutedPropertyChangedEventArgs<bool> e)
		{
			base.OnDropDownClosed(e);

			if (SelectedItem != null)
			{
				if (SelectedItems == null)
				{
					_selectedItems = new ObservableCollection<object>();
					_selectedItems.CollectionChanged += _selectedItems_CollectionChanged;
					// Assigning SelectedItems runs ResetSelectedItems, which replaces
					// _selectedItems with a fresh, subscribed collection built from this empty
					// list.
					SelectedItems = new List<object>();
				}
				// Duplicates are checked by reference: picking A, then A again, adds it once, but
				// the text is still cleared below.
				if (_selectedItems.All(x => x != SelectedItem))
				{
					_selectedItems.Add(SelectedItem);
				}
				SelectedItem = null;
				TextBox.Text = string.Empty;
			}
		}

		void _selectedItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// The box's own changes reach the bound list once, without coming back as an outside
			// change.
			_isChangingSelectedItems = true;
			if (e.NewItems != null)
			{
				foreach (object item in e.NewItems)
				{
					AddItem(item);
					SelectedItems.Add(item);
				}
			}

			if (e.OldItems != null)
			{
				foreach (object item in e.OldItems)
				{
					RemoveItem(item);
					SelectedItems.Remove(item);
				}
			}
			_isChangingSelectedItems = false;
		}

		/// <summary>
		/// A change made to the bound list from outside, such as a restored selection, rebuilds the
		/// tags and _selectedItems from it.
		/// </summary>
		private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (!_isChangingSelectedItems)
				ResetSelectedItems();
		}

		private void RemoveItem(object item)
		{
			// Only the first tag holding the same reference is removed; the break also stops
			// enumeration right after Children is modified.
			foreach (var child in WrapPanel.Children)
			{
				var selected = child as AutocompleteBoxSelectedItem;
				if (selected != null && selected.Tag == item)
				{
					WrapPanel.Children.Remove(selected);
					break;
				}
			}
		}

		private void AddItem(object item)
		{
			if (WrapPanel != null)
			{
				// Tag keeps the item itself, since Content is only its formatted text without a
				// template.
				var selectedItem = new AutocompleteBoxSelectedItem { Tag = item };
				if (ItemTemplate != null)
				{
					selectedItem.Content = item;
					selectedItem.ContentTemplate = ItemTemplate;
				}
				else
				{
					selectedItem.Content = FormatValue(item);
				}
				// Reads the field when clicked, so removal goes through whichever _selectedItems
				// is current and its handler drops the tag and the bound entry.
				selectedItem.DeleteButtonClick += (s, se) => _selectedItems.Remove(item);

				if (_isReadonlyBindingExpression != null)
				{
					selectedItem.IsEnabled = !_isReadonlyBindingExpression.GetValue(item);
				}

				// Inserts before the panel's last child, so that child stays after all the tags.
				WrapPanel.Children.Insert(WrapPanel.Children.Count - 1, selectedItem);
			}
		}

		public void OnSelectedItemsChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			// Only the currently assigned list can trigger a rebuild.
			if (oldValue is INotifyCollectionChanged)
				((INotifyCollectionChanged)oldValue).CollectionChanged -= SelectedItems_CollectionChanged;
			if (newValue is INotifyCollectionChanged)
				((INotifyCollectionChanged)newValue).CollectionChanged += SelectedItems_CollectionChanged;

			// Rebuilds only when a foreign list is assigned.
			if (!Equals(SelectedItems, _selectedItems))
				ResetSelectedItems();
		}

		/// <summary>
		/// Replaces the tags and _selectedItems with the items of SelectedItems; tags wait for
		/// OnApplyTemplate if WrapPanel is still null.
		/// </summary>
		private void ResetSelectedItems()
		{
			if (WrapPanel != null)
			{
				// Copies the tags to a list first, since Children cannot change while being
				// enumerated.
				foreach (var tag in WrapPanel.Children.OfType<AutocompleteBoxSelectedItem>().ToList())
					WrapPanel.Children.Remove(tag);
			}

			_selectedItems = new ObservableCollection<object>();
			if (SelectedItems != null)
			{
				foreach (var item in SelectedItems)
				{
					_selectedItems.Add(item);
					AddItem(item);
				}
			}
			// Subscribing after filling keeps these Adds from being echoed back into SelectedItems
			// as duplicates.
			_selectedItems.CollectionChanged += _selectedItems_CollectionChanged;
		}

		protected override void RefreshView()
		{
			base.RefreshView();
			if (SelectedItems != null)
			{
				foreach (object item in SelectedItems)
				{
					// After the base refresh, every already selected item is dropped from _view,
					// so it is not offered again.
					_view.Remove(item);
				}
			}
		}
	}
}
