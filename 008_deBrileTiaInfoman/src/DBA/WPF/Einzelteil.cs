namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// A single part (<see cref="EINZELTEIL"/>) with the records it refers to, which
    /// <see cref="EinzelteilNestedDataLoader"/> fills in. Prices in currency units.
    /// </summary>
    public class Einzelteil : InfomanStructWrapper<EINZELTEIL>
    {
        public Einzelteil()
        {
        }

        public Einzelteil(EINZELTEIL e, int nummer) : base(e, nummer)
        {
        }

        public EINZELTEIL_FLAGS_Short Flags
        {
            get { return InternesItem.flags; }
            set { InternesItem.flags = value; RaisePropertyChanged(nameof(Flags)); }
        }

        public bool IsBenutzt => (InternesItem.flags & EINZELTEIL_FLAGS_Short.ET_BENUTZT) != 0;

        public bool IsEancoded => (InternesItem.flags & EINZELTEIL_FLAGS_Short.ET_EANCODED) != 0;

        public bool IsMengenware => (InternesItem.flags & EINZELTEIL_FLAGS_Short.ET_MENGENWARE) != 0;

        public double EK => InternesItem.ek / 100.0;

        public double IstVK => InternesItem.ivk / 100.0;

        public double SollVK => InternesItem.svk / 100.0;

        /// <summary>
        /// The quantity of quantity goods, 1 for every other part.
        /// </summary>
        public int Menge => IsMengenware ? InternesItem.menge : 1;

        /// <summary>
        /// Number of the quantity goods record (<see cref="Mengendb"/>).
        /// </summary>
        public int MengenwarenNummer => InternesItem.mengenware;

        /// <summary>
        /// The quantity key (<see cref="SchluDBA"/>) of the quantity goods record, 0 without one.
        /// </summary>
        public short Mengenangabe => MengenwarenNummer > 0 && Mengendb.DatabaseIsInitialized() ? Mengendb.LeseID(MengenwarenNummer).schluessel : (short)0;

        public int ArtikelNummer => InternesItem.artikel;

        public int ArtikelVorgaenger => InternesItem.avorgaenger;

        public int ArtikelNachfolger => InternesItem.anachfolger;

        public int BezeichnungVorgaenger => InternesItem.bvorgaenger;

        public int BezeichnungNachfolger => InternesItem.bnachfolger;

        /// <summary>
        /// Positions of the features that make up the article name (e.g. "28").
        /// </summary>
        public string ArtikelNameFormat { get; set; }

        /// <summary>
        /// true: the article name uses the long texts of the features.
        /// </summary>
        public bool ArtikelNameFormatLangtexte { get; set; }

        public Artikel Artikel { get; set; }

        public Bezeichnung Bezeichnung { get; set; }

        public EinzelteilZusatz Zusatz { get; set; }

        public Kunde Kunde { get; set; }

        public Merkmal ArtikelMerkmal { get; set; }

        public Merkmal Filiale { get; set; }

        public Merkmal Groesse { get; set; }

        public Merkmal Saison { get; set; }

        public Merkmal Verkaeufer { get; set; }

        /// <summary>
        /// The markdown of the part, the one field the part display edits and saves (into the locked record).
        /// </summary>
        public int Modabschlag
        {
            get { return InternesItem.modabschlag; }
            set { InternesItem.modabschlag = value; RaisePropertyChanged(nameof(Modabschlag)); }
        }
    }
}
