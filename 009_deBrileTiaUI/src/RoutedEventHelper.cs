/*
 * Adds, removes and raises routed events on a DependencyObject by dispatching to UIElement or
 * ContentElement, the two types that carry these methods; anything else, including null, is
 * silently skipped.
 */
using System;
using System.Windows;

namespace de.BrileTia.UI
{
    public static class RoutedEventHelper
    {
        #region Static Methods

        /// <summary>
        /// UIElement is tested first, and a ContentElement only gets the handler when the cast to
        /// UIElement fails.
        /// </summary>
        public static void AddHandler(DependencyObject element, RoutedEvent routedEvent, Delegate handler)
        {
            UIElement uiElemnt = element as UIElement;
            if (uiElemnt != null)
                uiElemnt.AddHandler(routedEvent, handler);
            else
            {
                ContentElement contentElement = element as ContentElement;
                if (contentElement != null)
                    contentElement.AddHandler(routedEvent, handler);
            }
        }

        /// <summary>
        /// Nothing is raised for a target that is neither element kind, so no handler runs and no
        /// error reports it.
        /// </summary>
        public static void RaiseEvent(DependencyObject target, RoutedEventArgs args)
        {
            if (target is UIElement)
                (target as UIElement).RaiseEvent(args);
            else if (target is ContentElement)
                (target as ContentElement).RaiseEvent(args);
        }

        /// <summary>
        /// Mirrors AddHandler, so the delegate passed here must equal the one that was added for
        /// that event.
        /// </summary>
        public static void RemoveHandler(DependencyObject element, RoutedEvent routedEvent, Delegate handler)
        {
            UIElement uiElemnt = element as UIElement;
            if (uiElemnt != null)
                uiElemnt.RemoveHandler(routedEvent, handler);
            else
            {
                ContentElement contentElement = element as ContentElement;
                if (contentElement != null)
                    contentElement.RemoveHandler(routedEvent, handler);
            }
        }

        #endregion Static Methods
    }
}
