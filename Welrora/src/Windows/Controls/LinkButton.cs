using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Welrora.Windows.Controls
{
    internal class LinkButton : Button
    {
        public static readonly DependencyProperty TextDecorationsProperty =
          DependencyProperty.Register("TextDecorations", typeof(TextDecorationCollection), typeof(LinkButton), new PropertyMetadata(null));

        public TextDecorationCollection TextDecorations
        {
            get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            // The prefix check is case-sensitive. Cursor and underline are never reset if the
            // content later changes to a value that does not match.
            if (newContent is string && ((string)newContent).StartsWith("http://"))
            {
                Cursor = Cursors.Hand;
                TextDecorations = new TextDecorationCollection() { System.Windows.TextDecorations.Underline };
            }
            base.OnContentChanged(oldContent, newContent);
        }
    }
}
