/*
 * Builds a throwaway installation folder holding an INI that names every DBA file, plus a customer
 * file of fixed size, and checks how the layer starts from it. The first test reads the INI with
 * InitConfig.GenerateFromInfomanIni and then starts the databases with InitializeDBAs. It checks
 * that the relay DBs of the resulting NativeDBManager and the static wrappers such as Mmlib read
 * each other's writes. The second test appends a till section to the same INI and reads it with
 * GenerateFromInfocashIni. Tests in the "Infoman" collection share static managers, so they run
 * one at a time, and each disposes its folder.
 */
using System;
using System.IO;
using System.Linq;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    /// <summary>
    /// The static wrappers and the native engine hold process-wide state: all Infoman tests run one after another.
    /// </summary>
    [CollectionDefinition("Infoman", DisableParallelization = true)]
    public class InfomanCollection
    {
    }

    /// <summary>
    /// A fresh folder per test with an infomann.ini naming a DBA file for every key the layer reads.
    /// </summary>
    internal sealed class InfomanInstallation : IDisposable
    {
        /// <summary>
        /// The extra text is appended after the [Datenbanken] section, so a caller can add whole
        /// new sections such as [Kasse] or [NetInfoman].
        /// </summary>
        public InfomanInstallation(string extra = "")
        {
            // A "N"-formatted Guid has 32 hex digits and no hyphens, so every installation gets
            // its own empty folder and no test sees another's files.
            Ordner = Path.Combine(Path.GetTempPath(), "infoman-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Ordner);
            IniFile = Path.Combine(Ordner, "infomann.ini");
            // File names are relative, and the number after a comma is read as the list size:
            // "ARTIKEL.DBA,20" comes back as the path inside Ordner with Size 20.
            File.WriteAllText(IniFile,
                "[Allgemein]\nFilialID=3\n" +
                "[DBA]\nArtDBA=ARTIKEL.DBA,20\nBezDBA=BEZ.DBA,20\nEinzelteileDBA=EINZELT.DBA,20\nWerteDBA=FILWERTE.DBA\nKALKDBA=KALKULAT.DBA\n" +
                "KundDBA=KUNDEN.DBA\nKundgruppeDBA=KUNDENGRUPPEN.DBA\nLieferA=LIEFADRE.DBA\nLieferR=LIEFREKLA\nMengenDBA=MENGEN.DBA\n" +
                "PaketeDBA=PAKETDIENST.DBA\nBestellA=BESTADR.DBA\nBestellR=REKLAADR.DBA\nBestellV=VERTADR.DBA\nReparaturDBA=REPARATUR\n" +
                "SchluesselDBA=MENGSCHL.DBA\nSernumDBA=SERIENNUMMERN.DBA,50\nTEILEZUSDBA=TEILEZUS.DBA,20\n" +
                "MMlibFarbeDBA=FARBE.DBA,30\nMMlibGrDBA=GROESSE.DBA,30\nHauptGrDBA=HAUPTGR.DBA,30\nPersDBA=PERS.DBA\n" +
                "MMlibArtikelDBA=MMART.DBA,30\nMMlibWarengruppeDBA=WARENGR.DBA,30\nMMlibMerkmal3DBA=MM3.DBA,30\nMMlibMerkmal4DBA=MM4.DBA,30\n" +
                "MMlibMerkmal5DBA=MM5.DBA,30\nMMlibLieferantDBA=LIEF.DBA,30\nFilialwerteDBA=FILIALEN.DBA\nMMlibSaisonDBA=SAISON.DBA,30\n" +
                "[Datenbanken]\nDBAAUSWA=AUSWAHL.DBA\nDBAFILIALEN=FIADR600.DBA\nTEMPPATH=.\n" + extra);
            // The customer file must exist before the layer starts (Kunddba.Init).
            File.WriteAllBytes(Path.Combine(Ordner, "KUNDEN.DBA"), new byte[DBAHEADER.Size + KUNDE.Size * 11]);
        }

        public string Ordner { get; }

        public string IniFile { get; }

        /// <summary>
        /// Builds a path the same way the layer resolves relative INI names, so tests can compare
        /// paths directly.
        /// </summary>
        public string Datei(string name) => Path.Combine(Ordner, name);

        public void Dispose()
        {
            // Only IOException is swallowed, so a file still held open does not fail the test; any
            // other exception from Delete propagates.
            try { Directory.Delete(Ordner, true); } catch (IOException) { }
        }
    }

    [Collection("Infoman")]
    public class InfomanStartTests
    {
        [Fact]
        public void InitConfig_FromIni_StartsRelayDBsOverTheNativeEngine()
        {
            using (var inst = new InfomanInstallation())
            {
                // Reading the Infoman INI alone leaves the till settings and the local INI null,
                // as the asserts below check.
                var conf = InitConfig.GenerateFromInfomanIni(inst.IniFile);
                Assert.Equal(3, conf.InfomanDBAInfo.FilialID);
                Assert.Equal(inst.Datei("ARTIKEL.DBA"), conf.InfomanDBAInfo.Artdba.FileName);
                Assert.Equal(20, conf.InfomanDBAInfo.Artdba.Size);
                Assert.Null(conf.KassenDBInfo);
                Assert.Null(conf.LocalIniFile);

                // as StartParameter.InitDatabases does it
                conf.InitializeDBAs(new CacheOptions(), true, true);

                // InitializeDBAs sets this static manager, which every later static call goes
                // through.
                var manager = DBManagerBase.Current;
                Assert.IsType<NativeDBManager>(manager);
                Assert.True(Mmlib.DatabaseIsInitialized(MERKMALTYPE.FARBE));
                Assert.True(SchluDBA.DatabaseIsInitialized());

                // a colour written through the relay DB is read back by the static wrapper, and the other way round
                var rot = new MERKMALDATENSATZ { md_m = new MERKMAL { mmkurz = "ROT", mmtext = "Rot", used = 1 } };
                // Writes slot 2, so the static wrapper's read below must see the relay DB's write.
                manager.MmlibFarbe.WriteRecord(2, rot);
                Assert.Equal("Rot", Mmlib.LeseMerkmal(MERKMALTYPE.FARBE, 2).mmtext);
                // With only slot 2 in use, the new colour lands in the first free slot, 1.
                int blau = Mmlib.MerkmalAnlegen(MERKMALTYPE.FARBE, new MERKMAL { mmkurz = "BL", mmtext = "Blau", used = 1 });
                Assert.Equal(1, blau);
                // Emptying the relay DB's cache makes the next read go to the file, so it shows
                // the static wrapper's write.
                manager.MmlibFarbe.ClearCache();
                Assert.Equal("Blau", manager.MmlibFarbe.ReadRecord(1).md_m.mmtext);

                // the whole list, 30 entries, no read past the end
                var alle = manager.MmlibFarbe.ReadComplete();
                // The count 30 comes from the INI entry FARBE.DBA,30; the read stops at that size.
                Assert.Equal(30, alle.Count);
                // Only slots 1 and 2 are marked used, giving Blau then Rot.
                Assert.Equal(new[] { "Blau", "Rot" }, alle.Values.Where(m => m.IsUsed).Select(m => m.md_m.mmtext).ToArray());
            }
        }

        [Fact]
        public void InitConfig_FromInfocashIni_ReadsTheTillSettings()
        {
            // Appends a till section that GenerateFromInfocashIni reads in addition to the INI's
            // other sections.
            using (var inst = new InfomanInstallation("[Kasse]\nKassennummer=2\nUmlagerungDBA=UMLAGER.DBA\nAustauschPfad=AUSTAUSCH\nOnline=1\nGlobaleDaten=1\nKundennummerVon=5000\nKundennummerBis=5999\n"))
            {
                var conf = InitConfig.GenerateFromInfocashIni(inst.IniFile);

                Assert.Equal(2, conf.KassenDBInfo.Kassennummer);
                // The relative AUSTAUSCH is resolved against the installation folder, like the DBA
                // names.
                Assert.Equal(inst.Datei("AUSTAUSCH"), conf.KassenDBInfo.AustauschPfad.FileName);
                Assert.Equal(de.BrileTia.Infoman.KassenDB.KasseOnlineStatus.ONLINE, conf.KassenDBInfo.IstOnline);
                Assert.True(conf.KassenDBInfo.GlobaleDatenAktiv);
                // KundennummerVon and KundennummerBis become the Min and Max of the customer
                // number range.
                Assert.Equal(5000, conf.KassenDBInfo.KundenNummernBereich.Min);
                Assert.Equal(5999, conf.KassenDBInfo.KundenNummernBereich.Max);
            }
        }
    }
}
