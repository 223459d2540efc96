using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class ReklaBestTests
    {
        [Fact]
        public void Reklamationsadresse_DerWarengruppe_SonstDieDesLieferanten()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                var typ = REKLABEST_ADRTYPE.REKLAMATIONSADRESSE;

                // as 003's address editor adds an address
                int nr = ReklaBestDBA.New(typ);
                Assert.Equal(1, nr);
                Assert.True(ReklaBestDBA.Schreibe(nr, new REKLABEST { flags = REKLABEST_FLAGS.BENUTZT, lLieferantID = 8, sAdresse = "Allgemein" }, typ));
                ReklaBestDBA.ReklBestDatenUpdate(8, 3, new REKLABEST { sAdresse = "Ski" }, typ);

                Assert.Equal("Ski", ReklaBestDBA.ReklBestDatenLesen(8, 3, typ).sAdresse);
                Assert.Equal("Allgemein", ReklaBestDBA.ReklBestDatenLesen(8, 4, typ).sAdresse);
                Assert.Equal(2, ReklaBestDBA.Lese(1, typ).next);
                var adressen = new System.Collections.Generic.List<string>();
                ReklaBestDBA.MitAllen((i, rb) => { if (rb.lLieferantID == 8) adressen.Add(i + ":" + rb.sAdresse); }, typ);
                Assert.Equal(new[] { "1:Allgemein", "2:Ski" }, adressen);
                Assert.Equal(0, ReklaBestDBA.GetMAX(REKLABEST_ADRTYPE.BESTELLADRESSE));

                Assert.True(ReklaBestDBA.ReklBestDatenLoeschen(8, 3, typ));
                Assert.Equal(0, ReklaBestDBA.Lese(1, typ).next);
                Assert.Equal("Allgemein", ReklaBestDBA.ReklBestDatenLesen(8, 3, typ).sAdresse);
            }
        }
    }
}
