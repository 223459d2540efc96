/*
 * Bindable wrapper for a SCHLUESSEL key record with a short text, a long text and a used marker.
 */
using de.BrileTia.Infoman.DBA.WPF;
namespace de.BrileTia.Infoman.DBA.WPF
{
    public class Schluessel : InfomanStructWrapper<SCHLUESSEL>
    {
        public Schluessel()
        {
        }

        public Schluessel(SCHLUESSEL s) : base(s)
        {
        }

        public Schluessel(SCHLUESSEL s, int num) : base(s, num)
        {
        }
        #region Eigenschaften
        public string Kurztext
        {
            get { return InternesItem.kurztext; }
            set
            {
                // 4 and 24 equal Cdefs.KURZTEXTLEN and Cdefs.LANGTEXTLEN.
                InternesItem.kurztext = PrepareString(value, 4);
                RaisePropertyChanged(nameof(Kurztext));
            }
        }

        public string Langtext
        {
            get { return InternesItem.langtext; }
            set
            {
                InternesItem.langtext = PrepareString(value, 24);
                RaisePropertyChanged(nameof(Langtext));
            }
        }

        public bool Used
        {
            // Only a stored 1 reads true; the setter writes 1 or 0.
            get { return InternesItem.used == 1; }
            set
            {
                InternesItem.used = value ? (short)1 : (short)0;
                RaisePropertyChanged(nameof(Used));
            }
        }
        #endregion
    }
}
