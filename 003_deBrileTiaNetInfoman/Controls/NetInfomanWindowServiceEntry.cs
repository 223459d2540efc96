using System;
using System.Windows;

namespace de.BrileTia.NetInfoman.Controls
{
    /// <summary>
    /// A hidden service command of a <see cref="NetInfomanWindow"/>: typing <see cref="Code"/> in
    /// the window runs it (after asking with <see cref="Description"/>, when there is one).
    /// </summary>
    public class NetInfomanWindowServiceEntry
    {
        public NetInfomanWindowServiceEntry(string code, string description, Action action)
        {
            Code = code;
            Description = description;
            Action = action;
        }

        public string Code { get; private set; }

        public string Description { get; private set; }

        protected Action Action { get; set; }

        public void Execute()
        {
            Action?.Invoke();
        }
    }

    /// <summary>
    /// A service command that shows or hides a control, e.g. a button meant for service staff only.
    /// </summary>
    public class NetInfomanWindowServiceEntryToggleVisibility : NetInfomanWindowServiceEntry
    {
        public NetInfomanWindowServiceEntryToggleVisibility(string code, string description, UIElement target, bool initiallyHidden)
            : base(code, description, null)
        {
            if (initiallyHidden)
                target.Visibility = Visibility.Collapsed;
            Action = () => target.Visibility = target.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
