using System;
using System.Collections.Generic;
using System.Linq;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    /// <summary>
    /// The data paths of 003's part display, part search and feature editor, called as those modules call them.
    /// </summary>
    [Collection("Infoman")]
    public class EinzelteilModuleTests
    {
        [Fact]
        public void Codeeingabe_IdentCode39UndEAN_WerdenZurIdentAufgeloest()
        {
            using (var inst = new InfomanInstallation("EANPFAD=.\n[DBA]\nEANTeileDBA=EANTEILE.DBA,20\n"))
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                var teil = new EANTEIL { eanlieferant = 4012345, eanartikel = 42 };
                Assert.True(EANTeileDBA.EANTeilEinzeigern(7, ref teil, out _));

                // as EintelteilAnzeigeViewModel.IdentnummernEingabe resolves the typed or scanned text
                Assert.Equal(4711, CodeEingabe.GetIdentFromString("4711", true).Ident);
                var code39 = CodeEingabe.GetIdentFromString("bc", true);
                Assert.Equal(CodeType.Code39, code39.Type);
                Assert.Equal(28, code39.Ident);
                Assert.Equal(7, CodeEingabe.GetIdentFromString("4012345000429", true).Ident);
                var unbekannteEan = CodeEingabe.GetIdentFromString("4012345000436", true);
                Assert.Equal(CodeType.EAN13, unbekannteEan.Type);
                Assert.False(unbekannteEan.IdentFound);
                Assert.False(CodeEingabe.GetIdentFromString("4012345000420", true).IdentFound);
            }
        }

        [Fact]
        public void Einzelteilanzeige_MengenwareMitSchluessel_LagerortUndAbschlagWerdenGespeichert()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                Assert.True(SchluDBA.SchreibeSchluessel(5, new SCHLUESSEL { kurztext = "M", langtext = "Meter", used = 1 }));
                new FileDatenbank<MENGENWARE, DBAHEADER>(inst.Datei("MENGEN.DBA")).WriteRecord(2, new MENGENWARE { identnummer = 9, menge = 12, schluessel = 5 });
                Assert.True(EinzelteileDBA.WriteEinzelteil(9, new EINZELTEIL
                {
                    flags = EINZELTEIL_FLAGS_Short.ET_BENUTZT | EINZELTEIL_FLAGS_Short.ET_MENGENWARE, menge = 3, mengenware = 2, ivk = 250
                }));

                // as EintelteilAnzeigeViewModel.LadeEinzelteil reads the part and its quantity goods
                var db = DBManagerBase.Current.EinzelteilDB;
                var et = new Einzelteil(db.ReadRecord(9), 9);
                Assert.True(et.IsBenutzt && et.IsMengenware);
                Assert.Equal(7.5, et.IstVK * et.Menge);
                Assert.Equal(12, new Mengenware(Mengendb.LeseID(et.MengenwarenNummer), et.MengenwarenNummer).Menge);
                Assert.Equal("Meter", new Schluessel(SchluDBA.LeseSchluessel(et.Mengenangabe), et.Mengenangabe).Langtext);

                // as its SaveCommand writes the edited markdown (locked record) and a changed stock place
                et.Modabschlag = 15;
                using (var handle = db.Open())
                {
                    handle.LockEntry(9);
                    var satz = handle.ReadRecord(9);
                    satz.modabschlag = et.GetGenericBaseObject().modabschlag;
                    handle.WriteRecord(9, satz);
                    handle.UnlockEntry(9);
                }
                var zusatz = Teilezus.OpenDBA();
                try
                {
                    var alt = Teilezus.Read(zusatz, 9);
                    alt.lagerort = "Regal 4";
                    Assert.True(Teilezus.Write(zusatz, 9, alt));
                }
                finally
                {
                    Teilezus.CloseDBA();
                }

                Assert.Equal(15, EinzelteileDBA.LeseEinzelteil(9).modabschlag);
                Assert.Equal(3, EinzelteileDBA.LeseEinzelteil(9).menge);
                Assert.Equal("Regal 4", Teilezus.Read(IntPtr.Zero, 9).lagerort);
            }
        }

        [Fact]
        public void Einzelteilsuche_UeberGeklonteDBs_FindetTeileNachIhrenMerkmalen()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                Mmlib.SchreibeMerkmal(MERKMALTYPE.WARENGRUPPE, 2, new MERKMAL { mmkurz = "SCH", mmtext = "Schuhe", used = 1 });
                Mmlib.SchreibeMerkmal(MERKMALTYPE.MERKMAL5, 2, new MERKMAL { mmkurz = "LED", mmtext = "Leder", used = 1 });
                Mmlib.SchreibeMerkmal(MERKMALTYPE.LIEFERANT, 4, new MERKMAL { mmkurz = "ADI", mmtext = "Adidas", used = 1 });
                var merkmale = new int[BEZEICHNUNG.MAX_MERKMALE];
                merkmale[1] = 2;
                merkmale[4] = 2;
                merkmale[7] = 4;
                Assert.True(Bezlib.WriteDatensatz(IntPtr.Zero, 3, new BEZEICHNUNGDATENSATZ { bd_b = new BEZEICHNUNG { merkmale = merkmale } }));
                Assert.True(Artlib.WriteArtikel(IntPtr.Zero, 5, new ARTIKEL { used = 1, bezeichnung = 3 }));
                Assert.True(EinzelteileDBA.WriteEinzelteil(4, new EINZELTEIL { flags = EINZELTEIL_FLAGS_Short.ET_BENUTZT, artikel = 5, bezeichnung = 3 }));
                Assert.True(EinzelteileDBA.WriteEinzelteil(6, new EINZELTEIL { artikel = 5, bezeichnung = 3 }));

                // as CacheDBCollection.Create and UseNestedDataLoader prepare the search
                var cache = new CacheOptions { IsEnabled = true, MaxAge = TimeSpan.FromMinutes(1), MemoryLimitByte = 50000000 };
                var m = DBManagerBase.Current;
                var einzelteile = m.EinzelteilDB.Clone(cache, false);
                var offen = new List<IDisposable>();
                DBHandleBase<MERKMALDATENSATZ, DBAHEADER> Mm(DatenbankBase<MERKMALDATENSATZ, DBAHEADER> d)
                {
                    var h = d.Clone(cache, false).Open();
                    offen.Add(h);
                    return h;
                }
                var bezeichnungen = m.BezeichnungsDB.Clone(cache, false).Open();
                var artikel = m.ArtikelDB.Clone(cache, false).Open();
                var zusatz = m.TeileZusatzDB.Clone(cache, false).Open();
                var kunden = m.KundDB.Clone(cache, false).Open();
                offen.AddRange(new IDisposable[] { bezeichnungen, artikel, zusatz, kunden });
                var gefunden = new List<Einzelteil>();
                try
                {
                    var bezLoader = new BezeichnungNestedDataLoader(Mm(m.MmlibFarbe), Mm(m.MmlibHauptgruppe), Mm(m.MmlibLieferant),
                        Mm(m.MmlibMerkmal3), Mm(m.MmlibMerkmal4), Mm(m.MmlibMerkmal5), Mm(m.MmlibWarengruppe));
                    var loader = new EinzelteilNestedDataLoader(artikel, bezeichnungen, zusatz, kunden, Mm(m.MmlibArtikel), Mm(m.MmlibFiliale),
                        Mm(m.MmlibGroesse), Mm(m.MmlibSaison), Mm(m.MmlibVerkaufer), bezLoader, new ArtikelNestedDataLoader(bezeichnungen, bezLoader));

                    // as EinzelteilSucheViewModel.SearchCommand walks the part file
                    foreach (var entry in einzelteile)
                    {
                        if (!entry.Value.IsUsed)
                            continue;
                        var item = new Einzelteil(entry.Value, entry.Key);
                        loader.LoadDate(item);
                        gefunden.Add(item);
                    }
                }
                finally
                {
                    offen.ForEach(h => h.Dispose());
                }

                var teil = Assert.Single(gefunden);
                Assert.Equal(4, teil.Nummer);
                Assert.Equal("Schuhe", teil.Bezeichnung.Warengruppe.Langtext);
                Assert.Equal("Leder", teil.Bezeichnung.Merkmal5.Langtext);
                Assert.Equal("Adidas", teil.Artikel.Bezeichnung.Lieferant.Langtext);
            }
        }

        [Fact]
        public void Merkmaleditor_ListeZeigtBelegteEintraegeUnterIhrerNummer_UmbenennenUndLoeschen()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                var liste = DBManagerBase.Current.Merkmale[MERKMALTYPE.SAISON];
                List<Tuple<int, string>> Auflisten()
                {
                    // as MerkmalAuswahlViewModelBase.LoadItems: record index = number, blank short texts skipped
                    var ret = new List<Tuple<int, string>>();
                    liste.ReadComplete((i, satz) =>
                    {
                        if (!string.IsNullOrWhiteSpace(satz.md_m.mmkurz))
                            ret.Add(Tuple.Create(i, satz.md_m.mmtext));
                        return true;
                    });
                    return ret;
                }

                // new entries as MerkmalEditorViewModel.Save creates them (number -1; a zero handle is an error there)
                Assert.NotEqual(IntPtr.Zero, Mmlib.OeffneDatenbank(MERKMALTYPE.SAISON));
                int sommer = Mmlib.MerkmalAnlegen(MERKMALTYPE.SAISON, new Merkmal(new MERKMAL { mmkurz = "S24", mmtext = "Sommer", used = 1 }, -1).GetGenericBaseObject());
                int winter = Mmlib.MerkmalAnlegen(MERKMALTYPE.SAISON, new MERKMAL { mmkurz = "W24", mmtext = "Winter", used = 1 });
                Mmlib.SchliesseDatenbank(MERKMALTYPE.SAISON);
                Assert.Equal(new[] { Tuple.Create(sommer, "Sommer"), Tuple.Create(winter, "Winter") }, Auflisten());

                // renaming an existing entry writes it through the list's handle
                using (var db = liste.Open())
                {
                    var satz = db.ReadRecord(winter);
                    satz.md_m = new Merkmal(satz.md_m, winter) { Langtext = "Winter 2024/25" }.GetGenericBaseObject();
                    db.WriteRecord(winter, satz);
                }
                Assert.Equal("Winter 2024/25", Mmlib.LeseMerkmal(MERKMALTYPE.SAISON, winter).mmtext);

                // deleting (RemoveMerkmalCommand) takes it out of the list
                Mmlib.OeffneDatenbank(MERKMALTYPE.SAISON);
                Assert.True(Mmlib.MerkmalLoeschen(MERKMALTYPE.SAISON, sommer));
                Mmlib.SchliesseDatenbank(MERKMALTYPE.SAISON);
                liste.ClearCache();
                Assert.Equal(new[] { Tuple.Create(winter, "Winter 2024/25") }, Auflisten());

                // the list stops reading when the load is cancelled
                int gelesen = 0;
                liste.ReadComplete((i, satz) => ++gelesen < 2);
                Assert.Equal(2, gelesen);
            }
        }
    }
}
