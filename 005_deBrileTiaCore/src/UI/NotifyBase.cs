using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace de.BrileTia.Core.UI
{
    /// <summary>
    /// Base for objects that notify about property changes.
    /// </summary>
    [Serializable]
    public abstract class NotifyBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The handlers are left out of serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name of the calling property.
        /// </summary>
        public virtual void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Raises the event for the property the lambda reads, e.g. <c>() => Name</c>.
        /// </summary>
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
