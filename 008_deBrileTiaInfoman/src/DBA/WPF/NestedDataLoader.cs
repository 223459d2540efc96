/*
 * Fills the nested references of wrapper objects from open database handles. A single part gets
 * its article, designation, extra data, customer and feature entries, an article gets its
 * designation, and a designation gets its feature list entries. The loaders chain: the part loader
 * calls the article loader, which calls the designation loader, and all three can share one
 * designation handle and one designation loader. UseFromCurrentDBManager opens every handle, gives
 * them to the part loader for the length of the action and closes them when that loader is
 * disposed. A record number that fails the range check leaves the reference null, except for the
 * extra data.
 */
using System;
using System.Collections.Generic;

namespace de.BrileTia.Infoman.DBA.WPF
{
    /// <summary>
    /// Reads the records a wrapper refers to through open database handles; numbers of 0 or out of
    /// range leave the reference empty. The handles belong to the caller.
    /// </summary>
    public abstract class NestedDataLoaderBase : INestedDataLoader
    {
        /// <summary>
        /// Fills the references of the given item and returns the same object. Each concrete loader
        /// casts the item to its own wrapper type, so an item of another type throws
        /// InvalidCastException.
        /// </summary>
        public abstract IInfomanStructWrapper LoadData(IInfomanStructWrapper item);

        /// <summary>
        /// Empty here, so only the part loader closes anything on dispose.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Record numbers count from 1, so the valid range is 1 to MaxSize inclusive. With a
        /// MaxSize of 500, number 500 is read, but 0 or 501 returns false and leaves the record at
        /// its default. A null handle, meaning a database that was not opened, also returns false.
        /// </summary>
        protected static bool TryRead<T>(DBHandleBase<T, DBAHEADER> handle, int nummer, out T record) where T : struct
        {
            record = default;
            if (handle == null || nummer <= 0 || nummer > handle.MaxSize)
                return false;
            record = handle.ReadRecord(nummer);
            return true;
        }

        /// <summary>
        /// Wraps the md_m part of the record together with its number, or returns null when TryRead
        /// fails.
        /// </summary>
        protected static Merkmal ReadMerkmal(DBHandleBase<MERKMALDATENSATZ, DBAHEADER> handle, int nummer)
            => TryRead(handle, nummer, out var m) ? new Merkmal(m.md_m, nummer) : null;
    }

    /// <summary>
    /// Fills <see cref="Bezeichnung.MerkmalListe"/>: position p of the designation is feature list p + 1
    /// (<see cref="MERKMALTYPE"/>; position 6, the size, comes with the part).
    /// </summary>
    public class BezeichnungNestedDataLoader : NestedDataLoaderBase
    {
        /// <summary>
        /// Indexed by position in the designation's Merkmale array. Slot 6 is null, so TryRead
        /// always fails there and entry 6 of the list stays null.
        /// </summary>
        private readonly DBHandleBase<MERKMALDATENSATZ, DBAHEADER>[] listen;

        public BezeichnungNestedDataLoader(DBHandleBase<MERKMALDATENSATZ, DBAHEADER> farbe, DBHandleBase<MERKMALDATENSATZ, DBAHEADER> hauptgruppe,
            DBHandleBase<MERKMALDATENSATZ, DBAHEADER> lieferant, DBHandleBase<MERKMALDATENSATZ, DBAHEADER> merkmal3, DBHandleBase<MERKMALDATENSATZ, DBAHEADER> merkmal4,
            DBHandleBase<MERKMALDATENSATZ, DBAHEADER> merkmal5, DBHandleBase<MERKMALDATENSATZ, DBAHEADER> warengruppe)
        {
            // This array order, not the constructor's parameter order, maps positions to lists: 0
            // main group, 1 goods group, 2 to 4 features 3 to 5, 5 colour, 6 none, 7 supplier.
            listen = new[] { hauptgruppe, warengruppe, merkmal3, merkmal4, merkmal5, farbe, null, lieferant };
        }

        public override IInfomanStructWrapper LoadData(IInfomanStructWrapper item)
        {
            var bez = (Bezeichnung)item;
            // A null number array is treated as empty, so the list becomes all nulls instead of
            // throwing.
            var merkmale = bez.Merkmale ?? new int[0];
            // The list always has 8 entries. For Merkmale {4, 0, 12}, entry 0 is record 4 of the
            // main group, entry 1 stays null because its number is 0, entry 2 is record 12 of
            // feature 3, and entries 3 to 7 stay null. Numbers beyond the eighth are ignored.
            var liste = new Merkmal[listen.Length];
            for (int p = 0; p < liste.Length && p < merkmale.Length; p++)
                liste[p] = ReadMerkmal(listen[p], merkmale[p]);
            bez.MerkmalListe = liste;
            return bez;
        }
    }

