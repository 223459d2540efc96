// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System;
using System.Collections.Generic;
using System.Windows;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// Links a context object (a view model) to the window it is shown in, so that
    /// <see cref="DialogCoordinator"/> can open dialogs for that context.
    /// </summary>
    public static class DialogParticipation
    {
        private static readonly Dictionary<object, DependencyObject> contexts = new Dictionary<object, DependencyObject>();

        public static readonly DependencyProperty RegisterProperty =
            DependencyProperty.RegisterAttached("Register", typeof(object), typeof(DialogParticipation), new PropertyMetadata(null, OnRegisterChanged));

        private static void OnRegisterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            lock (contexts)
            {
                // The old context is dropped only if no other element has taken it over since.
                if (e.OldValue != null && contexts.TryGetValue(e.OldValue, out var old) && old == d)
                    contexts.Remove(e.OldValue);
                if (e.NewValue != null)
                    contexts[e.NewValue] = d;
            }
        }

        /// <summary>The window registered for the context; InvalidOperationException when there is none.</summary>
        internal static Window GetWindow(object context)
        {
            DependencyObject element;
            lock (contexts)
            {
                if (context == null || !contexts.TryGetValue(context, out element))
                    throw new InvalidOperationException("Context is not registered. Bind DialogParticipation.Register on a window to it.");
            }
            return element as Window ?? element.Dispatcher.Invoke(() => Window.GetWindow(element))
                ?? throw new InvalidOperationException("The registered element is not in a window.");
        }
    }
}
