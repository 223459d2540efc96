namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// The EAN data of a single part (<see cref="EANTEIL"/>).
    /// </summary>
    public class EANTeil : InfomanStructWrapper<EANTEIL>
    {
        public EANTeil()
        {
        }

        public EANTeil(EANTEIL e, int nummer) : base(e, nummer)
        {
        }

        /// <summary>
        /// Supplier part of the EAN (7 digits).
        /// </summary>
        public int EANLieferant
        {
            get { return InternesItem.eanlieferant; }
            set { InternesItem.eanlieferant = value; RaisePropertyChanged(nameof(EANLieferant)); }
        }

        /// <summary>
        /// Article part of the EAN (5 digits).
        /// </summary>
        public int EANArtikel
        {
            get { return InternesItem.eanartikel; }
            set { InternesItem.eanartikel = value; RaisePropertyChanged(nameof(EANArtikel)); }
        }

        public int Vorgaenger => InternesItem.vorgaenger;

        public int Nachfolger => InternesItem.nachfolger;
    }
}
