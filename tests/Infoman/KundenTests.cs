using System.Linq;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class KundenTests
    {
        [Fact]
        public void Kunde_NeuAngelegtUndGeschrieben_WirdMitAdresseUndSuchindexGelesen()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);

                int nr = Kunddba.NeuerKunde();
                Assert.Equal(1, nr);
                Assert.Equal(2, Kunddba.NeuerKunde());
                var k = Kunddba.LeseKunde(nr);
                Assert.False(Kunddba.KundeIstLeer(k));
                k.vorname = "Anna";
                k.name = "Meier";
                k.strasse = "Weg 1";
                k.postleitzahl = "80331";
                k.ort = "Muenchen";
                k.gutscheinwert = 2550;
                Assert.True(Kunddba.SchreibeKunde(nr, k));

                Assert.Equal("Anna Meier\r\nWeg 1\r\n80331 Muenchen", Kunddba.Adresse(nr));
                Assert.True(Kunddba.KundenSuch.Open());
                try
                {
                    var such = Kunddba.KundenSuch.Read(nr, new SUCHKUNDE());
                    Assert.Equal("MEIER", such.name);
                    Assert.Equal(nr, such.refN);
                }
                finally
                {
                    Kunddba.KundenSuch.Close();
                }

                // the relay DB 003's customer views read, and a block read
                Assert.Equal(2550, DBManagerBase.Current.KundDB.ReadRecord(nr).gutscheinwert);
                Assert.Equal(new[] { "Meier", "" }, Kunddba.ReadBlock(1, 2).Select(x => x.name).ToArray());

                // 003's clean-up over all customers changes records in the callback
                Kunddba.MitAllenKundenRW((int i, ref KUNDE x) => { x.ort = x.ort.ToUpper(); return 1; });
                Assert.Equal("MUENCHEN", Kunddba.LeseKunde(nr).ort);

                Assert.True(Kunddba.LoescheKunde(nr));
                Assert.True(Kunddba.KundeIstLeer(Kunddba.LeseKunde(nr)));
                Assert.Equal(nr, Kunddba.NextFreeKunde());
            }
        }

        [Fact]
        public void Kundengruppen_NeueGruppenBelegenEigenePlaetze()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);

                foreach (var name in new[] { "Stamm", "Neu" })
                {
                    var g = new KUNDGRUPPE { Gruppenkennung = Kundgruppedba.FindeNeueGruppenkennung(), Gruppenname = name, PLZVon = "80000", PLZBis = "81999" };
                    Assert.True(Kundgruppedba.SchreibeNeue(g) >= 0);
                }

                Assert.Equal(new[] { "Stamm", "Neu" }, Kundgruppedba.AlleLesen().Where(g => g.Gruppenkennung != 0).Select(g => g.Gruppenname).ToArray());
                Assert.Equal("Neu", Kundgruppedba.FindeKennung(2).Gruppenname);
            }
        }
    }
}
