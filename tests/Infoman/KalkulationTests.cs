/*
 * Starts the layer on a fresh installation, sets entry 17 of the supplier calculation list to 4550
 * and writes the list back. The supplier list returns that value, while the product-group list
 * still reads 0 there, so each feature type keeps a list of its own.
 */
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class KalkulationTests
    {
        [Fact]
        public void Kalkulation_JeMerkmalliste_WirdGeschriebenUndGelesen()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);

                // as 003's supplier editor sets a supplier's margin
                var liste = KalkDBA.ReadFile(MERKMALTYPE.LIEFERANT);
                liste.werte[17] = 4550;
                Assert.True(KalkDBA.WriteFile(MERKMALTYPE.LIEFERANT, liste));

                Assert.Equal(4550, KalkDBA.ReadFile(MERKMALTYPE.LIEFERANT).werte[17]);
                Assert.Equal(0, KalkDBA.ReadFile(MERKMALTYPE.WARENGRUPPE).werte[17]);
            }
        }
    }
}
