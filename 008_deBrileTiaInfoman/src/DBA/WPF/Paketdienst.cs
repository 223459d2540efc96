/*
 * Bindable wrapper for a PAKETDIENST record. Each property reads or writes the wrapped struct and
 * raises change notice for itself and for any property derived from the same field. Each text goes
 * through PrepareString with the size of its marshalled buffer.
 */
using System;
using de.BrileTia.Infoman.DBA.WPF;
namespace de.BrileTia.Infoman.DBA.WPF
{
    public class Paketdienst : InfomanStructWrapper<PAKETDIENST>
    {
        public Paketdienst()
        {
        }

        public Paketdienst(PAKETDIENST pd) : base(pd)
        {
        }

        /// <summary>
        /// Also passes the record number to the base wrapper.
        /// </summary>
        public Paketdienst(PAKETDIENST pd, int num) : base(pd, num)
        {
        }

        #region Properties

        public PAKETDIENST_FLAGS Flags
        {
            get { return InternesItem.iflags; }
            // IstBenutzt and IstLeer both derive from iflags, so both are announced too.
            set
            {
                InternesItem.iflags = value;
                RaisePropertyChanged(nameof(Flags));
                RaisePropertyChanged(nameof(IstBenutzt));
                RaisePropertyChanged(nameof(IstLeer));
            }
        }

        public bool IstBenutzt
        {
            get { return (InternesItem.iflags & PAKETDIENST_FLAGS.BENUTZT) == PAKETDIENST_FLAGS.BENUTZT; }
            set
            {
                // Sets or clears only BENUTZT, keeping any other bits.
                if (value)
                    InternesItem.iflags |= PAKETDIENST_FLAGS.BENUTZT;
                else
                    InternesItem.iflags &= ~PAKETDIENST_FLAGS.BENUTZT;
                RaisePropertyChanged(nameof(IstBenutzt));
                RaisePropertyChanged(nameof(Flags));
            }
        }

        public bool IstLeer
        {
            // True only when every bit is zero, so a record with other bits set but not BENUTZT is
            // neither used nor empty.
            get { return InternesItem.iflags == PAKETDIENST_FLAGS.UNBENUTZT; }
        }

        public string Name
        {
            get { return InternesItem.sVersender; }
            set
            {
                // 64 is the size of the sVersender buffer.
                InternesItem.sVersender = PrepareString(value, 64);
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Maps to the sStandard field, whose buffer is 32 bytes.
        /// </summary>
        public string Standartnummer
        {
            get { return InternesItem.sStandard; }
            set
            {
                InternesItem.sStandard = PrepareString(value, 32);
                RaisePropertyChanged(nameof(Standartnummer));
            }
        }

        public string Telefon
        {
            get { return InternesItem.sTelefon; }
            set
            {
                InternesItem.sTelefon = PrepareString(value, 32);
                RaisePropertyChanged(nameof(Telefon));
            }
        }

        #endregion
    }
}
