/*
 * Checks several Infoman DBA wrappers against files in a temporary installation. Quantity keys are
 * read from 1 to MAX_SCHLUESSEL, and reading beyond that throws. Quantity goods and serial numbers
 * are read by record and by ident. Repairs, one file each, are enumerated, linked to a claim,
 * changed and deleted. FileDatenbank writes a block, searches it and reads while another stream
 * holds the file. Textdefs formats numbers, and FindInfomanDirectory is called with a flag that
 * needs no file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.Infoman.IMTextDefs;
using de.BrileTia.Infoman.KassenDB;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class InfomanDataJobTests
    {
        [Fact]
        public void Mengenschluessel_WrittenFromTheEditorWrapper_AreReadBackAndEndAt99()
        {
            using (var inst = new InfomanInstallation())
            {
                SchluDBA.Init(inst.Datei("MENGSCHL.DBA"));
                var stueck = new Schluessel(new SCHLUESSEL(), 5) { Kurztext = "STCK", Langtext = "Stueck" };
                // Used is derived from a non-blank Kurztext, as the editor does.
                stueck.Used = !string.IsNullOrWhiteSpace(stueck.Kurztext);
                Assert.True(SchluDBA.SchreibeSchluessel(stueck.Nummer, stueck.GetGenericBaseObject()));

                // as MengenschluesselBearbeitenViewModel loads them
                var handle = SchluDBA.OeffneDatenbank();
                var geladen = new List<Schluessel>();
                try
                {
                    // Keys are numbered from 1 up to and including MAX_SCHLUESSEL, and the next
                    // number throws ReadRecordException.
                    for (int i = 1; i <= SchluDBA.MAX_SCHLUESSEL; i++)
                        geladen.Add(new Schluessel(SchluDBA.Read(handle, i), i));
                    Assert.Throws<ReadRecordException>(() => SchluDBA.Read(handle, SchluDBA.MAX_SCHLUESSEL + 1));
                }
                finally
                {
                    // The handle opened above is released in finally, even if a read or an
                    // assertion throws.
                    SchluDBA.SchliesseDatenbank();
                }
                // In the fresh file only key 5 is used, so Single finds exactly that one.
                var gelesen = geladen.Single(s => s.Used);
                Assert.Equal(5, gelesen.Nummer);
                Assert.Equal("STCK", gelesen.Kurztext);
                Assert.Equal("Stueck", SchluDBA.LeseSchluessel(5).langtext);

                Mengendb.InitDBA(inst.Datei("MENGEN.DBA"));
                // Record 3 is written directly through FileDatenbank and read back by Mengendb.
                // Record 4 was never written, so reading it throws.
                new FileDatenbank<MENGENWARE, DBAHEADER>(inst.Datei("MENGEN.DBA")).WriteRecord(3, new MENGENWARE { identnummer = 77, menge = 250, schluessel = 5 });
                Assert.Equal(250, Mengendb.LeseID(3).menge);
                Assert.Throws<ReadRecordException>(() => Mengendb.LeseID(4));
            }
        }

        [Fact]
        public void Seriennummern_AreFoundByIdent()
        {
            using (var inst = new InfomanInstallation())
            {
                SernumDBA.Init(50, inst.Datei("SERIENNUMMERN.DBA"), inst.Datei("SORT.DBA"));
                var db = new FileDatenbank<SERIENNUM, DBAHEADER>(inst.Datei("SERIENNUMMERN.DBA"));
                db.WriteRecord(1, new SERIENNUM { identnummer = 815, seriennummer = "SN-2" });
                db.WriteRecord(2, new SERIENNUM { identnummer = 4711, seriennummer = "SN-3" });

                // LeseSeriennummer looks up by ident, not by record number. 4711 is found in
                // record 2, and 1 is no stored ident, so it throws.
                var sn = new Seriennummer(SernumDBA.LeseSeriennummer(4711), 4711);
                Assert.Equal("SN-3", sn.Sernummer);
                Assert.Equal("SN-2", SernumDBA.LeseSeriennummer(815).seriennummer);
                Assert.Throws<ReadRecordException>(() => SernumDBA.LeseSeriennummer(1));
                SernumDBA.SchliesseDatenbank();
            }
        }

        [Fact]
        public void Reparaturen_OneFilePerRepair_AreListedChangedHandedToAClaimAndDeleted()
        {
            using (var inst = new InfomanInstallation())
            {
                ReparaturDBA.Init(3, inst.Datei("REPARATUR"));
                // Numbering starts at 1 and increases with each new repair.
                int eins = ReparaturDBA.WriteNew(new REPARATUR { sName = "Maier", iStatus = REPARATUR_STATUS.OFFEN });
                int zwei = ReparaturDBA.WriteNew(new REPARATUR { sName = "Huber", iLieferReklaFiliale = 7 });
                Assert.Equal(new[] { 1, 2 }, new[] { eins, zwei });

                // as ReparaturenAnzeigenAuswahlViewModel lists them
                var namen = new List<string>();
                // FindFirst returns a search handle and the first repair's file ID. Each ID is
                // opened, read and closed on its own, FindNext moves gid on, and the loop ends on
                // a zero handle or a blank ID.
                var handle = ReparaturDBA.FindFirst(out string gid);
                try
                {
                    while (handle != IntPtr.Zero && !string.IsNullOrWhiteSpace(gid))
                    {
                        var h2 = ReparaturDBA.Open(gid);
                        try { namen.Add(ReparaturDBA.ReadREPARATUR(h2).sName); }
                        finally { ReparaturDBA.Close(h2); }
                        ReparaturDBA.FindNext(handle, ref gid);
                    }
                }
                finally
                {
                    ReparaturDBA.FindClose(handle);
                }
                Assert.Equal(new[] { "Maier", "Huber" }, namen);

                // handed over to supplier claim 1 of branch 3 (the claim's side: LieferantenReklamationModuleTests)
                Assert.True(ReparaturDBA.PutReklaLink(eins, 3, 0, 1));
                // After the link, the wrapper reports the repair as handed to a supplier claim.
                var rep = new de.BrileTia.Infoman.KassenDB.WPF.Reparatur(ReadRepair(eins));
                Assert.True(rep.IstAnLieferantenReklauebergeben);
                rep.ReparaturStatus = REPARATUR_STATUS.REP_ST_BEAUFTRAGT;
                // WriteExisting overwrites the repair with the status changed in the wrapper.
                Assert.True(ReparaturDBA.WriteExisting(rep.Reparaturnummer, rep.GetGenericBaseObject()));
                Assert.Equal(REPARATUR_STATUS.REP_ST_BEAUFTRAGT, ReadRepair(eins).iStatus);

                Assert.True(ReparaturDBA.Delete(zwei));
                // A deleted repair cannot be deleted again or overwritten.
                Assert.False(ReparaturDBA.Delete(zwei));
                Assert.False(ReparaturDBA.WriteExisting(zwei, new REPARATUR()));
            }
        }

        [Fact]
        public void FileDatenbank_WritesAQueryAsBlock_SearchesAllEntries_ReadsAFileOthersHoldWithoutWriteShare()
        {
            using (var inst = new InfomanInstallation())
            {
                var db = FileDatenbank<MENGENWARE, DBAHEADER>.CreateDB(inst.Datei("MENGEN.DBA"), 5);
                // The block starts at record 1, so records 1 to 3 get menge 10, 20 and 30 with
                // identnummer 1, 2 and 3.
                db.WriteBlock(1, new[] { 10, 20, 30 }.Select(m => new MENGENWARE { identnummer = m / 10, menge = m }));

                // SucheEintrag yields the record number and record of the first match, or null
                // when nothing matches.
                Assert.Equal(3, db.SucheEintrag((i, m) => m.menge == 30)?.Item1);

                // The open stream allows only other readers, so ReadRecord passes only if it opens
                // the file without write access.
                using (new FileStream(inst.Datei("MENGEN.DBA"), FileMode.Open, FileAccess.Read, FileShare.Read))
                    Assert.Equal(20, db.ReadRecord(2).menge);
            }
        }

        private static REPARATUR ReadRepair(int nummer)
        {
            // Repair files are named "R" plus the eight-digit number, e.g. 1 → "R00000001".
            var h = ReparaturDBA.Open($"R{nummer:D8}");
            try { return ReparaturDBA.ReadREPARATUR(h); }
            finally { ReparaturDBA.Close(h); }
        }

        [Fact]
        public void Textdefs_FormatsAmountsWithDecimalsAndThousandsSeparator()
        {
            // The value is in hundredths: 123456 with 2 decimals gives 1234,56, and the flag 1
            // adds '.' as thousands separator.
            Assert.Equal("1.234,56", Textdefs.ZahlToString(123456, 2, 1));
            Assert.Equal("1234,56", Textdefs.ZahlToString(123456, 2, 0));
            // Small negative amounts keep a leading zero: -5 → -0,05.
            Assert.Equal("-0,05", Textdefs.ZahlToString(-5, 2, 1));
            Assert.Equal("1.234.567", Textdefs.ZahlToString(1234567, 0, 1));
            Assert.Equal("12.345", Textdefs.StringToThreeDigitPointString("12345"));
            // A string that is not all digits is returned unchanged here.
            Assert.Equal("R-12345", Textdefs.StringToThreeDigitPointString("R-12345"));
        }

        [Fact]
        public void FindInfomanDirectory_AFlagWithoutFileNameAsksForNoFile()
        {
            Assert.NotNull(InfomanToolBox.FindInfomanDirectory(InfomanRequiredFiles.AnyNonInfomanDll, InfomanSearchOptions.None));
        }
    }
}
