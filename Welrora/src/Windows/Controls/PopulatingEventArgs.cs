/*
 * Routed event data with a string Parameter, set at construction, and a Cancel flag that handlers
 * can set.
 */
using System;
using System.Windows;

namespace Welrora.Windows.Controls
{
    public class PopulatingEventArgs : RoutedEventArgs
    {
        public PopulatingEventArgs(String parameter)
        {
            this.Parameter = parameter;
        }

        public PopulatingEventArgs(String parameter, RoutedEvent routedEvent) : base(routedEvent)
        {
            this.Parameter = parameter;
        }

        public String Parameter { get; private set; }

        public Boolean Cancel { get; set; }
    }
}
