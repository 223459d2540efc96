/*
 * Code-behind for a customer editor window. It wires view-model events so that each customer's
 * rich-text note is saved to its own RTF file when the selection leaves a customer or the window
 * closes, and is loaded when a customer is selected. It also exposes service commands for bulk
 * edits, which run through DBAKunde.MitAllenKundenRW with per-record callbacks that take an index
 * and a ref KUNDE and return 1 or 0. A copy command moves a customer record and its search entry
 * to another number and repoints matching Einzelteile records. A window-state saver stores and
 * restores vModel.IBANBICMode.
 */
using MahApps.Metro.Controls.Dialogs;
using de.BrileTia.Core;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.NetInfoman.Controls;
using de.BrileTia.NetInfoman.Dialogs;
using de.BrileTia.NetInfoman.NativeApi;
using de.BrileTia.UI;
using de.BrileTia.UI.SaveWindowState;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using DBAKunde = de.BrileTia.Infoman.DBA.Kunddba;

namespace de.BrileTia.NetInfoman.KundenBearbeiten
{
    [ApplicationModule("KundenEditor", "kundenBearbeiten")]
    [AboutButton]
    [SettingsButton]
    public partial class KundenEditor : NetInfomanWindow
    {
        /// <summary>
        /// Cached path template; null until KundenTextPathDirectory is first read, and kept for all
        /// later reads.
        /// </summary>
        private string _KundenTextPathDirectory;

        /// <summary>
        /// Obtained in the constructor; its Additional value carries IBANBICMode between sessions.
        /// </summary>
        private SaveWindowStates winStateSaver;

        /// <summary>
        /// Chains to the parameterless constructor first, so vModel and its event handlers exist
        /// before the starting number is set.
        /// </summary>
        public KundenEditor(int nummer)
            : this()
        {
            vModel.SelectedNummer = nummer;
        }

        /// <summary>
        /// Set by TextChanged and cleared after a load or clear; SaveAdditionalText writes only
        /// while it is true.
        /// </summary>
        private bool AdditinalTextWasChanged = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="KundenEditor"/> class.
        /// </summary>
        public KundenEditor()
        {
            InitializeComponent();
            vModel.ChangeTabIndex += vModel_ChangeTabIndex;
            vModel.SelectedItemChanging += vModel_SelectedItemChanging;
            vModel.SelectedItemChanged += vModel_SelectedItemChanged;

            // Restored data arrives through AdditionalDataLoadedEvent, and PreviewSaveEvent stores
            // the current IBANBICMode just before saving.
            winStateSaver = SaveWindowStates.GetSaveWindowStates(this, true);
            winStateSaver.AdditionalDataLoadedEvent += KundenEditor_AdditionalDataLoaded;
            winStateSaver.PreviewSaveEvent += (s, e) => e.Value.Additional = vModel.IBANBICMode;

        }

        /// <summary>
        /// Yields a template containing '*', which GetKundenTextPath replaces with the per-customer
        /// subpath; a configured value is used as that template.
        /// </summary>
        private string KundenTextPathDirectory
        {
            get
            {
                if (this._KundenTextPathDirectory != null)
                    return this._KundenTextPathDirectory;
                this._KundenTextPathDirectory = App.StartParameter.KundenTextPathDir;
                if (this._KundenTextPathDirectory != null)
                {
                    // A configured path with no ':' has no drive, so App.StartParameter.WorkDrive
                    // is prefixed to it.
                    if (this._KundenTextPathDirectory.IndexOf(':') < 0)
                        this._KundenTextPathDirectory = App.StartParameter.WorkDrive + this._KundenTextPathDirectory;
                    return this._KundenTextPathDirectory;
                }
                // With no configured directory a folder under the current working directory is
                // used (created on first access) with the pattern "*" inside; the result is cached
                // for later calls.
                string directory = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "KUNDENTEXTEPFAD");
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                this._KundenTextPathDirectory = System.IO.Path.Combine(directory, "*");
                return this._KundenTextPathDirectory;
            }
        }

