namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// The features of the designation by name, for the part display and for the part search, which
    /// compares the search text with every property of a part and its references.
    /// </summary>
    public partial class Bezeichnung
    {
        public Merkmal Hauptgruppe => An(0);

        public Merkmal Warengruppe => An(1);

        public Merkmal Merkmal3 => An(2);

        public Merkmal Merkmal4 => An(3);

        public Merkmal Merkmal5 => An(4);

        public Merkmal Farbe => An(5);

        public Merkmal Lieferant => An(7);

        private Merkmal An(int position) => MerkmalListe != null && position < MerkmalListe.Length ? MerkmalListe[position] : null;
    }
}
