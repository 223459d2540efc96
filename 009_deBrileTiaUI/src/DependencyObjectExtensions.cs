/*
 * Tree-walking and value-reading helpers for WPF objects. FindChild and ForEachCildOfType search
 * the visual tree downward, FindParent walks it upward, and IsValid checks validation errors
 * across the logical tree. The GetValue overloads and GetThreadsafeValue read properties with a
 * cast or on the owning dispatcher thread. None of the searches test the starting object itself,
 * only its descendants or ancestors.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace de.BrileTia.UI
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Checks all direct children before recursing into each one in turn. A matching direct
        /// child therefore wins over any deeper match, but a deep match under the first child wins
        /// over a shallower one under the second. Returns null when nothing matches.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            DependencyObject[] children = new DependencyObject[VisualTreeHelper.GetChildrenCount(parent)];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = VisualTreeHelper.GetChild(parent, i);
                if (children[i] is T)
                {
                    return (T)children[i];
                }
            }
            foreach (var child in children)
            {
                var result = child.FindChild<T>();
                if (result != null) return result;
            }
            return null;
        }

        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            if (parentObject is T parent)
            {
                return parent;
            }
            else
            {
                //use recursion to proceed with next level
                return parentObject.FindParent<T>();
            }
        }

        /// <summary>
        /// Visits every descendant of type T in depth-first pre-order. The callback returns false
        /// to stop the whole walk early.
        /// </summary>
        public static void ForEachCildOfType<T>(this DependencyObject parent, Func<T, bool> forEach) where T : DependencyObject
        {
            InternalForEachCildOfType(parent, forEach);
        }

        /// <summary>
        /// Runs the selector directly when called on the object's dispatcher thread. Otherwise it
        /// runs it synchronously through Dispatcher.Invoke, blocking the caller until the UI thread
        /// has finished.
        /// </summary>
        public static T GetThreadsafeValue<T, TDependencyObject>(this TDependencyObject obj, Func<TDependencyObject, T> selectValue) where TDependencyObject : DependencyObject
        {
            if (obj is null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            if (selectValue is null)
            {
                throw new ArgumentNullException(nameof(selectValue));
            }
            if (obj.Dispatcher.CheckAccess())
            {
                return selectValue(obj);
            }
            else
            {
                return obj.Dispatcher.Invoke(() =>
                {
                    return selectValue(obj);
                });
            }
        }

        /// <summary>
        /// A plain cast of GetValue, so T must match the type of the stored value.
        /// </summary>
        public static T GetValue<T>(this DependencyObject obj, DependencyProperty prop)
        {
            return (T)obj.GetValue(prop);
        }

        /// <summary>
        /// Reads a read-only property through its key's public DependencyProperty.
        /// </summary>
        public static object GetValue(this DependencyObject obj, DependencyPropertyKey key)
        {
            return obj.GetValue(key.DependencyProperty);
        }

        public static T GetValue<T>(this DependencyObject obj, DependencyPropertyKey key)
        {
            return (T)obj.GetValue(key.DependencyProperty);
        }

        /// <summary>
        /// Walks the logical tree, not the visual tree, and All stops at the first descendant that
        /// has an error.
        /// </summary>
        public static bool IsValid(this DependencyObject obj)
        {
            // The dependency object is valid if it has no errors and all
            // of its children (that are dependency objects) are error-free.
            return !Validation.GetHasError(obj) &&
            LogicalTreeHelper.GetChildren(obj)
            .OfType<DependencyObject>()
            .All(IsValid);
        }

        private static bool InternalForEachCildOfType<T>(DependencyObject parent, Func<T, bool> forEach) where T : DependencyObject
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int childIndex = 0; childIndex < childrenCount; childIndex++)
            {
                DependencyObject childToCheckRecursive = VisualTreeHelper.GetChild(parent, childIndex);
                if (childToCheckRecursive is T child)
                {
                    if (!forEach(child))
                    {
                        return false;
                    }
                }
                // Recursion continues into a matching child too, so nested T instances are also
                // visited. A false from any depth propagates up and ends the loop at every level.
                if (!InternalForEachCildOfType(childToCheckRecursive, forEach))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
