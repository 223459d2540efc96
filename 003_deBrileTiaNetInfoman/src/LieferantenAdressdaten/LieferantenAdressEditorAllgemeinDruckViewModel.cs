/*
 * Prints supplier address forms through ReportEngine's Report.Print. The report engine pulls its
 * data through callbacks on this class: IPGetObject supplies field texts for the current supplier,
 * IPNextDetail moves to the next supplier, and IPNeedsNextPage decides whether another page
 * follows. The Drucken command sets up the shared state these callbacks read: an enumerator over
 * all listed suppliers (form type 0) or the selected one, the first-page flag, and, for parcel
 * labels, values entered in a dialog. The form layout is read from a file named after the form
 * type's number.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Infoman.IMTextDefs;
using de.BrileTia.Metro.Dialogs;
using ReportEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    public class LieferantenAdressEditorAllgemeinDruckViewModel : NotifyBase
    {
        #region Private Fields

        private TaskRelayICommand<PrintFormType> _Drucken;

        private bool _EnableSorting;

        private LieferantenAdressEditorViewModel labvm;
        /// <summary>
        /// Starts before its first element; IPGetObject reads Current, so field values come from
        /// the supplier that IPNextDetail last moved to.
        /// </summary>
        private IEnumerator<Lieferant> LieferantenListe;

        /// <summary>
        /// Forces the first page to print even before the enumerator has moved to a supplier.
        /// </summary>
        private bool MorePages = true;

        /// <summary>
        /// Parcel label values are filled in by the PaketZusatz dialog before printing and read
        /// back by IPGetObject.
        /// </summary>
        private string PaketDGewicht = "";
        private string PaketDKundennummer = "";
        private int PaketDPaketAnzahl = 0;

        #endregion Private Fields

        #region Public Constructors

        public LieferantenAdressEditorAllgemeinDruckViewModel(LieferantenAdressEditorViewModel lieferantenadressdatenBearbeitenViewModel)
        {
            labvm = lieferantenadressdatenBearbeitenViewModel;
        }

        #endregion Public Constructors

        #region Public Properties

        public ICommand Drucken
        {
            get
            {
                if (_Drucken == null)
                    _Drucken = new TaskRelayICommand<PrintFormType>(
                        (p) => (int)p == 0 || labvm.SelectedSupplier != null,
                        (p, d) =>
                        {
                            try
                            {
                                // Type 0 prints every supplier of the list, any other type the selected one.
                                LieferantenListe = ((int)p == 0
                                    ? labvm.Items.Select(m => new Lieferant(DBManagerBase.Current.LieferantenDB.ReadRecord(m.Nummer), m.Nummer)).ToList()
                                    : new List<Lieferant> { labvm.SelectedSupplier }).GetEnumerator();
                                // Reset before each run so that a repeated print starts again with
                                // a first page.
                                MorePages = true;
                                // The parcel label asks for the parcel details first; cancelling prints nothing.
                                if (p == PrintFormType.Paketaufkleber && !d.Invoke(() =>
                                    {
                                        // The dialog is prefilled with the supplier's first
                                        // customer number, or null when it has none.
                                        var paketZusatz = new PaketZusatz(labvm.SelectedSupplier.Kundennummern?.FirstOrDefault());
                                        if (paketZusatz.ShowDialog() != true)
                                            return false;
                                        PaketDKundennummer = paketZusatz.vModel.Kundennummer;
                                        PaketDGewicht = paketZusatz.vModel.Gewicht.ToString();
                                        PaketDPaketAnzahl = paketZusatz.vModel.Anzahl;
                                        return true;
                                    }))
                                    return;
                                // The form file is looked for in the directory of the
                                // KundenKartenFile. For example, form type 2 opens
                                // LIEFERANTEN2.txt there, and with no directory a relative path is
                                // used. The stream is disposed once Report.Print returns.
                                using (var form = GetFormStream(p, () => File.OpenRead(Path.Combine(Path.GetDirectoryName(App.StartParameter.KundenKartenFile) ?? "", "LIEFERANTEN" + (int)p + ".txt"))))
                                    Report.Print(form, IPGetObject, IPNeedsNextPage, IPNextDetail, p.ToString());
                            }
                            catch (Exception ex)
                            {
                                MetroMessageBox.Show(App.FindString("fehlerBeimDruck", ex.ToDetailedString()), App.FindString("fehler"), MessageBoxButton.OK);
                            }
                        });

                return _Drucken;
            }
        }

        public bool EnableSorting
        {
            get
            {
                return _EnableSorting;
            }
            set
            {
                _EnableSorting = value;

                RaisePropertyChanged(nameof(EnableSorting));
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// The form type is not used here; the stream always comes from the fallback.
        /// </summary>
        private Stream GetFormStream(PrintFormType tpye, Func<Stream> getFallback)
        {
            return getFallback();
        }

        /// <summary>
        /// Maps a report variable index to its text. Supplier fields come from
        /// LieferantenListe.Current, the own company fields from the EIGNER section of the INI
        /// file, and titles from the string resources. An index that no case handles returns null.
        /// </summary>
        private string IPGetObject(int index, int decimals, int tsdpoint, int seite)
        {
            switch ((LieferantenAdressEditorDruckVars)index)
            {
                case LieferantenAdressEditorDruckVars.NIX:
                    return "";

                case LieferantenAdressEditorDruckVars.FIRMENNAME:
                    return LieferantenListe.Current.Firmenname;

                case LieferantenAdressEditorDruckVars.ANSPRECHPARTNER:
                    return LieferantenListe.Current.Ansprechpartner;

                case LieferantenAdressEditorDruckVars.STRASSE:
                    return LieferantenListe.Current.Strasse;

                case LieferantenAdressEditorDruckVars.LAND:
                    return LieferantenListe.Current.Land;

                case LieferantenAdressEditorDruckVars.PLZ:
                    return LieferantenListe.Current.PLZ;

                case LieferantenAdressEditorDruckVars.ORT:
                    return LieferantenListe.Current.Ort;

                case LieferantenAdressEditorDruckVars.TELEFON1:
                    return LieferantenListe.Current.Telefon1;

                case LieferantenAdressEditorDruckVars.TELEFON2:
                    return LieferantenListe.Current.Telefon2;

                case LieferantenAdressEditorDruckVars.FAX1:
                    return LieferantenListe.Current.Fax1;

                case LieferantenAdressEditorDruckVars.FAX2:
                    return LieferantenListe.Current.Fax2;

                case LieferantenAdressEditorDruckVars.KUNDENNUMMER:
                    return LieferantenListe.Current.Kundennummern[0];

                case LieferantenAdressEditorDruckVars.REKL_ADRESSE:
                    return LieferantenListe.Current.Reklamationsadresse;

                case LieferantenAdressEditorDruckVars.REKL_ANSPRECHPARTNER:
                    return LieferantenListe.Current.Reklamap;

                case LieferantenAdressEditorDruckVars.REKL_TELEFON:
                    return LieferantenListe.Current.ReklaTelefon;

                case LieferantenAdressEditorDruckVars.NUMMER:
                    // Shown one lower than the stored number; for example, Nummer 5 prints as "4".
                    return (LieferantenListe.Current.Nummer - 1).ToString();

                case LieferantenAdressEditorDruckVars.TYP_KURZTEXT:
                    // Supplier types without a case here fall through to the break and end up as
                    // null.
                    switch (LieferantenListe.Current.LieferantTyp)
                    {
                        case LIEFERANT_TYP.Last:
                            return App.FindString("liefAdreDruckTypLastschirft");

                        case LIEFERANT_TYP.Ohne:
                            return App.FindString("liefAdreDruckTypOhne");

                        case LIEFERANT_TYP.ZR:
                            return App.FindString("liefAdreDruckTypZentralregulierung");
                    }
                    break;

                case LieferantenAdressEditorDruckVars.EIGENER_FIRMENNAME:
                    return App.StartParameter.IniFile.ReadValue("EIGNER", "fi_name");

                case LieferantenAdressEditorDruckVars.EIGENER_FIRMENSTR:
                    return App.StartParameter.IniFile.ReadValue("EIGNER", "fi_strasse");

                case LieferantenAdressEditorDruckVars.EIGENER_FIRMENPLZ:
                    return App.StartParameter.IniFile.ReadValue("EIGNER", "fi_plz");

                case LieferantenAdressEditorDruckVars.EIGENER_FIRMENORT:
                    return App.StartParameter.IniFile.ReadValue("EIGNER", "fi_ort");

                case LieferantenAdressEditorDruckVars.FORMTITEL:
                    return App.FindString("liefAdreDruckTitel");

                case LieferantenAdressEditorDruckVars.TELEFONTITEL:
                    return App.FindString("liefAdreDruckTelefonTitel");

                case LieferantenAdressEditorDruckVars.FAXTITEL:
                    return App.FindString("liefAdreDruckliefAdreDruckFaxTitel");

                case LieferantenAdressEditorDruckVars.KUNDENNRTITEL:
                    return App.FindString("liefAdreDruckliefAdreDruckKundennummerTitel");

                case LieferantenAdressEditorDruckVars.LIEFANSCHRIFTTITEL:
                    return App.FindString("liefAdreDruckliefAdreDruckLiefAnschriftTitel");

                case LieferantenAdressEditorDruckVars.REKLANSCHRIFTTITEL:
                    return App.FindString("liefAdreDruckliefAdreDruckReklaAnschriftTitel");

                case LieferantenAdressEditorDruckVars.PAKETD_PAKETANZAHL:
                    // Only the parcel count is formatted with the engine's decimal and thousands
                    // settings; weight and customer number are passed through as entered.
                    return Textdefs.ZahlToString(PaketDPaketAnzahl, decimals, tsdpoint);

                case LieferantenAdressEditorDruckVars.PAKETD_KUNDENNUMMER:
                    return PaketDKundennummer;

                case LieferantenAdressEditorDruckVars.PAKETD_GEWICHT:
                    return PaketDGewicht;
            }

            return null;
        }

        /// <summary>
        /// The first call after Drucken always asks for a page. After that, a page is asked for as
        /// long as the enumerator is on a supplier. Once MoveNext has run past the end of the list,
        /// Current is null, so this returns false.
        /// </summary>
        private bool IPNeedsNextPage()
        {
            if (MorePages)
            {
                MorePages = false;
                return true;
            }

            return LieferantenListe.Current != null;
        }

        /// <summary>
        /// Advances to the next supplier; returns false when the list is finished.
        /// </summary>
        private bool IPNextDetail()
        {
            return LieferantenListe.MoveNext();
        }

        /// <summary>
        /// Drops the enumerator; the callbacks above must not run again until Drucken sets it anew.
        /// </summary>
        private void Pwrapper_PreviewViewCreateWindow(object sender, EventArgs e)
        {
            LieferantenListe = null;
        }

        #endregion Private Methods
    }
}
