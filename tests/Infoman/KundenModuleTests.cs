using System.Linq;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    /// <summary>
    /// The data path of NetInfoman's customer editor (KundenEditor), through the 008 calls its view
    /// models make.
    /// </summary>
    [Collection("Infoman")]
    public class KundenModuleTests
    {
        [Fact]
        public void Kunde_MitPlzGruppe_WirdUeberSuchindexGefundenUndGeloescht()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);

                // PLZ group tab: a new group
                var gruppe = new Kundengruppe { Gruppenname = "Süd", PLZVon = "80000", PLZBis = "89999" };
                gruppe.Gruppenkennung = Kundgruppedba.FindeNeueGruppenkennung();
                Assert.True(Kundgruppedba.SchreibeNeue(gruppe.GetGenericBaseObject()) >= 0);

                // "new" and "save" of the editor, on the Kunde wrapper the view binds
                int andere = Kunddba.NeuerKunde();
                int nr = Kunddba.NeuerKunde();
                var kunde = new Kunde(Kunddba.LeseKunde(nr), nr) { Vorname = "Anna", Name = "Meier", PLZ = "80331", Ort = "München" };
                kunde.KundeBenutzt = true;
                Assert.True(Kunddba.SchreibeKunde(nr, kunde.GetGenericBaseObject()));

                // "in Kunden eintragen": only records the callback reports as changed are written
                Kunddba.MitAllenKundenRW((int i, ref KUNDE k) =>
                {
                    if (string.Compare(k.postleitzahl, gruppe.PLZVon) < 0 || string.Compare(k.postleitzahl, gruppe.PLZBis) > 0)
                        return 0;
                    k.kundengruppen = gruppe.Gruppenkennung;
                    return 1;
                });
                Assert.Equal("Süd", Kundgruppedba.FindeKennung(Kunddba.LeseKunde(nr).kundengruppen).Gruppenname);
                Assert.Equal(0, Kunddba.LeseKunde(andere).kundengruppen);

                // the service "TeileReorganisation" rebuilds the search index (no progress callbacks);
                // a scan of the index, upper case, finds the customer
                Kunddba.TeilReo(null, null);
                var treffer = Kunddba.KundenSuch.ReadBlock(1, Kunddba.GetMAX()).Where(s => s.name == "MEIER").ToList();
                Assert.Equal(new[] { nr }, treffer.Select(s => s.refN).ToArray());

                // "delete" of the editor (KundenEditorViewModel) empties the record, and "new" takes its number again
                Assert.True(Kunddba.LoescheKunde(nr));
                Assert.True(Kunddba.KundeIstLeer(Kunddba.LeseKunde(nr)));
                Assert.Equal(nr, Kunddba.NeuerKunde());
            }
        }
    }
}
