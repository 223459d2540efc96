/*
 * Registration record for one application. It adds device, module and offline-day state to the
 * entered data, plus the calls that read, write, validate and delete its local copy.
 */
using System.Collections.Generic;

namespace de.BrileTia.Registrierung
{
    public interface IRegForm : IRegFormData
    {
        long? DeviceID { get; set; }

        List<string> LastModules { get; set; }

        int MaxTageOhneInternet { get; }

        int TageOhneInternet { get; set; }

        void CopyValuesToThis(IRegFormData rf);

        void Delete();

        bool Read();

        ValidationResult Validate();

        void Write();

        void SystemDatenFuellen();

        string GetSettingDirectory();
    }
}
