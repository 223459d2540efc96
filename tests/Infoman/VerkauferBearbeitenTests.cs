/*
 * Starts the layer, writes salesperson 2 as a feature and collects the used entries through the
 * callback of ReadComplete. It then reads that salesperson's extra data twice. While VERKZUS.DBA
 * is absent, LoadVerkauferZusatz returns false and the name stays empty. After the test creates
 * the file beside the others and writes record 2, the load returns true with every field.
 */
using System.Collections.Generic;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.LSTaz;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class VerkauferBearbeitenTests
    {
        [Fact]
        public void Verkaufer_UndSeineZusatzdatenFuerDieMagnetkarte_WerdenGeschriebenUndGelesen()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);

                // as 003's salesperson editor saves and lists them
                Assert.True(Mmlib.SchreibeMerkmal(MERKMALTYPE.VERKAEUFER, 2, new MERKMAL { mmkurz = "MM", mmtext = "Max Muster", used = 1 }));
                var liste = new Dictionary<int, string>();
                // Only entries with a nonzero used flag are collected, so the result holds slot 2
                // alone.
                DBManagerBase.Current.MmlibVerkaufer.ReadComplete((i, m) => { if (m.md_m.used != 0) liste[i] = m.md_m.mmtext; return true; });
                Assert.Equal(new Dictionary<int, string> { [2] = "Max Muster" }, liste);

                // the extra data its magnetic-card tab computes the tracks from: none yet, then one in VERKZUS.DBA beside the list
                var zusatz = new VERKAEUFERZUSATZ();
                // The struct is passed by ref; with no record stored the load fails and name1
                // stays empty.
                Assert.False(VerkauferDBA.LoadVerkauferZusatz(2, ref zusatz));
                Assert.True(string.IsNullOrEmpty(zusatz.name1));
                // VERKZUS.DBA is not named in the INI; the test creates it directly in the
                // installation folder.
                FileDatenbank<VERKAEUFERZUSATZ, DBAHEADER>.CreateDB(inst.Datei("VERKZUS.DBA")).WriteRecord(2, new VERKAEUFERZUSATZ
                {
                    name1 = "Max", name2 = "Muster", strasse = "Hauptstr. 1", plzort = "20095 Hamburg",
                    iSollstundentyp = SOLLSTUNDENTYP.WOCHE, sollstunden = new uint[7], sollstunden_woche = 40, krankstunden = 8, urlaubstunden = 16
                });
                Assert.True(VerkauferDBA.LoadVerkauferZusatz(2, ref zusatz));
                Assert.Equal(new object[] { "Max", "Muster", "Hauptstr. 1", "20095 Hamburg", SOLLSTUNDENTYP.WOCHE, 40u, 8u, 16u },
                             new object[] { zusatz.name1, zusatz.name2, zusatz.strasse, zusatz.plzort, zusatz.iSollstundentyp, zusatz.sollstunden_woche, zusatz.krankstunden, zusatz.urlaubstunden });
                // The seven-entry array written with new uint[7] keeps its length after the round
                // trip.
                Assert.Equal(7, zusatz.sollstunden.Length);
            }
        }
    }
}
