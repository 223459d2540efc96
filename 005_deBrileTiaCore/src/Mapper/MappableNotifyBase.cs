/*
 * Mappable base with change notification; the event's backing field is left out of serialization,
 * and the caller's member name fills in a missing property name.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace de.BrileTia.Core.Mapper
{
    [Serializable]
    public abstract class MappableNotifyBase : MappableObject, IMappableNotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
