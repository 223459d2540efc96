using System;
using System.Windows;

namespace de.BrileTia.UI.SaveWindowState.PredefinedElements
{
    /// <summary>
    /// Typed base of a <see cref="IStateElementHandler"/>.
    /// </summary>
    public abstract class FrameworkElementHandlerBase<TElement, TState> : IStateElementHandler
        where TElement : FrameworkElement
        where TState : StateElement
    {
        public Type ElementType => typeof(TElement);

        StateElement IStateElementHandler.GetState(DependencyObject element) => Get((TElement)element);

        void IStateElementHandler.RestoreState(DependencyObject element, StateElement state) => Restore((TElement)element, state as TState);

        protected abstract TState Get(TElement obj);
        /// <summary>
        /// <paramref name="data"/> is null when nothing was stored for the element.
        /// </summary>
        protected abstract void Restore(TElement obj, TState data);
    }
}
