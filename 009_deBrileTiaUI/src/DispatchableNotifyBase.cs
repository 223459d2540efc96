/*
 * Raises property change notifications on a chosen dispatcher's thread, by default the dispatcher
 * of the thread that constructs the object. Calls from another thread are marshalled with a
 * blocking Dispatcher.Invoke, so the caller waits until the handlers have run. With no dispatcher,
 * or when already on its thread, events are raised directly.
 */
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using de.BrileTia.Core.UI;

namespace de.BrileTia.UI
{
    public class DispatchableNotifyBase : de.BrileTia.Core.UI.NotifyBase
    {
        public DispatchableNotifyBase() : this(Dispatcher.CurrentDispatcher)
        {

        }

        public DispatchableNotifyBase(Dispatcher dispatcher)
        {
            this.Dispatcher = dispatcher;
        }

        public virtual Dispatcher Dispatcher { get;}

        /// <summary>
        /// Raises firstName and then each of names in order within a single dispatcher call, so all
        /// notifications run before the caller continues. Both arguments must be non-null, but
        /// names may be empty.
        /// </summary>
        public virtual void RaisePropertiesChanged(string firstName, params string[] names)
        {
            if (firstName == null)
            {
                throw new System.ArgumentNullException("firstName");
            }
            if (names == null)
            {
                throw new System.ArgumentNullException("names");
            }
            if (this.Dispatcher == null || this.Dispatcher.CheckAccess())
            {
                base.RaisePropertyChanged(firstName);
                if (names != null && names.Length != 0)
                {
                    foreach (string name in names)
                    {
                        base.RaisePropertyChanged(name);
                    }
                }
            }
            else
            {
                Dispatcher.Invoke(delegate
                {
                    base.RaisePropertyChanged(firstName);
                    if (names != null && names.Length != 0)
                    {
                        foreach (string name2 in names)
                        {
                            base.RaisePropertyChanged(name2);
                        }
                    }
                });
            }
        }

        public override void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            if (Dispatcher == null || Dispatcher.CheckAccess())
            {
                base.RaisePropertyChanged(name);
            }
            else
            {
                // The base call inside the delegate goes straight to NotifyBase, so this override
                // is not re-entered on the dispatcher thread.
                Dispatcher.Invoke(delegate() { base.RaisePropertyChanged(name); });
            }
        }
    }
}
