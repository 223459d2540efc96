/*
 * Sets up a temporary Infoman installation with an EAN parts DBA and links a supplier/article EAN
 * to ident 7. A second ident with the same EAN then gets 7 as its pattern and joins its chain. The
 * test also checks the EAN-13 string and check digit built from the record, and the mapping of an
 * EAN to an article number.
 */
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class EANTests
    {
        [Fact]
        public void EANTeil_Eingezeigert_WirdUeberSeineEANAlsIdentGefunden()
        {
            using (var inst = new InfomanInstallation("EANPFAD=.\n[DBA]\nEANTeileDBA=EANTEILE.DBA,20\n"))
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);

                var teil = new EANTEIL { eanlieferant = 4012345, eanartikel = 42 };
                Assert.True(EANTeileDBA.EANTeilEinzeigern(7, ref teil, out int muster));
                Assert.Equal(7, muster);
                var zweites = new EANTEIL { eanlieferant = 4012345, eanartikel = 42 };
                // The same supplier/article pair again reports the first ident, 7, as pattern, and
                // ident 9 is chained behind it.
                Assert.True(EANTeileDBA.EANTeilEinzeigern(9, ref zweites, out muster));
                Assert.Equal(7, muster);
                Assert.True(EANTeileDBA.TeilIstInKette(9, 7));

                var gelesen = EANTeileDBA.LeseEANTeil(7);
                string ean = EANTeileDBA.EANTeilZuEANString(ref gelesen);
                // "4012345" plus article 42 padded to "00042" gives 401234500042. Its weighted sum
                // 41 makes the check digit (10 − 41 % 10) % 10 = 9.
                Assert.Equal("4012345000429", ean);
                Assert.True(EANData.EANIstOk(ean));
                // The same digits with check digit 0 instead of 9 fail the check.
                Assert.False(EANData.EANIstOk("4012345000420"));

                // Until SetArtikelNummer stores one, this lookup returns -2 for the EAN.
                Assert.Equal(-2, EANData.GetArtikelNummer(ean, false));
                Assert.True(EANData.SetArtikelNummer(ean, 555, true));
                Assert.Equal(555, EANData.GetArtikelNummer(ean, false));
            }
        }
    }
}
