/*
 * Exports the supplier address records to a semicolon-separated text file, one row per supplier
 * feature entry with a non-blank short text, and imports such a file back into the database. It
 * also gives the general page of the supplier address editor its print, export/import,
 * customer-number list and selection state. Each column is served by one value setter-getter
 * object. All of them read and write one shared static current supplier and its feature entry,
 * which only the ID column's object switches. Each switch writes the previous supplier back before
 * loading the next, so both commands walk suppliers one at a time and finish with a switch to
 * null. The ID column must be first in the list and, on import, first in the file.
 */
using de.BrileTia.Core.IO;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Metro.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using ST = StringTable;

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    /// <summary>
    /// Holds the column list and the two commands. Each is built on first get and then reused.
    /// </summary>
    public class LieferantenAdressEditorAllgemeinExportImportModel
    {
        private RelayICommand _ExportCommand;
        private RelayICommand _ImportCommand;
        /// <summary>
        /// Built once by ValueSettersGetters. Its order is the column order of every exported file.
        /// </summary>
        private List<ValueSetterGetterBase> _ValueSettersGetters;
        private LieferantenAdressEditorViewModel lieferantenadressdatenBearbeitenViewModel;

        public LieferantenAdressEditorAllgemeinExportImportModel(LieferantenAdressEditorViewModel lieferantenadressdatenBearbeitenViewModel)
        {
            this.lieferantenadressdatenBearbeitenViewModel = lieferantenadressdatenBearbeitenViewModel;
        }
        public ICommand ExportCommand
        {
            get
            {
                // Created on first get and then reused, so every binding gets the same command
                // instance.
                if (_ExportCommand is null)
                    _ExportCommand = new RelayICommand(p =>
                    {
                        try
                        {
                            //Dialog öffnen
                            SaveFileDialog d = new SaveFileDialog();
                            d.Filter = App.FindString("fileFilterExport");
                            if (d.ShowDialog() == true)
                            {
                                // Looked up before the file stream is created, so a list without
                                // the ID setter throws here and no file is created or emptied.
                                CurrentLieferantenSetterGetter clsg = FindIDSetterGetter();
                                //Write Header and Data
                                using (StreamWriter writer = new StreamWriter(new FileStream(d.FileName, FileMode.Create, FileAccess.Write, FileShare.None)))
                                {
                                    //HEaderwrite
                                    foreach (ValueSetterGetterBase vs in ValueSettersGetters)
                                        writer.Write(vs.Header + ";");
                                    // Flushing moves every written byte into the stream, so
                                    // stepping its position back one byte lands on the final ';'.
                                    // WriteLine then writes over it and leaves no trailing
                                    // separator. Example: headers A and B are written as 'A;B;'
                                    // and end up as 'A;B' plus a line break.
                                    writer.Flush();
                                    writer.BaseStream.Position--;
                                    writer.WriteLine();

                                    //Write Data
                                    Mmlib.MitAllenMerkmalen(MERKMALTYPE.LF, delegate (MERKMAL m, int i) {
                                        // Entries with a blank short text produce no row and cause
                                        // no supplier switch.
                                        if (string.IsNullOrWhiteSpace(m.mmkurz))
                                            return true;

                                        // Writes the previously loaded supplier back, then loads
                                        // this one, so the getters below read this entry's record.
                                        clsg.SetFromMerkmal(new Merkmal(m, i));
                                        foreach (ValueSetterGetterBase vs in ValueSettersGetters)
                                            writer.Write(CSVUtility.Escape(vs.GetValue()?.Replace("\r\n", "~^"), ';') + ";");
                                        writer.Flush();
                                        // Same one-byte step back as for the header row, removing
                                        // the row's trailing ';'.
                                        writer.BaseStream.Position--;
                                        writer.WriteLine();
                                        return true;
                                    });
                                }
                                // Lets go of the last supplier, as the import does at its end.
                                clsg.SetFromMerkmal(null);

                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure from the dialog, the file or the database ends the
                            // export and shows the exception message.
                            MetroMessageBox.Show(
                                App.FindString("fehlerBeimExport", ex.Message),
                                App.FindString("fhler"));
                        }

                    });

                return _ExportCommand;
            }
        }
        public ICommand ImportCommand
        {
            get
            {
                if (_ImportCommand is null)
                    _ImportCommand = new RelayICommand(p =>
                    {
                        try
                        {
                            OpenFileDialog d = new OpenFileDialog();
                            d.Filter = App.FindString("fileFilterImport");
                            // A cancelled dialog leaves every supplier untouched.
                            if (d.ShowDialog() != true)
                                return;


                            //get id column
                            var curLF = FindIDSetterGetter();

                            // The file is read as UTF-8, while the export writes with the
                            // StreamWriter default.
                            using (StreamReader br = new StreamReader(new FileStream(d.FileName, FileMode.Open, FileAccess.Read, FileShare.Read), System.Text.Encoding.UTF8))
                            {
                                // Maps each file column to a setter index, starting at -1 (no
                                // match). It has one slot per setter, which caps how many columns
                                // a file may have.
                                int[] indexer = Enumerable.Repeat(-1, ValueSettersGetters.Count).ToArray();
                                //Header
                                string[] header = br.ReadLine().Split(';');
                                // The header is split plainly on ';', without the CSV handling
                                // used for rows. An empty file makes ReadLine return null, so the
                                // Split throws and the catch below reports it.
                                if (header.Length > indexer.Length)
                                    throw new FormatException("Header size does not match!");
                                // Headers are compared after ToUpper on both sides, so 'plz'
                                // matches 'PLZ'. Two setters with the same header text would both
                                // resolve to the first one.
                                for (int i = 0; i < header.Length; i++)
                                    for (int j = 0; j < ValueSettersGetters.Count; j++)
                                        if (ValueSettersGetters[j].Header.ToUpper() == header[i].ToUpper())
                                        {
                                            // The slot is chosen by the file column i, and it
                                            // holds the index j of the matching setter. A header
                                            // with no match leaves slot i at -1, and that column is
                                            // skipped.
                                            indexer[i] = j;
                                            // Stops at the first matching setter for this column.
                                            break;
                                        }
                                // Column 0 must resolve to the ID setter. Setting it is what
                                // switches the current supplier, so every later cell in a row
                                // writes into the supplier named there.
                                if (indexer[0] < 0 || !(ValueSettersGetters[indexer[0]] is CurrentLieferantenSetterGetter))
                                    throw new FormatException("ID must be in column 0");

                                //Body
                                string line;
                                // Reads rows until the end of the file. In each row the ID cell is
                                // set first, because cells are applied left to right.
                                while ((line = br.ReadLine()) != null)
                                {
                                    // Rows, unlike the header, go through SplitCSV, so values
                                    // escaped by the export are split correctly. The header
                                    // variable is reused to hold the row's cells.
                                    header = CSVUtility.SplitCSV(line, ';').ToArray();
                                    // Rows before an oversized row have already been written back
                                    // by the supplier switches.
                                    if (header.Length > indexer.Length)
                                        throw new FormatException(string.Format("'{0}' is to long to match!", line));
                                    for (int i = 0; i < header.Length; i++)
                                    {
                                        // Cells in unmatched columns are dropped, and a short row
                                        // simply sets fewer values. An unknown short text in
                                        // column 0 throws, which ends the import.
                                        if (indexer[i] >= 0)
                                            ValueSettersGetters[indexer[i]].SetValue(header[i].Replace("~^", "\r\n"));
                                    }
                                }

                                //Reset Data
                                curLF.SetFromMerkmal(null);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Shows the failure message, with the exception text, for any error
                            // that ends the import.
                            MetroMessageBox.Show(
                                App.FindString("fehlerBeimImport", ex.Message),
                                App.FindString("fehler"));
                        }

                    });

                return _ImportCommand;
            }
        }

        /// <summary>
        /// The column definitions, shared by export and import and built on first access.
        /// </summary>
        public List<ValueSetterGetterBase> ValueSettersGetters
        {
            get
            {
                if (_ValueSettersGetters == null)
                {
                    // The first entry is the ID column and must stay first. The second reads and
                    // writes the feature entry's long text instead of a Lieferant property. The
                    // rest map one Lieferant property each by its name.
                    _ValueSettersGetters = new List<ValueSetterGetterBase>()
                    {
                        //LF Core
                        new CurrentLieferantenSetterGetter(App.FindString("kuerzel")),
                        new RelayValueSetterGetterBase(App.FindString("name"),()=>CurrentLieferantenSetterGetter.CurrentMerkmal.Langtext,(s)=>CurrentLieferantenSetterGetter.CurrentMerkmal.Langtext=s), 
                        new PropertyValueSetterGetter(App.FindString("ansprechpartner"), nameof(Lieferant.Ansprechpartner)),
                        new PropertyValueSetterGetter(App.FindString("strasse"), nameof(Lieferant.Strasse)),
                        new PropertyValueSetterGetter(App.FindString("land"), nameof(Lieferant.Land)),
                        new PropertyValueSetterGetter(App.FindString("plz"), nameof(Lieferant.PLZ)),
                        new PropertyValueSetterGetter(App.FindString("ort"), nameof(Lieferant.Ort)),
                        new PropertyValueSetterGetter(App.FindString("tel1"), nameof(Lieferant.Telefon1)),
                        new PropertyValueSetterGetter(App.FindString("tel2"), nameof(Lieferant.Telefon2)),
                        new PropertyValueSetterGetter(App.FindString("fax1"), nameof(Lieferant.Fax1)),
                        new PropertyValueSetterGetter(App.FindString("fax2"), nameof(Lieferant.Fax2)),
                        new PropertyValueSetterGetter(App.FindString("vertretername"), nameof(Lieferant.Vertretername)),
                        new PropertyValueSetterGetter(App.FindString("handy"), nameof(Lieferant.Handynummer)),
                        new PropertyValueSetterGetter(App.FindString("fax"), nameof(Lieferant.Faxnummer)),
                        new PropertyValueSetterGetter(App.FindString("eMail"), nameof(Lieferant.EMail)),
                        new PropertyValueSetterGetter(App.FindString("bestellAnsprechpartner"), nameof(Lieferant.BestellAP)),
                        new PropertyValueSetterGetter(App.FindString("bestellAdresse"), nameof(Lieferant.Bestelladresse)),
                        new PropertyValueSetterGetter(App.FindString("bestellTel"), nameof(Lieferant.BestellTelefon)),
                        new PropertyValueSetterGetter(App.FindString("bestellFax"), nameof(Lieferant.BestellFax)),
                        new PropertyValueSetterGetter(App.FindString("reklamAnsprechpartner"), nameof(Lieferant.Reklamap)),
                        new PropertyValueSetterGetter(App.FindString("reklamAdresse"), nameof(Lieferant.Reklamationsadresse)),
                        new PropertyValueSetterGetter(App.FindString("reklamTelefon"), nameof(Lieferant.ReklaTelefon)),
                        new PropertyValueSetterGetter(App.FindString("reklamFax"), nameof(Lieferant.ReklaFax)),
                        new PropertyValueSetterGetter(App.FindString("rmaErforderlichKurz"), nameof(Lieferant.RMAErforderlich)),
                        new PropertyValueSetterGetter(App.FindString("unfreiOK"), nameof(Lieferant.UnfreiSemdem)),
                        new PropertyValueSetterGetter(App.FindString("skonto"), nameof(Lieferant.Skonto)),
                        new PropertyValueSetterGetter(App.FindString("skontotage"), nameof(Lieferant.SkontoTage)),
                        new PropertyValueSetterGetter(App.FindString("fibuKonto"), nameof(Lieferant.FibuKonto)),
                        new PropertyValueSetterGetter(App.FindString("blz"), nameof(Lieferant.Bankleitzahl)),
                        new PropertyValueSetterGetter(App.FindString("kontoKurz"), nameof(Lieferant.Kontonummer)),
                        new PropertyValueSetterGetter(App.FindString("konditionen"), nameof(Lieferant.Konditionen)),
                        new PropertyValueSetterGetter(App.FindString("ustid"), nameof(Lieferant.UStID)),
                        new PropertyValueSetterGetter(App.FindString("frachtfrei"), nameof(Lieferant.Frachtfreibetrag)),
                        new PropertyValueSetterGetter(App.FindString("bankname"), nameof(Lieferant.Bankname)),
                        new PropertyValueSetterGetter(App.FindString("valutatage"), nameof(Lieferant.ValutaTage)),
                        new PropertyValueSetterGetter(App.FindString("aufnahmetag"), nameof(Lieferant.Aufnahmetag)),
                        new PropertyValueSetterGetter(App.FindString("verkauferpraemie"), nameof(Lieferant.Verkaufspraemie)),
                        new PropertyValueSetterGetter(App.FindString("ustfrei"), nameof(Lieferant.Umsatzsteuerfrei)),
                        new PropertyValueSetterGetter(App.FindString("nettotage"), nameof(Lieferant.Nettotage)),
                        new PropertyValueSetterGetter(App.FindString("lieferanttyp"), nameof(Lieferant.LieferantTyp)),
                        new PropertyValueSetterGetter(App.FindString("letzteAenderung"), nameof(Lieferant.LetzteAenderung)),
                        new PropertyValueSetterGetter(App.FindString("preEANCode"), nameof(Lieferant.PreEANCode)),
                        new PropertyValueSetterGetter(App.FindString("nurEANWare"), nameof(Lieferant.NurEANWare))
                    };

                    // A fresh Lieferant gives the list lengths, so one column is added per slot of
                    // Kundennummern and then of ILNummern. Each header is formatted with its slot
                    // number i.
                    Lieferant l = new Lieferant();
                    int count = l.Kundennummern.Count;
                    for (int i = 0; i < count; i++)
                        _ValueSettersGetters.Add(new ArrayValueSetterGetter(App.FindString("kundenNRX", i), nameof(Lieferant.Kundennummern), i));
                    int count2 = l.ILNummern.Count;
                    for (int i = 0; i < count2; i++)
                        _ValueSettersGetters.Add(new ArrayValueSetterGetter(App.FindString("ilnNRX", i), nameof(Lieferant.ILNummern), i));
                }

                return _ValueSettersGetters;
            }
        }

        /// <summary>
        /// Returns the first ID setter in the list, or throws KeyNotFoundException; both commands
        /// report that through their catch.
        /// </summary>
        private CurrentLieferantenSetterGetter FindIDSetterGetter()
        {
            foreach (ValueSetterGetterBase v in ValueSettersGetters)
                if (v is CurrentLieferantenSetterGetter clsg) return clsg;
            throw new KeyNotFoundException("Main ID Key was not found!");
        }


        /// <summary>
        /// Basisklasse zum setzen und auslesen der Werte eines Lieferanten
        /// </summary>
        public abstract class ValueSetterGetterBase
        {
            /// <summary>
            /// Static, so every setter-getter of every instance works on the same supplier.
            /// CurrentLieferantenSetterGetter.SetFromMerkmal assigns it.
            /// </summary>
            public static Lieferant CurrentLieferant { get; set; }
            private string _Header;

            public ValueSetterGetterBase(string header)
            {
                _Header = header;
            }
            public string Header { get { return _Header; } }

            public abstract string GetValue();
            public abstract void SetValue(string val);
        }

        /// <summary>
        /// Setzt/Liefert den Wert von einer Property des aktuellen Lieferanten
        /// </summary>
        public class PropertyValueSetterGetter : ValueSetterGetterBase
        {
            private PropertyInfo _Property;
            private string propName;
            public PropertyValueSetterGetter(string header, string propName) : base(header)
            {
                this.propName = propName;
            }
            /// <summary>
            /// Looked up by name on Lieferant through reflection on first use and cached. A name
            /// that Lieferant lacks leaves it null.
            /// </summary>
            public PropertyInfo Property
            {
                get
                {
                    if (_Property == null)
                        _Property = typeof(Lieferant).GetProperty(propName);
                    return _Property;
                }
            }

            /// <summary>
            /// Booleans become 1 or 0 and Datum values become dd.MM.yyyy, the same forms SetValue
            /// parses. Every other value uses its ToString.
            /// </summary>
            public override string GetValue()
            {
                object l = Property.GetValue(CurrentLieferant);
                if (l.GetType() == typeof(bool))
                    l = (bool)l ? 1 : 0;
                else if (l.GetType() == typeof(Datum))
                    l = ((Datum)l).ToString("dd.MM.yyyy");
                return l.ToString();
            }
            /// <summary>
            /// Converts the text to the property type, mirroring the forms that GetValue writes.
            /// </summary>
            public override void SetValue(string val)
            {
                object conv = val;
                try
                {
                    if (Property.PropertyType == typeof(Datum))
                    {
                        // Parsed with the exact pattern dd.MM.yyyy under the current thread
                        // culture. Any other layout throws and is ignored below.
                        var dt = DateTime.ParseExact(val, "dd.MM.yyyy", Thread.CurrentThread.CurrentCulture);
                        conv = (Datum)dt;
                    }
                    else if (Property.PropertyType == typeof(bool))
                        conv = ((int)Convert.ChangeType(val, typeof(int)) == 1);
                    else if (Property.PropertyType.IsEnum)
                        conv = Enum.Parse(Property.PropertyType, val);
                    else conv = Convert.ChangeType(val, Property.PropertyType);
                    // Any conversion or assignment failure is swallowed, so the property keeps its
                    // old value and the import goes on with the next cell.
                    Property.SetValue(CurrentLieferant, conv);
                }
                catch (Exception)
                {
                    //Fehler ignorieren
                }
            }
        }

        /// <summary>
        /// Setzt/Liefert ein Element einer Listen-Property des aktuellen Lieferanten
        /// </summary>
        public class ArrayValueSetterGetter : PropertyValueSetterGetter
        {
            /// <summary>
            /// The slot within the list property that this column reads and writes.
            /// </summary>
            private int _Index;
            public ArrayValueSetterGetter(string header, string property, int index) : base(header, property)
            {
                _Index = index;
            }
            public int Index { get { return _Index; } }

            public override string GetValue()
            {
                // Reads the list from the current supplier and returns the element at Index as
                // text, or null if that element is null.
                var arr = (System.Collections.IList)Property.GetValue(CurrentLieferant);
                return arr[Index]?.ToString();
            }
            /// <summary>
            /// Unlike the base class, nothing here catches errors. A cell that does not convert
            /// ends the whole import through the command's catch.
            /// </summary>
            public override void SetValue(string val)
            {
                var arr = (System.Collections.IList)Property.GetValue(CurrentLieferant);
                // The properties are lists (IList<T>), so the element type is the property's type
                // argument. The element is replaced in place, and the same list is then set back
                // onto the property.
                Type elementType = Property.PropertyType.GetGenericArguments()[0];
                // Convert.ChangeType to the element type. An empty cell works for string elements
                // but throws for numeric ones.
                var value = Convert.ChangeType(val, elementType);
                arr[Index] = value;
                Property.SetValue(CurrentLieferant, arr);
            }
        }

        /// <summary>
        /// Lets a column read and write through delegates instead of a Lieferant property. A null
        /// getter yields null, and a null setter drops the value.
        /// </summary>
        public class RelayValueSetterGetterBase : ValueSetterGetterBase
        {
            private Func<string> getter;
            private Action<string> setter;
            public RelayValueSetterGetterBase(string header, Func<string> getter, Action<string> setter) : base(header)
            {
                this.getter = getter;
                this.setter = setter;
            }
            public override string GetValue()
            {
                return getter?.Invoke();
            }
            public override void SetValue(string val)
            {
                setter?.Invoke(val);
            }
        }

        /// <summary>
        /// Setzt/Liefert den aktuellen Lieferanten über sein Kürzel
        /// </summary>
        public class CurrentLieferantenSetterGetter : ValueSetterGetterBase
        {
            public CurrentLieferantenSetterGetter(string header) : base(header)
            {
            }
            /// <summary>
            /// Static like CurrentLieferant. SetFromMerkmal switches both together, and the name
            /// column reads and writes its long text.
            /// </summary>
            public static Merkmal CurrentMerkmal { get; set; }
            public override string GetValue()
            {
                // The short text is what SetValue searches for, so export and import match
                // suppliers by short text.
                return CurrentMerkmal.Kurztext;
            }
            /// <summary>
            /// Stores the current supplier and its feature entry, then makes mm current by reading
            /// its record. With null it only stores and clears both.
            /// </summary>
            public void SetFromMerkmal(Merkmal mm)
            {
                // The database is opened for writing back the previous supplier as well, also when
                // clearing with null at the end of an import.
                IntPtr ptr = LieferantenDBA.OpenDBA();


                try
                {
                    // The previous supplier is always written back before switching, whether or
                    // not any value was changed, with its feature entry (the name column).
                    if (CurrentLieferant != null)//Save last state
                    {
                        LieferantenDBA.WriteRecord(ptr, CurrentLieferant.Nummer, CurrentLieferant.GetGenericBaseObject());
                        Mmlib.SchreibeMerkmal(MERKMALTYPE.LF, CurrentMerkmal.Nummer, CurrentMerkmal.GetGenericBaseObject());
                    }
                    CurrentMerkmal = mm;

                    //Create new Record
                    if (mm != null)
                    {
                        // Reads the record by the feature number. The new Lieferant keeps that
                        // number, which WriteRecord uses on the next switch.
                        var lf = LieferantenDBA.ReadRecord(ptr, mm.Nummer);
                        CurrentLieferant = new Lieferant(lf, mm.Nummer);
                    }
                    else CurrentLieferant = null;
                }
                finally
                {
                    // The database is closed only when opening returned a non-zero handle.
                    if (ptr != IntPtr.Zero)
                        LieferantenDBA.CloseDBA();
                }
            }

            public override void SetValue(string val)
            {
                // Finds the supplier feature entry by short text. The tuple's two items build the
                // Merkmal that becomes current.
                var res = Mmlib.SucheMerkmalKurztext(MERKMALTYPE.LF, val);
                // An unknown short text throws a localized InfomanException, which ends the
                // import.
                if (res is null)
                    throw new InfomanException(App.FindString("eintragXNichtGefunden", val));
                SetFromMerkmal(new Merkmal(res.Item1, res.Item2));
            }
        }
    }

    /// <summary>
    /// View model of the general page. Its print and export/import children are created on first
    /// access and get the same editor view model.
    /// </summary>
    public class LieferantenAdressEditorAllgemeinViewModel : NotifyBase
    {

        private LieferantenAdressEditorAllgemeinDruckViewModel _Druck;
        private LieferantenAdressEditorAllgemeinExportImportModel _ExportImport;
        private List<Kundennummer> _Kundennummern;
        private Kundennummer _SelectedKundennummer;
        private int? _SelectedKundennummerIndex;
        private LieferantenAdressEditorViewModel lieferantenadressdatenBearbeitenViewModel;

        /// <summary>
        /// Main-Constructor
        /// </summary>
        /// <param name="lieferantenadressdatenBearbeitenViewModel">Das ViewModel des Lieferanten-Adresseditors</param>
        public LieferantenAdressEditorAllgemeinViewModel(LieferantenAdressEditorViewModel lieferantenadressdatenBearbeitenViewModel)
        {
            this.lieferantenadressdatenBearbeitenViewModel = lieferantenadressdatenBearbeitenViewModel;
        }

        /// <summary>
        /// Created on first get and reused afterwards.
        /// </summary>
        public LieferantenAdressEditorAllgemeinDruckViewModel Druck
        {
            get
            {
                if (_Druck is null)
                    _Druck = new LieferantenAdressEditorAllgemeinDruckViewModel(lieferantenadressdatenBearbeitenViewModel);
                return _Druck;
            }
        }
        /// <summary>
        /// One export/import model per page, created on first get, so its commands and column list
        /// are built only once.
        /// </summary>
        public LieferantenAdressEditorAllgemeinExportImportModel ExportImport
        {
            get
            {
                if (_ExportImport is null)
                    _ExportImport = new LieferantenAdressEditorAllgemeinExportImportModel(lieferantenadressdatenBearbeitenViewModel);
                return _ExportImport;
            }
        }



        /// <summary>
        /// Nine fixed entries with indices 0 to 8. Only index 0 gets a label key, the name of the
        /// string-table entry hauptKundennummer.
        /// </summary>
        public List<Kundennummer> Kundennummern
        {
            get
            {
                if (_Kundennummern is null)
                    _Kundennummern = new List<Kundennummer>()
                    {
                        new Kundennummer(0, lieferantenadressdatenBearbeitenViewModel, nameof(ST.hauptKundennummer)),
                        new Kundennummer(1, lieferantenadressdatenBearbeitenViewModel, null),
                        new Kundennummer(2, lieferantenadressdatenBearbeitenViewModel, null),
                        new Kundennummer(3, lieferantenadressdatenBearbeitenViewModel, null),
                        new Kundennummer(4, lieferantenadressdatenBearbeitenViewModel, null),
                        new Kundennummer(5, lieferantenadressdatenBearbeitenViewModel, null),
                        new Kundennummer(6, lieferantenadressdatenBearbeitenViewModel, null),
                        new Kundennummer(7, lieferantenadressdatenBearbeitenViewModel, null),
                        new Kundennummer(8, lieferantenadressdatenBearbeitenViewModel, null)
                    };
                return _Kundennummern;
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public Kundennummer SelectedKundennummer
        {
            get { return _SelectedKundennummer; }
            set
            {
                _SelectedKundennummer = value;
                RaisePropertyChanged(nameof(SelectedKundennummer));
            }
        }

        public int SelectedKundennummerIndex
        {
            get
            {
                // Defaults on first read to the Index of the first entry, which is 0. The ?? 0
                // fallback covers an empty list, which this fixed list never is.
                if (!_SelectedKundennummerIndex.HasValue)
                    _SelectedKundennummerIndex = Kundennummern.FirstOrDefault()?.Index ?? 0;
                return _SelectedKundennummerIndex.Value;
            }
            set
            {
                // Raises the change notification on every assignment, without comparing to the old
                // value.
                _SelectedKundennummerIndex = value;
                RaisePropertyChanged(nameof(SelectedKundennummerIndex));
            }
        }


    }
}
