/*
 * View model for a new attribute that derives from Merkmal itself, so the fields being edited are
 * the record. It caches whether the short text is already used among Merkmale, and it recomputes
 * that flag and OkEnabled whenever the short text or the list changes.
 */
using de.BrileTia.Core;
using de.BrileTia.Infoman.DBA.WPF;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace de.BrileTia.NetInfoman.Dialogs
{
    public class MerkmalAnlegenWindowViewModel : Merkmal
    {
        /// <summary>
        /// Null means the duplicate check must be recomputed on the next read.
        /// </summary>
        private bool? _KurztextBereitsVorhanden;

        private ObservableCollection<Merkmal> _Merkmale;

        public MerkmalAnlegenWindowViewModel()
        {
            // Every new attribute starts with Used set to 1.
            Used = 1;
        }

        public bool? KurztextBereitsVorhanden
        {
            get
            {
                if (!_KurztextBereitsVorhanden.HasValue)
                {
                    // A blank short text never counts as a duplicate. Otherwise both texts are
                    // compared upper-cased, so "abc" matches an existing "ABC".
                    if (string.IsNullOrWhiteSpace(Kurztext))
                        _KurztextBereitsVorhanden = false;
                    else
                        _KurztextBereitsVorhanden = Merkmale?.Contains(m => m.Kurztext.ToUpper() == Kurztext.ToUpper());
                }
                return _KurztextBereitsVorhanden;
            }
            set
            {
                _KurztextBereitsVorhanden = value;
                RaisePropertyChanged("KurztextBereitsVorhanden");
            }
        }

        public ObservableCollection<Merkmal> Merkmale
        {
            get { return _Merkmale; }
            set
            {
                _Merkmale = value;
                // Raising with an empty name refreshes every binding on the view model.
                RaisePropertyChanged(string.Empty);
                KurztextBereitsVorhanden = null;
            }
        }

        public bool OkEnabled
        {
            get
            {
                // Requires a non-empty short text, a non-blank long text and no duplicate.
                return !string.IsNullOrEmpty(Kurztext) && !string.IsNullOrWhiteSpace(Langtext) && !KurztextBereitsVorhanden.Value;
            }
        }

        /// <summary>
        /// Every property change also raises OkEnabled. A change of Kurztext clears the cached
        /// duplicate flag; the flag's setter comes back through here and notifies its binding,
        /// which then reads the getter and recomputes the flag.
        /// </summary>
        public override void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            base.RaisePropertyChanged(name);
            if(name == "Kurztext")
                KurztextBereitsVorhanden = null;
            base.RaisePropertyChanged("OkEnabled");
        }
    }
}
