/*
 * Lists and manages the document files stored for the supplier currently selected in a parent
 * editor view model. Each supplier has its own folder under "Lieferanten" next to the ini file,
 * holding an index.dba file database of LIEFERANT_DOKUMENT records plus the document and preview
 * files, which are copied in under new names. When the parent selection changes, the folder,
 * database and item list are reset so that they are rebuilt lazily for the new supplier. The new,
 * replace-file and change-preview commands copy on a background task while a modal progress dialog
 * runs; the task closes that dialog and, on failure, deletes the partly copied target. Deleting
 * removes both files and clears the record's slot.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Metro.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    /// <summary>
    /// Selection list of LieferantDokumentImage items. The base class drives loading, selection,
    /// the edit copy and saving through the overridden LoadItems, Save and SaveCanExecute.
    /// </summary>
    public class LieferantenAdressEditorDokumente : AuswahlViewModelBase<LieferantDokumentImage>
    {
        #region Property Variables
        private RelayICommand _DateiAendernCommand;
        /// <summary>
        /// Created on first use by the Datenbank getter and set back to null whenever the supplier
        /// changes.
        /// </summary>
        private FileDatenbank<LIEFERANT_DOKUMENT, DBAHEADER> _Datenbank;
        private TaskRelayICommand _LoeschenCommand;
        private RelayICommand _NeuCommand;        
        private RelayICommand<LieferantDokumentImage> _OeffnenCommand;
        private RelayICommand _VorschauAendernCommand;
        /// <summary>
        /// Parent view model whose selected entry decides which supplier folder is shown.
        /// </summary>
        private LieferantenAdressEditorViewModel lieferantenAdressEditorViewModel;
        #endregion


        #region Constructor
        public LieferantenAdressEditorDokumente(LieferantenAdressEditorViewModel lieferantenAdressEditorViewModel)
        {
            EnableEditCopy = true;
            SelectFirstOrNoneOnLoad = true;
            this.lieferantenAdressEditorViewModel = lieferantenAdressEditorViewModel;
            this.lieferantenAdressEditorViewModel.SelectedItemChanged += LieferantenAdressEditorViewModel_SelectedItemChanged;
            // The handler is also called once by hand so that DBDirectory fits the supplier
            // already selected; without this call Datenbank stays null until the user picks
            // another supplier.
            LieferantenAdressEditorViewModel_SelectedItemChanged(lieferantenAdressEditorViewModel, new SelectionChangedEventArgs<Infoman.DBA.WPF.Merkmal>(lieferantenAdressEditorViewModel.SelectedNummer, lieferantenAdressEditorViewModel.FindItemByNumber));
        }
        #endregion

        #region Eigenschaften

        #region Commands
        public ICommand DateiAendernCommand
        {
            get
            {
                // The command is built once and cached, so every binding gets the same instance.
                if (_DateiAendernCommand == null)
                {
                    _DateiAendernCommand = new RelayICommand(
                        (p) =>
                        {
                            // PickFile returns null when the dialog is cancelled, and then nothing
                            // is copied or changed.
                            string file = PickFile();
                            if (file == null)
                                return;
                            // Task um Datei zu kopieren
                            ProgressDialog progress = new ProgressDialog() { Title = App.FindString("speichern") };

                            // The copy runs on a worker thread so that the modal ShowDialog below
                            // can keep the UI responsive. The task itself closes the dialog, which
                            // ends ShowDialog.
                            Task copyTask = Task.Run(() =>
                            {
                                string newFilePath = null;
                                try
                                {
                                    try
                                    {
                                        // The new name is a 14-digit timestamp, an underscore and
                                        // the picked file's name, so "Vertrag.pdf" becomes
                                        // "<timestamp>_Vertrag.pdf".
                                        string newFileName = PathToUniqeFileName(file);
                                        newFilePath = Path.Combine(DBDirectory, newFileName);
                                        // Datei kopieren
                                        CopyFile(progress, file, newFilePath);

                                        // Alten Datensatz holen
                                        string pathOfOldFile = Path.Combine(DBDirectory, SelectedItemEditCopy.Dateiname);

                                        // The record is only pointed at the new file after the
                                        // copy has finished. An image that is its own preview takes the
                                        // new file as preview too, as a new document does.
                                        if (SelectedItemEditCopy.Vorschaudateiname == SelectedItemEditCopy.Dateiname)
                                            SelectedItemEditCopy.Vorschaudateiname = FileIsImageFile(newFileName) ? newFileName : string.Empty;
                                        SelectedItemEditCopy.Dateiname = newFileName;

                                        // Speichern
                                        Save(SelectedItemEditCopy);

                                        // Save has already written the edit copy to its record;
                                        // SaveCommand then also runs the base class save path, but
                                        // only while SaveCanExecute sees unsaved changes. The old
                                        // file is deleted last, so a failure in any earlier step
                                        // leaves the record pointing at a file that still exists.
                                        SaveCommand.ExecuteIfEnabled(SelectedItemEditCopy);
                                        // Versuche alte Datei zu löschen
                                        TryDeleteFile(pathOfOldFile);
                                    }
                                    finally
                                    {
                                        // The dialog is closed whether or not the copy worked, so
                                        // ShowDialog returns before any error box appears.
                                        progress.Close();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // newFilePath is still null if the failure came before it was
                                    // set; File.Exists(null) returns false, so TryDeleteFile then
                                    // does nothing.
                                    TryDeleteFile(newFilePath);
                                    MetroMessageBox.Show(App.FindString("fehlerBeimSpeichern", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.Cancel);
                                }
                            });

                            // Blocks until the task above closes the dialog.
                            progress.ShowDialog();
                        }
                        );
                }
                return _DateiAendernCommand;
            }
        }
        #endregion

        #region Datenbank
        public FileDatenbank<LIEFERANT_DOKUMENT, DBAHEADER> Datenbank
        {
            get
            {
                // Stays null while no supplier is selected (DBDirectory null); LoadItems then
                // returns null instead of reading.
                if (_Datenbank == null && DBDirectory != null)
                    _Datenbank = FileDatenbank<LIEFERANT_DOKUMENT, DBAHEADER>.CreateDB(Path.Combine(DBDirectory, "index.dba"));
                return _Datenbank;
            }
            private set
            {
                _Datenbank = value;
            }
        }
        #endregion

        #region DBDirectory
        /// <summary>
        /// Das aktuell ausgewählte Verzeichnis
        /// </summary>
        public string DBDirectory
        {
            get;
            private set;
        }
        #endregion

        #region LoeschenCommand
        public ICommand LoeschenCommand
        {
            get
            {
                if (_LoeschenCommand == null)
                    _LoeschenCommand = new TaskRelayICommand((p) => SelectedItemEditCopy != null, (p, d) =>
                    {
                        if (MetroMessageBox.Show(App.FindString("eintragWirklichLoeschen"), App.FindString("loeschenFragezeichen"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            try
                            {
                                // Dateistrings holen
                                string fileName = string.IsNullOrWhiteSpace(SelectedItem.Dateiname) ? SelectedItem.Dateiname : Path.Combine(DBDirectory, SelectedItem.Dateiname);
                                // Blank names are kept as they are instead of being joined to the
                                // folder; the null and File.Exists checks below then skip them,
                                // since File.Exists is false for empty or whitespace paths.
                                string previewFileName = string.IsNullOrWhiteSpace(SelectedItem.Vorschaudateiname) ? SelectedItem.Vorschaudateiname : Path.Combine(DBDirectory, SelectedItem.Vorschaudateiname);

                                // Dateien, falls vorhanden löschen
                                if (fileName != null && File.Exists(fileName))
                                    File.Delete(fileName);
                                if (previewFileName != null && File.Exists(previewFileName))
                                    File.Delete(previewFileName);

                                // Aus der Datenbank löschen
                                Datenbank.WriteRecord(SelectedItem.Nummer, default(LIEFERANT_DOKUMENT));
                                // The collection is changed through the dispatcher passed in as d,
                                // because the command body does not run on the UI thread.
                                d.Invoke(() => Items.Remove(SelectedItem));
                                // Neuen Ausgewählten finden
                                SelectFirstOrNone();
                            }
                            catch (Exception ex)
                            {
                                MetroMessageBox.Show(App.FindString("fehlerBeimLoeschen", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.Cancel);
                            }
                        }
                    });
                return _LoeschenCommand;
            }
        }
        #endregion

        #region NeuCommand
        public ICommand NeuCommand
        {
            get
            {
                if (_NeuCommand == null)
                    _NeuCommand = new RelayICommand(
                        (p) =>
                        {
                            // Datei auswählen
                            string file = PickFile();
                            if (file == null)
                                return;
                            // Task um Datei zu kopieren
                            ProgressDialog progress = new ProgressDialog() { Title = App.FindString("speichern") };
                            // Captured before Task.Run while still on the UI thread; inside the
                            // task CurrentDispatcher would give the worker thread's dispatcher
                            // instead.
                            Dispatcher d = Dispatcher.CurrentDispatcher;
                            Task copyTask = Task.Run(() =>
                            {
                                string newFileName = null;
                                string newFilePath = null;
                                try
                                {
                                    try
                                    {
                                        newFileName = PathToUniqeFileName(file);
                                        newFilePath = Path.Combine(DBDirectory, newFileName);
                                        // Datei kopieren
                                        CopyFile(progress, file, newFilePath);

                                        // The byte count is complete, so the bar switches to
                                        // indeterminate for the database steps that follow.
                                        progress.IsIndeterminate = true;

                                        // The record takes the first free slot; Name is the bare
                                        // file name, Beschreibung starts as the full source path
                                        // and Dateiname is the stored copy's new name.
                                        LieferantDokumentImage liefDok = new LieferantDokumentImage
                                        {
                                            IsUsed = true,
                                            Nummer = FindEmptyPosition(),
                                            BaseDirectory = DBDirectory,
                                            Name = Path.GetFileName(file),
                                            Beschreibung = file,
                                            Dateiname = newFileName,
                                        };
                                        // An image file serves as its own preview; other types
                                        // start without a preview.
                                        if (FileIsImageFile(liefDok.Dateiname))
                                            liefDok.Vorschaudateiname = liefDok.Dateiname;

                                        Save(liefDok);

                                        // Added on the UI thread, because Items is bound to the
                                        // view.
                                        d.Invoke(() => Items.Add(liefDok));
                                        SelectedNummer = liefDok.Nummer;
                                    }
                                    finally
                                    {
                                        progress.Close();
                                    }
                                }
                                catch(Exception ex)
                                {
                                    TryDeleteFile(newFilePath);
                                    MetroMessageBox.Show(App.FindString("fehlerBeimSpeichern", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.Cancel);
                                }
                            });
                            progress.ShowDialog();
                        }
                        );
                return _NeuCommand;
            }
        }
        #endregion

        #region OeffnenCommand
        public ICommand OeffnenCommand
        {
            get
            {
                if (_OeffnenCommand == null)
                    _OeffnenCommand = new RelayICommand<LieferantDokumentImage>(
                        (p) => p != null,
                        (p) =>
                        {
                            // Missing files are ignored without a message; Process.Start with a
                            // file path opens it in the program registered for its type.
                            string path = Path.Combine(p.BaseDirectory, p.Dateiname);
                            if(File.Exists(path))
                            {
                                try
                                {
                                    Process.Start(path);
                                }
                                catch(Exception e)
                                {
                                    MetroMessageBox.Show(e.Message, App.FindString("fehler"), MetroMessageBoxButton.Cancel);
                                }
                            }
                        });
                return _OeffnenCommand;
            }
        }
        #endregion

        #region VorschauAendernCommand
        public ICommand VorschauAendernCommand
        {
            get
            {
                if (_VorschauAendernCommand == null)
                    _VorschauAendernCommand = new RelayICommand(
                        (p) =>
                        {
                            // The filter text comes from the resource "fileWPFBilder".
                            OpenFileDialog dialog = new OpenFileDialog()
                            {
                                Filter = App.FindString("fileWPFBilder"),
                            };
                            if (dialog.ShowDialog() == true)
                            {
                                string source = dialog.FileName;
                                // Task um Datei zu kopieren
                                ProgressDialog progress = new ProgressDialog() { Title = App.FindString("speichern") };

                                Task copyTask = Task.Run(() =>
                                {
                                    string newFilePath = null;
                                    try
                                    {
                                        try
                                        {
                                            // The preview name is fixed per document: "preview_",
                                            // the document name without its extension, and the
                                            // source's extension. For example, document
                                            // "<ts>_Vertrag.pdf" with source "foto.png" gives
                                            // "preview_<ts>_Vertrag.png", so a later preview with
                                            // the same extension overwrites the same file.
                                            string newFileName = "preview_" + Path.GetFileNameWithoutExtension(SelectedItemEditCopy.Dateiname) + Path.GetExtension(source);
                                            newFilePath = Path.Combine(DBDirectory, newFileName);
                                            // Datei kopieren
                                            CopyFile(progress, source, newFilePath);

                                            // Falls einvorschaubild vorhanden ist lösche dieses
                                            string pathOfOldFile = null;
                                            // The old preview is only marked for deletion if one
                                            // is set, if it is not the file just written (same
                                            // name) and if it is not the document itself, as for
                                            // an image that is its own preview.
                                            if (!string.IsNullOrWhiteSpace(SelectedItemEditCopy.Vorschaudateiname) && SelectedItemEditCopy.Vorschaudateiname != newFileName && SelectedItem.Vorschaudateiname != SelectedItem.Dateiname)
                                                pathOfOldFile = Path.Combine(DBDirectory, SelectedItemEditCopy.Vorschaudateiname);


                                            // The record is switched to the new preview only after
                                            // the copy has finished.
                                            SelectedItemEditCopy.Vorschaudateiname = newFileName;

                                            // Speichern
                                            SaveCommand?.ExecuteIfEnabled(SelectedItemEditCopy);

                                            // Versuche alte Datei zu löschen
                                            if (pathOfOldFile != null)
                                                TryDeleteFile(pathOfOldFile);
                                        }
                                        finally
                                        {
                                            progress.Close();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        TryDeleteFile(newFilePath);
                                        MetroMessageBox.Show(App.FindString("fehlerBeimSpeichern", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.Cancel);
                                    }
                                });
                                progress.ShowDialog();
                            }
                        }
                        );
                return _VorschauAendernCommand;
            }
        }
        #endregion
        #endregion

        #region Methoden

        /// <summary>
        /// ReadComplete calls back with record number and record; returning true goes on and false
        /// stops. The scan stops at the first unused record and returns its number; for example,
        /// records 1 and 2 used and 3 unused gives 3. If no free slot is found, the position after
        /// MaxSize is returned, so the record is appended.
        /// </summary>
        public int FindEmptyPosition()
        {
            int pos = 0;
            Datenbank.ReadComplete((n, i) =>
            {
                if (i.isUsed)
                    return true;
                pos = n;
                return false;
            });
            if (pos == 0)
                pos = Datenbank.MaxSize + 1;
            return pos;
        }

        /// <summary>
        /// Scans every record, keeping only used ones that match the search text and wrapping each
        /// with its number and the folder. The callback returns false once cancellation is
        /// requested, which ends the scan early with the items found so far.
        /// </summary>
        protected override ObservableCollection<LieferantDokumentImage> LoadItems(CancellationToken cancelationToken)
        {
            if (Datenbank == null)
                return null;
            ObservableCollection<LieferantDokumentImage> ret = new ObservableCollection<LieferantDokumentImage>();

            Datenbank.ReadComplete((index, item) =>
           {
               if (item.isUsed && ItemMatchesSearchText(ref item))
                   ret.Add(new LieferantDokumentImage(item, index, DBDirectory));
               return !cancelationToken.IsCancellationRequested;
           });

            return ret;
        }

        /// <summary>
        /// The record is written at the item's own Nummer, so saving an existing document replaces
        /// its slot in place.
        /// </summary>
        protected override void Save(LieferantDokumentImage itemToSave)
        {
            Datenbank.WriteRecord(itemToSave.Nummer, itemToSave.GetGenericBaseObject());
        }

        protected override bool SaveCanExecute()
        {
            // Saving is offered only when there is an edit copy and it has unsaved changes.
            return SelectedItemEditCopy != null && UnsavedChanges;
        }
        #endregion

        #region Helper methods


        /// <summary>
        /// The target is created or truncated and pre-sized to the source length. The data is then
        /// copied in 4096-byte chunks, with Value set to the bytes written so far against Max, the
        /// total length. For example, a 10,000-byte file is read as 4096, 4096 and 1808 bytes,
        /// giving values 4096, 8192 and 10000.
        /// </summary>
        private void CopyFile(ProgressDialog progress, string source, string target)
        {
            using (FileStream fileStreamSource = File.OpenRead(source))
            using (FileStream fileStreamTarget = File.Create(target))
            {
                progress.Max = fileStreamSource.Length;
                fileStreamTarget.SetLength(fileStreamSource.Length);
                fileStreamTarget.Position = 0;
                int read = 0;
                byte[] buffer = new byte[4096];
                while ((read = fileStreamSource.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fileStreamTarget.Write(buffer, 0, read);
                    progress.Value = fileStreamTarget.Position;
                }
            }
        }

        private bool FileIsImageFile(string file)
        {
            // Upper-casing makes the extension check case-insensitive, so "scan.JPeg" matches
            // ".JPEG".
            file = file.ToUpper();
            foreach (string ext in new[] { ".BMP", ".JPG", ".JPEG", ".PNG", ".TIF", ".TIFF", ".GIF", ".ICO" })
            {
                if (file.EndsWith(ext))
                    return true;
            }
            return false;
        }

        private bool ItemMatchesSearchText(ref LIEFERANT_DOKUMENT item)
        {
            // An empty or whitespace search matches every record.
            if (SearchText.IsNullOrWhiteSpace())
                return true;
            // A record matches if its name, description or stored file name contains the search
            // text, ignoring case.
            return item.name.Contains(SearchText, StringComparison.OrdinalIgnoreCase) || item.beschreibung.Contains(SearchText, StringComparison.OrdinalIgnoreCase) || item.datei_name.Contains(SearchText, StringComparison.OrdinalIgnoreCase);
        }

        
        /// <summary>
        /// The folder is the ini file's directory + "Lieferanten" + the supplier's Kurztext; with
        /// no supplier selected it is null.
        /// </summary>
        private void LieferantenAdressEditorViewModel_SelectedItemChanged(object sender, SelectionChangedEventArgs<Infoman.DBA.WPF.Merkmal> e)
        {
            if(e.Item!=null)
                DBDirectory = Path.Combine(Path.GetDirectoryName(App.StartParameter.InitConfig.IniFile), "Lieferanten", e.Item.Kurztext);
            else
                DBDirectory = null;

            // Clearing the database and items makes the Datenbank getter and the base class
            // rebuild them for the new folder.
            Datenbank = null;
            Items = null;
        }

        private string PathToUniqeFileName(string path, string prefix = null)
        {
            // A null prefix adds nothing. The timestamp has one-second resolution.
            return prefix + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Path.GetFileName(path);
        }

        private string PickFile()
        {
            // Returns the chosen path, or null when the dialog is cancelled.
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == true)
                return dialog.FileName;
            else
                return null;
        }

        private void TryDeleteFile(string file)
        {
            // Does nothing for a missing file or a null path, and any error while deleting is
            // swallowed, so callers can use it in cleanup without a further try block.
            if (File.Exists(file))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {

                }
            }
        }
        #endregion
    }
}