        /// <summary>
        /// Each entry pairs a command name and a localized description with an action; the
        /// database-wide edits run inside LoadDialog.ShowLoad.
        /// </summary>
        protected override IEnumerable<NetInfomanWindowServiceEntry> GetServiceCommands()
        {
            return new NetInfomanWindowServiceEntry[]
            {
                new NetInfomanWindowServiceEntry("LSKoPiErE",  App.FindString("lsKopierenBeschreibung"), KopiereKunde), 
                new NetInfomanWindowServiceEntryToggleVisibility("LSImPoRt",  App.FindString("lsImportBeschreibung"), importButton, true), 
                new NetInfomanWindowServiceEntry("Reorganisation",  App.FindString("kundeReorganisationBeschreibung"), () => LoadDialog.ShowLoad(DBAKunde.Reo)),
                new NetInfomanWindowServiceEntry("Refresh",  App.FindString("kundeRefreshBeschreibung"), Refresh),
                new NetInfomanWindowServiceEntry("Erweitern",  App.FindString("kundeErweiternBeschreibung"),() =>Erweitern(0)),
                new NetInfomanWindowServiceEntry("TeileReorganisation",  App.FindString("kundeTeileReorganisationBeschreibung"), () => LoadDialog.ShowLoad(() => DBAKunde.TeilReo(null, null))),
                new NetInfomanWindowServiceEntry("TitelSetzen",  App.FindString("kundeTitelSetzenBeschreibung"), () => LoadDialog.ShowLoad(() => DBAKunde.MitAllenKundenRW(TitelSetzen))),
                new NetInfomanWindowServiceEntry("CRLFLoeschen",  App.FindString("kundeCRLFLoeschenBeschreibung"), () => LoadDialog.ShowLoad(() => DBAKunde.MitAllenKundenRW(CRLFLoeschen))),
                new NetInfomanWindowServiceEntry("AlleKeineKarte",  App.FindString("kundeAlleKeineKarteBeschreibung"), () => LoadDialog.ShowLoad(() => DBAKunde.MitAllenKundenRW(AlleKeineKarte))),
                new NetInfomanWindowServiceEntry("KeineKarteFreie",  App.FindString("kundeKeineKarteFreieBeschreibung"), () => LoadDialog.ShowLoad(() => DBAKunde.MitAllenKundenRW(KeineKarteFreie))),
                new NetInfomanWindowServiceEntry("KeineKarteDatum",  App.FindString("kundeKeineKarteDatumBeschreibung"), () => LoadDialog.ShowLoad(() => DBAKunde.MitAllenKundenRW(KeineKarteDatum))),
                new NetInfomanWindowServiceEntry("NachImport",  App.FindString("kundeNachImportBeschreibung"), () => vModel.Export.Import.ExecuteIfEnabled()),
                new NetInfomanWindowServiceEntry("V2Setzen",  App.FindString("kundeV2SetzenBeschreibung"), () => Erweitern(1)),
                new NetInfomanWindowServiceEntry("FlagsSetzen",  App.FindString("kundeFlagsSetzenBeschreibung"), () => Erweitern(2)),
            };
        }

        /// <summary>
        /// Loading a file into the editor also changes its text, which is why LoadAdditionalText
        /// clears the flag afterwards.
        /// </summary>
        private void additionalTextInformation_TextChanged(object sender, TextChangedEventArgs e)
        {
            AdditinalTextWasChanged = true;
        }

        /// <summary>
        /// The mask -5 clears only the bit with value 4, for example flags 7 becomes 3; every
        /// record reports 1.
        /// </summary>
        private int AlleKeineKarte(int i, ref KUNDE k)
        {
            k.flags = (KUNDE_FLAGS)((int)k.flags & -5);
            return 1;
        }

