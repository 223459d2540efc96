using System;
using System.Collections.Generic;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.NetInfoman.KundenBearbeiten;
using NetInfoman.Tests.Infoman;
using Xunit;

namespace NetInfoman.Tests.NetInfoman
{
    /// <summary>
    /// The customer cards' callbacks, called as the report engine calls them; the Print command around them names WPF
    /// types (not under Mono).
    /// </summary>
    [Collection("Infoman")]
    public class KundenDruckTests
    {
        [Fact]
        public void Kundenkarten_AbStartplatzNurMitCode_FuellenDasFormular()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                foreach (var code in new[] { "VIP", "", "VIP" })
                {
                    int nr = Kunddba.NeuerKunde();
                    var k = Kunddba.LeseKunde(nr);
                    k.name = "Kunde" + nr;
                    k.code = code;
                    Assert.True(Kunddba.SchreibeKunde(nr, k));
                }
                var druck = new KundenDruckViewModel { NurMitCode = "VIP", DruckenAb = 3 };
                var naechsteKarte = Callback<Func<bool>>(druck, "IPNextDetail");
                var feld = Callback<Func<int, int, int, int, string>>(druck, "IPGetObject");

                // two used slots left empty, then customers 1 and 3; customer 2 has no code
                var karten = new List<string>();
                while (naechsteKarte())
                    karten.Add(feld(2, 0, 0, 1) + feld(7, 0, 0, 1));
                Assert.Equal(new[] { "", "", "*000001*Kunde1", "*000003*Kunde3" }, karten);
                Assert.Equal("2", feld(46, 0, 0, 2));
            }
        }

        private static T Callback<T>(object target, string method) where T : Delegate => (T)Delegate.CreateDelegate(typeof(T), target, method);
    }
}
