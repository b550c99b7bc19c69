/*
 * A text box whose typed text filters ItemsSource into a drop-down list. Typing in the template
 * TextBox sets Text. OnTextChanged then raises Populating, which handlers may cancel, and
 * RefreshView fills _view, which the template Selector shows. After that it raises Populated and
 * opens the drop-down when the text is non-empty and there are matches. Choosing an item sets
 * SelectedItem, writes the item's text under _ignoreTextChanged so no new filtering runs, and
 * closes the drop-down. IsDropDownOpen is mirrored onto the Popup, and a popup that closes by
 * itself resets it.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Welrora.Windows.Common;

namespace Welrora.Windows.Controls
{
	/// <summary>
	/// The popup part of an AutoCompleteBox template.
	/// </summary>
	public class PopupHelper
	{
		/// <summary>
		/// popup is null when the template lacks a Popup part; OnIsDropDownOpenPropertyChanged
		/// checks for that.
		/// </summary>
		public PopupHelper(Popup popup)
		{
			Popup = popup;
		}

		public Popup Popup { get; private set; }
	}

	/// <summary>
	/// A text box that offers the items of ItemsSource whose text contains what is typed. Picking
	/// one, by a click or Enter, sets SelectedItem and closes the drop-down.
	/// </summary>
	[TemplatePart(Name = ElementTextBox, Type = typeof(TextBox))]
	[TemplatePart(Name = ElementPopup, Type = typeof(Popup))]
	[TemplatePart(Name = ElementSelector, Type = typeof(Selector))]
	public class AutoCompleteBox : Control
	{
		/// <summary>
		/// Part names looked up in OnApplyTemplate; if a part is missing, the features that use it
		/// do nothing.
		/// </summary>
		private const string ElementTextBox = "Text";
		private const string ElementPopup = "Popup";
		private const string ElementSelector = "Selector";

		/// <summary>
		/// Setting a new ItemsSource filters it at once against the current Text.
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutoCompleteBox), new PropertyMetadata(null, (d, e) => ((AutoCompleteBox)d).RefreshView()));
		/// <summary>
		/// Every change of Text goes through OnTextChanged, whether it comes from typing, code or a
		/// binding.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(AutoCompleteBox), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextPropertyChanged));
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(AutoCompleteBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(AutoCompleteBox), new PropertyMetadata(null));
		public static readonly DependencyProperty ValueMemberPathProperty = DependencyProperty.Register("ValueMemberPath", typeof(string), typeof(AutoCompleteBox), new PropertyMetadata(null));
		public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(AutoCompleteBox), new PropertyMetadata(false, OnIsDropDownOpenPropertyChanged));

		/// <summary>
		/// Raised before filtering; a handler that sets Cancel leaves _view and the drop-down as
		/// they were.
		/// </summary>
		public static readonly RoutedEvent PopulatingEvent = EventManager.RegisterRoutedEvent("Populating", RoutingStrategy.Bubble, typeof(EventHandler<PopulatingEventArgs>), typeof(AutoCompleteBox));
		public static readonly RoutedEvent PopulatedEvent = EventManager.RegisterRoutedEvent("Populated", RoutingStrategy.Bubble, typeof(EventHandler<PopulatedEventArgs>), typeof(AutoCompleteBox));

		/// <summary>
		/// The items of ItemsSource that match the typed text, shown in the drop-down.
		/// </summary>
		protected ObservableCollection<object> _view = new ObservableCollection<object>();

		private Selector _selector;
		/// <summary>
		/// True only while Choose writes Text, so that write does not filter again and reopen the
		/// drop-down.
		/// </summary>
		private bool _ignoreTextChanged;

		public AutoCompleteBox()
		{
			DefaultStyleKey = typeof(AutoCompleteBox);
		}

		public event EventHandler<PopulatingEventArgs> Populating
		{
			add { AddHandler(PopulatingEvent, value); }
			remove { RemoveHandler(PopulatingEvent, value); }
		}

		public event EventHandler<PopulatedEventArgs> Populated
		{
			add { AddHandler(PopulatedEvent, value); }
			remove { RemoveHandler(PopulatedEvent, value); }
		}

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		public DataTemplate ItemTemplate
		{
			get { return (DataTemplate)GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}

		public string ValueMemberPath
		{
			get { return (string)GetValue(ValueMemberPathProperty); }
			set { SetValue(ValueMemberPathProperty, value); }
		}

		public bool IsDropDownOpen
		{
			get { return (bool)GetValue(IsDropDownOpenProperty); }
			set { SetValue(IsDropDownOpenProperty, value); }
		}

		public TextBox TextBox { get; private set; }

		public PopupHelper DropDownPopup { get; private set; }

		/// <summary>
		/// Can run more than once, so handlers are detached from the previous parts before the new
		/// parts are looked up; this avoids double subscriptions.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (TextBox != null)
				TextBox.TextChanged -= TextBox_TextChanged;
			TextBox = GetTemplateChild(ElementTextBox) as TextBox;
			if (TextBox != null)
			{
				// The current Text is copied in before subscribing, so the copy does not echo back
				// through TextChanged.
				TextBox.Text = Text;
				TextBox.TextChanged += TextBox_TextChanged;
			}

			var popup = GetTemplateChild(ElementPopup) as Popup;
			if (popup != null)
				popup.Closed += (s, e) => IsDropDownOpen = false;
			// Always assigned, even when popup is null.
			DropDownPopup = new PopupHelper(popup);

			if (_selector != null)
				_selector.PreviewMouseLeftButtonUp -= Selector_PreviewMouseLeftButtonUp;
			_selector = GetTemplateChild(ElementSelector) as Selector;
			if (_selector != null)
			{
				// The Selector shows _view itself, so filtering updates it in place.
				_selector.ItemsSource = _view;
				_selector.PreviewMouseLeftButtonUp += Selector_PreviewMouseLeftButtonUp;
			}
		}

		/// <summary>
		/// Filters ItemsSource by the typed text into _view, case-insensitively.
		/// </summary>
		protected virtual void RefreshView()
		{
			// Cleared first, so a null ItemsSource leaves an empty view.
			_view.Clear();
			if (ItemsSource == null)
				return;

			var text = Text ?? string.Empty;
			foreach (var item in ItemsSource)
			{
				var value = FormatValue(item);
				// For example, the text "an" keeps "Anna" and "Dan". Empty text keeps every item,
				// and items whose text is null are skipped.
				if (value != null && value.Contains(text, StringComparison.CurrentCultureIgnoreCase))
					_view.Add(item);
			}
		}

		protected virtual void OnDropDownClosed(RoutedPropertyChangedEventArgs<bool> e)
		{
		}

		/// <summary>
		/// The text an item shows: the ValueMemberPath property of it, or its ToString.
		/// </summary>
		protected string FormatValue(object value)
		{
			if (value == null)
				return null;
			if (string.IsNullOrEmpty(ValueMemberPath))
				return value.ToString();

			// Reads ValueMemberPath on the item; a null member gives null, so RefreshView skips
			// that item.
			var member = new BindingExpression<object>(ValueMemberPath).GetValue(value);
			return member != null ? member.ToString() : null;
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			// When the drop-down is closed, keys pass to the TextBox untouched.
			if (!IsDropDownOpen || _selector == null)
				return;

			switch (e.Key)
			{
				case Key.Down:
					// Stops at the last item; from no selection (-1), Down selects index 0.
					_selector.SelectedIndex = Math.Min(_selector.SelectedIndex + 1, _view.Count - 1);
					e.Handled = true;
					break;
				case Key.Up:
					// Stops at index 0; from -1, Max(-2, 0) also gives 0.
					_selector.SelectedIndex = Math.Max(_selector.SelectedIndex - 1, 0);
					e.Handled = true;
					break;
				case Key.Enter:
					// With nothing selected, Choose returns at once, but the key is still marked
					// handled.
					Choose(_selector.SelectedItem);
					e.Handled = true;
					break;
				case Key.Escape:
					IsDropDownOpen = false;
					e.Handled = true;
					break;
			}
		}

		private void Selector_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Choose(_selector.SelectedItem);
		}

		/// <summary>
		/// A null item is ignored and the drop-down stays open.
		/// </summary>
		private void Choose(object item)
		{
			if (item == null)
				return;

			SelectedItem = item;
			_ignoreTextChanged = true;
			// OnTextChanged still copies this text into the TextBox. The TextChanged that follows
			// sets the same Text, which is no change and so runs no callback.
			Text = FormatValue(item);
			_ignoreTextChanged = false;
			IsDropDownOpen = false;
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// OnTextChanged then finds TextBox.Text equal to the new value and does not write it
			// back, which ends the loop.
			Text = TextBox.Text;
		}

		private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((AutoCompleteBox)d).OnTextChanged((string)e.NewValue);
		}

		private void OnTextChanged(string text)
		{
			// The comparison skips rewriting an identical value, which would echo through
			// TextChanged.
			if (TextBox != null && TextBox.Text != text)
				TextBox.Text = text;
			if (_ignoreTextChanged)
				return;

			var populating = new PopulatingEventArgs(text, PopulatingEvent);
			RaiseEvent(populating);
			if (populating.Cancel)
				return;

			RefreshView();
			RaiseEvent(new PopulatedEventArgs(_view, PopulatedEvent));
			// Empty text keeps the drop-down closed even though every item matches; text with no
			// matches closes it.
			IsDropDownOpen = !string.IsNullOrEmpty(text) && _view.Count > 0;
		}

		private static void OnIsDropDownOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var box = (AutoCompleteBox)d;
			var isOpen = (bool)e.NewValue;
			// The popup may not exist yet, or the template may not have one.
			if (box.DropDownPopup != null && box.DropDownPopup.Popup != null)
				box.DropDownPopup.Popup.IsOpen = isOpen;
			// The callback runs only when the value really changes, so OldValue here is always
			// true.
			if (!isOpen)
				box.OnDropDownClosed(new RoutedPropertyChangedEventArgs<bool>((bool)e.OldValue, isOpen));
		}
	}
}
