using System;
using System.Windows;

namespace de.BrileTia.UI.SaveWindowState.PredefinedElements
{
    [Serializable]
    public class BoolValueStateElement : StateElement
    {
        public bool? Value { get; set; }
    }

    /// <summary>
    /// Base of handlers that keep one bool? value of an element; a missing stored value is handed
    /// on as null.
    /// </summary>
    public abstract class BoolValueStateHandler<TElement> : FrameworkElementHandlerBase<TElement, BoolValueStateElement>
        where TElement : FrameworkElement
    {
        protected sealed override BoolValueStateElement Get(TElement obj) => new BoolValueStateElement { Value = GetValue(obj) };

        protected sealed override void Restore(TElement obj, BoolValueStateElement data) => SetValue(obj, data?.Value);

        protected abstract bool? GetValue(TElement obj);
        protected abstract void SetValue(TElement obj, bool? value);
    }
}
