namespace Welrora.Windows.Utilities
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    /// <summary>
    /// A static helper class used to find parent/child controls.
    /// </summary>
    internal static class TreeHelper
    {
        /// <summary>
        /// Gets the parent of the element in the visual tree.
        /// Will also look at the logical tree if the visual tree fails.
        /// </summary>
        /// <returns>The parent of the element, or null if none is found.</returns>
        /// <param name="element">Element.</param>
        public static DependencyObject GetParent(DependencyObject element)
        {
            return GetParent(element, recurseIntoPopup: true);
        }

        /// <summary>
        /// Gets the parent of the element in the visual tree.
        /// Will also look at the logical tree if the visual tree fails.
        /// </summary>
        /// <returns>The parent of the element, or null if none is found.</returns>
        /// <param name="element">Element.</param>
        /// <param name="recurseIntoPopup">Whether to recurse into popup controls to find the parent.</param>
        private static DependencyObject GetParent(DependencyObject element, bool recurseIntoPopup)
        {
            // A Popup's child lives in its own visual tree. Returning PlacementTarget lets the
            // walk continue from the element the popup is placed against. A Popup without one
            // falls through to the normal lookup.
            if (recurseIntoPopup)
            {
                Popup popup = element as Popup;
                if (popup != null)
                {
                    if (popup.PlacementTarget != null)
                    {
                        return popup.PlacementTarget;
                    }
                }
            }

            // Only a Visual is passed to VisualTreeHelper.GetParent. Anything else, including a
            // Visual3D or null, starts from null and uses the logical fallback.
            DependencyObject parent = (element as Visual == null) ? null : VisualTreeHelper.GetParent(element);

            if (parent == null)
            {
                var parentElement = element as FrameworkElement;
                if (parentElement != null)
                {
                    // The logical parent is tried first. TemplatedParent covers parts created by a
                    // control template.
                    parent = parentElement.Parent ?? parentElement.TemplatedParent;
                }
                else
                {
                    var parentElementContent = element as FrameworkContentElement;
                    if (parentElementContent != null)
                    {
                        parent = parentElementContent.Parent ?? parentElementContent.TemplatedParent;
                    }
                }
            }

            // Null when neither tree gives a parent.
            return parent;
        }

        /// <summary>
        /// Finds the parent of the specified element.
        /// </summary>
        /// <typeparam name="T">The type of parent to find.</typeparam>
        /// <param name="startingObject">The object at which to start the search.</param>
        /// <returns>The first parent of the specified type.</returns>
        public static T FindParent<T>(DependencyObject startingObject)
            where T : DependencyObject
        {
            return FindParent<T>(startingObject, false /*_checkStartingObject*/, null);
        }

        /// <summary>
        /// Finds the parent of the specified element.
        /// </summary>
        /// <typeparam name="T">The type of parent to find.</typeparam>
        /// <param name="startingObject">The object at which to start the search.</param>
        /// <param name="checkStartingObject">Whether to check if startingObject is of the desired type.</param>
        /// <returns>The first parent of the specified type.</returns>
        public static T FindParent<T>(DependencyObject startingObject, bool checkStartingObject)
            where T : DependencyObject
        {
            return FindParent<T>(startingObject, checkStartingObject, null);
        }

        /// <summary>
        /// Finds the parent of the specified element and then checks it against an additional delegate.
        /// If the delegate fails, the search goes up one more object until the delegate returns true.
        /// This allows the search to skip to a higher parent if the first parent of a desired type fails.
        /// </summary>
        /// <typeparam name="T">The type of parent to find.</typeparam>
        /// <param name="startingObject">The object at which to start the search.</param>
        /// <param name="checkStartingObject">Whether to check if startingObject is of the desired type.</param>
        /// <param name="additionalCheck">Additional test.</param>
        /// <returns>The first parent of the specified type that also passes the additional check.</returns>
        public static T FindParent<T>(DependencyObject startingObject, bool checkStartingObject, Func<T, bool> additionalCheck)
            where T : DependencyObject
        {
            // A null startingObject yields null. Objects that match T but fail additionalCheck are
            // passed over, and the walk goes on upward.
            DependencyObject current = checkStartingObject
                ? startingObject
                : GetParent(startingObject);

            while (current != null)
            {
                T test = current as T;
                if (test != null)
                {
                    if (additionalCheck == null)
                    {
                        return test;
                    }
                    else if (additionalCheck(test))
                    {
                        return test;
                    }
                }

                current = GetParent(current);
            }

            return null;
        }

        /// <summary>
        /// Traverses the visual tree downwards for the first object of type T using a depth-first search.
        /// </summary>
        /// <returns>The first descendant of type T; or null if none is found.</returns>
        /// <param name="parent">The parent of the objects being searched.</param>
        public static T FindChild<T>(DependencyObject parent)
            where T : DependencyObject
        {
            return FindChild<T>(parent, null);
        }

        /// <summary>
        /// Traverses the visual tree downwards for the first object of type T using a depth-first search.
        /// An additional delegate is used for testing.
        /// </summary>
        /// <returns>The first descendant of type T that also passes the delegate test; or null if none is found.</returns>
        /// <param name="parent">The parent of the objects being searched.</param>
        /// <param name="additionalCheck">Additional test.</param>
        public static T FindChild<T>(DependencyObject parent, Func<T, bool> additionalCheck)
            where T : DependencyObject
        {
            // The parent itself is never tested. All direct children are checked before any
            // recursion, so a matching direct child wins over a deeper match under an earlier
            // sibling. For example, with children A and B, where B is a T and A has a T child, B
            // is returned. Only visual children are searched.
            int numChildren = VisualTreeHelper.GetChildrenCount(parent);

            // first check all direct children

            for (int i = 0; i < numChildren; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                T test = child as T;
                if (test != null)
                {
                    if (additionalCheck == null)
                    {
                        return test;
                    }
                    else if (additionalCheck(test))
                    {
                        return test;
                    }
                }
            }

            // then check descendants

            for (int j = 0; j < numChildren; j++)
            {
                var child = VisualTreeHelper.GetChild(parent, j);
                var childElement = FindChild<T>(child, additionalCheck);
                if (childElement != null)
                {
                    return childElement;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks if an element is somewhere in the visual ancestors of another element.
        /// </summary>
        /// <param name="element">The element to check.</param>
        /// <param name="parent">The element that might be an ancestor of element.</param>
        public static bool IsDescendantOf(DependencyObject element, DependencyObject parent)
        {
            return IsDescendantOf(element, parent, recurseIntoPopup: true);
        }

        /// <summary>
        /// Checks if an element is somewhere in the visual ancestors of another element.
        /// </summary>
        /// <param name="element">The element to check.</param>
        /// <param name="parent">The element that might be an ancestor of element.</param>
        /// <param name="recurseIntoPopup">Whether to recurse into popup controls.</param>
        public static bool IsDescendantOf(DependencyObject element, DependencyObject parent, bool recurseIntoPopup)
        {
            // The element counts as its own descendant, so passing the same object twice returns
            // true.
            DependencyObject current = element;

            while (current != null)
            {
                if (object.ReferenceEquals(current, parent))
                {
                    return true;
                }

                // With recurseIntoPopup false, a Popup is walked through its own visual or logical
                // parent rather than its PlacementTarget.
                current = GetParent(current, recurseIntoPopup);
            }

            return false;
        }

    }
}
