namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// The article of a single part (<see cref="ARTIKEL"/>) with the chain of its parts.
    /// </summary>
    public class Artikel : InfomanStructWrapper<ARTIKEL>
    {
        public Artikel()
        {
        }

        public Artikel(ARTIKEL a, int nummer) : base(a, nummer)
        {
        }

        public int BezeichnungNummer => InternesItem.bezeichnung;

        public int Kettenanfang => InternesItem.kettenanfang;

        public int Kettenende => InternesItem.kettenende;

        /// <summary>
        /// The designation, filled by <see cref="ArtikelNestedDataLoader"/>.
        /// </summary>
        public Bezeichnung Bezeichnung { get; set; }
    }

    /// <summary>
    /// A designation (<see cref="BEZEICHNUNGDATENSATZ"/>) and the features it names.
    /// </summary>
    public partial class Bezeichnung : InfomanStructWrapper<BEZEICHNUNGDATENSATZ>
    {
        public Bezeichnung()
        {
        }

        public Bezeichnung(BEZEICHNUNGDATENSATZ b, int nummer) : base(b, nummer)
        {
        }

        public int[] Merkmale => InternesItem.bd_b.merkmale;

        public int NextOrAnfang => InternesItem.next_or_anfang;

        public int UsedOrEnde => InternesItem.used_or_ende;

        /// <summary>
        /// The features of <see cref="Merkmale"/> by position, filled by <see cref="BezeichnungNestedDataLoader"/>.
        /// </summary>
        public Merkmal[] MerkmalListe { get; set; }
    }

    /// <summary>
    /// Extra data of a single part (<see cref="ETZUSATZ"/>).
    /// </summary>
    public class EinzelteilZusatz : InfomanStructWrapper<ETZUSATZ>
    {
        public EinzelteilZusatz()
        {
        }

        public EinzelteilZusatz(ETZUSATZ z, int nummer) : base(z, nummer)
        {
        }

        public string Lagerort
        {
            get { return InternesItem.lagerort; }
            set { InternesItem.lagerort = PrepareString(value, Cdefs.MAX_CHARS_LAGERORT); RaisePropertyChanged(nameof(Lagerort)); }
        }

        public string Farbtext
        {
            get { return InternesItem.farbtext; }
            set { InternesItem.farbtext = PrepareString(value, Cdefs.MAX_CHARS_FARBTEXT); RaisePropertyChanged(nameof(Farbtext)); }
        }
    }
}
