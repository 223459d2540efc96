using de.BrileTia.Core;
using de.BrileTia.Infoman;

namespace de.BrileTia.NetInfoman
{
    public abstract partial class AuswahlViewModelBase<T>
    {
        /// <summary>
        /// Selects the item with <paramref name="nummer"/> from <see cref="Items"/> (none when it is
        /// not in the list) and makes a fresh edit copy of it.
        /// </summary>
        private void SetSelectedItem(int nummer)
        {
            _SelectedItem = FindItemByNumber(nummer);
            RaisePropertyChanged(nameof(SelectedItem));
            ResetEditCopy();
        }

        /// <summary>
        /// Drops the changes of the edit copy: with <see cref="EnableEditCopy"/> it becomes a new
        /// clone of <see cref="SelectedItem"/>, otherwise it is the selected item itself. Changes
        /// of the new edit copy set <see cref="UnsavedChanges"/>.
        /// </summary>
        public void ResetEditCopy()
        {
            var oldEditCopy = _SelectedItemEditCopy;
            _SelectedItemEditCopy = EnableEditCopy && _SelectedItem != null
                ? (T)((ICloneable<IInfomanStructWrapper>)_SelectedItem).Clone()
                : _SelectedItem;
            SetUnsavedChangesEventHandler(oldEditCopy, _SelectedItemEditCopy);
            UnsavedChanges = false;
            RaisePropertyChanged(nameof(SelectedItemEditCopy));
        }
    }
}
