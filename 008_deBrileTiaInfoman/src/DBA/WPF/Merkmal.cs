namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// An entry of a feature list (<see cref="MERKMAL"/>) for binding.
    /// </summary>
    public class Merkmal : InfomanStructWrapper<MERKMAL>
    {
        public Merkmal()
        {
        }

        public Merkmal(MERKMAL m) : base(m)
        {
        }

        public Merkmal(MERKMAL m, int nummer) : base(m, nummer)
        {
        }

        public string Kurztext
        {
            get { return InternesItem.mmkurz; }
            set
            {
                InternesItem.mmkurz = PrepareString(value, Cdefs.KURZTEXTLEN);
                RaisePropertyChanged(nameof(Kurztext));
            }
        }

        public string Langtext
        {
            get { return InternesItem.mmtext; }
            set
            {
                InternesItem.mmtext = PrepareString(value, Cdefs.LANGTEXTLEN);
                RaisePropertyChanged(nameof(Langtext));
            }
        }

        public int Used
        {
            get { return InternesItem.used; }
            set
            {
                InternesItem.used = (short)value;
                RaisePropertyChanged(nameof(Used));
            }
        }

        /// <summary>
        /// A copy of the same runtime type with the same entry and number.
        /// </summary>
        public Merkmal DeepClone() => (Merkmal)Clone();
    }
}
