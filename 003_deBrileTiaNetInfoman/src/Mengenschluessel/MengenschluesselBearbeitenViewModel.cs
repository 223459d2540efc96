/*
 * Edit view model for the quantity keys, built on AuswahlViewModelBase and plugging its loading
 * and saving into the overrides below. Keys 1 to 99 are read from the key database. Edits go to an
 * edit copy, and Cancel asks before discarding changed texts. A save marks a key used when it has
 * any text and throws if the write fails. Druck provides the print view model over the same list.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using de.BrileTia.Infoman.DBA.WPF;

using LSCore = de.BrileTia.Core;
using LSDialogs = de.BrileTia.Metro.Dialogs;
using LSInfoman = de.BrileTia.Infoman;
using LSInfomanDBA = de.BrileTia.Infoman.DBA;
using LSUIDialogs = de.BrileTia.UI.Dialogs;

namespace de.BrileTia.NetInfoman.Mengenschluessel
{
    public class MengenschluesselBearbeitenViewModel : AuswahlViewModelBase<Schluessel>
    {
        #region private fields
        private LSCore.UI.RelayICommand _CancelCommand;
		private MengenschluesselBearbeitenDruckenViewModel _Druck;
		#endregion

		#region constructor
		public MengenschluesselBearbeitenViewModel() : base()
        {
            EnableEditCopy = true;
        }
        #endregion

        #region public Methoden
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                    _CancelCommand = new LSCore.UI.RelayICommand(
                        p => UnsavedChanges,
                        p =>
                        {
                            // No question is asked when both texts equal the stored key; otherwise
                            // the copy is reset only after the user answers Yes.
                            if ((SelectedItemEditCopy.Kurztext == SelectedItem.Kurztext && SelectedItemEditCopy.Langtext == SelectedItem.Langtext) 
                            || LSDialogs.MetroMessageBox.Show(App.FindString("aenderungenVerwerfenFrage"), App.FindString("aenderungenVerwerfenFragezeichen"), MessageBoxButton.YesNo) == MessageBoxResult.Yes) 
                                ResetEditCopy();
                        });
                return _CancelCommand;
            }
        }

		/// <summary>
		/// Created on first use and kept, so its command and state survive across prints.
		/// </summary>
		public MengenschluesselBearbeitenDruckenViewModel Druck
		{
			get
			{
				if (_Druck == null)
					_Druck = new MengenschluesselBearbeitenDruckenViewModel(this);
				return _Druck;
			}
		}

		protected override ObservableCollection<Schluessel> LoadItems(CancellationToken cancelationToken)
        {
            ObservableCollection<Schluessel> Result = new ObservableCollection<Schluessel>();
            IntPtr ptr = LSInfomanDBA.SchluDBA.OeffneDatenbank();
            try
            {
                // Reads slots 1 to 99 and stops early on cancellation, returning the keys read so
                // far. The finally closes the database even if a read throws.
                for (int i = 1; i < 100 && !cancelationToken.IsCancellationRequested; i++)
                {
                    Result.Add(new Schluessel(LSInfomanDBA.SchluDBA.Read(ptr, i), i));
                }
            }
            finally
            {
                LSInfomanDBA.SchluDBA.SchliesseDatenbank();
            }
            return Result;
        }

        protected override void Save(Schluessel itemToSave)
        {
            // A key with at least one non-blank text counts as used; clearing both texts marks it
            // unused.
            itemToSave.Used = !string.IsNullOrWhiteSpace(itemToSave.Kurztext) || !string.IsNullOrWhiteSpace(itemToSave.Langtext);
            if (!LSInfomanDBA.SchluDBA.SchreibeSchluessel(itemToSave.Nummer, itemToSave.GetGenericBaseObject()))
                throw new LSInfoman.InfomanException(App.FindString("eintragNichtGeschrieben"));
        }

        /// <summary>
        /// Saving requires both texts filled or both blank. For example, short text St with an
        /// empty long text cannot be saved.
        /// </summary>
        protected override bool SaveCanExecute() =>
            UnsavedChanges &&
            (!(string.IsNullOrWhiteSpace(SelectedItemEditCopy.Kurztext) || string.IsNullOrWhiteSpace(SelectedItemEditCopy.Langtext)) || 
            string.IsNullOrWhiteSpace(SelectedItemEditCopy.Kurztext) && string.IsNullOrWhiteSpace(SelectedItemEditCopy.Langtext));

        #endregion
    }
}
