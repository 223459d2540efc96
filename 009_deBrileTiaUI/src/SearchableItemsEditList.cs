/*
 * Adds add, change and delete commands on top of a searchable item list and leaves the actual work
 * to three abstract methods. Each command is built once, on the first read of its property. Add
 * and delete apply the items the subclass returns to Items and adjust TotalItemCount by the number
 * of non-null items. Change only passes its items to ModifyItems and does not touch the list.
 * Change and delete act on the command parameter when it is an item or a sequence of items, and
 * otherwise on SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using de.BrileTia.Core;
using de.BrileTia.Core.UI;

namespace de.BrileTia.UI
{
    public abstract class SearchableItemsEditList<TItem, TValue> : SearchableItemsList<TItem, TValue>, ISearchableItemsEditList where TItem : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields

        RelayICommand _AddCommand;
        RelayICommand _ChangeCommand;
        RelayICommand _DeleteCommand;

        #endregion Fields

        #region Properties

        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    _AddCommand = new RelayICommand(
                        param =>
                        {
                            var newItems = AddNewItems();
                            // An empty result ends the command without touching Items or
                            // TotalItemCount.
                            if (newItems.IsEmpty())
                                return;

                            // Null entries are skipped and not counted: if AddNewItems returns a,
                            // null, b while TotalItemCount is 10, two items are added and the
                            // count becomes 12.
                            var numItemsAdded = 0;
                            foreach (var item in newItems)
                            {
                                if (item != null)
                                {
                                    Items.Add(item);
                                    numItemsAdded++;
                                }
                            }
                            TotalItemCount += numItemsAdded;
                        }
                    );
                }
                return _AddCommand;
            }
        }
        public ICommand ChangeCommand
        {
            get
            {
                if (_ChangeCommand == null)
                {
                    // The can-execute test accepts exactly the three cases that
                    // GetCommandParameterOrSelectedItemAsList handles, so that method does not
                    // throw right after a true test, as long as SelectedItem has not changed in
                    // between.
                    _ChangeCommand = new RelayICommand(
                        param => ((param is TItem) || (param is IEnumerable<TItem>) || (SelectedItem != null)),
                        param =>
                        {
                            var itemsToChange = GetCommandParameterOrSelectedItemAsList(param);
                            ModifyItems(itemsToChange);
                        }
                    );
                }
                return _ChangeCommand;
            }
        }
        public ICommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                {
                    _DeleteCommand = new RelayICommand(
                        param => ((param is TItem) || (param is IEnumerable<TItem>) || (SelectedItem != null)),
                        param =>
                        {
                            var itemsToDelete = GetCommandParameterOrSelectedItemAsList(param);
                            // Only the items DeleteItems returns are taken out of Items, so the
                            // subclass decides which of the requested items were really deleted.
                            var deletedItems = DeleteItems(itemsToDelete);
                            if (deletedItems.IsEmpty())
                                return;

                            var numItemsRemoved = 0;
                            foreach (var item in deletedItems)
                            {
                                if (item != null)
                                {
                                    Items.Remove(item);
                                    numItemsRemoved++;
                                }
                            }
                            TotalItemCount -= numItemsRemoved;
                        }
                    );
                }
                return _DeleteCommand;
            }
        }

        #endregion Properties

        #region Overridden Methods

        protected abstract IEnumerable<TItem> AddNewItems();
        protected abstract IEnumerable<TItem> DeleteItems(IEnumerable<TItem> items);
        protected abstract void ModifyItems(IEnumerable<TItem> items);

        #endregion Overridden Methods

        #region Methods

        /// <summary>
        /// An item parameter wins over a sequence, and both win over SelectedItem. A single item is
        /// wrapped in a one-element array so callers get a sequence either way. Throws
        /// InvalidOperationException when none of the three cases applies.
        /// </summary>
        protected IEnumerable<TItem> GetCommandParameterOrSelectedItemAsList(object paramObj)
        {
            if (paramObj is TItem)
            {
                var param = (TItem)paramObj;
                return param.ToOneElementArray();
            }
            if (paramObj is IEnumerable<TItem>)
                return paramObj as IEnumerable<TItem>;

            if (SelectedItem != null)
                return SelectedItem.ToOneElementArray();

            throw new InvalidOperationException($"{nameof(paramObj)} is not of type {typeof(TItem)} or {typeof(IEnumerable<TItem>)} and {nameof(SelectedItem)} is null!");
        }

        #endregion Methods
    }
}
