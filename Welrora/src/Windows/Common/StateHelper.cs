/*
 * Defines an attached string property that drives visual states from markup or bindings. Setting
 * State on an element raises StateChanged, which asks VisualStateManager to move the element to
 * the state with that name, using transitions.
 */
using System.Windows;
using System.Windows.Markup;

namespace Welrora.Windows.Common
{
    class StateHelper
    {
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.RegisterAttached(
                name: "State",
                propertyType: typeof(string),
                ownerType: typeof(StateHelper),
                defaultMetadata: new UIPropertyMetadata(defaultValue: null,
                                                        propertyChangedCallback: new PropertyChangedCallback(StateChanged)
                                                        )
            );

        public static void SetState(UIElement element, string value)
        {
            element.SetValue(StateProperty, value);

        }

        public static string GetState(UIElement element)
        {
            return (string)element.GetValue(StateProperty);
        }

        internal static void StateChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            // A null value leaves the current visual state as it is. The cast requires the target
            // to be a FrameworkElement.
            if(args.NewValue != null)
                VisualStateManager.GoToState((FrameworkElement)target, (string)args.NewValue, true);
        }
    }
}
