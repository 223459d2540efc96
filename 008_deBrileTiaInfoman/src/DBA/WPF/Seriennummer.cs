/*
 * Bindable wrapper for a SERIENNUM record, exposing its ident number and serial number with change
 * notice.
 */
using de.BrileTia.Infoman.DBA.WPF;
namespace de.BrileTia.Infoman.DBA.WPF
{
    public class Seriennummer : InfomanStructWrapper<SERIENNUM>
    {
        public Seriennummer()
        {
        }

        public Seriennummer(SERIENNUM sn) : base(sn)
        {
        }

        public Seriennummer(SERIENNUM sn, int nummer) : base(sn, nummer)
        {
        }
        #region Properties
        public int Identummer
        {
            get { return this.InternesItem.identnummer; }
            set
            {
                this.InternesItem.identnummer = value;
                this.RaisePropertyChanged(nameof(Identummer));
            }
        }

        public string Sernummer
        {
            get { return this.InternesItem.seriennummer; }
            set
            {
                // Stored as given; unlike the other wrappers' text setters, it does not go through
                // PrepareString.
                this.InternesItem.seriennummer = value;
                this.RaisePropertyChanged(nameof(Sernummer));
            }
        }
        #endregion
    }
}
