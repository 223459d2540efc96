/*
 * Provides the customer side of a supplier complaint editor by reading and writing the
 * SelectedLiefRekla of a parent view model. It watches the parent for selection changes, moves its
 * own subscription to the newly selected complaint, and re-raises that complaint's print-flag
 * changes as its own. When the complaint's Kunde changes, it rebuilds the customer address and
 * copies it into Kundenadresse. The two print flags stamp or clear time, branch and employee. The
 * commands copy the customer address into the return address, fill text fields from a selection
 * dialog, and store a field's text as a new selection entry after the user confirms.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.Infoman.Entities;
using de.BrileTia.UI.Dialogs;
using Controls = MahApps.Metro.Controls;
using de.BrileTia.Metro.Controls;
using de.BrileTia.UI.Controls;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.WPF.Dialogs;

namespace de.BrileTia.NetInfoman.LieferantenReklamation
{
	public class LieferantenReklamationKunde : NotifyBase
	{
		#region Felder

		RelayICommand _Kundensuche;
		RelayICommand _RuecksendeAdresseKopieren;
		RelayICommand _TextAuswahlCommand;
		RelayICommand _TextMerkenCommand;

		LieferantenreklamationBearbeitenViewModel lieferantenreklamationBearbeitenViewModel;
		/// <summary>
		/// The complaint this object currently listens to, kept so its handler can be removed on
		/// the next selection change; null before the first selection and after the selection is
		/// cleared.
		/// </summary>
		INotifyPropertyChanged _abonnierteLiefRekla;

		#endregion

		public LieferantenReklamationKunde(LieferantenreklamationBearbeitenViewModel lieferantenreklamationBearbeitenViewModel)
		{
			this.lieferantenreklamationBearbeitenViewModel = lieferantenreklamationBearbeitenViewModel;
			// A complaint that is already selected before construction is not observed until the
			// parent raises a SelectedLiefRekla change.
			this.lieferantenreklamationBearbeitenViewModel.PropertyChanged += LieferantenreklamationBearbeitenViewModel_PropertyChanged;

		}

		public bool ErledigungGedruckt
		{
			// Reads as false while no complaint is selected.
			get { return lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla?.ErledigungGedruckt ?? false; }

			set
			{
				// The setter needs a selected complaint, since it dereferences SelectedLiefRekla
				// without a null check.
				lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.ErledigungGedruckt = value;
				// True stamps the current time, the branch ID from the start configuration and the
				// current employee, each cast to short. False resets them to DateTime.MinValue and
				// zeros, which marks the complaint as not printed.
				if (value)
				{
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenerledigungGedrucktZeitpunkt = DateTime.Now;
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenerledigungDruckfiliale = (short)App.StartParameter.InitConfig.InfomanDBAInfo.FilialID;
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenerledigungGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
				}
				else
				{
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenerledigungGedrucktZeitpunkt = DateTime.MinValue;
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenerledigungDruckfiliale = 0;
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenerledigungGedrucktVonMitarbeiter = 0;
				}
				// Raised on every set, even when the value is unchanged.
				RaisePropertyChanged(nameof(ErledigungGedruckt));
			}
		}
		/// <summary>
		/// Same stamping and clearing as ErledigungGedruckt, applied to the credit note print
		/// fields.
		/// </summary>
		public bool GutschriftGedruckt
		{
			get { return lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla?.GutschriftGedruckt ?? false; }

			set
			{
				lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.GutschriftGedruckt = value;
				if (value)
				{
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundengrutschiftGedrucktZeitpunkt = DateTime.Now;
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenGutschriftGedrucktInFiliale = (short)App.StartParameter.InitConfig.InfomanDBAInfo.FilialID;
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenGutschriftGedrucktVonMitarbeiter = (short)lieferantenreklamationBearbeitenViewModel.Mitarbeiter;
				}
				else
				{
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundengrutschiftGedrucktZeitpunkt = DateTime.MinValue;
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenGutschriftGedrucktInFiliale = 0;
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.KundenGutschriftGedrucktVonMitarbeiter = 0;
				}
				RaisePropertyChanged(nameof(GutschriftGedruckt));
			}
		}

		public ICommand Kundensuche
		{
			get { return _Kundensuche ?? (_Kundensuche = new RelayICommand((p) =>
			{
			})); }
		}
		public ICommand RuecksendeAdresseKopieren
		{
			// Each command is created on first access and then cached, so every binding gets the
			// same instance.
			get { return _RuecksendeAdresseKopieren ?? (_RuecksendeAdresseKopieren = new RelayICommand(parameter =>
			{
				// Can run only while a complaint is selected and its Kundenadresse holds
				// non-whitespace text; the null-conditionals keep it false when there is no view
				// model or no selection.
				return !String.IsNullOrWhiteSpace(lieferantenreklamationBearbeitenViewModel?.SelectedLiefRekla?.Kundenadresse);
			}, parameter =>
			{
				lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Kundenreklamationsadresse = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Kundenadresse;
			})); }
		}
		public ICommand TextAuswahlCommand
		{
			get
			{
				return _TextAuswahlCommand ?? (_TextAuswahlCommand = new RelayICommand(p =>
				{
					// The parameter must be a boxed AUSWAHLLISTE value, because the unboxing cast
					// throws for anything else.
					var auswahl = (AUSWAHLLISTE)p;
					var AuswahlDateiAuswahl = new AuswahlDateiAuswahl(auswahl, true);
					// Only a dialog result of true writes the chosen text. Cancelling leaves the
					// field unchanged, and list types not handled in the switch are ignored.
					if (AuswahlDateiAuswahl.ShowDialog() == true)
					{
						switch (auswahl)
						{
							case AUSWAHLLISTE.LIEFERANTENREKLAMATION_KOPFZEILE:
								lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Kopfzeile = AuswahlDateiAuswahl.SelectedText;
								break;
							case AUSWAHLLISTE.LIEFERANTENREKLAMATION_EINLEITUNGSTEXT:
								lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Einleitungstext = AuswahlDateiAuswahl.SelectedText;
								break;
							case AUSWAHLLISTE.LIEFERANTENREKLAMATION_FUSSZEILE:
								lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Fusszeile = AuswahlDateiAuswahl.SelectedText;
								break;
							case AUSWAHLLISTE.LIEFERANTENREKLAMATION_REKLAGRUENDE:
								lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Reklamationsgruende = AuswahlDateiAuswahl.SelectedText;
								break;
							case AUSWAHLLISTE.LIEFERANTENREKLAMATION_BESCHREIBUNG:
								lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Beschreibung = AuswahlDateiAuswahl.SelectedText;
								break;
							default:
								break;
						}
					}
				}));
			}
		}
		public ICommand TextMerkenCommand
		{
			get
			{
				return _TextMerkenCommand ?? (_TextMerkenCommand = new RelayICommand(o =>
				{
					AUSWAHLLISTE auswahl = (AUSWAHLLISTE)o;
					// Starts empty, so a list type the switch doesn't handle leaves nothing to
					// save.
					String text = "";
					switch (auswahl)
					{
						case AUSWAHLLISTE.LIEFERANTENREKLAMATION_KOPFZEILE:
							text = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Kopfzeile;
							break;
						case AUSWAHLLISTE.LIEFERANTENREKLAMATION_EINLEITUNGSTEXT:
							text = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Einleitungstext;
							break;
						case AUSWAHLLISTE.LIEFERANTENREKLAMATION_FUSSZEILE:
							text = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Fusszeile;
							break;
						case AUSWAHLLISTE.LIEFERANTENREKLAMATION_REKLAGRUENDE:
							text = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Reklamationsgruende;
							break;
						case AUSWAHLLISTE.LIEFERANTENREKLAMATION_BESCHREIBUNG:
							text = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Beschreibung;
							break;
						default:
							break;
					}
					// A blank field ends the command silently, without asking the user.
					if (text.IsNullOrWhiteSpace())
						return;

					// The confirmation shows the text through a resource format string, and any
					// answer other than Yes aborts.
					if (MetroMessageBox.Show(App.FindString("sollDerTextWirklichGespeichertWerden", text), App.FindString("speichern"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
						return;

					try
					{
						// Stores the text as a new record whose kind is the list type. A failure
						// is reported to the user with the exception message and is not rethrown.
						AuswahlDba.SchreibeNeu(new AUSWAHLDATEI { iSatzArt = auswahl, sDatensatz = text });
					}
					catch (Exception ex)
					{
						MetroMessageBox.Show(App.FindString("textKonnteNichtGespeichertWerden", ex.Message), App.FindString("fehler"));
					}
				}));
			}
		}

		private void LieferantenreklamationBearbeitenViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change of the selected complaint matters to this handler.
			if (e.PropertyName == nameof(LieferantenreklamationBearbeitenViewModel.SelectedLiefRekla))
			{
				// Detaches from the previous complaint before remembering the new one, so the old
				// complaint can no longer trigger refreshes here.
				if (_abonnierteLiefRekla != null)
					_abonnierteLiefRekla.PropertyChanged -= SelectedLiefRekla_PropertyChanged;
				_abonnierteLiefRekla = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla;
				if (lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla != null)
				{
					// Detach before attaching so that selecting the same complaint again doesn't
					// add a second handler and raise every notification twice. Handlers on a
					// previously selected complaint are removed above.
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.PropertyChanged -= SelectedLiefRekla_PropertyChanged;
					lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.PropertyChanged += SelectedLiefRekla_PropertyChanged;
					// An empty property name tells bindings that every property changed, so both
					// flags are re-read for the new complaint. Nothing is raised when the
					// selection becomes null.
					RaisePropertyChanged(string.Empty);
				}
			}
		}

		private void SelectedLiefRekla_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The complaint's flag names match this class's properties, so its notifications are
			// forwarded under the same name.
			if (e.PropertyName == "ErledigungGedruckt" ||
				e.PropertyName == "GutschriftGedruckt")
				RaisePropertyChanged(e.PropertyName);
			else if (e.PropertyName == "Kunde" && lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Kunde != null)
			{
				// Runs only when Kunde is set to a customer: it regenerates that customer's
				// address field with false and copies the result into Kundenadresse, which also
				// enables RuecksendeAdresseKopieren. Clearing Kunde leaves Kundenadresse as it
				// was.
				lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Kunde.AdressfeldGenerieren(false);
				lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Kundenadresse = lieferantenreklamationBearbeitenViewModel.SelectedLiefRekla.Kunde.Adressfeld;
			}
		}
	}
}
