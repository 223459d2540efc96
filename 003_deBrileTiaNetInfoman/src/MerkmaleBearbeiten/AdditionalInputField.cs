using System;
using de.BrileTia.Core.UI;

namespace de.BrileTia.NetInfoman.MerkmaleBearbeiten
{
    /// <summary>
    /// An extra input of the MerkmalEditor for the selected entry (e.g. the markup of a product group),
    /// read and written through the given functions.
    /// </summary>
    public class AdditionalInputField : NotifyBase
    {
        private readonly Func<object> get;
        private readonly Action<object> set;

        public AdditionalInputField(string label, Func<object> get, Action<object> set)
        {
            Label = label;
            this.get = get;
            this.set = set;
        }

        public string Label { get; }

        public object Value
        {
            get { return get(); }
            set { set(value); RaisePropertyChanged(nameof(Value)); }
        }

        /// <summary>Makes the view read <see cref="Value"/> again (after the selection changed).</summary>
        public void NotifyUpdate()
        {
            RaisePropertyChanged(nameof(Value));
        }
    }
}
