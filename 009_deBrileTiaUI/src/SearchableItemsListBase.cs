/*
 * Holds the state shared by searchable lists, with change notifications: items, search text,
 * selection, total count and a loading flag. Changing SearchText resets Items to its default so
 * that a derived list can reload for the new text. The explicit interface members expose this
 * typed state to code that only knows ISearchableItemsList.
 */
using System.Collections;
using System.Collections.Generic;

using de.BrileTia.Core;
using de.BrileTia.Core.UI;

namespace de.BrileTia.UI
{
    public abstract class SearchableItemsListBase<TItem, TValue, TList> : NotifyBase, ISearchableItemsList where TItem : System.ComponentModel.INotifyPropertyChanged where TList : System.Collections.Generic.IEnumerable<TItem>
    {
        #region Events

        public event LSValueEventHandler<IIsLoading, bool> IsLoadingChanged;

        #endregion Events

        #region Fields

        private bool _IsLoading;
        private string _SearchText;
        private TItem _SelectedItem;
        private TValue _SelectedValue;
        private long _TotalItemCount;

        #endregion Fields

        #region Properties

        public abstract TList Items { get; set; }
        public virtual bool IsLoading
        {
            get { return _IsLoading; }
            // Raises IsLoadingChanged on every set, even when the value is unchanged, and raises
            // no PropertyChanged for IsLoading.
            protected set
            {
                _IsLoading = value;
                IsLoadingChanged?.Invoke(this, value);
            }
        }
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                _SearchText = value;
                RaisePropertyChanged(nameof(SearchText));
                // Runs after the SearchText notification; with SearchableItemsList this clears the
                // collection, and the next read of Items loads anew.
                Items = default(TList);
            }
        }
        public virtual TItem SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                _SelectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }
        public virtual TValue SelectedValue
        {
            get { return _SelectedValue; }
            set
            {
                _SelectedValue = value;
                RaisePropertyChanged(nameof(SelectedValue));
            }
        }
        public long TotalItemCount
        {
            get { return _TotalItemCount; }
            protected set
            {
                _TotalItemCount = value;
                RaisePropertyChanged(nameof(TotalItemCount));
            }
        }

        #endregion Properties

        #region Explicit interface implementation for ISearchableItemsList.
        IEnumerable IItemsList.Items { get { return this.Items; } }
        System.ComponentModel.INotifyPropertyChanged IItemsList.SelectedItem { get { return this.SelectedItem; } }
        /// <summary>
        /// The cast throws InvalidCastException for a value of another type, and a null throws
        /// NullReferenceException when TValue is a value type.
        /// </summary>
        object IItemsList.SelectedValue { get { return this.SelectedValue; } set { this.SelectedValue = (TValue)value; } }
        #endregion
    }
}
