/*
 * Builds a searchable list from a fixed sequence. The constructor counts the source once for
 * TotalItemCount. The first read of Items fills an ObservableCollection with the items that pass
 * Filter for the current SearchText and caches it until Items is set again.
 */
using System.Collections.Generic;
using System.Linq;
using de.BrileTia.Core;

namespace de.BrileTia.UI
{
    public class EnumerableSearchableItemsList<T, TValue> : SearchableItemsListBase<T, TValue, System.Collections.ObjectModel.ObservableCollection<T>>
         where T : System.ComponentModel.INotifyPropertyChanged
    {
        public EnumerableSearchableItemsList(IEnumerable<T> items)
        {
            this.sourceList = items;
            this.TotalItemCount = items.Count();
        }

        private readonly IEnumerable<T> sourceList;

        private System.Collections.ObjectModel.ObservableCollection<T> _Items;


        public override System.Collections.ObjectModel.ObservableCollection<T> Items
        {
            get
            {
                // Assigning null through the setter makes the next read rebuild the collection
                // against the current SearchText.
                if (_Items == null)
                {
                    _Items = new System.Collections.ObjectModel.ObservableCollection<T>();
                    foreach (var item in sourceList)
                    {
                        if (Filter(item))
                        {
                            _Items.Add(item);
                        }
                    }
                }
                return _Items;
            }

            set
            {
                _Items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        protected virtual bool Filter(T item)
        {
            if (string.IsNullOrEmpty(this.SearchText))
            {
                return true;
            }

            // Case-insensitive substring match on ToString; e.g. SearchText "ab" keeps an item
            // whose text is "Cab".
            return item.ToString().Contains(this.SearchText, System.StringComparison.InvariantCultureIgnoreCase);
        }

    }

      

}
