/*
 * Evaluates a property path against any object at run time by letting the WPF binding engine
 * resolve it. The class derives from FrameworkElement only so it can host the Value dependency
 * property as a binding target. GetValue attaches a one-time binding to that property and reads
 * the result back.
 */
using System.Windows;
using System.Windows.Data;

namespace Welrora.Windows.Common
{
    public class BindingExpression<T>: FrameworkElement
    {
        private Binding _binding;
        private string _path;

        public BindingExpression(string path)
        {
            _path = path;
        }

        public BindingExpression(Binding binding)
        {
            _binding = binding;
        }

        public Binding Binding
        {
            get
            {
                return _binding;
            }
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
         "Value",
         typeof(T),
         typeof(BindingExpression<T>),
         new PropertyMetadata(default(T))
         );

        public T GetValue(object obj)
        {
            // Only the Path of a supplied Binding is reused; its mode and source are replaced. For
            // example, path "Name" with an object whose Name is "Ann" yields "Ann".
            Binding binding = new Binding(_binding != null ? _binding.Path.Path : _path);
            binding.Mode = BindingMode.OneTime;
            binding.Source = obj;

            BindingOperations.SetBinding(this, BindingExpression<T>.ValueProperty, binding);
            return (T)base.GetValue(BindingExpression<T>.ValueProperty);
        }
    }
}
