using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// A list over an array field of a wrapped struct: every change is written back at once.
    /// </summary>
    public class StructListe<T> : Collection<T>
    {
        private readonly Action<IList<T>> zurueckschreiben;

        internal StructListe(IEnumerable<T> werte, Action<IList<T>> zurueckschreiben) : base(new List<T>(werte))
        {
            this.zurueckschreiben = zurueckschreiben;
        }

        protected override void SetItem(int index, T item) { base.SetItem(index, item); zurueckschreiben(this); }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); zurueckschreiben(this); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); zurueckschreiben(this); }
        protected override void ClearItems() { base.ClearItems(); zurueckschreiben(this); }
    }
}
