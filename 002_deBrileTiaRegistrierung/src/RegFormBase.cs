/*
 * Shared logic of a registration form. The record is kept as a BinaryFormatter file named after
 * Softwarename with the extension .r, and a subclass stores and checks a separate fingerprint of
 * that file. Write serializes the whole object and passes the same stream to WriteValidation.
 * Validate compares whether the file exists with ValidationExists before the subclass checks the
 * content, and Delete removes both the file and the fingerprint. Read deserializes through a
 * binder that admits only a few primitive types and subclasses of this class, then copies the
 * values into the current instance. Softwarename must be set before any of these calls.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace de.BrileTia.Registrierung
{
    [Serializable]
    abstract class RegFormBase : IRegForm, IRegFormData
    {
        public int MaxTageOhneInternet { get; } = 30;

        /// <summary>
        /// Filled on first access. If GenerateVersionString returns null, each later access tries
        /// again.
        /// </summary>
        static string _StaticVersion;

        public static string StaticVersion
        {
            get
            {
                if (_StaticVersion == null)
                {
                    _StaticVersion = GenerateVersionString();
                }
                return _StaticVersion;
            }
        }

        #region "Memberfunktionen"

        public virtual void CopyValuesToThis(IRegFormData rf)
        {
            // Copies through the interface's writable properties only. DeviceID, LastModules and
            // TageOhneInternet are not members of IRegFormData; Read takes them over separately.
            foreach (PropertyInfo pInfo in typeof(IRegFormData).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Read-only members such as IP, Version and the system keys are skipped, because
                // this object derives them itself.
                if (pInfo.CanRead && pInfo.CanWrite)
                {
                    object val = pInfo.GetValue(rf);
                    pInfo.SetValue(this, val);
                }
            }
        }

        /// <summary>
        /// Löscht die lokale Datei mit den Registrierungsdaten
        /// </summary>
        public void Delete()
        {
            string file = GetFileName();
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            // The counter is reset in memory only; unless Write is called later, no file remains.
            TageOhneInternet = 0;


            // The fingerprint is removed as well, so Validate finds neither file nor fingerprint
            // and reports NotFound rather than Mismatch.
            DeleteValidation();

        }

        /// <summary>
        /// Liest die lokale Datei mit den Registrierungsdaten
        /// </summary>
        public bool Read()
        {
            bool result = false;
            try
            {
                string file = GetFileName();
                if (!File.Exists(file))
                {
                    result = false;
                    // A missing file is a normal false result. Deserialization errors propagate to
                    // the caller, and LasReadResult ends up false in both cases.
                    return false;
                }

                using (FileStream fST = File.OpenRead(file))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    // The binder limits which types the file may create; any other type aborts
                    // with a SerializationException.
                    bf.Binder = new RegFormBinder();
                    // The stored object may be any RegFormBase subclass. Only its values are kept,
                    // so this instance stays the one callers hold.
                    var formObject = (IRegForm)bf.Deserialize(fST);
                    CopyValuesToThis(formObject);
                    (DeviceID, LastModules, TageOhneInternet) = (formObject.DeviceID, formObject.LastModules, formObject.TageOhneInternet);
                }

                result = true;
                return true;
            }
            finally
            {
                // Runs on every exit, including exceptions, so LasReadResult reflects the latest
                // attempt.
                LasReadResult = result;
            }
        }

        public virtual void SystemDatenFuellen()
        {
            // Im Gegensatz zu SystemSchluessel FUNKTIONIERT das in InfoServer
            // Die IP ist aber unzuverlässig, weil sie im Infoserver in einer Windows-Systemeigenschaft zwischengespeichert wird.
            // Wenn die IP unzuverlässig ist, ist es überflüssig, sie zu speichern. Das kann aber nicht weh.
            TrySetIP();
        }

        /// <summary>
        /// Prüft die lokale Datei mit den Registrierungsdaten gegen die gespeicherte Validierung.
        /// </summary>
        public ValidationResult Validate()
        {
            string file = GetFileName();
            bool fileExists = File.Exists(file);

            Stream stream = null;
            try
            {
                if (fileExists)
                {
                    stream = File.OpenRead(file);
                }

                bool hashExists = ValidationExists();
                // A file without a fingerprint, or a fingerprint without a file, means one of them
                // changed apart from the other.
                if (fileExists != hashExists)
                {
                    return ValidationResult.Mismatch;
                }

                // IsEmpty tests this object's current values, not the file. A form that was not
                // read, or was only partly filled, therefore reports NotFound before any hash
                // check. Example: file and fingerprint present and Telefon empty gives NotFound;
                // all fields set and a differing hash gives Failed.
                return !fileExists || IsEmpty ? ValidationResult.NotFound :
                    !Validate(stream) ? ValidationResult.Failed :
                    ValidationResult.Success;
            }
            finally
            {
                stream?.Dispose();
            }
        }

        /// <summary>
        /// Schreibt das übergebene RegForm-Objekt in die lokale Datei zum späteren Auslesen
        /// </summary>
        public void Write()
        {
            string file = GetFileName();
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // FileMode.Create truncates an existing file, so no old bytes remain after shorter new
            // content.
            using (FileStream fST = File.Open(file, FileMode.Create))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fST, this);

                // Validierung
                fST.Position = 0;
                // The rewind just above is needed because serializing left the position at the
                // end; hashing from there would cover no bytes.
                WriteValidation(fST);
            }
        }

        protected abstract void DeleteValidation();

        /// <summary>
        /// Called only when the file exists and the data is complete, with the file freshly opened
        /// at position 0.
        /// </summary>
        protected abstract bool Validate(Stream stream);

        protected abstract bool ValidationExists();

        protected abstract void WriteValidation(Stream stream);

        #endregion

        #region "Eigenschaften"

        public abstract string RoherSystemschluessel { get; }

        public abstract string Systemschluessel { get; }

        #endregion

        protected virtual string GetFileName()
        {
            if (String.IsNullOrEmpty(Softwarename))
            {
                throw new InvalidOperationException("Softwarename empty!");
            }

            // Example: Softwarename "LSTAZ Arbeitszeitabrechnung" gives the file "LSTAZ
            // Arbeitszeitabrechnung.r" inside GetSettingDirectory().
            return Path.Combine(GetSettingDirectory(), Softwarename + ".r");
        }

        public abstract string GetSettingDirectory();

        public string Adresse { get; set; }
        public long? DeviceID { get; set; }
        public string EMail { get; set; }
        public string Firma { get; set; }
        public string IP { get; private set; }

        /// <summary>
        /// True when any listed contact or customer field is blank or the customer number is 0.
        /// DeviceID, IP and the modules are not considered.
        /// </summary>
        public bool IsEmpty => 
            String.IsNullOrWhiteSpace(Adresse) ||
            String.IsNullOrWhiteSpace(EMail) ||
            String.IsNullOrWhiteSpace(Firma) ||
            Kundennummer == 0 ||
            String.IsNullOrWhiteSpace(Name) ||
            String.IsNullOrWhiteSpace(PLZOrt) ||
            String.IsNullOrWhiteSpace(Softwarename) ||
            String.IsNullOrWhiteSpace(Standort) ||
            String.IsNullOrWhiteSpace(Telefon);

        public uint Kundennummer { get; set; }
        public bool LasReadResult { get; private set; }
        public List<string> LastModules { get; set; }
        public string Name { get; set; }
        public string PLZOrt { get; set; }
        public bool RDPSession { get; protected set; }
        public string Softwarename { get; set; }
        public string Standort { get; set; }
        public int TageOhneInternet { get; set; }
        public string Telefon { get; set; }
        /// <summary>
        /// Read live from the environment, so it reflects the current user, not the stored one.
        /// </summary>
        public string Username => Environment.UserName;
        public virtual string Version => StaticVersion;
        /// <summary>
        /// Versuchen, unsere IP-Adresse zu ermitteln, damit sie in der Registrierung landen kann.
        /// </summary>
        protected void TrySetIP()
        {
            // Netzwerkinformationen einholen.
            var addresses = new List<IPAddress>();
            foreach (NetworkInterface netIF in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Interfaces whose description contains "Virtual", in any letter case, are
                // skipped.
                if (netIF.OperationalStatus == OperationalStatus.Up && netIF.Description.IndexOf("Virtual", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    // Only Wi-Fi and Ethernet adapters count, which leaves out loopback, tunnel
                    // and other interface types.
                    if (netIF.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                        netIF.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        // Eigenschaften der Netzwekinterfaces.
                        foreach (IPAddressInformation ipAddr in netIF.GetIPProperties().UnicastAddresses)
                        {
                            addresses.Add(ipAddr.Address);
                        }
                    }
                }
            }

            // InterNetwork (2) sorts before InterNetworkV6 (23), so an IPv4 address wins when one
            // is present. If no adapter qualifies, IP becomes null.
            IP = addresses.OrderBy(a => a.AddressFamily).FirstOrDefault()?.ToString();
        }

        #region Statische Memberfunktionen

        private static string GenerateVersionString()
        {
            // MainModule is the process executable, so the version comes from the host program,
            // not from this library.
            ProcessModule processModule = Process.GetCurrentProcess().MainModule;
            if (processModule == null)
            {
                return null;
            }

            FileVersionInfo versionInfo = processModule.FileVersionInfo;
            if (versionInfo.FileVersion != null &&
                    versionInfo.FileVersion != "1.0" &&
                    versionInfo.FileVersion != "1.0.0" &&
                    versionInfo.FileVersion != "1.0.0.0"
                )
            {
                return versionInfo.FileVersion;
            }

            // Dateizeitstempel der Anwendung nutzen
            FileInfo appFileInfo = new FileInfo(processModule.FileName);
            // Uses local time in the format yyyy.MM.dd.HHmm, so a write at 14:05 ends in ".1405".
            return appFileInfo.LastWriteTime.ToString("yyyy.MM.dd.HHmm");
        }
        #endregion

        #region Hilfsklassen

        /// <summary>
        /// Lässt beim Einlesen der lokalen Datei nur die Typen der Registrierungsdaten zu.
        /// </summary>
        private sealed class RegFormBinder : SerializationBinder
        {
            private static readonly Type[] AllowedTypes =
            {
                typeof(List<string>),
                typeof(long?),
                typeof(long),
                typeof(int),
                typeof(uint),
                typeof(bool),
                typeof(string)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type allowedType in AllowedTypes)
                {
                    if (allowedType.FullName == typeName)
                    {
                        return allowedType;
                    }
                }

                // Any other type must come from this assembly and derive from RegFormBase, which
                // admits subclasses such as the one that wrote the file.
                Type ownType = typeof(RegFormBase).Assembly.GetType(typeName, false);
                if (ownType != null && typeof(RegFormBase).IsAssignableFrom(ownType))
                {
                    return ownType;
                }

                // Rejecting the type here stops Read with an exception before any object of that
                // type is created.
                throw new SerializationException("Typ nicht erlaubt: " + typeName);
            }
        }

        #endregion
    }
}
