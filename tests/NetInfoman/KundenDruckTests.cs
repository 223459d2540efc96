using System;
using System.IO;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.NetInfoman.KundenBearbeiten;
using NetInfoman.Tests.Infoman;
using ReportEngine;
using Xunit;

namespace NetInfoman.Tests.NetInfoman
{
    [Collection("Infoman")]
    public class KundenDruckTests
    {
        [Fact]
        public void Kundenkarten_AbStartplatzNurMitCode_FuellenDasFormular()
        {
            using (var inst = new InfomanInstallation())
            {
                InitConfig.GenerateFromInfomanIni(inst.IniFile).InitializeDBAs(new CacheOptions(), true, true);
                foreach (var code in new[] { "VIP", "", "VIP", "VIP", "VIP", "VIP", "VIP", "VIP", "VIP" })
                {
                    int nr = Kunddba.NeuerKunde();
                    var k = Kunddba.LeseKunde(nr);
                    k.name = "Kunde" + nr;
                    k.code = code;
                    Assert.True(Kunddba.SchreibeKunde(nr, k));
                }
                Environment.SetEnvironmentVariable("REPORTENGINE_OUTPUT", inst.Datei("drucker.txt"));
                var druck = new KundenDruckViewModel { NurMitCode = "VIP", DruckenAb = 3 };

                // as its Print command runs the engine, with the shipped form and its own callbacks
                druck.AktuelleKundennummer = druck.VonKundennummer - 1;
                druck.MorePages = true;
                Kunddba.Open();
                Report.Print(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Forms", "IMFO_KUNDENKARTE.LSF"),
                    Callback<Func<int, int, int, int, string>>(druck, "IPGetObject"), Callback<Func<bool>>(druck, "IPNeedsNextPage"), Callback<Func<bool>>(druck, "IPNextDetail"));
                Kunddba.Close();

                // job and page line, the page head, then eight labels of 12 lines: two used slots left empty,
                // customers 1, 3 to 7 (customer 2 has no code); page 2: its head ends with the page number, customers 8, 9
                var lines = File.ReadAllLines(inst.Datei("drucker.txt"));
                Assert.Equal(3 + 8 * 12 + 2 + 2 * 12, lines.Length);
                Assert.Equal("", lines[3 + 12]);
                Assert.Equal("*000001* 1 136.1 VIP", lines[3 + 2 * 12]);
                Assert.Equal("Kunde1", lines[3 + 2 * 12 + 1]);
                Assert.Equal("*000003* 3 136.3 VIP", lines[3 + 3 * 12]);
                Assert.EndsWith(" 2", lines[3 + 8 * 12 + 1]);
            }
        }

        private static T Callback<T>(object target, string method) where T : Delegate => (T)Delegate.CreateDelegate(typeof(T), target, method);
    }
}
