/*
 * Reads and writes branch records and branch values in a fresh installation. A branch is created
 * as a FILIALE feature whose number becomes its record number, and it is saved through the Filiale
 * wrapper. The test checks the address text, then stores a currency factor of 110 for branch 3 and
 * converts prices with it in both directions.
 */
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class FilialenTests
    {
        [Fact]
        public void Filiale_UndIhreWerte_WerdenGelesenUndRechnenPreiseUm()
        {
            using (var inst = new InfomanInstallation())
            {
                var conf = InitConfig.GenerateFromInfomanIni(inst.IniFile);
                conf.InitializeDBAs(new CacheOptions(), true, true);

                // on a fresh folder: the own branch's values as StartParameter reads them, and a branch of the list
                // loaded and saved as the branch editor does
                Assert.Equal(0, FilialwerteDBA.LeseRecord(conf.InfomanDBAInfo.FilialID).waehrungsfaktor);
                // The number returned for the new FILIALE feature is used as the branch record
                // number.
                int nr = Mmlib.MerkmalAnlegen(MERKMALTYPE.FILIALE, new MERKMAL { mmkurz = "SUED", mmtext = "Filiale Sued", used = 1 });
                var filiale = new Filiale(FilialDBA.LeseRecord(nr), nr) { Filialname = "Filiale Sued", Ort = "Muenchen" };
                Assert.True(FilialDBA.SchreibeRecord(filiale.Nummer, filiale.GetGenericBaseObject()));
                Assert.Equal("Muenchen", FilialDBA.LeseRecord(nr).ort);

                Assert.True(FilialDBA.SchreibeRecord(3, new FILIALE { flags = FILIALE_FLAGS.BENUTZT, name = "Filiale Nord", plz = "20095", ort = "Hamburg" }));
                Assert.Equal("Filiale Nord", FilialDBA.LeseRecord(3).name);
                // The address is the name, a CRLF, then postal code and town separated by a space.
                Assert.Equal("Filiale Nord\r\n20095 Hamburg", FilialDBA.Adresse(3));

                Assert.True(FilialwerteDBA.SchreibeRecord(3, new FILIALWERTE { flags = FILIALE_FLAGS.BENUTZT, waehrung = "CHF", waehrungsfaktor = 110, rundung = 5 }));
                // The branch values written for record 3 are the ones read for the installation's
                // own branch ID.
                Assert.Equal(110, FilialwerteDBA.LeseRecord(conf.InfomanDBAInfo.FilialID).waehrungsfaktor);
                Assert.Equal("CHF", FilialwerteDBA.GetFilialWaehrung(3));
                Assert.True(FilialwerteDBA.FremdwaehrungsumrechnungAktiv(3, 1));
                // Factor 110 means 2000 × 110 / 100 = 2200.
                Assert.Equal(2200, FilialwerteDBA.GetFilialPreis(3, 2000));
                // 999 × 110 / 100 = 1098.9. With the third argument true, the result is 1100 under
                // rundung 5.
                Assert.Equal(1100, FilialwerteDBA.GetFilialPreis(3, 999, true));
                // The reverse conversion: 2200 × 100 / 110 = 2000.
                Assert.Equal(2000, FilialwerteDBA.GetStandardPreis(3, 2200));
            }
        }
    }
}
