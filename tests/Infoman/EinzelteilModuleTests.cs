/*
 * Calls the data paths of the part display, part search and feature editor the way those modules
 * use them, each against a fresh InfomanInstallation whose DBAs are initialized from its INI. Code
 * entry is resolved to idents as plain numbers, Code39 text and EAN-13. A quantity part is read
 * with its key, its markdown is saved under a record lock, and its stock place is changed. A part
 * is loaded with its article, description, features and extra data through the search's cached DB
 * copies. Feature entries are created, listed, renamed, deleted, and read with a cancelled load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.NetInfoman.EinzelteilSuchen;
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
            // The INI text adds an EAN path and an EAN parts DBA entry, which the EAN lookups
            // below need.
            using (var inst = new InfomanInstallation("EANPFAD=.\n[DBA]\nEANTeileDBA=EANTEILE.DBA,20\n"))
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                var teil = new EANTEIL { eanlieferant = 4012345, eanartikel = 42 };
                Assert.True(EANTeileDBA.EANTeilEinzeigern(7, ref teil, out _));

                // as EintelteilAnzeigeViewModel.IdentnummernEingabe resolves the typed or scanned text
                Assert.Equal(4711, CodeEingabe.GetIdentFromString("4711", true).Ident);
                // Letters are read as Code39, and this text is expected to resolve to ident 28.
                var code39 = CodeEingabe.GetIdentFromString("bc", true);
                Assert.Equal(CodeType.Code39, code39.Type);
                Assert.Equal(28, code39.Ident);
                // A valid EAN that was linked to ident 7 above resolves to that ident.
                Assert.Equal(7, CodeEingabe.GetIdentFromString("4012345000429", true).Ident);
                // 4012345000436 has a correct check digit (sum 44 → 6), so it is recognized as
                // EAN-13, but no part is linked to it.
                var unbekannteEan = CodeEingabe.GetIdentFromString("4012345000436", true);
                Assert.Equal(CodeType.EAN13, unbekannteEan.Type);
                Assert.False(unbekannteEan.IdentFound);
                // A wrong check digit leaves the code without an ident.
                Assert.False(CodeEingabe.GetIdentFromString("4012345000420", true).IdentFound);
            }
        }

        [Fact]
        public void Einzelteilanzeige_MengenwareMitSchluessel_LagerortUndAbschlagWerdenGespeichert()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                // Key 5 is "Meter". Record 2 of MENGEN.DBA holds 12 of ident 9 under key 5, and
                // part 9 is flagged used and quantity goods, with amount 3, quantity record 2 and
                // ivk 250.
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
                // With ivk 250 and amount 3, the product 7.5 matches an IstVK of 2.5 per unit.
                Assert.Equal(7.5, et.IstVK * et.Menge);
                Assert.Equal(12, new Mengenware(Mengendb.LeseID(et.MengenwarenNummer), et.MengenwarenNummer).Menge);
                // The part's Mengenangabe has to lead to key 5 for "Meter" to be read.
                Assert.Equal("Meter", new Schluessel(SchluDBA.LeseSchluessel(et.Mengenangabe), et.Mengenangabe).Langtext);

                // as its SaveCommand writes the edited markdown (locked record) and a changed stock place
                et.Modabschlag = 15;
                // The record is read again under the lock and only modabschlag is replaced, so
                // other fields such as menge 3 survive, as checked below.
                using (var handle = db.Open())
                {
                    handle.LockEntry(9);
                    var satz = handle.ReadRecord(9);
                    // The edited value is taken from the base struct that the wrapper produces.
                    satz.modabschlag = et.GetGenericBaseObject().modabschlag;
                    handle.WriteRecord(9, satz);
                    handle.UnlockEntry(9);
                }
                // Teilezus is opened for the read-modify-write of the existing extra record and
                // closed in finally even if the write fails.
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
                // After CloseDBA, the extra record is read with a zero handle, the same way the
                // writes in the search test pass IntPtr.Zero.
                Assert.Equal("Regal 4", Teilezus.Read(IntPtr.Zero, 9).lagerort);
            }
        }

        [Fact]
        public void Einzelteilsuche_UeberGeklonteDBs_LaedtArtikelBezeichnungMerkmaleUndZusatz()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                // Features used below: product group 2 "Schuhe", supplier 4 "Adidas" and size 2
                // "XL".
                Mmlib.SchreibeMerkmal(MERKMALTYPE.WARENGRUPPE, 2, new MERKMAL { mmkurz = "SCH", mmtext = "Schuhe", used = 1 });
                Mmlib.SchreibeMerkmal(MERKMALTYPE.LIEFERANT, 4, new MERKMAL { mmkurz = "ADI", mmtext = "Adidas", used = 1 });
                Mmlib.SchreibeMerkmal(MERKMALTYPE.GROESSE, 2, new MERKMAL { mmkurz = "XL", mmtext = "Extra gross", used = 1 });
                // Slot 1 gets product group 2 and slot 7 gets supplier 4. Slot 4 stays 0, and its
                // entry in MerkmalListe is expected to be null.
                var merkmale = new int[BEZEICHNUNG.MAX_MERKMALE];
                merkmale[1] = 2;
                merkmale[7] = 4;
                // Description 3 is used by article 5, whose chain starts and ends at part 9. Part
                // 9 points to article 5, description 3 and size 2.
                Assert.True(Bezlib.WriteDatensatz(IntPtr.Zero, 3, new BEZEICHNUNGDATENSATZ { bd_b = new BEZEICHNUNG { merkmale = merkmale }, used_or_ende = 9 }));
                Assert.True(Artlib.WriteArtikel(IntPtr.Zero, 5, new ARTIKEL { used = 1, bezeichnung = 3, kettenanfang = 9, kettenende = 9 }));
                Assert.True(Teilezus.Write(IntPtr.Zero, 9, new ETZUSATZ { lagerort = "R12" }));
                Assert.True(EinzelteileDBA.WriteEinzelteil(9, new EINZELTEIL { flags = EINZELTEIL_FLAGS_Short.ET_BENUTZT, artikel = 5, bezeichnung = 3, groesse = 2 }));

                // the search's own copies of the DBs, and its loader over them (EinzelteilSucheViewModel.SearchCommand)
                var dbs = CacheDBCollection.Create(new CacheOptions { IsEnabled = true, MaxAge = TimeSpan.FromMinutes(1), MemoryLimitByte = 50000000 });
                var teil = new Einzelteil(dbs.Einzelteile.ReadRecord(9), 9);
                // The nested loader fills the part's linked objects. No customer is set, so Kunde
                // stays null.
                dbs.UseNestedDataLoader(loader => loader.LoadDate(teil));

                Assert.Equal("Schuhe", teil.Bezeichnung.Warengruppe.Langtext);
                Assert.Null(teil.Bezeichnung.MerkmalListe[4]);
                // The supplier is reached through article 5's own description 3, not through the
                // part's description.
                Assert.Equal("Adidas", teil.Artikel.Bezeichnung.Lieferant.Langtext);
                Assert.Equal(9, teil.Artikel.Kettenanfang);
                Assert.Equal("XL", teil.Groesse.Kurztext);
                Assert.Equal("R12", teil.Zusatz.Lagerort);
                Assert.Null(teil.Kunde);
            }
        }

        [Fact]
        public void Merkmaleditor_ListeZeigtBelegteEintraegeUnterIhrerNummer_UmbenennenUndLoeschen()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                // liste is the SAISON feature list, which Auflisten reads as number/text pairs of
                // used entries only.
                var liste = DBManagerBase.Current.Merkmale[MERKMALTYPE.SAISON];
                List<Tuple<int, string>> Auflisten() =>
                    liste.ReadComplete().Where(e => e.Value.IsUsed).Select(e => Tuple.Create(e.Key, e.Value.md_m.mmtext)).ToList();

                // new entries as MerkmalEditorViewModel.Save creates them (number -1; a zero handle is an error there)
                Assert.NotEqual(IntPtr.Zero, Mmlib.OeffneDatenbank(MERKMALTYPE.SAISON));
                // Both creation forms are tried: through the wrapper's base object with number -1,
                // and directly with a struct. MerkmalAnlegen returns the new entry's number.
                int sommer = Mmlib.MerkmalAnlegen(MERKMALTYPE.SAISON, new Merkmal(new MERKMAL { mmkurz = "S24", mmtext = "Sommer", used = 1 }, -1).GetGenericBaseObject());
                int winter = Mmlib.MerkmalAnlegen(MERKMALTYPE.SAISON, new MERKMAL { mmkurz = "W24", mmtext = "Winter", used = 1 });
                Mmlib.SchliesseDatenbank(MERKMALTYPE.SAISON);
                // The returned numbers are the keys the list shows, in the order the entries were
                // created.
                Assert.Equal(new[] { Tuple.Create(sommer, "Sommer"), Tuple.Create(winter, "Winter") }, Auflisten());

                // renaming an existing entry writes it through the list's handle
                using (var db = liste.Open())
                {
                    var satz = db.ReadRecord(winter);
                    // The wrapper keeps the existing record's fields, so only Langtext changes and
                    // mmkurz "W24" stays.
                    satz.md_m = new Merkmal(satz.md_m, winter) { Langtext = "Winter 2024/25" }.GetGenericBaseObject();
                    db.WriteRecord(winter, satz);
                }
                Assert.Equal("Winter 2024/25", Mmlib.LeseMerkmal(MERKMALTYPE.SAISON, winter).mmtext);

                // deleting (RemoveMerkmalCommand) takes it out of the list
                Mmlib.OeffneDatenbank(MERKMALTYPE.SAISON);
                Assert.True(Mmlib.MerkmalLoeschen(MERKMALTYPE.SAISON, sommer));
                Mmlib.SchliesseDatenbank(MERKMALTYPE.SAISON);
                // The list's cached entries are dropped so the deletion made through Mmlib shows
                // up in the next read.
                liste.ClearCache();
                Assert.Equal(new[] { Tuple.Create(winter, "Winter 2024/25") }, Auflisten());

                // the list stops reading when the load is cancelled
                int gelesen = 0;
                // The callback returns true for the first record (1 < 2) and false for the second,
                // so the read stops after two records.
                liste.ReadComplete((i, satz) => ++gelesen < 2);
                Assert.Equal(2, gelesen);
            }
        }
    }
}
