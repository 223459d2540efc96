/*
 * Bindable wrapper for a REKLABEST address record, used alike for order, claim and agent
 * addresses. Properties copy values into the wrapped struct and raise change notice, and flag
 * access goes through GetFlag and SetFlag. The goods group is cached as a Merkmal in _Warengruppe.
 * It is loaded lazily from the current database manager by WarengruppeNummer and dropped whenever
 * that number changes to a different value.
 */
using System;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman;
namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// Repräsentiert die Adresse eines Reklamationsempfängers, Vertreters oder Bestellendes.
    /// </summary>
    public class ReklaBest : InfomanStructWrapper<REKLABEST>
    {
        /// <summary>
        /// Null means not loaded or none set. The two goods group properties keep this cache in
        /// step with lWarengruppenID.
        /// </summary>
        private Merkmal _Warengruppe = null;

        public ReklaBest()
        {
        }

        public ReklaBest(REKLABEST reklabest) : base(reklabest)
        {
        }

        /// <summary>
        /// Passes the record number to the base wrapper as well.
        /// </summary>
        public ReklaBest(REKLABEST reklabest, int nummer) : base(reklabest, nummer)
        {
        }

        #region Eigenschaften

        public virtual string Adresse
        {
            get { return InternesItem.sAdresse; }
            set
            {
                // Uses ClampStringLength rather than PrepareString; 256 is the size of the
                // sAdresse buffer.
                InternesItem.sAdresse = ClampStringLength(value, 256);
                RaisePropertyChanged(nameof(Adresse));
            }
        }

        public virtual string Ansprechpartner
        {
            get { return InternesItem.sAnsprechpartner; }
            set
            {
                InternesItem.sAnsprechpartner = PrepareString(value, 64);
                RaisePropertyChanged(nameof(Ansprechpartner));
            }
        }

        public virtual string EMail
        {
            get { return InternesItem.sEmail; }
            set
            {
                InternesItem.sEmail = PrepareString(value, 128);
                RaisePropertyChanged(nameof(EMail));
            }
        }

        public virtual string Fax
        {
            get { return InternesItem.sFax; }
            set
            {
                InternesItem.sFax = PrepareString(value, 20);
                RaisePropertyChanged(nameof(Fax));
            }
        }

        /// <summary>
        /// 12 matches the sFesteRMAnummer buffer.
        /// </summary>
        public virtual string FesteRAMNummer
        {
            get { return InternesItem.sFesteRMAnummer; }
            set
            {
                InternesItem.sFesteRMAnummer = PrepareString(value, 12);
                RaisePropertyChanged(nameof(FesteRAMNummer));
            }
        }

        public virtual REKLABEST_FLAGS Flags
        {
            get { return InternesItem.flags; }
            set
            {
                // Assigns all bits at once, so the derived IstBenutzt and IstLeer are announced as
                // well.
                InternesItem.flags = value;
                RaisePropertyChanged(nameof(Flags));
                RaisePropertyChanged(nameof(IstBenutzt));
                RaisePropertyChanged(nameof(IstLeer));
            }
        }

        public virtual string Formularadresse
        {
            get { return InternesItem.sRetourenformular_oder_internetadresse; }
            set
            {
                InternesItem.sRetourenformular_oder_internetadresse = PrepareString(value, 128);
            }
        }

        public virtual bool IstBenutzt
        {
            get { return GetFlag(REKLABEST_FLAGS.BENUTZT); }
            set
            {
                // SetFlag also announces Flags.
                SetFlag(REKLABEST_FLAGS.BENUTZT, value);
                RaisePropertyChanged(nameof(IstBenutzt));
            }
        }

        public virtual bool IstLeer
        {
            // True only when no bit is set.
            get { return InternesItem.flags == REKLABEST_FLAGS.LEER; }
        }

        public virtual int LieferantenID
        {
            get { return InternesItem.lLieferantID; }
            set
            {
                InternesItem.lLieferantID = value;
                RaisePropertyChanged(nameof(LieferantenID));
            }
        }

        public virtual int Next
        {
            get { return InternesItem.next; }
            set
            {
                InternesItem.next = value;
                RaisePropertyChanged(nameof(Next));
            }
        }

        public virtual int Referneznummer
        {
            get { return InternesItem.refN; }
            set
            {
                InternesItem.refN = value;
                RaisePropertyChanged(nameof(Referneznummer));
            }
        }


        public virtual bool RMAErforderlich
        {
            // Only a stored 1 reads true; any other non-zero value, such as 2, reads false. The
            // setter always writes 1 or 0.
            get { return InternesItem.iRMAerforderlich == 1; }
            set
            {
                InternesItem.iRMAerforderlich = (short)(value ? 1 : 0);
                RaisePropertyChanged(nameof(RMAErforderlich));
            }
        }

        public virtual string Telefon
        {
            get { return InternesItem.sTelefon; }
            set
            {
                InternesItem.sTelefon = PrepareString(value, 20);
                RaisePropertyChanged(nameof(Telefon));
            }
        }

        public virtual bool UnfreiSenden
        {
            get { return InternesItem.iUnfreiSenden == 1; }
            set
            {
                InternesItem.iUnfreiSenden = (short)(value ? 1 : 0);
                RaisePropertyChanged(nameof(UnfreiSenden));
            }
        }

        public virtual Merkmal Warengruppe
        {
            get
            {
                // Loads only once, and only for a positive number; 0 or a negative number yields
                // null without touching the database.
                if (_Warengruppe == null && WarengruppeNummer > 0)
                {
                    try
                    {
                        // Reads the goods group record through DBManagerBase.Current and wraps its
                        // md_m together with the number. Any exception leaves the cache null, so
                        // the getter returns null and tries again on the next read.
                        _Warengruppe = new Merkmal(DBManagerBase.Current.MmlibWarengruppe.ReadRecord(WarengruppeNummer).md_m, WarengruppeNummer);
                    }
                    catch (Exception) { }
                }
                return _Warengruppe;
            }
            set
            {
                // Because the cache already holds the new object, the WarengruppeNummer setter
                // finds equal numbers and keeps it. Null stores 0, and both Warengruppe and
                // WarengruppeNummer are announced.
                _Warengruppe = value;

                if (_Warengruppe != null)
                {
                    WarengruppeNummer = value.Nummer;
                }
                else
                {
                    WarengruppeNummer = 0;
                }
                RaisePropertyChanged(nameof(Warengruppe));
            }
        }

        public virtual int WarengruppeNummer
        {
            get { return InternesItem.lWarengruppenID; }
            set
            {
                InternesItem.lWarengruppenID = value;
                // A different number drops the cached object so the next read reloads it; the same
                // number keeps it.
                if (_Warengruppe != null && _Warengruppe.Nummer != value)
                {
                    _Warengruppe = null;
                }
                RaisePropertyChanged(nameof(WarengruppeNummer));
            }
        }

        #endregion

        protected virtual bool GetFlag(REKLABEST_FLAGS f)
        {
            // All bits of f must be set, so with a combined mask one missing bit gives false.
            return (InternesItem.flags & f) == f;
        }

        protected virtual void SetFlag(REKLABEST_FLAGS f, bool value)
        {
            if (value)
            {
                InternesItem.flags |= f;
            }
            else
            {
                // Clears f through short arithmetic; the enum is short-based, so the result fits
                // back into it.
                InternesItem.flags = (REKLABEST_FLAGS)((short)InternesItem.flags & ~((short)f));
            }
            // Every flag change announces Flags, whichever bit was touched.
            RaisePropertyChanged(nameof(Flags));
        }
    }
}
