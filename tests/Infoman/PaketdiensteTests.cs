using System.Linq;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class PaketdiensteTests
    {
        [Fact]
        public void Paketdienste_BelegenFreieNummernUndWerdenAlleGelesen()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);

                // as 003's claim editor creates a parcel service
                foreach (var versender in new[] { "DHL", "UPS" })
                {
                    int nr = Paketdba.LeerenPaketdienstErmitteln();
                    var pd = new Paketdienst(new PAKETDIENST { sVersender = versender }, nr) { IstBenutzt = true };
                    Assert.True(Paketdba.SchreibeRecord(pd.Nummer, pd.GetGenericBaseObject()));
                }
                Assert.True(Paketdba.Loeschen(1));
                Assert.Equal(1, Paketdba.LeerenPaketdienstErmitteln());

                Assert.Equal(new[] { "2:UPS" }, Paketdba.AlleLesen().Select(t => t.Item2 + ":" + t.Item1.sVersender).ToArray());
            }
        }
    }
}
