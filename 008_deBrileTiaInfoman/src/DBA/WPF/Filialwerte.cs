namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// The values of a branch (<see cref="FILIALWERTE"/>); 0 as factor means no conversion.
    /// </summary>
    public class Filialwerte : InfomanStructWrapper<FILIALWERTE>
    {
        public Filialwerte()
        {
        }

        public Filialwerte(FILIALWERTE w, int nummer) : base(w, nummer)
        {
        }

        public string Waehrung
        {
            get { return InternesItem.waehrung; }
            set { InternesItem.waehrung = PrepareString(value, 7); RaisePropertyChanged(nameof(Waehrung)); }
        }

        /// <summary>
        /// Factor of the branch currency to the standard currency in percent (100 = 1:1).
        /// </summary>
        public int Waehrungsfaktor
        {
            get { return InternesItem.waehrungsfaktor; }
            set { InternesItem.waehrungsfaktor = value; RaisePropertyChanged(nameof(Waehrungsfaktor)); }
        }
    }
}
