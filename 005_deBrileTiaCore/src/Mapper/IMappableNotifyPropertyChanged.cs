using System.ComponentModel;

namespace de.BrileTia.Core.Mapper
{
    /// <summary>
    /// A mappable object that notifies about property changes.
    /// </summary>
    public interface IMappableNotifyPropertyChanged : IMappable, INotifyPropertyChanged
    {
        void RaisePropertyChanged(string name);
    }
}
