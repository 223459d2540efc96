/*
 * Base view model for a list of wrapped records with one selected entry that can be edited,
 * cleared and saved. Items loads lazily on a background task through the LoadItems override.
 * Setting Items to null, as SearchText does, makes the next read start a fresh load and cancel the
 * previous one. A selection change goes through SelectedNummer, which may ask whether to discard
 * unsaved changes. SetSelectedNumberInternal then raises SelectedItemChanging, which a handler can
 * veto, resets UnsavedChanges, calls SetSelectedItem and raises SelectedItemChanged. SaveCommand
 * hands the edited object to the Save override; LoadItems and Save must both be overridden,
 * because the base versions throw.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Metro.Dialogs;

namespace de.BrileTia.NetInfoman
{
    public abstract partial class AuswahlViewModelBase<T> : NotifyBase where T : IInfomanStructWrapper
    {
        private RelayICommand _ClearSelectedCommand;
        private ObservableCollection<T> _Items;
        private RelayICommand _SaveCommand;
        private string _SearchText;
        private T _SelectedItem;
        private T _SelectedItemEditCopy;
        private int _SelectedNummer;
        private bool _UnsavedChanges;
        /// <summary>
        /// Belongs to the most recently started load; Items cancels it before it replaces it with a
        /// new source.
        /// </summary>
        private CancellationTokenSource loadItemsCancelationTokenSource;

        protected AuswahlViewModelBase() { }

        /// <summary>
        /// When true, saving and the unsaved-change checks work on SelectedItemEditCopy instead of
        /// SelectedItem, and a successful save copies the edit back into SelectedItem.
        /// </summary>
        protected bool EnableEditCopy { get; set; } = false;

        /// <summary>
        /// Resource key for the load-error message; the exception's detailed text is passed to it
        /// as the format argument.
        /// </summary>
        protected string FehlerBeimLadenResourceKey { get; set; } = "fehlerBeimLaden";

        /// <summary>
        /// When false, changing SelectedNummer switches at once without asking to discard unsaved
        /// changes.
        /// </summary>
        protected bool NotifyOnUnsavedChanges { get; set; } = true;

        /// <summary>
        /// When true, a successful load selects the first item, or int.MinValue if the list is
        /// empty; RemoveMerkmalCommand reuses this flag after a delete.
        /// </summary>
        protected bool SelectFirstOrNoneOnLoad { get; set; } = false;

        /// <summary>
        /// Enabled only while GetItemToClear returns an item. "Yes" replaces the whole base object
        /// with a fresh instance, "No" blanks only suspicious string fields, and "Cancel" changes
        /// nothing.
        /// </summary>
        public virtual ICommand ClearSelectedCommand
        {
            get
            {
                if (_ClearSelectedCommand == null)
                    _ClearSelectedCommand = new RelayICommand(
                        (p) => GetItemToClear() != null,
                        (p) =>
                        {
                            var result = MetroMessageBox.Show(App.FindString("welcheFelderMoechtenSieLoeschen"),
                                                              App.FindString("inhalLoeschen"),
                                                              MessageBoxButton.YesNoCancel,
                                                              MessageBoxImage.Question,
                                                              yesLabel: App.FindString("alles"),
                                                              noLabel: App.FindString("nurFehlerhafte"));

                            // The item is fetched again after the dialog returns, and the
                            // can-execute check is what keeps it non-null here.
                            var item = GetItemToClear();
                            // Fields are changed by reflection on this object, which is then
                            // passed back through SetBaseObject so that the wrapper takes the
                            // result.
                            var baseObject = item.GetBaseObject();
                            var itemType = baseObject.GetType();
                            if (result == MessageBoxResult.No)
                            {
                                var fields =
                                    itemType.GetFields(
                                        System.Reflection.BindingFlags.Instance
                                        | System.Reflection.BindingFlags.Public);
                                foreach (var field in fields)
                                {
                                    // Only public instance string fields are checked; fields of
                                    // any other type keep their values.
                                    if (field.FieldType != typeof(string))
                                        continue;
                                    var value = field.GetValue(baseObject) as string;
                                    if (value != null)
                                    {
                                        value = value.Trim();
                                        // A trimmed value survives only if every character is a
                                        // word character, whitespace or one of . ! , & - \ /.
                                        // "Meier & Co." is kept, "50%" is cleared, and an empty or
                                        // all-blank value is set to empty because + needs at least
                                        // one character.
                                        if (!Regex.IsMatch(value, @"^(?:\w|\s|\.|\!|\,|&|-|\\|\/)+$"))
                                            field.SetValue(baseObject, string.Empty);
                                    }
                                }
                                item.SetBaseObject(baseObject);
                            }
                            else if (result == MessageBoxResult.Yes)
                            {
                                // Needs a parameterless constructor on the runtime type; the new
                                // instance has every field at its default.
                                item.SetBaseObject(Activator.CreateInstance(itemType));
                            }
                        });
                return _ClearSelectedCommand;
            }
        }

        /// <summary>
        /// The first read while _Items is null returns a new empty collection at once. The load
        /// finishes later on the thread pool, and the setter then raises Items so bindings read the
        /// loaded list.
        /// </summary>
        public virtual ObservableCollection<T> Items
        {
            get
            {
                if (_Items == null)
                {
                    _Items = new ObservableCollection<T>();

                    // In the designer no load is started and the empty list is kept.
                    if (this.IsInDesignMode())
                        return _Items;

                    if (loadItemsCancelationTokenSource != null)
                        loadItemsCancelationTokenSource.Cancel();
                    loadItemsCancelationTokenSource = new CancellationTokenSource();
                    // The lambda captures this local, not the field, so that each load checks its
                    // own token even after a newer load has replaced the field.
                    var tokenSource = loadItemsCancelationTokenSource;

                    Task.Run(() =>
                    {
                        try
                        {
                            var loadedItems = LoadItems(tokenSource.Token);
                            // Each load checks its own source, so an older load stops here when a
                            // newer one has started.
                            if (tokenSource.IsCancellationRequested)
                                return;
                            // A null result leaves the empty placeholder collection in place.
                            if (loadedItems != null)
                            {
                                // The assignment runs inside the background task, and
                                // SelectFirstOrNone follows only after the new list is set.
                                Items = loadedItems;
                                if (SelectFirstOrNoneOnLoad)
                                    SelectFirstOrNone();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Load errors, including the NotImplementedException from the base
                            // LoadItems, are shown through the application dispatcher.
                            Application.Current.Dispatcher.Invoke(() => MetroMessageBox.Show(
                                App.FindString(FehlerBeimLadenResourceKey, ex.ToDetailedString()),
                                App.FindString("fehler")));
                        }
                    });
                }
                return _Items;
            }
            set
            {
                // Assigning null here makes the next read of Items start a new load.
                _Items = value;
                RaisePropertyChanged("Items");
            }
        }

        public virtual ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                    _SaveCommand = new RelayICommand(
                        p => { return SaveCanExecute(); },
                        p =>
                        {
                            // The object chosen here is the one Save receives and the one that is
                            // copied back.
                            var itemToSave = EnableEditCopy ? SelectedItemEditCopy : SelectedItem;
                            try
                            {
                                Save(itemToSave);

                                if (EnableEditCopy)
                                    SelectedItem.UpdateWith(itemToSave);
                                UnsavedChanges = false;
                                // Assigning SelectedNummer again after UnsavedChanges is cleared
                                // runs the selection path without the discard prompt. It raises
                                // Changing and Changed again for the same number and calls
                                // SetSelectedItem. If Save throws, UnsavedChanges stays true.
                                SelectedNummer = SelectedItem.Nummer;
                            }
                            catch (Exception ex)
                            {
                                MetroMessageBox.Show(
                                    App.FindString("derEintagKannNichtGespeichertWerden", ex.Message),
                                    App.FindString("fehler"));
                            }
                        });
                return _SaveCommand;
            }
        }

        public virtual string SearchText
        {
            get { return _SearchText; }
            set
            {
                _SearchText = value;
                RaisePropertyChanged("SearchText");
                // Setting Items to null raises Items, so bound views read Items again and a new
                // filtered load starts.
                Items = null;
            }
        }

        public virtual T SelectedItem
        {
            get { return _SelectedItem; }
        }

        public virtual T SelectedItemEditCopy
        {
            get { return _SelectedItemEditCopy; }
        }

        public virtual int SelectedNummer
        {
            get => _SelectedNummer;
            set
            {
                // The prompt appears only when notifications are on, changes are pending and the
                // object being edited exists; otherwise the number is applied at once.
                if (NotifyOnUnsavedChanges && UnsavedChanges &&
                    ((EnableEditCopy && SelectedItemEditCopy != null) || (!EnableEditCopy && SelectedItem != null)))
                {
                    // The setter returns before the user answers. Answering "No" raises
                    // SelectedNummer so the view reads back the unchanged old number.
                    Task.Run(() =>
                    {
                        var result = MetroMessageBox.Show(App.FindString("aenderungenVerwerfenFrage"),
                                                          App.FindString("aenderungenVerwerfenFragezeichen"),
                                                          MessageBoxButton.YesNo);
                        if (result == MessageBoxResult.Yes)
                            SetSelectedNumberInternal(value);
                        else
                            RaisePropertyChanged(nameof(SelectedNummer));
                    });
                }
                else
                    SetSelectedNumberInternal(value);
            }
        }

        public bool UnsavedChanges
        {
            get => _UnsavedChanges;
            set
            {
                _UnsavedChanges = value;
                RaisePropertyChanged("UnsavedChanges");
            }
        }

        /// <summary>
        /// A linear search over Items that returns default(T) when no item has the number; reading
        /// Items can itself start a load if the list was cleared.
        /// </summary>
        public virtual T FindItemByNumber(int number)
        {
            foreach (var item in Items)
            {
                if (item.Nummer == number)
                    return item;
            }
            return default(T);
        }

        public event SelectionChangedEventArgs<T>.SelectionChangedEventHandler SelectedItemChanged;

        public event SelectionChangingEventArgs<T>.SelectionChangingEventHandler SelectedItemChanging;

        /// <summary>
        /// With CallerMemberName, a call made without an argument reports the calling member's
        /// name.
        /// </summary>
        public override void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            base.RaisePropertyChanged(name);
        }

        /// <summary>
        /// int.MinValue serves as the "nothing selected" number and goes through the SelectedNummer
        /// setter, so the discard prompt can still appear.
        /// </summary>
        public virtual void SelectFirstOrNone()
        {
            if (Items.Count > 0)
                SelectedNummer = Items[0].Nummer;
            else
                SelectedNummer = int.MinValue;
        }

        /// <summary>
        /// Overrides can return a different wrapper for ClearSelectedCommand to act on.
        /// </summary>
        protected virtual IInfomanStructWrapper GetItemToClear()
        {
            return SelectedItem;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Returning null keeps the empty list, and a thrown
        /// exception is shown as a load error.
        /// </summary>
        protected virtual ObservableCollection<T> LoadItems(CancellationToken cancelationToken)
        {
            throw new NotImplementedException("Override LoadItems() and remove base.LoadItems()");
        }

        protected virtual void Save(T itemToSave)
        {
            throw new NotImplementedException("Override Save(T itemToSave) and remove base.Save(T itemToSave)");
        }

        protected virtual bool SaveCanExecute()
        {
            // Example: with EnableEditCopy false and no selected item, saving is enabled only
            // while UnsavedChanges is true.
            return ((EnableEditCopy && SelectedItemEditCopy != null) || (!EnableEditCopy && SelectedItem != null)) ||
                   UnsavedChanges;
        }

        /// <summary>
        /// Removing the handler before adding it keeps the subscription single when the same item
        /// is passed twice.
        /// </summary>
        protected virtual void SetUnsavedChangesEventHandler(T oldItem, T newItem)
        {
            var oldItemNotifyPropertyChanged = oldItem as INotifyPropertyChanged;
            var newItemNotifyPropertyChanged = newItem as INotifyPropertyChanged;
            if (oldItemNotifyPropertyChanged != null)
                oldItemNotifyPropertyChanged.PropertyChanged -= SelectedItemPropertyChanged;
            if (newItemNotifyPropertyChanged != null)
            {
                newItemNotifyPropertyChanged.PropertyChanged -= SelectedItemPropertyChanged;
                newItemNotifyPropertyChanged.PropertyChanged += SelectedItemPropertyChanged;
            }
        }

        private void SelectedItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the watched item marks the selection as modified, whichever
            // property it was.
            UnsavedChanges = true;
            TraceDisplay.WriteNotifyBaseIfOpen(sender, e.PropertyName);
        }

        /// <summary>
        /// A SelectedItemChanging handler can veto the change. Then the selection and UnsavedChanges
        /// stay as they are.
        /// </summary>
        private void SetSelectedNumberInternal(int value)
        {
            if (SelectedItemChanging != null)
            {
                // FindItemByNumber is passed along so that handlers resolve the old and new items
                // only when they read them.
                var eventArgs = new SelectionChangingEventArgs<T>(value, _SelectedNummer, FindItemByNumber);
                SelectedItemChanging(this, eventArgs);
                if (!eventArgs.CancelChange)
                    _SelectedNummer = value;
                else
                {
                    // On a veto, _SelectedNummer is left unchanged and this notification lets the
                    // view return to the old number.
                    RaisePropertyChanged("SelectedNummer");
                    return;
                }
            }
            else
                _SelectedNummer = value;
            // The flag is cleared before SetSelectedItem and SelectedItemChanged run, so the new
            // selection starts clean.
            UnsavedChanges = false;
            RaisePropertyChanged("SelectedNummer");
            SetSelectedItem(value);
            SelectedItemChanged?.Invoke(this, new SelectionChangedEventArgs<T>(value, FindItemByNumber));
            Trace.TraceInformation($"Selected number changed from to '{value}'");
        }
    }

    /// <summary>
    /// Carries the selected number; Item is looked up through the search function on first read and
    /// is cached once the lookup returns a non-null item.
    /// </summary>
    public class SelectionChangedEventArgs<T> : EventArgs where T : IInfomanStructWrapper
    {
        protected Func<int, T> searchFunc;
        private T _Item;

        public SelectionChangedEventArgs(int number, Func<int, T> findByNumber)
        {
            Number = number;
            searchFunc = findByNumber;
        }

        public virtual T Item
        {
            get
            {
                if (_Item == null)
                    _Item = searchFunc(Number);
                return _Item;
            }
        }

        public virtual int Number { get; protected set; }

        public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs<T> e);
    }

    /// <summary>
    /// Adds the previous number, a lazily found OldItem, and CancelChange, which a handler sets to
    /// veto the change.
    /// </summary>
    public class SelectionChangingEventArgs<T> : SelectionChangedEventArgs<T> where T : IInfomanStructWrapper
    {
        private T _OldItem;

        public SelectionChangingEventArgs(int number, int oldNumber, Func<int, T> findByNumber)
            : base(number, findByNumber)
        {
            OldNumber = oldNumber;
        }

        public bool CancelChange { get; set; }

        public T OldItem
        {
            get
            {
                if (_OldItem == null)
                    _OldItem = searchFunc(OldNumber);
                return _OldItem;
            }
        }

        public int OldNumber { get; private set; }

        public delegate void SelectionChangingEventHandler(object sender, SelectionChangingEventArgs<T> e);
    }
}
