using System;
using de.BrileTia.NetInfoman;
using Xunit;

namespace NetInfoman.Tests.NetInfoman
{
    public class BuildDateTests
    {
        [Fact]
        public void Version_CarriesTheBuildDate()
        {
            // Read as About, the crash report and the update check read it: build = days since 1 January 2000.
            Version v = typeof(StartParameter).Assembly.GetName().Version;
            Assert.InRange(new DateTime(2000, 1, 1).AddDays(v.Build), DateTime.Today.AddDays(-1), DateTime.Today);
        }
    }
}
