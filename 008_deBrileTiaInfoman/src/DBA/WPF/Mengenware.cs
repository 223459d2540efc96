namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// Quantity goods record (<see cref="MENGENWARE"/>) of a single part.
    /// </summary>
    public class Mengenware : InfomanStructWrapper<MENGENWARE>
    {
        public Mengenware()
        {
        }

        public Mengenware(MENGENWARE m, int nummer) : base(m, nummer)
        {
        }

        public int Identnummer
        {
            get { return InternesItem.identnummer; }
            set { InternesItem.identnummer = value; RaisePropertyChanged(nameof(Identnummer)); }
        }

        public int Menge
        {
            get { return InternesItem.menge; }
            set { InternesItem.menge = value; RaisePropertyChanged(nameof(Menge)); }
        }

        /// <summary>
        /// The quantity key (<see cref="SchluDBA"/>).
        /// </summary>
        public short Schluessel
        {
            get { return InternesItem.schluessel; }
            set { InternesItem.schluessel = value; RaisePropertyChanged(nameof(Schluessel)); }
        }

        /// <summary>
        /// Purchase price per unit in cents.
        /// </summary>
        public int EK
        {
            get { return InternesItem.ek; }
            set { InternesItem.ek = value; RaisePropertyChanged(nameof(EK)); }
        }
    }
}
