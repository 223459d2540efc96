using System;
using System.Windows;

namespace de.BrileTia.UI.SaveWindowState
{
    /// <summary>
    /// Reads and restores the state of elements of <see cref="ElementType"/> (and types derived
    /// from it). <see cref="SaveWindowStates"/> finds every non-abstract implementation with a
    /// parameterless constructor in the loaded assemblies.
    /// </summary>
    public interface IStateElementHandler
    {
        Type ElementType { get; }

        StateElement GetState(DependencyObject element);
        /// <summary>
        /// <paramref name="state"/> is null when nothing was stored for the element.
        /// </summary>
        void RestoreState(DependencyObject element, StateElement state);
    }
}
