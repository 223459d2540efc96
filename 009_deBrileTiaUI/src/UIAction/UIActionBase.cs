/*
 * Orders actions by the Info.Name of each; any other object, including null, sorts before this
 * one.
 */
using System;
using de.BrileTia.Core;
using de.BrileTia.Core.UI;

namespace de.BrileTia.UI.UIAction
{
    public abstract class UIActionBase : NotifyBaseIHaveTypeInfo, IComparable
    {
        protected UIActionBase() : base(ErrorHandling.Throw) { }

        public virtual int CompareTo(object obj)
        {
            if (obj is UIActionBase outlookAction)
                return Info.Name.CompareTo(outlookAction.Info.Name);

            return 1;
        }

    }
}
