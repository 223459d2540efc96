/*
 * Holds the three magnetic-card track strings for one salesperson. Each setter raises
 * PropertyChanged, so a view bound to them shows new values at once.
 * VerkauferEditorMagnetkarteViewModel fills all three tracks whenever a salesperson is chosen.
 */
using de.BrileTia.Core.UI;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.NetInfoman.VerkauferBearbeiten
{
    public class Magnetspurdaten : NotifyBase
    {
        private string _Spur1;
        private string _Spur2;
        private string _Spur3;

        public string Spur1
        {
            get
            {
                return _Spur1;
            }
            // The notification is raised on every assignment, even when the value does not change.
            set
            {
                _Spur1 = value;
                RaisePropertyChanged("Spur1");
            }
        }
        public string Spur2
        {
            get
            {
                return _Spur2;
            }
            set
            {
                _Spur2 = value;
                RaisePropertyChanged("Spur2");
            }
        }
        public string Spur3
        {
            get
            {
                return _Spur3;
            }
            set
            {
                _Spur3 = value;
                RaisePropertyChanged("Spur3");
            }
        }
    }
}
