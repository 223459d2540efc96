using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace NetInfoman.Tests.Registrierung
{
    /// <summary>
    /// GetMessageTextFromStatus and the message box take their texts from the string dictionaries;
    /// the lookup itself needs WPF (not under Mono), so the dictionaries are read as XML here.
    /// </summary>
    public class MessageTextTests
    {
        [Theory]
        [InlineData("Strings_en-gb.xaml")]
        [InlineData("Strings_de-de.xaml")]
        public void Dictionary_HoldsEveryMessage_WithItsArguments(string file)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "010_deBrileTiaRegistrierungNet45")))
                dir = Path.GetDirectoryName(dir);
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var strings = XDocument.Load(Path.Combine(dir, "010_deBrileTiaRegistrierungNet45", "src", "Resources", "Langs", file))
                .Root.Elements().ToDictionary(e => (string)e.Attribute(x + "Key"), e => e.Value);

            // Keys and arguments as the code passes them (010/Registrierung.cs, RegistrierungEingabe).
            Assert.Contains("17", string.Format(strings["registrationNotValid"], 17));
            string webError = string.Format(strings["registrationWebError"], "no route", 17);
            Assert.Contains("no route", webError);
            Assert.Contains("17", webError);
            foreach (string key in new[] { "registrationDeleted", "registrationMissingData", "registrationExpired", "registrationUnknownError",
                "lsContact", "registration", "registrationActivation", "registrationNoModulesLoadedDueToFirstStart", "error" })
                Assert.False(string.IsNullOrWhiteSpace(strings[key]), key);
        }
    }
}
