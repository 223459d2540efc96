/*
 * Creates two parts of article 5 and checks that the first links to the second as article
 * successor. The second part is sold to a new customer, which puts it at the head of the
 * customer's chain and marks it booked out; a second sale of it is rejected. An exchange then
 * removes it from the customer's chain and reports it as not sold.
 */
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using Xunit;

namespace NetInfoman.Tests.Infoman
{
    [Collection("Infoman")]
    public class EinzelteileTests
    {
        [Fact]
        public void Einzelteil_VerkauftAnKunden_StehtInDessenKetteBisZumUmtausch()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);

                var neu = new EINZELTEIL { artikel = 5, ek = 1000, svk = 1999 };
                // In a fresh installation the first two new parts get numbers 1 and 2, and the
                // earlier one points to the later as anachfolger.
                int a = EinzelteileDBA.NeuesTeil(neu), b = EinzelteileDBA.NeuesTeil(neu);
                Assert.Equal(new[] { 1, 2 }, new[] { a, b });
                Assert.Equal(b, EinzelteileDBA.ReadEinzelteil(a).anachfolger);

                int knr = Kunddba.NeuerKunde();
                Assert.True(EinzelteileDBA.EinzelteilVerkaufen(new ET_VERKAUFSSATZ { identnummer = b, knr = knr, ivk = 1799 }));
                // A part that is already sold cannot be sold again.
                Assert.False(EinzelteileDBA.EinzelteilVerkaufen(new ET_VERKAUFSSATZ { identnummer = b, knr = knr, ivk = 1799 }));

                // the walk of 003's purchases of a customer
                var kunde = Kunddba.LeseKunde(knr);
                Assert.Equal(b, kunde.kettenanfang);
                var teil = EinzelteileDBA.LeseEinzelteil(kunde.kettenanfang);
                // knachfolger 0 means b is the only part in the customer's chain.
                Assert.Equal(0, teil.knachfolger);
                Assert.Equal(EINZELTEIL_FLAGS.AUSGEBUCHT, teil.flags & EINZELTEIL_FLAGS.AUSGEBUCHT);

                // exchanged: out of the customer's chain again
                Assert.True(EinzelteileDBA.EinzelteilUmtauschen(new ET_BEWEGUNGSSATZ { identnummer = b }, 0));
                // After the exchange the customer's chain start is back to 0.
                Assert.Equal(0, Kunddba.LeseKunde(knr).kettenanfang);
                Assert.True(EinzelteileDBA.Einzelteil_ist_nicht_verkauft(EinzelteileDBA.LeseEinzelteil(b)));
            }
        }
    }
}
