/*
 * Holds the view models behind a customer editing screen: a customer editor, a selectable
 * print-page entry and a manager for postal-code customer groups. KundenEditorViewModel builds on
 * AuswahlViewModelBase<Kunde>. It loads customers through Kunddba, filtered by the search text,
 * and moves between them by customer number. It creates, deletes and saves customers locally, and
 * when global data is enabled it also draws numbers from and saves to GlobalDataDba within the
 * device's number range. KundenGruppenViewModel loads and changes groups on background tasks,
 * clearing UIEnabled before each command's task and setting it again at the end, and rewrites each
 * customer's group field by comparing its postal code with each group's range.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;

namespace de.BrileTia.NetInfoman.KundenBearbeiten
{
	public class KundenEditorViewModel : AuswahlViewModelBase<Kunde>
	{
		/// <summary>
		/// Cached highest customer number; 0 means not read yet, so the MaxKundennummer getter asks
		/// the database again.
		/// </summary>
		private int _MaxKundennummer;

		private RelayICommand _AdvancedSearch;
		private KundenAnalyseViewModel _Analyse;
		private KundenEinkaufeViewModel _Einkauf;
		private KundenImportExportViewModel _Export;
		private RelayICommand _GenerateAdressData;
		private bool _IBANBICMode;
		private RelayICommand _JumpToItem;
		private bool _KundenSelectIsOpen = true;
		private RelayICommand _New;
		private RelayICommand _Next;
		private RelayICommand _OpenKundenSelect;
		private KundenGruppenViewModel _PLZGruppen;
		private RelayICommand _Previous;
		private KundenDruckViewModel _Print;
		private RelayICommand _Remove;
		private string _Suchtext;

		/// <summary>
		/// Turns on the base class's edit copy, the warning on unsaved changes and selecting the
		/// first item (or none) on load.
		/// </summary>
		public KundenEditorViewModel()
		{
			EnableEditCopy = true;
			NotifyOnUnsavedChanges = true;
			SelectFirstOrNoneOnLoad = true;
		}

		/// <summary>
		/// The command is created with an empty action, so executing it does nothing.
		/// </summary>
		public ICommand AdvancedSearch => _AdvancedSearch ?? (_AdvancedSearch = new RelayICommand(p => { }));

		public KundenAnalyseViewModel Analyse => _Analyse ?? (_Analyse = new KundenAnalyseViewModel());

		public KundenEinkaufeViewModel Einkauf => _Einkauf ?? (_Einkauf = new KundenEinkaufeViewModel(this));

		public KundenImportExportViewModel Export => _Export ?? (_Export = new KundenImportExportViewModel());

		/// <summary>
		/// Overwrites Adressfeld with four lines taken from the edit copy: salutation, first and
		/// last name, street, then country, postal code and city separated by spaces. The last line
		/// has no trailing newline.
		/// </summary>
		public ICommand GenerateAdressData => _GenerateAdressData ?? (_GenerateAdressData = new RelayICommand(p =>
		{
			var adress = string.Empty;
			adress += SelectedItemEditCopy.Anrede + Environment.NewLine;
			adress += SelectedItemEditCopy.Vorname + @" " + SelectedItemEditCopy.Name + Environment.NewLine;
			adress += SelectedItemEditCopy.Strasse + Environment.NewLine;
			adress += SelectedItemEditCopy.Land + @" " + SelectedItemEditCopy.PLZ + @" " + SelectedItemEditCopy.Ort;
			SelectedItemEditCopy.Adressfeld = adress;
		}));

		/// <summary>
		/// On a till (IstKasse) the upper bound is the maximum of the configured customer number
		/// range; otherwise it is the database maximum from MaxKundennummer.
		/// </summary>
		public int GeraetMaxKundennummer => App.StartParameter.IstKasse ? App.StartParameter.InitConfig.KassenDBInfo.KundenNummernBereich.Max : MaxKundennummer;

		/// <summary>
		/// Returns 1 when not on a till. If StartParameter is null, the comparison with false is
		/// also false, so the second branch runs and the ?? falls back to 1, as it does for any
		/// null link in the config chain.
		/// </summary>
		public int GeraetMinKundennummer => App.StartParameter?.IstKasse == false ? 1 : App.StartParameter?.InitConfig?.KassenDBInfo?.KundenNummernBereich?.Min ?? 1;

		public bool IBANBICMode
		{
			get
			{
				return _IBANBICMode;
			}
			set
			{
				_IBANBICMode = value;
				RaisePropertyChanged("IBANBICMode");
			}
		}

		/// <summary>
		/// Switches the view to tab 0 through ChangeTabIndex, then selects the passed number; the
		/// parameter must be a boxed int or the cast throws.
		/// </summary>
		public ICommand JumpToItem => _JumpToItem ?? (_JumpToItem = new RelayICommand(p =>
		{
			ChangeTabIndex?.Invoke(this, 0);
			SelectedNummer = (int)p;
		}));

		public bool KundenSelectIsOpen
		{
			get
			{
				return _KundenSelectIsOpen;
			}
			set
			{
				_KundenSelectIsOpen = value;
				RaisePropertyChanged("KundenSelectIsOpen");
			}
		}

		public int MaxKundennummer
		{
			get
			{
				// While the database is uninitialized, or GetMAX returns 0, every get returns 0
				// and tries again next time.
				if (_MaxKundennummer == 0 && Kunddba.DatabaseIsInitialized())
					_MaxKundennummer = Kunddba.GetMAX();
				return _MaxKundennummer;
			}
			internal set
			{
				_MaxKundennummer = value;
				RaisePropertyChanged("MaxKundennummer");
			}
		}



		public ICommand New => _New ?? (_New = new RelayICommand(p =>
		{
			// New is enabled only while the customer database is initialized.
			return Kunddba.DatabaseIsInitialized();
		}, p =>
		{
			int newknr;
			// Without global data the local database hands out the number; with it, a free number
			// is searched between GeraetMinKundennummer and GeraetMaxKundennummer.
			if (!App.StartParameter.IsGlobaleDataEnabled)
				newknr = Kunddba.NeuerKunde();
			else
				newknr = Infoman.KassenDB.GlobalDataDba.SucheFreieKundennummerImKnrBereich(GeraetMinKundennummer, GeraetMaxKundennummer);

			// A result of 0 or below counts as failure and shows an error instead of changing the
			// selection.
			if (newknr > 0)
				SelectedNummer = newknr;
			else
				MetroMessageBox.Show(App.FindString("kundekonnteNichtAngelegtWerden"), App.FindString("fehler"));
		}));

		public ICommand Next => _Next ?? (_Next = new RelayICommand(p =>
		{
			// With MaxKundennummer 5, Next is enabled up to number 4 and leads to 5; Previous
			// likewise stops at 1.
			return SelectedNummer < MaxKundennummer;
		}, p => { SelectedNummer = SelectedNummer + 1; }));

		public ICommand OpenKundenSelect => _OpenKundenSelect ?? (_OpenKundenSelect = new RelayICommand(p =>
		{
			KundenSelectIsOpen = true;
		}));

		public KundenGruppenViewModel PLZGruppen => _PLZGruppen ?? (_PLZGruppen = new KundenGruppenViewModel());

		public ICommand Previous => _Previous ?? (_Previous = new RelayICommand(p =>
		{
			return SelectedNummer > 1;
		}, p => { SelectedNummer = SelectedNummer - 1; }));

		public KundenDruckViewModel Print => _Print ?? (_Print = new KundenDruckViewModel());

		public ICommand Remove => _Remove ?? (_Remove = new RelayICommand(p =>
		{
			// Deleting needs an initialized database and an edit copy that Kunddba does not report
			// as empty.
			return Kunddba.DatabaseIsInitialized() && SelectedItemEditCopy != null && !Kunddba.KundeIstLeer(SelectedItemEditCopy.GetGenericBaseObject());
		}, p =>
		{
			if (MetroMessageBox.Show(App.FindString("kundeWirklichLoeschen"), App.FindString("loeschen"), System.Windows.MessageBoxButton.YesNo) != MessageBoxResult.Yes)
				return;

			if (Kunddba.LoescheKunde(SelectedNummer))
			{
				// After a successful delete the selected item keeps its number but gets an empty
				// KUNDE, and the edit copy is reset to match.
				SelectedItem.SetBaseObject(new KUNDE());
				ResetEditCopy();
			}
			else
				MetroMessageBox.Show(App.FindString("kundeKannNichtGeloeschtWerden"), App.FindString("fehler"));
		}));

		public string Suchtext
		{
			get
			{
				return _Suchtext;
			}
			set
			{
				_Suchtext = value;
				RaisePropertyChanged("Suchtext");
				// Clearing Items drops the list that was filtered with the previous text.
				Items = null;
			}
		}
		/// <summary>
		/// Carries the index of the tab the view should show; JumpToItem sends 0.
		/// </summary>
		public event EventHandler<int> ChangeTabIndex;

		/// <summary>
		/// A customer that is not in the loaded list (a new number, or one the search hides) is
		/// read from the database.
		/// </summary>
		public override Kunde FindItemByNumber(int number)
		{
			var kunde = base.FindItemByNumber(number);
			// When the loaded list lacks the number, numbers outside 1 to GetMAX() or an
			// uninitialized database give null.
			if (kunde == null && number > 0 && Kunddba.DatabaseIsInitialized() && number <= Kunddba.GetMAX())
				kunde = new Kunde(Kunddba.LeseKunde(number), number);
			return kunde;
		}

		protected override ObservableCollection<Kunde> LoadItems(CancellationToken cancelationToken)
		{
			var ret = new ObservableCollection<Kunde>();

			// Blank or whitespace-only search text matches every customer.
			var searchIsEmpty = String.IsNullOrWhiteSpace(Suchtext);

			Kunddba.MitAllenKunden((k, i) =>
			{
				// Case-insensitive substring match on first name, last name, postal code or city;
				// for example "ber" matches the city "Berlin".
				if ((searchIsEmpty || k.vorname.IndexOf(Suchtext, 0, StringComparison.OrdinalIgnoreCase) >= 0 || k.name.IndexOf(Suchtext, 0, StringComparison.OrdinalIgnoreCase) >= 0 || k.postleitzahl.IndexOf(Suchtext, 0, StringComparison.OrdinalIgnoreCase) >= 0) || k.ort.IndexOf(Suchtext, 0, StringComparison.OrdinalIgnoreCase) >= 0)
					ret.Add(new Kunde(k, i));
				// Returning false stops MitAllenKunden once cancellation is requested, and the
				// customers collected so far are returned.
				return !cancelationToken.IsCancellationRequested;
			});

			return ret;
		}

		protected override void Save(Kunde itemToSave)
		{
			// Save works on SelectedItemEditCopy and SelectedNummer, not on itemToSave. Dates
			// before 1 January 2000 count as unset and become the current time.
			if (SelectedItemEditCopy.Aufnahmetag < new DateTime(2000, 1, 1))
				SelectedItemEditCopy.Aufnahmetag = DateTime.Now;

			// A customer not yet marked KundeBenutzt counts as new for the global store; the flag
			// is set before writing so the stored record is marked used.
			var istNeuerKunde = !SelectedItemEditCopy.KundeBenutzt;

			SelectedItemEditCopy.KundeBenutzt = true;

			// KUNDE
			var kundeToSave = SelectedItemEditCopy.GetGenericBaseObject();

			// A failed local write throws before the global store is touched.
			if (!Kunddba.SchreibeKunde(SelectedNummer, kundeToSave))
				throw new InfomanException(App.FindString("kundeKannNichtGespeichertWerden"));

			// GDA
			if (App.StartParameter.IsGlobaleDataEnabled)
			{
				// This runs after the local record is already written, so a failure here leaves
				// the local copy saved.
				if (!Infoman.KassenDB.GlobalDataDba.AddOrChangeKunde(kundeToSave, SelectedNummer, GeraetMinKundennummer, GeraetMaxKundennummer, "lpMessageString", "lpMessageName", istNeuerKunde, App.StartParameter.GetGlobalDataNextNumber()))
					throw new InfomanException(App.FindString("globaleDatenNichtGespeichert"));
			}
		}

		protected override bool SaveCanExecute()
		{
			// Save is enabled only while there are unsaved changes.
			return UnsavedChanges;
		}
	}

	/// <summary>
	/// Numbered entry with a selection state; Brush is gray when selected and white otherwise.
	/// </summary>
	public class KundenDruckPageSelectItem : NotifyBase
	{
		private bool _IsSelected;
		private int _Nummer;

		public KundenDruckPageSelectItem(int id)
		{
			this.Nummer = id;
		}

		public Brush Brush => this._IsSelected ? Brushes.Gray : Brushes.White;

		public bool IsSelected
		{
			get
			{
				return _IsSelected;
			}
			set
			{
				_IsSelected = value;
				RaisePropertyChanged("IsSelected");
				// Brush is derived from IsSelected, so its change is raised too, for bindings to
				// repaint.
				RaisePropertyChanged("Brush");
			}
		}

		public int Nummer
		{
			get
			{
				return _Nummer;
			}
			set
			{
				_Nummer = value;
				RaisePropertyChanged("Nummer");
			}
		}
	}

	#region Gruppen

	public class KundenGruppenViewModel : NotifyBase
	{
		private ObservableCollection<Kundengruppe> _Gruppen;
		private int _MaxProgress = 1;
		private RelayICommand _Hinzufuegen;
		private RelayICommand _InKundenEintragen;
		private RelayICommand _Loeschen;
		private Kundengruppe _NeueGruppe;
		private int _Progress;
		private Kundengruppe _SelectedItem;
		private bool _UIEnabled = true;
		private RelayICommand _Update;
		/// <summary>
		/// Captured in the constructor, so it is the thread that created the view model; background
		/// tasks use it to change Gruppen.
		/// </summary>
		private Dispatcher CurrentDispatcher;

		public KundenGruppenViewModel()
		{
			CurrentDispatcher = Dispatcher.CurrentDispatcher;
		}

		public ObservableCollection<Kundengruppe> Gruppen
		{
			get
			{
				// The first get returns an empty collection at once and starts a background load.
				// The loaded groups, without Gruppenkennung 0 and sorted by name, replace it
				// through the setter. A load error shows a message and leaves the empty
				// collection.
				if (_Gruppen == null)
				{
					_Gruppen = new ObservableCollection<Kundengruppe>();

					if (Kundgruppedba.DatabaseIsInitialized())
					{
						new Task(() =>
						{
							try
							{
								var x = new List<KUNDGRUPPE>(Kundgruppedba.AlleLesen().Where(k => k.Gruppenkennung != 0).OrderBy(k => k.Gruppenname));

								var gruppen = new ObservableCollection<Kundengruppe>();

								foreach (var gruppe in x)
								{
									gruppen.Add(new Kundengruppe(gruppe));
								}

								// Additions and removals on the loaded collection also refresh
								// GruppenPlusLeer.
								gruppen.CollectionChanged += (s, e) =>
								{
									this.RaisePropertyChanged("GruppenPlusLeer");
								};

								this.Gruppen = gruppen;
							}
							catch (Exception e)
							{
								MessageBox.Show(App.FindString("dieFruppenKoennenNichtGeladenWerden", e.Message), App.FindString("fehler"));
							}
						}).Start();
					}
				}
				return _Gruppen;
			}
			set
			{
				_Gruppen = value;
				RaisePropertyChanged("Gruppen");
				RaisePropertyChanged("GruppenPlusLeer");
			}
		}

		public ObservableCollection<Kundengruppe> GruppenPlusLeer
		{
			get
			{
				// A new copy on each get, with an empty group inserted at index 0 before the real
				// ones.
				var gruppen = new ObservableCollection<Kundengruppe>(Gruppen);
				gruppen.Insert(0, new Kundengruppe());
				return gruppen;
			}
		}

		public ICommand Hinzufuegen => _Hinzufuegen ?? (_Hinzufuegen = new RelayICommand(p =>
		{
			// Adding needs a group name and both postal code bounds.
			return !NeueGruppe.Gruppenname.IsNullOrWhiteSpace() && !NeueGruppe.PLZVon.IsNullOrWhiteSpace() && !NeueGruppe.PLZBis.IsNullOrWhiteSpace();
		}, p =>
		{
			#region Kunden

			UIEnabled = false;
			UIEnabled = false;
			new Task(() =>
			{
				NeueGruppe.Gruppenkennung = Kundgruppedba.FindeNeueGruppenkennung();
				// A Gruppenkennung of -1 means none could be found, and nothing is written.
				if (NeueGruppe.Gruppenkennung != -1)
				{
					try
					{
						if (Kundgruppedba.SchreibeNeue(NeueGruppe.GetGenericBaseObject()) >= 0)
						{
							// The add goes through the captured dispatcher; NeueGruppe is then
							// cleared so its getter makes a fresh, empty form.
							CurrentDispatcher.Invoke(() => { Gruppen.Add(NeueGruppe); });
							NeueGruppe = null;
						}
					}
					catch (Exception e)
					{
						MessageBox.Show(App.FindString("fehlerBeimEintragenDerKundengruppe", e.Message), App.FindString("fehler"));
					}
				}
				UIEnabled = true;
			}).Start();

			#endregion
		}));

		public ICommand InKundenEintragen => _InKundenEintragen ?? (_InKundenEintragen = new RelayICommand(p =>
		{
			UIEnabled = false;
			new Task(() =>
			{
				Kunddba.Open();
				// GetMAX sets the progress maximum, and MitAllenKundenEintragen moves Progress
				// with each customer's index.
				MaxProgress = Kunddba.GetMAX();
				try
				{
					Kunddba.MitAllenKundenRW(MitAllenKundenEintragen);
				}
				catch (Exception e)
				{
					MessageBox.Show(App.FindString("fehlerBeimEintrageninKunden", e.Message), App.FindString("fehler"));
				}
				// The customer database is closed and the progress reset even when the pass threw.
				Kunddba.Close();
				UIEnabled = true;
				Progress = 0;
				MaxProgress = 1;
			}).Start();
		}));

		public ICommand Loeschen => _Loeschen ?? (_Loeschen = new RelayICommand(p =>
		{
			return SelectedItem != null;
		}, p =>
		{
			UIEnabled = false;
			new Task(() =>
			{
				Kunddba.Open();
				try
				{
					// Customers are cleared of the group and the group removed from Gruppen only
					// if the group record was deleted.
					if (Kundgruppedba.Loeschen(SelectedItem.GetGenericBaseObject()))
					{
						Kunddba.MitAllenKundenRW(MitAllenKundenLoeschen);
						CurrentDispatcher.Invoke(() => { Gruppen.Remove(SelectedItem); });
					}
				}
				catch (Exception e)
				{
					MessageBox.Show(App.FindString("fehlerBeimLoeschenDerGruppe", e.Message), App.FindString("fehler"));
				}
				Kunddba.Close();
				UIEnabled = true;
			}).Start();
		}));

		public int MaxProgress
		{
			get
			{
				return _MaxProgress;
			}
			set
			{
				_MaxProgress = value;
				RaisePropertyChanged("MaxProgress");
			}
		}
		public Kundengruppe NeueGruppe
		{
			get
			{
				if (_NeueGruppe == null)
					_NeueGruppe = new Kundengruppe();
				return _NeueGruppe;
			}
			set
			{
				_NeueGruppe = value;
				RaisePropertyChanged("NeueGruppe");
			}
		}
		public int Progress
		{
			get
			{
				return _Progress;
			}
			set
			{
				_Progress = value;
				RaisePropertyChanged("Progress");
			}
		}
		public Kundengruppe SelectedItem
		{
			get
			{
				return _SelectedItem;
			}
			set
			{
				_SelectedItem = value;
				// Selecting a group copies its data into NeueGruppe, so the form shows it and
				// Update can write it back.
				if (value != null)
					NeueGruppe.SetBaseObject(_SelectedItem.GetGenericBaseObject());
				RaisePropertyChanged("SelectedItem");
			}
		}
		public bool UIEnabled
		{
			get
			{
				return _UIEnabled;
			}
			set
			{
				_UIEnabled = value;
				RaisePropertyChanged("UIEnabled");
			}
		}

		public ICommand Update => _Update ?? (_Update = new RelayICommand(p =>
		{
			return SelectedItem != null
					&& !NeueGruppe.Gruppenname.IsNullOrWhiteSpace() && !NeueGruppe.PLZVon.IsNullOrWhiteSpace() && !NeueGruppe.PLZBis.IsNullOrWhiteSpace();
		}, p =>
		{
			UIEnabled = false;
			new Task(() =>
			{
				try
				{
					// The stored record is located by the form's Gruppenkennung and overwritten;
					// on success the selected entry takes the new data.
					var position = Kundgruppedba.FindePosition(NeueGruppe.GetGenericBaseObject().Gruppenkennung);
					if (Kundgruppedba.Schreibe(NeueGruppe.GetGenericBaseObject(), position))
						SelectedItem.SetBaseObject(NeueGruppe.GetGenericBaseObject());
					else
						MessageBox.Show(App.FindString("derEintragKannNichtGeupdatetWerden"), App.FindString("find"));
				}
				catch (Exception e)
				{
					MessageBox.Show(App.FindString("fehlerBeimUpdatenDerGruppe", e.Message), App.FindString("fehler"));
				}
				UIEnabled = true;
			}).Start();
		}));

		/// <summary>
		/// Resets the customer's group to 0, then assigns the first group in Gruppen whose range
		/// holds the postal code, using culture-sensitive string comparison; with the range "50000"
		/// to "59999", postal code "50667" matches. Returns 1 for every customer.
		/// </summary>
		private int MitAllenKundenEintragen(int i, ref KUNDE k)
		{
			Progress = i;
			k.kundengruppen = 0;
			foreach (var gruppe in Gruppen)

			{
				if (string.Compare(k.postleitzahl, gruppe.PLZVon) >= 0 && string.Compare(k.postleitzahl, gruppe.PLZBis) <= 0)
				{
					k.kundengruppen = gruppe.Gruppenkennung;
					break;
				}
			}
			return 1;
		}

		/// <summary>
		/// Only customers in the selected group are reset to 0; these return 1 and all others
		/// return 0.
		/// </summary>
		private int MitAllenKundenLoeschen(int i, ref KUNDE k)
		{
			if (k.kundengruppen == SelectedItem.Gruppenkennung)
			{
				k.kundengruppen = 0;
				return 1;
			}
			else
				return 0;
		}
	}

	#endregion
}
