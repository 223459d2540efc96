/*
 * Exposes a supplier document record held as a LIEFERANT_DOKUMENT struct. Each setter stores into
 * InternesItem and then raises a change notification, and text values pass through
 * ClampStringLength with a per-field limit.
 */
namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// A document of a supplier (<see cref="LIEFERANT_DOKUMENT"/>): file and preview file in the documents folder.
    /// </summary>
    public class LieferantDokument : InfomanStructWrapper<LIEFERANT_DOKUMENT>
    {
        public LieferantDokument()
        {
        }

        public LieferantDokument(LIEFERANT_DOKUMENT d, int nummer) : base(d, nummer)
        {
        }

        public bool IsUsed
        {
            get { return InternesItem.isUsed; }
            // Stored as a plain bool, with no conversion.
            set { InternesItem.isUsed = value; RaisePropertyChanged(nameof(IsUsed)); }
        }

        public string Name
        {
            get { return InternesItem.name; }
            set { InternesItem.name = ClampStringLength(value, 63); RaisePropertyChanged(nameof(Name)); }
        }

        public string Beschreibung
        {
            get { return InternesItem.beschreibung; }
            set { InternesItem.beschreibung = ClampStringLength(value, 255); RaisePropertyChanged(nameof(Beschreibung)); }
        }

        /// <summary>
        /// Both file-name properties are virtual, so a derived class can replace how they are read
        /// or stored. Each uses a limit of 259 rather than the 255 used for Beschreibung.
        /// </summary>
        public virtual string Dateiname
        {
            get { return InternesItem.datei_name; }
            set { InternesItem.datei_name = ClampStringLength(value, 259); RaisePropertyChanged(nameof(Dateiname)); }
        }

        public virtual string Vorschaudateiname
        {
            get { return InternesItem.vorschau_datei_name; }
            set { InternesItem.vorschau_datei_name = ClampStringLength(value, 259); RaisePropertyChanged(nameof(Vorschaudateiname)); }
        }
    }
}
