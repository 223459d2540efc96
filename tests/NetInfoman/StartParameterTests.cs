using System;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.NetInfoman;
using NetInfoman.Tests.Infoman;
using Xunit;

namespace NetInfoman.Tests.NetInfoman
{
    [Collection("Infoman")]
    public class StartParameterTests
    {
        [Fact]
        public void Create_ReadsIniAndCacheSettings_ThenStartsTheDatabases()
        {
            using (var inst = new InfomanInstallation("[BERECHNUNGEN]\nkundeinkaufmerkmale=%A %F\n[NetInfoman]\nenablecache=1\nmaxage=600\nmaxmem=50\n"))
            {
                // as the hosted start creates it (App.InitInfomanBearbeiten with createStartParameterFromParams)
                var sp = StartParameter.Create(0, "KundenEditor", true, inst.IniFile, false, false);

                Assert.Equal("%A %F", sp.ArtikelStringFormat);
                Assert.True(sp.CacheOptions.IsEnabled);
                Assert.Equal(TimeSpan.FromSeconds(600), sp.CacheOptions.MaxAge);
                Assert.Equal(50 * 1000 * 1000, sp.CacheOptions.MemoryLimitByte);

                // the layer runs on the INI's files: the first customer of the fresh folder gets number 1
                sp.InitDatabases();
                Assert.Equal(1, Kunddba.NeuerKunde());
            }
        }
    }
}
