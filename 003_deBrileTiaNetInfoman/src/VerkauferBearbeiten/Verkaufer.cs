/*
 * Wraps a VERKAUFERMERKMAL, a plain MERKMAL plus an active flag, as a Merkmal with change
 * notification. The struct constructor copies both parts. The explicit GetGenericBaseObject
 * combines InternesItem and IstAktiv back into one struct, which is what the editor gets through
 * the wrapper interface.
 */
using de.BrileTia.Core;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;

namespace de.BrileTia.NetInfoman.VerkauferBearbeiten
{
    public class Verkaufer : Merkmal, IInfomanStructWrapper<VERKAUFERMERKMAL>
    {
        private bool _IstAktiv;

        public Verkaufer()
        {
        }
        public Verkaufer(MERKMAL merkmal, int nummer) : base(merkmal, nummer)
        {
        }
        public Verkaufer(VERKAUFERMERKMAL merkmal, int nummer) : base(merkmal.merkmal, nummer)
        {
            // The flag is set through the property, so PropertyChanged is raised during
            // construction.
            IstAktiv = merkmal.istAktiv;
        }

        public bool IstAktiv
        {
            get
            {
                return _IstAktiv;
            }
            set
            {
                _IstAktiv = value;
                this.RaisePropertyChanged("IstAktiv");
            }
        }

        public override InfomanStructWrapper<MERKMAL> Clone()
        {
            return new Verkaufer(((IInfomanStructWrapper<VERKAUFERMERKMAL>)this).GetGenericBaseObject(), this.Nummer);
        }
        public override void UpdateWith(IInfomanStructWrapper item)
        {
            base.UpdateWith(item);
            if (item is Verkaufer verkaufer)
                IstAktiv = verkaufer.IstAktiv;
        }
        public void SetBaseObject(VERKAUFERMERKMAL obj)
        {
            // Only the merkmal part is taken over. IstAktiv keeps its current value.
            InternesItem = obj.merkmal;
        }

        #region IInfomanStructWrapper Members

        IInfomanStructWrapper<VERKAUFERMERKMAL> ICloneable<IInfomanStructWrapper<VERKAUFERMERKMAL>>.Clone() => (Verkaufer)Clone();
        VERKAUFERMERKMAL IInfomanStructWrapper<VERKAUFERMERKMAL>.GetGenericBaseObject()
        {
            // A new struct is built on every call from the current values.
            return new VERKAUFERMERKMAL
            {
                merkmal = InternesItem,
                istAktiv = IstAktiv
            };
        }

        #endregion
    }
}