    /// <summary>
    /// Fills <see cref="Artikel.Bezeichnung"/> of an article.
    /// </summary>
    public class ArtikelNestedDataLoader : NestedDataLoaderBase
    {
        private readonly DBHandleBase<BEZEICHNUNGDATENSATZ, DBAHEADER> bezeichnungen;
        private readonly BezeichnungNestedDataLoader bezeichnungLoader;

        public ArtikelNestedDataLoader(DBHandleBase<BEZEICHNUNGDATENSATZ, DBAHEADER> bezeichnungen, BezeichnungNestedDataLoader bezeichnungLoader)
        {
            this.bezeichnungen = bezeichnungen;
            this.bezeichnungLoader = bezeichnungLoader;
        }

        public override IInfomanStructWrapper LoadData(IInfomanStructWrapper item)
        {
            var artikel = (Artikel)item;
            // Overwrites any earlier designation, with null when the number is out of range.
            artikel.Bezeichnung = TryRead(bezeichnungen, artikel.BezeichnungNummer, out var b) ? new Bezeichnung(b, artikel.BezeichnungNummer) : null;
            // Features are loaded only for a designation that was found. Without a designation
            // loader, MerkmalListe stays unset.
            if (artikel.Bezeichnung != null)
                bezeichnungLoader?.LoadData(artikel.Bezeichnung);
            return artikel;
        }
    }

    /// <summary>
    /// Fills the article, designation, extra data, customer and features of a single part.
    /// </summary>
    public class EinzelteilNestedDataLoader : NestedDataLoaderBase
    {
        private readonly DBHandleBase<ARTIKEL, DBAHEADER> artikel;
        private readonly DBHandleBase<BEZEICHNUNGDATENSATZ, DBAHEADER> bezeichnungen;
        private readonly DBHandleBase<ETZUSATZ, DBAHEADER> zusatz;
        private readonly DBHandleBase<KUNDE, DBAHEADER> kunden;
        private readonly DBHandleBase<MERKMALDATENSATZ, DBAHEADER> mmArtikel, mmFiliale, mmGroesse, mmSaison, mmVerkaeufer;
        private readonly BezeichnungNestedDataLoader bezeichnungLoader;
        private readonly ArtikelNestedDataLoader artikelLoader;
        /// <summary>
        /// The handles this loader owns. Only UseFromCurrentDBManager fills it, so handles passed
        /// to the constructor are not closed by Dispose.
        /// </summary>
        private readonly List<IDisposable> eigene = new List<IDisposable>();

        public EinzelteilNestedDataLoader(DBHandleBase<ARTIKEL, DBAHEADER> artikel, DBHandleBase<BEZEICHNUNGDATENSATZ, DBAHEADER> bezeichnungen,
            DBHandleBase<ETZUSATZ, DBAHEADER> zusatz, DBHandleBase<KUNDE, DBAHEADER> kunden, DBHandleBase<MERKMALDATENSATZ, DBAHEADER> mmArtikel,
            DBHandleBase<MERKMALDATENSATZ, DBAHEADER> mmFiliale, DBHandleBase<MERKMALDATENSATZ, DBAHEADER> mmGroesse, DBHandleBase<MERKMALDATENSATZ, DBAHEADER> mmSaison,
            DBHandleBase<MERKMALDATENSATZ, DBAHEADER> mmVerkaeufer, BezeichnungNestedDataLoader bezeichnungLoader, ArtikelNestedDataLoader artikelLoader)
        {
            this.artikel = artikel;
            this.bezeichnungen = bezeichnungen;
            this.zusatz = zusatz;
            this.kunden = kunden;
            this.mmArtikel = mmArtikel;
            this.mmFiliale = mmFiliale;
            this.mmGroesse = mmGroesse;
            this.mmSaison = mmSaison;
            this.mmVerkaeufer = mmVerkaeufer;
            this.bezeichnungLoader = bezeichnungLoader;
            this.artikelLoader = artikelLoader;
        }

