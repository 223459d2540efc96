using de.BrileTia.Infoman;
using de.BrileTia.Infoman.KassenDB;
using de.BrileTia.Metro.Dialogs;
using de.BrileTia.NetInfoman.Controls;
using System;
using System.Windows;

namespace de.BrileTia.NetInfoman.Reparaturen
{
    /// <summary>
    /// Creates a repair order or edits one. <see cref="Reparatur"/> set before ShowDialog edits that
    /// repair; left null, a new one is created. Saving writes it through ReparaturDBA (on a till
    /// with global data also to the global data store) and returns it in <see cref="Reparatur"/>.
    /// </summary>
    public partial class ReparaturAnlegenBearbeiten : NetInfomanWindow
    {
        private REPARATUR? _Reparatur;

        public ReparaturAnlegenBearbeiten()
        {
            InitializeComponent();
            Reparatur = null;
        }

        public static REPARATURTYP[] Typen { get; } =
        {
            REPARATURTYP.NBEZ_REPARATUR, REPARATURTYP.BEZ_REPARATUR, REPARATURTYP.NBEZ_REKLAMATION,
            REPARATURTYP.BEZ_REKLAMATION, REPARATURTYP.NBEZ_KVORANSCHLAG, REPARATURTYP.BEZ_KVORANSCHLAG
        };

        public static REPARATUR_STATUS[] Status { get; } =
        {
            REPARATUR_STATUS.OFFEN, REPARATUR_STATUS.ERFOLGT, REPARATUR_STATUS.FERTIG, REPARATUR_STATUS.REP_ST_BEAUFTRAGT
        };

        /// <summary>
        /// The repair edited, null for a new one; after saving the stored repair.
        /// </summary>
        public REPARATUR? Reparatur
        {
            get => _Reparatur;
            set
            {
                _Reparatur = value;
                DataContext = new Infoman.KassenDB.WPF.Reparatur(value ?? new REPARATUR
                {
                    iStatus = REPARATUR_STATUS.OFFEN,
                    iTyp = REPARATURTYP.NBEZ_REPARATUR,
                    annahmedatum = Datum.Now,
                    fertigstellungsdatum = Datum.Now
                });
            }
        }

        /// <summary>
        /// True once the repair was saved.
        /// </summary>
        public bool WasChanged { get; private set; }

        private void speichern_Click(object sender, RoutedEventArgs e)
        {
            var rep = ((Infoman.KassenDB.WPF.Reparatur)DataContext).GetGenericBaseObject();
            bool neu = !_Reparatur.HasValue;
            try
            {
                if (neu)
                {
                    if (rep.lUrsprungsFiliale == 0)
                        rep.lUrsprungsFiliale = App.StartParameter.InitConfig.InfomanDBAInfo.FilialID;
                    rep.lReparaturnummer = ReparaturDBA.WriteNew(rep);
                }
                else if (!ReparaturDBA.WriteExisting(rep.lReparaturnummer, rep))
                    throw new InfomanException(App.FindString("fehler"));
                // Stored: a failure of the global data below leaves it stored here.
                _Reparatur = rep;
                ((Infoman.KassenDB.WPF.Reparatur)DataContext).SetBaseObject(rep);
                WasChanged = true;

                if (App.StartParameter.IstKasse)
                    if (GlobalDataDba.IsGlobaleDataEnabled(App.StartParameter.InitConfig.KassenDBInfo.GlobaleDatenAktiv, App.StartParameter.InitConfig.KassenDBInfo.IstOnline))
                        if (!GlobalDataDba.AddOrChangeReparatur(rep, neu, App.StartParameter.GetGlobalDataNextNumber()))
                            throw new InfomanException(App.FindString("globaleDatenNichtGespeichert"));

                DialogResult = true;
            }
            catch (Exception exc)
            {
                MetroMessageBox.Show(App.FindString("reparaturKannNichtGepeichertWerden", exc.Message), App.FindString("fehler"));
            }
        }
    }
}
