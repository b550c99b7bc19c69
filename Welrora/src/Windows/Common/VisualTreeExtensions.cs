/*
 * Helpers for searching and walking the WPF visual tree through VisualTreeHelper.
 * GetVisualChildren lazily yields a node's direct children. The two FindChild overloads run
 * recursive depth-first searches: one looks for a given object instance, the other for the first
 * child of a type, optionally matched by Name. GetLogicalChildrenBreadthFirst builds on
 * GetVisualChildren to list FrameworkElement descendants level by level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Welrora.Windows.Common
{
    static class VisualTreeExtensions
    {
        internal static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject parent)
        {
            var count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                yield return VisualTreeHelper.GetChild(parent,i);
            }
            yield break;
        }

        /// <summary>
        /// Returns findChild cast to T once it is found under parent. Children are tried in order,
        /// and the search descends into each child before trying its next sibling. A Popup's
        /// content is not among its visual children, so it is searched through Popup.Child only
        /// after the normal search fails.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, DependencyObject findChild) where T : DependencyObject
        {
            if (parent == null)
                return null;

            T foundChild = null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (!child.Equals(findChild))
                {
                    foundChild = FindChild<T>(child, findChild);
                    if (foundChild != null)
                        break;
                }
                else
                {
                    // The match uses Equals, and the cast requires the matched object to be a T.
                    foundChild = (T)child;
                    break;
                }

            }


            if (foundChild == null && parent is Popup)
            {
                foundChild = FindChild<T>(((Popup)(parent)).Child, findChild);
            }

            return foundChild;
        }


        /// <summary>
        /// Depth-first search for the first descendant of type T. With a non-empty childName, the
        /// descendant must also be a FrameworkElement with that Name. A child of type T with a
        /// different name is passed over, and its own children are not searched.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName)
   where T : DependencyObject
        {
            // Confirma que o elemento pai não é zero
            if (parent == null) return null;

            T foundChild = null;


            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                T childType = child as T;
                if (childType == null)
                {

                    // Se não for encontrado, procure entre os filhos
                    foundChild = FindChild<T>(child, childName);

                    // Se encontra o controle a busca pode ser parada
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;

                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }

        /// <summary>
        /// Walks visual children and leaves out parent itself. A node that is not a
        /// FrameworkElement is skipped together with everything below it. For example, a Grid
        /// holding a Border that holds a TextBlock yields the Border, then the TextBlock.
        /// </summary>
        internal static IEnumerable<FrameworkElement> GetLogicalChildrenBreadthFirst(this FrameworkElement parent)
        {
            var queue = new Queue<FrameworkElement>(parent.GetVisualChildren().OfType<FrameworkElement>());
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                yield return item;

                foreach (var child in item.GetVisualChildren().OfType<FrameworkElement>())
                {
                    queue.Enqueue(child);
                }
            }

            yield break;
        }
    }

}
