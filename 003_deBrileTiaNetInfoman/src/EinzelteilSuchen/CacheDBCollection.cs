/*
 * Gives a search its own KUNDE, ARTIKEL, EINZELTEIL, BEZEICHNUNGDATENSATZ and ETZUSATZ databases,
 * plus twelve MERKMALDATENSATZ databases. Each one comes from calling Clone, with the caller's
 * CacheOptions, on the matching database of DBManagerBase.Current. Create fills every property
 * once. UseNestedDataLoader opens the databases, builds the Bezeichnung, Artikel and Einzelteil
 * loaders on the open handles, and passes the Einzelteil loader to a callback. RemoveAllData
 * clears each cache and drops every reference, so it has to be the last call: it leaves every
 * property null and any later call on the instance then fails.
 */
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using System;
using de.BrileTia.Infoman;

namespace de.BrileTia.NetInfoman.EinzelteilSuchen
{
  public class CacheDBCollection
  {
    /// <summary>
    /// Only Create builds instances, so every property is set before a caller can reach it.
    /// </summary>
    private CacheDBCollection() { }

    public DatenbankBase<ARTIKEL, DBAHEADER> ArtikelDBA { get; private set; }

    public DatenbankBase<BEZEICHNUNGDATENSATZ, DBAHEADER> BezeichnungsDBA { get; private set; }
    public DatenbankBase<EINZELTEIL, DBAHEADER> Einzelteile { get; private set; }
    public DatenbankBase<KUNDE, DBAHEADER> KundDBA { get; private set; }
    /// <summary>
    /// The twelve Mmlib properties share the MERKMALDATENSATZ record type; only the property name
    /// tells which database of DBManagerBase.Current each was cloned from.
    /// </summary>
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibArtikel { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibFarbe { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibFiliale { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibGroesse { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibHauptgruppe { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibLieferant { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibMerkmal3 { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibMerkmal4 { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibMerkmal5 { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibSaison { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibVerkaufer { get; private set; }
    public DatenbankBase<MERKMALDATENSATZ, DBAHEADER> MmlibWarengruppe { get; private set; }
    public DatenbankBase<ETZUSATZ, DBAHEADER> TeileZusatzDBA { get; private set; }

    /// <summary>
    /// Every database is cloned with the same cacheOptions and false as second argument. Five
    /// properties are named differently from their sources (BezeichnungsDB, ArtikelDB,
    /// TeileZusatzDB, KundDB, EinzelteilDB), and Einzelteile goes through CreateETDB for its extra
    /// enumerator setting.
    /// </summary>
    public static CacheDBCollection Create(CacheOptions cacheOptions)
    {
      return new CacheDBCollection
      {
        Einzelteile = CreateETDB(cacheOptions),
        MmlibFarbe = DBManagerBase.Current.MmlibFarbe.Clone(cacheOptions, false),
        MmlibHauptgruppe = DBManagerBase.Current.MmlibHauptgruppe.Clone(cacheOptions, false),
        MmlibLieferant = DBManagerBase.Current.MmlibLieferant.Clone(cacheOptions, false),
        MmlibMerkmal3 = DBManagerBase.Current.MmlibMerkmal3.Clone(cacheOptions, false),
        MmlibMerkmal4 = DBManagerBase.Current.MmlibMerkmal4.Clone(cacheOptions, false),
        MmlibMerkmal5 = DBManagerBase.Current.MmlibMerkmal5.Clone(cacheOptions, false),
        MmlibArtikel = DBManagerBase.Current.MmlibArtikel.Clone(cacheOptions, false),
        MmlibFiliale = DBManagerBase.Current.MmlibFiliale.Clone(cacheOptions, false),
        MmlibGroesse = DBManagerBase.Current.MmlibGroesse.Clone(cacheOptions, false),
        MmlibSaison = DBManagerBase.Current.MmlibSaison.Clone(cacheOptions, false),
        MmlibVerkaufer = DBManagerBase.Current.MmlibVerkaufer.Clone(cacheOptions, false),
        MmlibWarengruppe = DBManagerBase.Current.MmlibWarengruppe.Clone(cacheOptions, false),
        BezeichnungsDBA = DBManagerBase.Current.BezeichnungsDB.Clone(cacheOptions, false),
        ArtikelDBA = DBManagerBase.Current.ArtikelDB.Clone(cacheOptions, false),
        TeileZusatzDBA = DBManagerBase.Current.TeileZusatzDB.Clone(cacheOptions, false),
        KundDBA = DBManagerBase.Current.KundDB.Clone(cacheOptions, false)
      };
    }

    /// <summary>
    /// Each database has ClearCache called before its reference is set to null. A second call
    /// throws NullReferenceException, because the first leaves every property null.
    /// </summary>
    public void RemoveAllData()
    {
      ArtikelDBA.ClearCache();
      ArtikelDBA = null;
      BezeichnungsDBA.ClearCache();
      BezeichnungsDBA = null;
      Einzelteile.ClearCache();
      Einzelteile = null;
      KundDBA.ClearCache();
      KundDBA = null;
      MmlibArtikel.ClearCache();
      MmlibArtikel = null;
      MmlibFarbe.ClearCache();
      MmlibFarbe = null;
      MmlibFiliale.ClearCache();
      MmlibFiliale = null;
      MmlibGroesse.ClearCache();
      MmlibGroesse = null;
      MmlibHauptgruppe.ClearCache();
      MmlibHauptgruppe = null;
      MmlibLieferant.ClearCache();
      MmlibLieferant = null;
      MmlibMerkmal3.ClearCache();
      MmlibMerkmal3 = null;
      MmlibMerkmal4.ClearCache();
      MmlibMerkmal4 = null;
      MmlibMerkmal5.ClearCache();
      MmlibMerkmal5 = null;
      MmlibSaison.ClearCache();
      MmlibSaison = null;
      MmlibVerkaufer.ClearCache();
      MmlibVerkaufer = null;
      MmlibWarengruppe.ClearCache();
      MmlibWarengruppe = null;
      TeileZusatzDBA.ClearCache();
      TeileZusatzDBA = null;
      // With all seventeen references dropped, a forced collection reclaims now whatever of the
      // cleared caches nothing else still references, instead of waiting for the next automatic
      // collection.
      GC.Collect();
    }

    /// <summary>
    /// Opens sixteen of the databases (Einzelteile is not opened here) and stacks the loaders:
    /// BezeichnungNestedDataLoader feeds ArtikelNestedDataLoader, and both feed
    /// EinzelteilNestedDataLoader, which action receives. The loader and every handle are disposed
    /// when action returns or throws, so action must not keep the loader for later use.
    /// </summary>
    public void UseNestedDataLoader(Action<EinzelteilNestedDataLoader> action)
    {
      // Stacked using statements dispose in reverse order: the three loaders go first, then the
      // handles, so no loader outlives the handles it was given.
      using (var farbe = MmlibFarbe.Open())
      using (var hauptgruppe = MmlibHauptgruppe.Open())
      using (var lieferant = MmlibLieferant.Open())
      using (var merkmal3 = MmlibMerkmal3.Open())
      using (var merkmal4 = MmlibMerkmal4.Open())
      using (var merkmal5 = MmlibMerkmal5.Open())
      using (var warengruppe = MmlibWarengruppe.Open())
      using (var mmArtikel = MmlibArtikel.Open())
      using (var mmFiliale = MmlibFiliale.Open())
      using (var mmGroesse = MmlibGroesse.Open())
      using (var mmSaison = MmlibSaison.Open())
      using (var mmVerkaufer = MmlibVerkaufer.Open())
      using (var bezeichnungsdb = BezeichnungsDBA.Open())
      using (var artiklDb = ArtikelDBA.Open())
      using (var artiklZusatzDB = TeileZusatzDBA.Open())

      using (var KdDb = KundDBA.Open())
      using (var bezeichungsDataLoader = new BezeichnungNestedDataLoader(farbe, hauptgruppe, lieferant, merkmal3, merkmal4,
        merkmal5, warengruppe))
      using (var artikelDataLoader = new ArtikelNestedDataLoader(bezeichnungsdb, bezeichungsDataLoader))
      using (var dataLoader = new EinzelteilNestedDataLoader(artiklDb, bezeichnungsdb, artiklZusatzDB, KdDb, mmArtikel,
        mmFiliale, mmGroesse, mmSaison, mmVerkaufer, bezeichungsDataLoader, artikelDataLoader))
      {
        // A null action throws NullReferenceException only here, after every handle is open; the
        // using blocks still dispose them all.
        action.Invoke(dataLoader);
      }
    }

    /// <summary>
    /// The enumerator flag is switched off only when the clone is a FileDatenbank; any other
    /// DatenbankBase is returned as Clone produced it.
    /// </summary>
    private static DatenbankBase<EINZELTEIL, DBAHEADER> CreateETDB(CacheOptions cacheOptions)
    {
      var db = DBManagerBase.Current.EinzelteilDB.Clone(cacheOptions, false);
      if (db is FileDatenbank<EINZELTEIL, DBAHEADER> fdb)
        fdb.UseFileDBEnumerator = false;
      return db;
    }
  }
}