        private void analyseImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A single left click selects the customer that the Analyse view currently has under
            // the cursor.
            if (e.LeftButton == MouseButtonState.Pressed && (e.ClickCount == 1 && vModel.Analyse.SelectedItem != null))
                vModel.SelectedNummer = vModel.Analyse.SelectedItem.Kundennummer;
        }

        private void analyseImage_MouseLeave(object sender, MouseEventArgs e)
        {
            vModel.Analyse.CursorPosition = null;
        }

        private void analyseImage_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is handed to Analyse, and the cursor shows a hand only while Analyse
            // reports an item under it.
            vModel.Analyse.CursorPosition = e.GetPosition(sender as IInputElement);

            this.analyseImage.Cursor = vModel.Analyse.SelectedItem == null ? Cursors.Arrow :
                Cursors.Hand;
        }

        private void analyseImage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps Analyse informed of the drawing width so its layout matches the control.
            vModel.Analyse.CanvasWidth = e.NewSize.Width;
        }

        private void close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Normalizes every text field with CRLFStrip, which also turns null fields into empty
        /// strings, and always returns 1.
        /// </summary>
        private int CRLFLoeschen(int i, ref KUNDE k)
        {
            CRLFStrip(ref k.code);
            CRLFStrip(ref k.anrede);
            CRLFStrip(ref k.titel);
            CRLFStrip(ref k.vorname);
            CRLFStrip(ref k.name);
            CRLFStrip(ref k.strasse);
            CRLFStrip(ref k.land);
            CRLFStrip(ref k.postleitzahl);
            CRLFStrip(ref k.ort);
            CRLFStrip(ref k.telefonprivat);
            CRLFStrip(ref k.telefongeschaeft);
            CRLFStrip(ref k.textvariable1);
            CRLFStrip(ref k.textvariable2);
            CRLFStrip(ref k.textvariable3);
            CRLFStrip(ref k.textvariable4);
            CRLFStrip(ref k.textvariable5);
            CRLFStrip(ref k.textvariable6);
            CRLFStrip(ref k.email);
            CRLFStrip(ref k.bankleitzahl);
            CRLFStrip(ref k.kontonummer);
            CRLFStrip(ref k.geburtstag);

            // The name flag is added when a name is present but is never removed here.
            if (!string.IsNullOrWhiteSpace(k.name))
                k.flags = k.flags | KUNDE_FLAGS.name;

            return 1;
        }

        /// <summary>
        /// Removes every CR and LF wherever it occurs, then trims, so "Main\r\nSt " becomes
        /// "MainSt".
        /// </summary>
        private void CRLFStrip(ref string str)
        {
            if (str == null)
                str = string.Empty;

            str = str.Replace("\r", "")
                 .Replace("\n", "")
                 .Trim();
        }

        /// <summary>
        /// Passes the mode (0, 1 or 2 from the service entries) to the native callback, then clears
        /// the cached maximum number and item list.
        /// </summary>
        private void Erweitern(int zeichensetzen)
        {
            NativeApi.KundenEditor.CallKunden_ErweiternCallback(this, zeichensetzen);
            vModel.MaxKundennummer = 0;
            vModel.Items = null;
        }

        /// <summary>
        /// Integer division groups notes by thousands: 12345 gives "012\K012345", so a template
        /// "X:\T\*" yields "X:\T\012\K012345".
        /// </summary>
        private string GetKundenTextPath(int nummer)
        {
            return KundenTextPathDirectory.Replace("*", (nummer / 1000).ToString("000") + "\\K" + nummer.ToString("000000"));
        }

        /// <summary>
        /// Clears the bit with value 4 only for records whose aufnahmetag is on or after the fixed
        /// date, returning 1 for those and 0 otherwise.
        /// </summary>
        private int KeineKarteDatum(int i, ref KUNDE k)
        {
            if (k.aufnahmetag >= new Datum(2004, 2, 8))
            {
                k.flags = (KUNDE_FLAGS)((int)k.flags & -5);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Clears the bit with value 4 only for records that Kunddba.KundeIstLeer reports as empty;
        /// 1 marks those, 0 the rest.
        /// </summary>
        private int KeineKarteFreie(int i, ref KUNDE k)
        {
            if (Kunddba.KundeIstLeer(k))
            {
                k.flags = (KUNDE_FLAGS)((int)k.flags & -5);

                return 1;
            }

            return 0;
        }

        private async void KopiereKunde()
        {
            // The dialog offers numbers 1 to MaxKundennummer; Lower is the source customer and
            // Upper the target.
            KundeKopieren kk = new KundeKopieren(1, this.vModel.MaxKundennummer);
            if (kk.ShowDialog() != true)
                return;

            try
            {
                if (Kunddba.Open() && Kunddba.KundenSuch.Open())
                {
                    // The progress dialog cannot be cancelled, so the copy and the Einzelteile
                    // scan always run to the end or until an exception.
                    ProgressDialogController progresscontroller = await DialogManager.ShowProgressAsync(this,
                        App.FindString("aendern"), App.FindString("bitteWarten"), false);
                    try
                    {
                        KUNDE k = Kunddba.LeseKunde(kk.Lower.Value);
                        // The index entry is read before the writes below update the index.
                        SUCHKUNDE sk = Kunddba.KundenSuch.Read(kk.Lower.Value, new SUCHKUNDE());
                        Kunddba.SchreibeKunde(kk.Upper.Value, k);

                        // The source slot is overwritten with a blank record that keeps only the
                        // old flags.
                        KUNDE_FLAGS saveFlags = k.flags;
                        k = new KUNDE() { flags = saveFlags };

                        Kunddba.SchreibeKunde(kk.Lower.Value, k);

                        Kunddba.KundenSuch.Write(kk.Upper.Value, sk);
                        sk = new SUCHKUNDE();

                        Kunddba.KundenSuch.Write(kk.Lower.Value, sk);

                        IntPtr m_hEinzelteile = EinzelteileDBA.OeffneDatenbank();
                        try
                        {
                            int max = EinzelteileDBA.GetSize();
                            progresscontroller.Maximum = max;
                            progresscontroller.Minimum = 1;

                            // Scans Einzelteile records 1 to max, updating progress every 100th,
                            // and repoints those with both the name and knr flags whose knr is the
                            // source number.
                            for (int i = 1; i <= max; ++i)
                            {
                                if (i % 100 == 0)
                                    progresscontroller.SetProgress(i);

                                EINZELTEIL et = EinzelteileDBA.ReadEinzelteil(i);
                                if ((et.flags & EINZELTEIL_FLAGS.name) == EINZELTEIL_FLAGS.name &&
                                    (et.flags & EINZELTEIL_FLAGS.knr) == EINZELTEIL_FLAGS.knr &&
                                    et.knr == kk.Lower)
                                {
                                    et.knr = kk.Upper.Value;
                                    EinzelteileDBA.WriteEinzelteil(i,et);
                                }
                            }
                        }
                        finally
                        {
                            EinzelteileDBA.SchliesseDatenbank();
                        }
                    }
                    finally
                    {
                        // Both databases and the progress dialog are closed even when a step
                        // throws; the outer catch then shows the message.
                        Kunddba.Close();
                        Kunddba.KundenSuch.Close();

                        await progresscontroller.CloseAsync();
                    }
                }

            }
            catch (Exception ex)
            {
                await this.ShowMessageAsync(App.FindString("fehler"), App.FindString("fehlerBeimSpeichern", ex.Message));
            }
        }

        private void KundenEditor_AdditionalDataLoaded(object sender, object e)
        {
            // A saved value that is null or not a bool leaves IBANBICMode false.
            vModel.IBANBICMode = e as bool? ?? false;
        }

        private void LoadAdditionalText(int nummer)
        {
            try
            {
                string path = GetKundenTextPath(nummer);
                // With no file for this number, the editor is emptied and marked unchanged, so a
                // stale note is not carried over to another customer.
                if (!File.Exists(path))
                {
                    additionalTextInformation.Document.Blocks.Clear();
                    AdditinalTextWasChanged = false;

                    return;
                }

                // The range spans the whole document, so the loaded RTF replaces all existing
                // content.
                TextRange tr = new TextRange(additionalTextInformation.Document.ContentStart, additionalTextInformation.Document.ContentEnd);
                using (FileStream fs = File.OpenRead(path))
                {
                    tr.Load(fs, DataFormats.Rtf);
                }


                AdditinalTextWasChanged = false;
            }
            catch (Exception ex)
            {
                MetroMessageBox.Show(App.FindString("derZusatzTextKannNichtGeladenWerden", ex.Message),
                    App.FindString("fehler"), MetroMessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Sets refN to 1 and next to 0 on each record read, closes the database, then runs
        /// Kunddba.Reo on it; any exception closes the database and shows the message.
        /// </summary>
        private void Refresh()
        {
            LoadDialog.ShowLoad(() =>
                {
                    try
                    {
                        int max = Kunddba.GetMAX();
                        if (!Kunddba.Open())
                            throw new InvalidOperationException("DB is not open");

                        // The loop starts at 1, the first record number these calls use.
                        for (int i = 1; i < max; ++i)
                        {
                            KUNDE k = Kunddba.Read(i);
                            k.refN = 1;
                            k.next = 0;
                            Kunddba.Write(i, k);
                        }

                        Kunddba.Close();

                        Kunddba.Reo();
                    }
                    catch (Exception ex)
                    {
                        Kunddba.Close();
                        MessageBox.Show(ex.Message);
                    }
                }
            );
        }

        private void SaveAdditionalText(int nummer)
        {
            // Only edits made since the last load are written.
            if (!AdditinalTextWasChanged)
                return;

            try
            {
                TextRange tr = new TextRange(additionalTextInformation.Document.ContentStart, additionalTextInformation.Document.ContentEnd);
                // An emptied editor writes nothing, so an existing file for this number stays as
                // it was.
                if (tr.IsEmpty)
                    return;

                string path = GetKundenTextPath(nummer);

                // The per-thousand subdirectory is created on demand before the file is written.
                string dname = System.IO.Path.GetDirectoryName(path);
                if (!Directory.Exists(dname))
                    Directory.CreateDirectory(dname);

                // An existing file is truncated first, so a shorter note leaves no bytes of the
                // older one.
                using (FileStream fs = File.Create(path))
                {
                    tr.Save(fs, DataFormats.Rtf);
                }

            }
            catch (Exception ex)
            {
                MetroMessageBox.Show(App.FindString("derZusatzTextKannNichtGespiechertWerden", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
            }
        }

        private int TitelSetzen(int i, ref KUNDE k)
        {
            // Sets titel to an empty string on every record and reports 1 for each.
            k.titel = string.Empty;
            return 1;
        }

        private void vModel_ChangeTabIndex(object sender, int e)
        {
            // Lets the view model switch tabs without knowing the control.
            this.tabControl.SelectedIndex = e;
        }

        private void vModel_SelectedItemChanged(object sender, SelectionChangedEventArgs<Kunde> e)
        {
            // Loads the note of the customer that is now selected.
            base.Dispatcher.Invoke(() => LoadAdditionalText(e.Number));
        }

        private void vModel_SelectedItemChanging(object sender, SelectionChangingEventArgs<Kunde> e)
        {
            // Runs before the selection moves, so the note is saved under the old number; Invoke
            // blocks until the write is done.
            base.Dispatcher.Invoke(() => SaveAdditionalText(e.OldNumber));
        }

        private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the current customer's note, since no selection change happens on close.
            SaveAdditionalText(vModel.SelectedNummer);
        }

        private void window_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape closes the window, F2 saves, PageUp adds 100 and PageDown subtracts 100 from
            // the selected number.
            switch (e.Key)
            {
                case Key.Escape:
                    this.Close();
                    break;
                case Key.F2:
                    vModel.SaveCommand.ExecuteIfEnabled();
                    break;
                case Key.Prior:
                    vModel.SelectedNummer += 100;
                    break;
                case Key.Next:
                    vModel.SelectedNummer -= 100;
                    break;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loads the note for the starting number, which may have been set by the numbered
            // constructor.
            LoadAdditionalText(vModel.SelectedNummer);
        }
    }
}
