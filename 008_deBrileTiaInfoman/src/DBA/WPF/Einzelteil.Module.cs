namespace de.BrileTia.Infoman.DBA.WPF
{
    public partial class Einzelteil
    {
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
