using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Infoman.Dialogs;
using de.BrileTia.Metro.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    /// <summary>
    /// Each instance is bound to one address type for its whole life, so the parent needs one
    /// instance per type it shows.
    /// </summary>
    public class LieferantenAdressEditorAdressenViewModel : NotifyBase
    {
        #region Private Fields

        /// <summary>
        /// Null means "not loaded yet": the Adressen getter starts a load only in that state.
        /// </summary>
        private ObservableCollection<ReklaBest> _Adressen;

        private RelayICommand _LoeschenCommand;

        private RelayICommand _NeuCommand;

        private RelayICommand _OpenWebAdressCommand;

        private ReklaBest _SelectedReklaBest;

        private int _SelectedWarengruppenNummer;

        private RelayICommand _SpeichernCommand;

        private REKLABEST_ADRTYPE adrType;
        private LieferantenAdressEditorViewModel labvm;

        #endregion Private Fields

        /// <summary>
        /// A ReklaBest that holds no address values of its own: each overridden property forwards
        /// to one of three supplier field groups, picked by adrType. Lieferant is read from
        /// labvm.SelectedSupplier on every access, so the entry always shows the currently selected
        /// supplier, not the one it was created for.
        /// </summary>
        public class LieferantenAdressRelay : ReklaBest
        {
            #region Private Fields

            private REKLABEST_ADRTYPE adrType;
            private LieferantenAdressEditorViewModel labvm;

            #endregion Private Fields

            #region Public Constructors

            public LieferantenAdressRelay(LieferantenAdressEditorViewModel labvm, REKLABEST_ADRTYPE adrType, int nummer)
            {
                this.labvm = labvm;
                this.adrType = adrType;

                Nummer = nummer;
            }

            #endregion Public Constructors

            #region Public Properties

            /// <summary>
            /// Maps to the order, complaint or representative address of the supplier, depending on
            /// adrType.
            /// </summary>
            public override string Adresse
            {
                get
                {
                    return GetValue(
                        () => Lieferant.Bestelladresse,
                        () => Lieferant.Reklamationsadresse,
                        () => Lieferant.Vertreteradresse);
                }

                set
                {
                    SetValue(
                        value,
                        v => Lieferant.Bestelladresse = v,
                        v => Lieferant.Reklamationsadresse = v,
                        v => Lieferant.Vertreteradresse = v,
                        nameof(Adresse));
                }
            }

            public override string Ansprechpartner
            {
                get
                {
                    return GetValue(
                        () => Lieferant.BestellAP,
                        () => Lieferant.Reklamap,
                        () => Lieferant.VertreterHandy);
                }

                set
                {
                    SetValue(
                        value,
                        v => Lieferant.BestellAP = v,
                        v => Lieferant.Reklamap = v,
                        v => Lieferant.VertreterHandy = v,
                        nameof(Ansprechpartner));
                }
            }

            public override string EMail
            {
                get
                {
                    return GetValue(
                        () => Lieferant.BestellEMail,
                        () => Lieferant.ReklamationsEMail,
                        () => Lieferant.VertreterEmail);
                }

                set
                {
                    SetValue(
                        value,
                        v => Lieferant.BestellEMail = v,
                        v => Lieferant.ReklamationsEMail = v,
                        v => Lieferant.VertreterEmail = v,
                        nameof(EMail));
                }
            }

            public override string Fax
            {
                get
                {
                    return GetValue(
                        () => Lieferant.BestellFax,
                        () => Lieferant.ReklaFax,
                        () => Lieferant.VertreterFax);
                }

                set
                {
                    SetValue(
                        value,
                        v => Lieferant.BestellFax = v,
                        v => Lieferant.ReklaFax = v,
                        v => Lieferant.VertreterFax = v,
                        nameof(Fax));
                }
            }

            /// <summary>
            /// Only the complaint address type has this field. For the other two types, both
            /// reading and writing throw InvalidOperationException. With no supplier selected,
            /// nothing throws, because GetValue returns before calling any lambda.
            /// </summary>
            public override string FesteRAMNummer
            {
                get
                {
                    return GetValue(
                        () => { throw new InvalidOperationException(); },
                        () => Lieferant.FesteRMANummer,
                        () => { throw new InvalidOperationException(); });
                }

                set
                {
                    SetValue(
                        value,
                        v => { throw new InvalidOperationException(); },
                        v => Lieferant.FesteRMANummer = v,
                        v => { throw new InvalidOperationException(); },
                        nameof(FesteRAMNummer));
                }
            }

            public override string Formularadresse
            {
                get
                {
                    return GetValue(
                        () => Lieferant.BestellWebseite,
                        () => Lieferant.ReklamRetourenformular,
                        () => Lieferant.VertereterWebseite);
                }
                set
                {
                    SetValue(
                        value,
                        v => Lieferant.BestellWebseite = v,
                        v => Lieferant.ReklamRetourenformular = v,
                        v => Lieferant.VertereterWebseite = v,
                        nameof(Formularadresse));
                }
            }

            /// <summary>
            /// Not cached: if the parent's selection changes, this entry reads and writes the new
            /// supplier.
            /// </summary>
            public Lieferant Lieferant
            {
                get
                {
                    return labvm.SelectedSupplier;
                }
            }

            /// <summary>
            /// Exists only for complaint addresses, the same as FesteRAMNummer; reading or writing
            /// it for other types throws.
            /// </summary>
            public override bool RMAErforderlich
            {
                get
                {
                    return GetValue(
                        () => { throw new InvalidOperationException(); },
                        () => Lieferant.RMAErforderlich,
                        () => { throw new InvalidOperationException(); });
                }

                set
                {
                    SetValue(
                        value,
                        v => { throw new InvalidOperationException(); },
                        v => Lieferant.RMAErforderlich = v,
                        v => { throw new InvalidOperationException(); },
                        nameof(RMAErforderlich));
                }
            }

            public override string Telefon
            {
                get
                {
                    return GetValue(
                        () => Lieferant.BestellTelefon,
                        () => Lieferant.ReklaTelefon,
                        () => Lieferant.VertreterTelefon);
                }

                set
                {
                    SetValue(
                        value,
                        v => Lieferant.BestellTelefon = v,
                        v => Lieferant.ReklaTelefon = v,
                        v => Lieferant.VertreterTelefon = v,
                        nameof(Telefon));
                }
            }


            /// <summary>
            /// Exists only for complaint addresses, the same as FesteRAMNummer; reading or writing
            /// it for other types throws.
            /// </summary>
            public override bool UnfreiSenden
            {
                get
                {
                    return GetValue(
                        () => { throw new InvalidOperationException(); },
                        () => Lieferant.UnfreiSemdem,
                        () => { throw new InvalidOperationException(); });
                }

                set
                {
                    SetValue(
                        value,
                        v => { throw new InvalidOperationException(); },
                        v => Lieferant.UnfreiSemdem = v,
                        v => { throw new InvalidOperationException(); },
                        nameof(UnfreiSenden));
                }
            }

            #endregion Public Properties

            #region Private Methods

            /// <summary>
            /// Calls only the lambda that matches adrType, so the throwing lambdas of type-specific
            /// properties run only for the types they block. With no supplier it returns
            /// default(T), which is null for the string properties and false for the bool ones. An
            /// enum value outside the three known types throws.
            /// </summary>
            private T GetValue<T>(Func<T> typeBestellAdresse, Func<T> typeReklamationsAdresse, Func<T> typeVertreteradresse)
            {
                return Lieferant == null ? default(T) : (adrType switch
                {
                    REKLABEST_ADRTYPE.BestellAdr => typeBestellAdresse(),
                    REKLABEST_ADRTYPE.ReklamationsAdr => typeReklamationsAdresse(),
                    REKLABEST_ADRTYPE.VertreterAdr => typeVertreteradresse(),
                    _ => throw new InvalidOperationException("Unknown adress type!"),
                });
            }

            /// <summary>
            /// With no supplier selected the value is dropped without any change notification.
            /// Otherwise only the lambda for adrType writes to the supplier, and then the change is
            /// raised on this entry under the name passed in.
            /// </summary>
            private void SetValue<T>(T value, Action<T> typeBestellAdresse, Action<T> typeReklamationsAdresse, Action<T> typeVertreteradresse, string nameofProperty)
            {
                if (Lieferant == null) return;

                switch (adrType)
                {
                    case REKLABEST_ADRTYPE.BestellAdr:
                        typeBestellAdresse(value);
                        break;

                    case REKLABEST_ADRTYPE.ReklamationsAdr:
                        typeReklamationsAdresse(value);
                        break;

                    case REKLABEST_ADRTYPE.VertreterAdr:
                        typeVertreteradresse(value);
                        break;

                    default:
                        throw new InvalidOperationException("Unknown adress type!");
                }

                RaisePropertyChanged(nameofProperty);
            }

            #endregion Private Methods
        }

        #region Public Constructors

        /// <summary>
        /// Subscribes to the parent so that a change of supplier clears this list; see
        /// Labvm_PropertyChanged.
        /// </summary>
        public LieferantenAdressEditorAdressenViewModel(LieferantenAdressEditorViewModel labvm, REKLABEST_ADRTYPE adrType)
        {
            this.labvm = labvm;
            this.adrType = adrType;

            labvm.PropertyChanged += Labvm_PropertyChanged;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Reading this starts the background load when needed and returns the still-empty
        /// placeholder collection at once. The filled collection is later assigned through the
        /// setter, which raises PropertyChanged so bindings switch to it.
        /// </summary>
        public ObservableCollection<ReklaBest> Adressen
        {
            get
            {
                // Example: after a supplier switch, Labvm_PropertyChanged sets this to null. The
                // binding re-reads the property, sees null with a supplier selected, starts
                // LoadAdressen and receives a new empty collection. With no supplier selected,
                // null is returned and no load starts.
                if (_Adressen == null && labvm.SelectedSupplier != null) LoadAdressen();

                return _Adressen;
            }
            set
            {
                _Adressen = value;

                RaisePropertyChanged(nameof(Adressen));
            }
        }

        public ICommand LoeschenCommand
        {
            get
            {
                if (_LoeschenCommand == null)
                    _LoeschenCommand = new RelayICommand((p) => SelectedReklaBest != null && !(SelectedReklaBest is LieferantenAdressRelay),
                        (p) =>
                        {
                            if (MetroMessageBox.Show(App.FindString("eintragWirklichLoeschen"), App.FindString("loeschen"), MessageBoxButton.YesNo) ==
                            MessageBoxResult.Yes)
                            {
                                try
                                {
                                    // The entry leaves the list only when the database call
                                    // reports success; a false result leaves the list as it was.
                                    if (ReklaBestDBA.Loeschen(SelectedReklaBest.Nummer, adrType))
                                        Adressen.Remove(SelectedReklaBest);
                                }
                                catch (Exception ex)
                                {
                                    MetroMessageBox.Show(App.FindString("fehlerBeimLoeschen", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                                }
                            }
                        });

                return _LoeschenCommand;
            }
        }

        public ICommand NeuCommand
        {
            get
            {
                // Needs a selected supplier, because the new record is linked to its number.
                if (_NeuCommand == null)
                    _NeuCommand = new RelayICommand(
                        (p) => labvm.SelectedSupplier != null,
                        (p) =>
                        {
                            //Dialog, wo per Anwenderauswahl die Warengruppe ausgewählt wird, 
                            //die in diesem Dialog eingegeben werden soll.
                            var mad = new MerkmalAuswahlDialog(DBManagerBase.Current.MmlibWarengruppe);

                            // A cancelled or closed selection dialog ends the command without
                            // creating anything.
                            if (mad.ShowDialog() != true) return;

                            // Each product group may have only one record per supplier and type;
                            // the check runs against the entries already loaded.
                            if (Adressen.Any((r) => r.WarengruppeNummer == mad.SelectedItem.Nummer))
                            {
                                MetroMessageBox.Show(App.FindString("reklabestAdresseVorhanden"), App.FindString("fehler"), MetroMessageBoxButton.OK);
                            }
                            else
                            {
                                try
                                {
                                    // The record number is reserved first, then the full record is
                                    // written under that number, and only after that is it added
                                    // to the visible list. An exception in either step skips the
                                    // Add.
                                    int newNr = ReklaBestDBA.New(adrType);

                                    var newItem = new ReklaBest() { Nummer = newNr, Warengruppe = mad.SelectedItem, LieferantenID = labvm.SelectedSupplier.Nummer, IstBenutzt = true };

                                    ReklaBestDBA.Schreibe(newNr, newItem.GetGenericBaseObject(), adrType);

                                    Adressen.Add(newItem);
                                }
                                catch (Exception ex)
                                {
                                    MetroMessageBox.Show(App.FindString("fehlerBeimErstellen", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                                }
                            }
                        });

                return _NeuCommand;
            }
        }

        public ICommand OpenWebAdressCommand
        {
            get
            {
                if (_OpenWebAdressCommand == null)
                    _OpenWebAdressCommand = new RelayICommand((p) => SelectedReklaBest != null && !string.IsNullOrWhiteSpace(SelectedReklaBest.Formularadresse),
                        (p) =>
                        {
                            // The address is handed to Process.Start as a file name, so the shell
                            // opens it with whatever program is set up for it; errors are shown as
                            // a message.
                            try { System.Diagnostics.Process.Start(SelectedReklaBest.Formularadresse); }
                            catch (Exception ex) { MetroMessageBox.Show(ex.Message, App.FindString("fehler"), MetroMessageBoxButton.OK); }
                        });

                return _OpenWebAdressCommand;
            }
        }

        public ReklaBest SelectedReklaBest
        {
            get
            {
                return _SelectedReklaBest;
            }
            set
            {
                _SelectedReklaBest = value;

                RaisePropertyChanged(nameof(SelectedReklaBest));
            }
        }

        /// <summary>
        /// Reset to 0 whenever the parent's supplier changes.
        /// </summary>
        public int SelectedWarengruppenNummer
        {
            get
            {
                return _SelectedWarengruppenNummer;
            }
            set
            {
                _SelectedWarengruppenNummer = value;

                RaisePropertyChanged(nameof(SelectedWarengruppenNummer));
            }
        }

        public ICommand SpeichernCommand
        {
            get
            {
                if (_SpeichernCommand == null)
                    _SpeichernCommand = new RelayICommand((p) => SelectedReklaBest != null && (SelectedReklaBest is LieferantenAdressRelay ? labvm.UnsavedChanges : true),
                        (p) =>
                        {
                            if (SelectedReklaBest is LieferantenAdressRelay)
                            {
                                labvm.SaveCommand.Execute(p);
                                return;
                            }

                            try
                            {
                                // A false result is turned into an exception so that it reaches
                                // the same error message as a thrown failure.
                                if (!ReklaBestDBA.Schreibe(SelectedReklaBest.Nummer, SelectedReklaBest.GetGenericBaseObject(), adrType))
                                    throw new InfomanException(App.FindString("derEintragKannNichtGeupdatetWerden"));
                            }
                            catch (Exception ex)
                            {
                                MetroMessageBox.Show(App.FindString("derEintagKannNichtGespeichertWerden", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                            }
                        });

                return _SpeichernCommand;
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Only a change of SelectedSupplier matters here; any other parent property change is
        /// ignored.
        /// </summary>
        private void Labvm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(labvm.SelectedSupplier))
            {
                Adressen = null;
                SelectedWarengruppenNummer = 0;
            }
        }

        /// <summary>
        /// Must run on the UI thread: it reads labvm.SelectedSupplier and assigns _Adressen before
        /// the background task starts.
        /// </summary>
        private void LoadAdressen()

        {
            // The placeholder is stored right away, so repeated getter reads during the load do
            // not start further loads. Its reference is kept in loading, which lets the finished
            // task tell whether it is still current.
            _Adressen = new ObservableCollection<ReklaBest>();
            var loading = _Adressen;

            // The supplier number is captured here, so the background filter uses the supplier
            // chosen when the load began, even if the selection changes meanwhile.
            int compToID = labvm.SelectedSupplier.Nummer;

            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    var tmp = new ObservableCollection<ReklaBest>();

                    tmp.Add(new LieferantenAdressRelay(labvm, adrType, 0) { Warengruppe = new Merkmal() { Kurztext = App.FindString("comboboxLeer"), Langtext = App.FindString("hauptadresse") } });

                    // Runs over every stored record of this address type and keeps those whose
                    // supplier ID equals the captured number.
                    ReklaBestDBA.MitAllen((i, rb) =>
                    {
                        if (rb.lLieferantID == compToID)
                            tmp.Add(new ReklaBest(rb, i));
                    }, adrType);

                    // Assigned through the property on the UI thread, so binding clients are
                    // notified. A load that finishes after a supplier switch is discarded.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (ReferenceEquals(_Adressen, loading))
                            Adressen = tmp;
                    });
                }
                catch (Exception ex)
                {
                    // If the load fails, the list stays the empty placeholder. Because the
                    // placeholder is not null, the getter does not start another load until the
                    // supplier changes.
                    MetroMessageBox.Show(App.FindString("fehlerBeimLaden", ex.Message), App.FindString("fehler"), MetroMessageBoxButton.OK);
                }
            });
        }

        #endregion Private Methods
    }
}
