/*
 * Routed event arguments that carry an IEnumerable Data, set once through either constructor.
 */
using System.Collections;
using System.Windows;

namespace Welrora.Windows.Controls
{
	public class PopulatedEventArgs : RoutedEventArgs
	{
		public IEnumerable Data { get; private set; }
		public PopulatedEventArgs(IEnumerable data) { Data = data; }
		public PopulatedEventArgs(IEnumerable data, RoutedEvent routedEvent)
			: base(routedEvent)
		{
			Data = data;
		}
	}
}
