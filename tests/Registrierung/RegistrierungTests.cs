using System;
using System.IO;
using de.BrileTia.Registrierung;
using NetInfoman.Stubs;
using Xunit;
using Reg = de.BrileTia.Registrierung.Net45.Registrierung;

namespace NetInfoman.Tests.Registrierung
{
    /// <summary>
    /// The registration check as the program runs it, against the licence-server stand-in
    /// (stubs/LicenceServer) on 127.0.0.1, which refuses every request.
    /// </summary>
    public class RegistrierungTests : IDisposable
    {
        static readonly LicenceServer Server = new LicenceServer();

        static RegistrierungTests()
        {
            // Read where the library builds its URLs; nothing here reaches the fixed address.
            Environment.SetEnvironmentVariable("REGISTRIERUNGSSERVER", Server.Url);
        }

        readonly string app = "NetInfomanTest " + Guid.NewGuid().ToString("N");

        /// <summary>
        /// A complete local record, as the registration dialog writes it before its check.
        /// </summary>
        IRegForm WriteRecord()
        {
            IRegForm form = Reg.GetRegForm(app);
            form.Kundennummer = 12345;
            form.Firma = "Testfirma";
            form.Name = "Tester";
            form.Adresse = "Weg 1";
            form.PLZOrt = "12345 Ort";
            form.Telefon = "0123 4567";
            form.EMail = "test@example.org";
            form.Standort = "Lager";
            form.Write();
            return form;
        }

        string RecordFile(IRegForm form) => Path.Combine(form.GetSettingDirectory(), app + ".r");

        [Fact]
        public void Check_WithoutLocalRecord_AsksForRegistration()
        {
            // The server does not know this machine either, so the dialog has to open (J3).
            StatusResponse status = Reg.RegistrierungPruefen(Reg.GetRegForm(app));

            Assert.Equal(Status.Error_RegistrierungAbgelaufenLokale_ini_nichtErstellt, status.Status);
        }

        [Fact]
        public void Check_AgainstStandIn_IsRefused_GraceCounterGrowsAcrossStartsAndExpiresPast30()
        {
            WriteRecord();

            // Each start asks the server, which refuses, and reads the record anew, so the counter must come back from the file.
            int requests = Server.Requests;
            Assert.Equal(Status.RegistrierungNichtFreigegeben, Reg.RegistrierungPruefen(Reg.GetRegForm(app)).Status);
            Assert.True(Server.Requests > requests);
            Assert.Null(Reg.LastModules);
            Assert.Equal(1, Reg.GetRegForm(app).TageOhneInternet);
            Reg.RegistrierungPruefen(Reg.GetRegForm(app));
            Assert.Equal(2, Reg.GetRegForm(app).TageOhneInternet);

            StatusResponse status = null;
            for (int check = 3; check <= 30; check++)
            {
                status = Reg.RegistrierungPruefen(Reg.GetRegForm(app));
                Assert.Equal(Status.RegistrierungNichtFreigegeben, status.Status);
            }

            status = Reg.RegistrierungPruefen(Reg.GetRegForm(app));
            Assert.Equal(Status.OhneInternetAbgelaufen, status.Status);
            Assert.Equal(31, Reg.GetRegForm(app).TageOhneInternet);
        }

        [Fact]
        public void LocalRecord_Tampered_FailsValidation()
        {
            IRegForm form = WriteRecord();
            Assert.Equal(ValidationResult.Success, form.Validate());

            byte[] bytes = File.ReadAllBytes(RecordFile(form));
            bytes[bytes.Length - 1] ^= 1;
            File.WriteAllBytes(RecordFile(form), bytes);
            Assert.Equal(ValidationResult.Failed, form.Validate());
            Assert.Equal(Status.ValidationFehlgeschlagen, Reg.RegistrierungPruefen(form).Status);

            // The record gone while its hash stays.
            File.Delete(RecordFile(form));
            Assert.Equal(ValidationResult.Mismatch, form.Validate());
        }

        public void Dispose()
        {
            IRegForm form = Reg.GetRegForm(app);
            form.Delete();
            Directory.Delete(form.GetSettingDirectory(), true);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\BrileTia\" + app, false);
        }
    }
}
