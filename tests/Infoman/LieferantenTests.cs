using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class LieferantenTests
    {
        [Fact]
        public void Lieferant_GeschriebenMitKundennummern_WirdGelesenUndNachReferenzGefunden()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);

                var l = new LIEFERANT { flags = LIEFERANT_FLAGS.BENUTZT, firma_name = "Sport AG", firma_strasse = "Ring 2", firma_plz = "10115", firma_ort = "Berlin", vreferenz = "V42" };
                l.Kundennummern = new[] { "", "K-7781" };
                Assert.True(LieferantenDBA.SchreibeRecord(3, l));

                var gelesen = DBManagerBase.Current.LieferantenDB.ReadRecord(3);
                Assert.Equal("K-7781", gelesen.Kundennummern[1]);
                Assert.Equal(LIEFERANT.MAX_KUNDENNUMMERN, gelesen.Kundennummern.Length);
                // without a claim address of its own the claim address is the company address
                Assert.Equal("Sport AG\r\nRing 2\r\n10115 Berlin", LieferantenDBA.Adresse(3, LIEFERANT_ADRESSEN.REKLAMATIONSADRESSE));

                Assert.True(LieferantenDBA.List.Create());
                try
                {
                    int rec = 0;
                    string vref = "v42";
                    Assert.True(LieferantenDBA.List.Find(ref rec, ref vref));
                    Assert.Equal(3, rec);
                    Assert.False(LieferantenDBA.List.Find(ref rec, ref vref));
                }
                finally
                {
                    LieferantenDBA.List.Free();
                }
            }
        }
    }
}
