using System.Collections.Generic;
using de.BrileTia.Infoman.DBA;

namespace de.BrileTia.NetInfoman.MerkmaleBearbeiten
{
    /// <summary>
    /// One feature list the MerkmalEditor can edit: its names, its <see cref="MERKMALTYPE"/>, whether
    /// entries may be created and deleted, and the extra input fields shown for the selected entry.
    /// </summary>
    public class MerkmalDataBaseSettings
    {
        public MerkmalDataBaseSettings(string singular, string plural, MERKMALTYPE liste, bool neuLoeschenErlaubt,
            bool kurztextAenderbar, bool festeAnzahl, IEnumerable<AdditionalInputField> tabs)
        {
            Plural = plural;
            MerkmalListe = liste;
            NeuLoeschenEerlaubt = neuLoeschenErlaubt;
            KurztextAenderbar = kurztextAenderbar;
            AdditialTabs = tabs;
        }

        public string Plural { get; }

        public MERKMALTYPE MerkmalListe { get; }

        public bool NeuLoeschenEerlaubt { get; }

        public bool KurztextAenderbar { get; }

        public IEnumerable<AdditionalInputField> AdditialTabs { get; }

        /// <summary>Maximum number of entries of the list.</summary>
        public int Anzahl
        {
            get
            {
                switch (MerkmalListe)
                {
                    case MERKMALTYPE.FILIALE:
                        return Cdefs.MAX_FILIALEN;
                    case MERKMALTYPE.VERKAEUFER:
                        return Cdefs.MAX_VERKAUFER;
                    default:
                        return Cdefs.MAX_MERKMAL;
                }
            }
        }

        public override string ToString() => Plural;
    }
}