        public override IInfomanStructWrapper LoadData(IInfomanStructWrapper item) => LoadDate((Einzelteil)item);

        /// <summary>
        /// Fills the references of <paramref name="et"/>.
        /// </summary>
        public Einzelteil LoadDate(Einzelteil et)
        {
            // The underlying struct, whose fields hold the record numbers of the referenced data.
            var e = et.GetGenericBaseObject();
            et.Artikel = TryRead(artikel, e.artikel, out var a) ? new Artikel(a, e.artikel) : null;
            if (et.Artikel != null)
                artikelLoader?.LoadData(et.Artikel);
            // The part's own designation number takes precedence. When it is 0 or out of range,
            // the article's designation object is used, and the part and the article then share
            // that object.
            et.Bezeichnung = TryRead(bezeichnungen, e.bezeichnung, out var b) ? new Bezeichnung(b, e.bezeichnung) : et.Artikel?.Bezeichnung;
            // Skips a second load when the designation came from the article and the article
            // loader has already filled its features.
            if (et.Bezeichnung != null && et.Bezeichnung.MerkmalListe == null)
                bezeichnungLoader?.LoadData(et.Bezeichnung);
            // Keyed by the part's own number rather than a field of e. This reference is never
            // null: an empty EinzelteilZusatz is used when there is no record.
            et.Zusatz = TryRead(zusatz, et.Nummer, out var z) ? new EinzelteilZusatz(z, et.Nummer) : new EinzelteilZusatz();
            et.Kunde = TryRead(kunden, e.knr, out var k) ? new Kunde(k, e.knr) : null;
            // The article number also indexes the article feature list.
            et.ArtikelMerkmal = ReadMerkmal(mmArtikel, e.artikel);
            et.Filiale = ReadMerkmal(mmFiliale, e.filiale);
            et.Groesse = ReadMerkmal(mmGroesse, e.groesse);
            et.Saison = ReadMerkmal(mmSaison, e.saison);
            et.Verkaeufer = ReadMerkmal(mmVerkaeufer, e.verkaeufer);
            return et;
        }

        public override void Dispose()
        {
            // Closes the handles in the reverse order of opening.
            for (int i = eigene.Count - 1; i >= 0; i--)
                eigene[i].Dispose();
            eigene.Clear();
        }

        /// <summary>
        /// Opens the databases of <see cref="DBManagerBase.Current"/> (clones with <paramref name="cacheOptions"/>
        /// when <paramref name="cloneDbs"/>), runs <paramref name="action"/> with a loader over them and closes them again.
        /// </summary>
        public static void UseFromCurrentDBManager(Action<EinzelteilNestedDataLoader> action, CacheOptions cacheOptions, bool cloneDbs)
        {
            var m = DBManagerBase.Current;
            var eigene = new List<IDisposable>();
            // Records every opened handle in eigene so it can be closed later. A database that is
            // not set gives a null handle, which TryRead treats as having no records.
            DBHandleBase<T, DBAHEADER> Open<T>(DatenbankBase<T, DBAHEADER> db) where T : struct
            {
                if (db == null)
                    return null;
                var handle = db.GetCloneOrOriginal(cloneDbs, false, cacheOptions).Open();
                eigene.Add(handle);
                return handle;
            }

            var bezLoader = new BezeichnungNestedDataLoader(Open(m.MmlibFarbe), Open(m.MmlibHauptgruppe), Open(m.MmlibLieferant),
                Open(m.MmlibMerkmal3), Open(m.MmlibMerkmal4), Open(m.MmlibMerkmal5), Open(m.MmlibWarengruppe));
            // Opened once and passed to both the article loader and the part loader, so it is also
            // closed only once.
            var bezeichnungen = Open(m.BezeichnungsDB);
            var artLoader = new ArtikelNestedDataLoader(bezeichnungen, bezLoader);
            using (var loader = new EinzelteilNestedDataLoader(Open(m.ArtikelDB), bezeichnungen, Open(m.TeileZusatzDB), Open(m.KundDB),
                Open(m.MmlibArtikel), Open(m.MmlibFiliale), Open(m.MmlibGroesse), Open(m.MmlibSaison), Open(m.MmlibVerkaufer), bezLoader, artLoader))
            {
                // Hands over the handles before the action runs, because the loader's Dispose
                // closes only what is in its own list. This includes the handles held by the
                // designation loader.
                loader.eigene.AddRange(eigene);
                action(loader);
            }
        }
    }
}
