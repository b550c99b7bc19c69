/*
 * A templated content control with a delete button. The constructor wires mouse hover to the
 * MouseOver and Normal visual states. OnApplyTemplate finds the template's delete button, and each
 * click on it is re-raised as DeleteButtonClick with this control as the sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welrora.Windows.Controls
{
    public class AutocompleteBoxSelectedItem : ContentControl
    {
        private const string ElementDeleteButton = "DeleteButton";

        public event EventHandler DeleteButtonClick;

        public Button DeleteButton { get; set; }

        public AutocompleteBoxSelectedItem()
        {
            // Makes the control look up its default style keyed by this type rather than by
            // ContentControl.
            this.DefaultStyleKey = typeof(AutocompleteBoxSelectedItem);
            MouseEnter += AutocompleteBoxSelectedItem_MouseEnter;
            MouseLeave += AutocompleteBoxSelectedItem_MouseLeave;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must provide a Button named DeleteButton for the Click hookup on the
            // next line.
            DeleteButton = GetTemplateChild(ElementDeleteButton) as Button;
            DeleteButton.Click += DeleteButton_Click;
        }

        void AutocompleteBoxSelectedItem_MouseLeave(object sender, MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "Normal", true);
        }

        void AutocompleteBoxSelectedItem_MouseEnter(object sender, MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "MouseOver", true);
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (DeleteButtonClick != null)
            {
                DeleteButtonClick(this, new EventArgs());
            }
        }

    }
}
