using System.Collections.Generic;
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
        public void Kunde_MitPlzGruppe_WirdUeberSuchindexGefundenUndSeineEinkaeufeGelesen()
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

                // purchases: one part sold to the customer, one assigned afterwards (identAdd)
                var neu = new EINZELTEIL { artikel = 7, ek = 500, svk = 1000 };
                int a = EinzelteileDBA.NeuesTeil(neu), b = EinzelteileDBA.NeuesTeil(neu);
                Assert.True(EinzelteileDBA.EinzelteilVerkaufen(new ET_VERKAUFSSATZ { identnummer = a, knr = nr, ivk = 900 }));
                Assert.True(EinzelteileDBA.EinzelteilVerkaufen(new ET_VERKAUFSSATZ { identnummer = b, ivk = 800 }));
                EinzelteileDBA.EinzelteilZuKundeHinzufuegen(b, nr);

                // the walk of KundenEinkaufeAnzeigenViewModel over the customer's chain
                var teile = new List<int>();
                long svk = 0, ivk = 0;
                EinzelteileDBA.OeffneDatenbank();
                try
                {
                    for (int pos = Kunddba.LeseKunde(nr).kettenanfang; pos != 0;)
                    {
                        EINZELTEIL t = EinzelteileDBA.LeseEinzelteil(pos);
                        teile.Add(pos);
                        svk += t.svk;
                        ivk += t.ivk;
                        pos = t.knachfolger;
                    }
                }
                finally
                {
                    EinzelteileDBA.SchliesseDatenbank();
                }
                Assert.Equal(new[] { a, b }, teile.OrderBy(i => i).ToArray());
                Assert.Equal(2000, svk);
                Assert.Equal(1700, ivk);
            }
        }

        [Fact]
        public void KundeKopieren_NimmtSuchindexUndVerkaufteTeileMit()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                int von = Kunddba.NeuerKunde(), nach = 5;
                var k = Kunddba.LeseKunde(von);
                k.name = "Huber";
                Assert.True(Kunddba.SchreibeKunde(von, k));
                int teil = EinzelteileDBA.NeuesTeil(new EINZELTEIL { artikel = 3, svk = 500 });
                int fremd = EinzelteileDBA.NeuesTeil(new EINZELTEIL { artikel = 3, svk = 500 });
                Assert.True(EinzelteileDBA.EinzelteilVerkaufen(new ET_VERKAUFSSATZ { identnummer = teil, knr = von, ivk = 450 }));

                // the calls of KundenEditor.KopiereKunde (service "LSKoPiErE")
                Assert.True(Kunddba.Open() && Kunddba.KundenSuch.Open());
                try
                {
                    KUNDE kunde = Kunddba.LeseKunde(von);
                    SUCHKUNDE sk = Kunddba.KundenSuch.Read(von, new SUCHKUNDE());
                    Kunddba.SchreibeKunde(nach, kunde);
                    Kunddba.SchreibeKunde(von, new KUNDE { flags = kunde.flags });
                    Kunddba.KundenSuch.Write(nach, sk);
                    Kunddba.KundenSuch.Write(von, new SUCHKUNDE());
                    EinzelteileDBA.OeffneDatenbank();
                    try
                    {
                        for (int i = 1; i <= EinzelteileDBA.GetSize(); ++i)
                        {
                            EINZELTEIL et = EinzelteileDBA.ReadEinzelteil(i);
                            if ((et.flags & EINZELTEIL_FLAGS.name) == EINZELTEIL_FLAGS.name &&
                                (et.flags & EINZELTEIL_FLAGS.knr) == EINZELTEIL_FLAGS.knr && et.knr == von)
                            {
                                et.knr = nach;
                                EinzelteileDBA.WriteEinzelteil(i, et);
                            }
                        }
                    }
                    finally
                    {
                        EinzelteileDBA.SchliesseDatenbank();
                    }
                }
                finally
                {
                    Kunddba.Close();
                    Kunddba.KundenSuch.Close();
                }

                Assert.Equal("Huber", Kunddba.LeseKunde(nach).name);
                Assert.Equal(teil, Kunddba.LeseKunde(nach).kettenanfang);
                Assert.True(Kunddba.KundenSuch.Open());
                try
                {
                    Assert.Equal("HUBER", Kunddba.KundenSuch.Read(nach, new SUCHKUNDE()).name);
                    Assert.Equal(0, Kunddba.KundenSuch.Read(von, new SUCHKUNDE()).used);
                }
                finally
                {
                    Kunddba.KundenSuch.Close();
                }
                Assert.Equal(nach, EinzelteileDBA.ReadEinzelteil(teil).knr);
                Assert.Equal(0, EinzelteileDBA.ReadEinzelteil(fremd).knr);
            }
        }
    }
}
