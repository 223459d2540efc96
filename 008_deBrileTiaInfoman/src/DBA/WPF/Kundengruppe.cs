/*
 * Edits a KUNDGRUPPE struct through bindable properties: the short group id is stored as given,
 * the name with limit 31 and both postcodes with limit 9 through PrepareString, each setter
 * raising PropertyChanged.
 */
namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// A customer group (<see cref="KUNDGRUPPE"/>): id, name and postcode range.
    /// </summary>
    public class Kundengruppe : InfomanStructWrapper<KUNDGRUPPE>
    {
        public Kundengruppe()
        {
        }

        /// <summary>
        /// Wraps a record without a number, unlike the two-argument constructor.
        /// </summary>
        public Kundengruppe(KUNDGRUPPE g) : base(g)
        {
        }

        public Kundengruppe(KUNDGRUPPE g, int nummer) : base(g, nummer)
        {
        }

        public short Gruppenkennung
        {
            get { return InternesItem.Gruppenkennung; }
            set { InternesItem.Gruppenkennung = value; RaisePropertyChanged(nameof(Gruppenkennung)); }
        }

        public string Gruppenname
        {
            get { return InternesItem.Gruppenname; }
            set { InternesItem.Gruppenname = PrepareString(value, 31); RaisePropertyChanged(nameof(Gruppenname)); }
        }

        public string PLZVon
        {
            get { return InternesItem.PLZVon; }
            // PLZVon and PLZBis are set independently; neither setter looks at the other.
            set { InternesItem.PLZVon = PrepareString(value, 9); RaisePropertyChanged(nameof(PLZVon)); }
        }

        public string PLZBis
        {
            get { return InternesItem.PLZBis; }
            set { InternesItem.PLZBis = PrepareString(value, 9); RaisePropertyChanged(nameof(PLZBis)); }
        }
    }
}
