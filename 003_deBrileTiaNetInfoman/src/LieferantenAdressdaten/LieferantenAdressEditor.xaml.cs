using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using de.BrileTia.Core;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Controls;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.NetInfoman.Controls;
using de.BrileTia.UI;
using de.BrileTia.UI.Dialogs;
using MahApps.Metro.Controls;
using System.Windows.Documents;

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    /// <summary>
    /// Interaction logik für die Lieferantenadressenverwaltung
    /// </summary>
    [ApplicationModule("Lieferantenadressdaten", "lieferantenadressen")]
    [AboutButton]
    [SettingsButton]
    public partial class LieferantenAdressEditor : NetInfomanWindow
    {
        // Eigenschaften, der das Listview beim oeffnen / schlieen steuert

        private const double SwitchToKundennummernListViewIfHeigtIsBiggerThan = 800;
        // verhindert, dass x Mal geladen wird, wenn einfach umgeschaltet wird
        private bool lastSwitchToKundennummernIsBigList = false;
        /// <summary>
        /// wird true, wenn der Zusatztext geändert wurde, und beim Laden des Zusatztextes wieder auf false gesetzt.
        /// </summary>
        private bool AdditinalTextWasChanged;
        /// <summary>
        /// gibt die aktuelle Tutorialversion zurück
        /// </summary>
        public override uint GetTutorialVersion { get => 4u; }


        /// <summary>
        /// gibt eine Liste aus Services zurück, welcher in der NetInfomanWindow
        /// </summary>
        /// <returns>servicekommandos</returns>
        protected override IEnumerable<NetInfomanWindowServiceEntry> GetServiceCommands()
        {

            // Import and export are bound to the footer buttons of the same names, and the change
            // command is bound to this window.
            return new[]
            {
                MultiUseServiceEntries.LSImPoRtMerkmal(import, this.import, null, this.vModel),
                MultiUseServiceEntries.LSExPoRtMerkmal(export,this.export,  this.vModel),
                MultiUseServiceEntries.LSAeNdErN(this,this.vModel)
            };
        }

        protected override void OnActivated(System.EventArgs e)
        {

            base.OnActivated(e);

        }
        /// <summary>
        /// Gespeicherter Fensterzustand für das Tutorial
        /// </summary>
        private LieferantenAdressEditor.TutorialUnstereKundennummernStateSaver currentTutorialKundennumerWindowStates;


    public LieferantenAdressEditor()
        {
            InitializeComponent();
            // The supplementary note follows the selection: saved for the old supplier, loaded for the new one.
            vModel.SelectedItemChanging += vModel_SelectedItemChanging;
            vModel.SelectedItemChanged += vModel_SelectedItemChanged;
            // Closing keeps the note of the supplier shown last, as a change of selection does.
            Closing += (s, e) => { if (!String.IsNullOrWhiteSpace(vModel.SelectedItem?.Kurztext)) SaveAdditionalText(vModel.SelectedItem.Kurztext); };
        }

        private void additionalTextInformation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every change, including ones made by code, marks the note as changed.
            AdditinalTextWasChanged = true;
        }

        private void dokumentListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The command decides whether the selected document can be opened. A double click
            // without a selection does nothing if the command is disabled for it.
            vModel.Dokumente.OeffnenCommand.ExecuteIfEnabled(dokumentListView.SelectedItem);
        }

        private void FooterControl_CloseClicked(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Gibt den Pfad des Zusatztextes für den Lieferanten mit Kurztext <paramref name="kurztext"/> zurück
        /// </summary>
        /// <param name="kurztext">Kurztext des Lieferanten</param>
        /// <returns>Pad des rtf Files, mit LIEFERANTEN/kurztext.rtf |</returns>
        private String GetLieferantenTextPath(string kurztext)
        {
            string iniPath = System.IO.Path.GetDirectoryName(App.StartParameter.InitConfig.IniFile);
            // Example: for the short text ABC next to the ini file, the path is <ini
            // folder>\LIEFERANTEN\ABC.rtf. The short text is used unchanged as the file name.
            return Path.Combine(iniPath, "LIEFERANTEN", kurztext + ".rtf");
        }

        /// <summary>
        /// Schließt das Textauswahlflyout beim Doppelklick
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Closing the flyout ends the selection. The chosen supplier stays selected in the
            // view model.
            this.vModel.LieferantenSelectIsOpen = false;
        }

        /// <summary>
        /// lädt den Zusatztext für den Lieferanten mit der Kurztext <paramref name="kurztext"/>
        /// </summary>
        /// <param name="kurztext">Kurztext des Lieferanten</param>
        private void LoadAdditionalText(string kurztext)
        {
            try
            {
                // The RichTextBox may only be touched on the UI thread. Invoke runs the block
                // there and waits for it, so the flag is set before this method returns.
                Dispatcher.Invoke(() =>
                {
                    string path = GetLieferantenTextPath(kurztext);

                    if (!File.Exists(path))
                    {
                        // Clearing the blocks raises TextChanged, which sets the flag again. That
                        // is why the flag is reset only after clearing.
                        additionalTextInformation?.Document?.Blocks?.Clear();
                        AdditinalTextWasChanged = false;
                        return;
                    }

                    TextRange range = new TextRange(additionalTextInformation.Document.ContentStart, additionalTextInformation.Document.ContentEnd);

                    // aus Datei laden
                    using (FileStream fStream = File.OpenRead(path))
                    {
                        range.Load(fStream, DataFormats.Rtf);
                    }
                    // Loading also raises TextChanged, so the flag is reset after loading.
                    // Otherwise the loaded file would count as an edit.
                    AdditinalTextWasChanged = false;
                });
            }
            catch (Exception ex)
            {
                // A load error shows the detailed exception, while a save error only shows its
                // message.
                MetroMessageBox.Show(App.FindString(nameof(SR.derZusatzTextKannNichtGeladenWerden), ex.ToDetailedString()), App.FindString(nameof(SR.fehler)));
            }
        }


        private void metroWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Heights above 800 count as large. At exactly 800 the window is still treated as
            // small.
            bool switchToKundennummernIsBigList = e.NewSize.Height > SwitchToKundennummernListViewIfHeigtIsBiggerThan;
            // The layout is only rebuilt when the window crosses the threshold. Resizing within
            // one range leaves the rows and the template alone, so the customer number list is not
            // loaded again on every size step.
            if (switchToKundennummernIsBigList != lastSwitchToKundennummernIsBigList)
            {
               

                if (switchToKundennummernIsBigList)
                {
                    // In a large window both rows take star height, so the customer number
                    // presenter fills the free space and shows its second template. In a small
                    // window both rows go back to Auto and the first template is used.
                    unsereKundennummerRow.Height = new GridLength(1, GridUnitType.Star);
                    unsereKundennummerPresenterRow.Height = new GridLength(1, GridUnitType.Star);

                    unsereKundennumerSiwitchablePresenter.UseSecondDataTemplate = true;

                }
                else
                {
                    unsereKundennummerRow.Height = new GridLength(1, GridUnitType.Auto);
                    unsereKundennummerPresenterRow.Height = new GridLength(1, GridUnitType.Auto);
                    unsereKundennumerSiwitchablePresenter.UseSecondDataTemplate = false;
                }
                // This stores the new state. Without it, every later SizeChanged event would
                // switch the layout again.
                lastSwitchToKundennummernIsBigList = switchToKundennummernIsBigList;
            }

          



        }

        /// <summary>
        /// speichert den Additionaltext zum Lieferanten mit dem Kurztext <paramref name="kurztext"/>
        /// </summary>
        /// <param name="kurztext">Kurztext des Lieferanten</param>
        private void SaveAdditionalText(string kurztext)
        {
            // Only edits the user made are written. The flag is reset after each load, so simply
            // viewing a note never rewrites its file.
            if (!AdditinalTextWasChanged)   return;
            try
            {
                Dispatcher.Invoke(() =>
                {
                    TextRange range = new TextRange(additionalTextInformation.Document.ContentStart, additionalTextInformation.Document.ContentEnd);
                    // An empty document is not written, so no empty rtf file is created for it.
                    // A file saved earlier for this supplier is removed instead.
                    if (range.IsEmpty)
                    {
                        string emptyPath = GetLieferantenTextPath(kurztext);
                        if (File.Exists(emptyPath)) File.Delete(emptyPath);
                        return;
                    }

                    string path = GetLieferantenTextPath(kurztext);
                    string dir = Path.GetDirectoryName(path);
                    // The LIEFERANTEN folder is created the first time any note is saved.
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    // in Datei schreiben
                    using (FileStream fStream = new FileStream(path, FileMode.Create, FileAccess.Write))
                    {
                        range.Save(fStream, DataFormats.Rtf);

                    }


                });
            }
            catch (Exception ex)
            {
                MetroMessageBox.Show(App.FindString(nameof(SR.derZusatzTextKannNichtGespiechertWerden), ex.Message), App.FindString(nameof(SR.fehler)));
            }
        }

        /// <summary>
        /// tellt das Fenster so ein, dass das Fenster klein ist und und BTM2 UnsereKundennummer nicht verfügbar ist
        /// </summary>
        /// <remarks>
        /// Bei Bedarf kann das alte FensterState wieder hergeestellt werden
        /// </remarks>
        /// <param name="istKlein"></param>
        /// <returns></returns>
        private TutorialUnstereKundennummernStateSaver TutorialKundennummerPreAction(bool istKlein)
        {

            // The customer numbers are on the Allgemein tab, so that tab has to be visible for the
            // tutorial.
            this.tabControl.SelectedItem = this.allgemeinTab;


            // The window state is captured only on the first call. Later calls return that same
            // first state, so Restore goes back to the size from before the tutorial.
            if (currentTutorialKundennumerWindowStates == null)
                currentTutorialKundennumerWindowStates = new TutorialUnstereKundennummernStateSaver(this);


            this.WindowState = WindowState.Normal;
            this.Width = this.MinWidth;
            this.Height = this.Height;
            if (istKlein)
            {
                this.WindowState = WindowState.Normal;
                this.Width = this.MinWidth;
                this.Height = this.MinHeight;
            }
            else
            {
                this.WindowState = WindowState.Normal;
                this.Width = this.MinWidth;
                // FillBehavior.Stop drops the animated value after 500 ms. The height then returns
                // to its base value.
                this.BeginAnimation(HeightProperty, new DoubleAnimation(820, new Duration(TimeSpan.FromMilliseconds(500)), FillBehavior.Stop));

            }




            return currentTutorialKundennumerWindowStates;
        }
        /// <summary>
        /// Lädt den Additionaltext zum Lieferanten, wenn der sich ändert
        /// </summary>
        private void vModel_SelectedItemChanged(object sender, SelectionChangedEventArgs<Merkmal> e)
        {
            // Whitespace or null short texts are skipped. For them the editor keeps whatever note
            // it showed before.
            if (!String.IsNullOrWhiteSpace(e.Item?.Kurztext))  LoadAdditionalText(e.Item.Kurztext);
        }
        /// <summary>
        /// Speichert den Additionaltext zum Lieferanten, wenn man wechselt
        /// </summary>
        private void vModel_SelectedItemChanging(object sender, SelectionChangingEventArgs<Merkmal> e)
        {
            // The note is saved while the old item is still known. This has to happen in Changing,
            // because Changed already reports the new supplier.
            if (!String.IsNullOrWhiteSpace(e.OldItem?.Kurztext))    SaveAdditionalText(e.OldItem.Kurztext);
        }

        /// <summary>
        /// Fenster öffnet sich zum Restore in der Rekonstruierten OrginalGröße (Restore hat bei an und abmelden der Kundennummern fehler gemacht)
        /// </summary>
        private class TutorialUnstereKundennummernStateSaver
        {

            private double Height;
            private WindowState State;
            private double Width;

            /// <summary>
            /// Width, height and WindowState are copied by value at the moment of construction.
            /// </summary>
            public TutorialUnstereKundennummernStateSaver(LieferantenAdressEditor editor)
            {
                this.Width=editor.Width;
                this.Height=editor.Height;
                this.State=editor.WindowState;
            }

            public void Restore(LieferantenAdressEditor editor)
            {
                // Size is set before the state. This way a maximized state is restored on top of
                // the stored normal size.
                editor.Width=this.Width;
                editor.Height=this.Height;    
                editor.WindowState=this.State;
            }


        }

    }
}
