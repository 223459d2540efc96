/*
 * Holds one row of the import mapping: the text in one column of the file's first line, that
 * column's zero-based index, and the property chosen for it. Only TargetProperty can change, and
 * its setter raises a notification so the row's ComboBox selection stays in sync.
 */
using de.BrileTia.Core.UI;
using System.Reflection;

namespace de.BrileTia.NetInfoman.Dialogs
{
    public class UniversalImportProperty : NotifyBase
    {
        public UniversalImportProperty(string cellContent, int coloumnIndex)
        {
            _CellContent = cellContent;
            _ColoumnIndex = coloumnIndex;
        }

        public string CellContent
        {
            get { return _CellContent; }
        }

        public int ColoumnIndex
        {
            get { return _ColoumnIndex; }
        }

        public PropertyInfo TargetProperty
        {
            get { return _TargetProperty; }
            set
            {
                _TargetProperty = value;
                RaisePropertyChanged("TargetProperty");
            }
        }

        private string _CellContent;

        private int _ColoumnIndex;

        private PropertyInfo _TargetProperty;
    }
}
