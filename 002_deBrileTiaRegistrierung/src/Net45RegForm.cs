/*
 * Windows implementation of the registration form. It derives a machine-specific system key and
 * protects the local registration file with a hash stored under the current user's registry.
 * EnsureGeneratedStaticSystemKey queries several WMI classes, joins the results with an optional
 * salt file and hashes them with MD5. The result is cached in static fields that every instance
 * shares until ClearCachedSystemKey runs. The base class calls WriteValidation after serializing
 * the file, and Validate or ValidationExists when checking it; each compares the file's MD5 hex
 * string with the value stored for the current Softwarename.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using de.BrileTia.Core;
using de.BrileTia.Core.IO;

namespace de.BrileTia.Registrierung
{

    [Serializable]
    class Net45RegForm : RegFormBase
    {
        /// <summary>
        /// The {0} placeholder takes the Softwarename, so each application has its own key under
        /// HKEY_CURRENT_USER.
        /// </summary>
        private const string RegistryHashKeyLocationTemplate = @"Software\BrileTia\{0}";
        internal const string RegistryHashKeyName = "seccheck";

        /// <summary>
        /// The file is optional. When it exists, its text is appended to the raw key, so changing
        /// or deleting it changes the system key.
        /// </summary>
        public static readonly string SaltFilePath = Path.Combine(LSPath.SettingsDirectory, "LSReg.salt");

        #region "Private Memberfunktionen"
        private static string GetRegistryHashKeyLocation(string application)
        {
            return String.Format(RegistryHashKeyLocationTemplate, application);
        }

        #endregion "Private Memberfunktionen"

        #region "Statische Memberfunktionen"

        /// <summary>
        /// Shared by every instance and filled together. They stay set until ClearCachedSystemKey
        /// resets them; the next property access then recomputes both.
        /// </summary>
        static string _StaticSystemKey;
        static string _StaticRawSystemKey;

        public static void ClearCachedSystemKey()
        {
            _StaticSystemKey = null;
            _StaticRawSystemKey = null;
        }

        #endregion "Statische Memberfunktionen"

        #region "Validierung"

        /// <summary>
        /// Returns true only when the key, the value and a stream all exist and the stream's MD5
        /// matches. hashFound becomes true as soon as the value exists, which ValidationExists
        /// relies on by passing a null stream.
        /// </summary>
        private static bool Checkhash(string application, Stream fileStream, out bool hashFound)
        {
            using (Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser)
            using (Microsoft.Win32.RegistryKey regKey = hkcu.OpenSubKey(GetRegistryHashKeyLocation(application)))
            {
                hashFound = false;
                if (regKey == null)
                {
                    return false;
                }

                string hashString = regKey.GetValue(RegistryHashKeyName)?.ToString();
                if (hashString == null)
                {
                    return false;
                }

                hashFound = true;

                if (fileStream == null)
                {
                    return false;
                }

                // The string comparison is case-sensitive. Both sides come from
                // ByteArrToHexString, which produces uppercase hex.
                string stringFromStream = GetMD5FromStream(fileStream);
                return stringFromStream == hashString;

            }

        }

        /// <summary>
        /// Hashes from the stream's current position to its end, so the caller must place the
        /// stream at the start.
        /// </summary>
        private static string GetMD5FromStream(Stream s)
        {
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {

                byte[] buffer = md5.ComputeHash(s);
                return ByteArrToHexString(buffer);
            }
        }

        #endregion


        #region "Konstruktur"

        public override void SystemDatenFuellen()
        {
            base.SystemDatenFuellen();

            string rdpSessionname = Environment.GetEnvironmentVariable("SESSIONNAME");
            // A missing variable gives false. Only session names that begin with "RDP-" in exactly
            // that case count as a remote session.
            RDPSession = rdpSessionname?.StartsWith("RDP-") ?? false;
        }

        private static void EnsureGeneratedStaticSystemKey()
        {
            if (_StaticSystemKey != null && _StaticRawSystemKey != null)
            {
                return;
            }

            // The order of these calls fixes the order of the entries in valList and so the key
            // text. Reordering them changes every system key.
            var valList = new List<ManagementValues>();
            var biosName = GetManagementObjectValues(valList, "BiosName", "Win32_BIOS", "Name");
            var biosSerial = GetManagementObjectValues(valList, "BiosSerial", "Win32_BIOS", "SerialNumber");
            GetManagementObjectValues(valList, "BootDevice", "Win32_OperatingSystem", "BootDevice");
            GetManagementObjectValues(valList, "MemorySerials", "Win32_PhysicalMemory", "SerialNumber");
            GetManagementObjectValues(valList, "ProcessorIDs", "Win32_Processor", "ProcessorId");

            // Parallels Desktop for Mac gibt jedem neuen Rechner die gleiche Bios-Seriennummer.
            // Stattdessen können wir aber den (eigentlich hardwarebasierten) Namen benutzen, der dort auf den jeweiligen Rechner abgestimmt ist.
            // Der Name ist natürlich nicht garantiert einmalig, aber wir müssen ja nicht absichern, dass der Schlüssel von Grund auf einmalig ist.
            // Der Bios-Seriennummer zu überschreiben wäre ein Nachteil, wenn wir so vorher erstellten Schlüssel nicht mehr erkennen.
            var parallelsBiosSerialVal = biosSerial.Values.FindItem(v => v.StartsWith("Parallels", StringComparison.InvariantCultureIgnoreCase));
            // biosName is the same object already in valList, so clearing and refilling it changes
            // the key text without changing the entry order.
            if (parallelsBiosSerialVal != null)
            {
                biosName.Values.Clear();
                biosName.Values.Add("Parallels BIOS for Serial " + parallelsBiosSerialVal);
            }

            // Each entry renders as "Name: v1,v2;" and entries are joined by single spaces. The
            // salt text follows the last entry with no separator. A missing salt file adds
            // nothing, because concatenating null yields an empty part.
            _StaticRawSystemKey = String.Join(" ", valList) + ReadSalt();
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // ASCII encoding maps every non-ASCII character to '?', so the hash cannot tell
                // such characters apart.
                var value = Encoding.ASCII.GetBytes(_StaticRawSystemKey);
                value = md5.ComputeHash(value);

                // MD5 yields 16 bytes, so the key is 32 uppercase hex characters.
                _StaticSystemKey = ByteArrToHexString(value);
            }
        }

        private static string ReadSalt()
        {
            if (!File.Exists(SaltFilePath))
            {
                return null;
            }

            return "Salt: " + File.ReadAllText(SaltFilePath);
        }

        private static string ByteArrToHexString(byte[] arr)
        {
            // BitConverter produces text like "0A-FF"; removing the dashes gives "0AFF".
            return BitConverter.ToString(arr).Replace("-", "");
        }
        #endregion "Konstruktur"

        #region "Eigenschaften"
        public string StaticSystemKey
        {
            get
            {
                EnsureGeneratedStaticSystemKey();
                return _StaticSystemKey;
            }
        }

        public string StaticRawSystemKey
        {
            get
            {
                EnsureGeneratedStaticSystemKey();
                return _StaticRawSystemKey;
            }
        }

        public override string RoherSystemschluessel => StaticRawSystemKey;

        public override string Systemschluessel => StaticSystemKey;


        #endregion

        #region "Memberfunktionen"

        /// <summary>
        /// Runs one WMI query and adds every non-null property value of every result object to a
        /// new entry. The entry is appended to valList and also returned, so the caller can still
        /// adjust it.
        /// </summary>
        private static ManagementValues GetManagementObjectValues(List<ManagementValues> valList, string name, string key, string field)
        {
            ManagementValues managementValues = new ManagementValues(name);
            try
            {
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT " + field + " FROM " + key))
                {
                    foreach (ManagementBaseObject managementBaseObject in managementObjectSearcher.Get())
                    {
                        foreach (PropertyData propertyData in ((ManagementObject)managementBaseObject).Properties)
                        {
                            string valueString = propertyData.Value?.ToString();
                            if (valueString != null)
                            {
                                managementValues.Values.Add(valueString);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // A failed query stores the exception message as the value. The key is still
                // built, but it then depends on that message text.
                managementValues.Values.Add(e.Message);
            }

            valList.Add(managementValues);
            return managementValues;
        }

        protected override bool Validate(Stream stream)
        {
            // Looks up the hash under the current Softwarename, so the name must be set before
            // validating.
            return Checkhash(Softwarename, stream, out bool _);
        }

        protected override bool ValidationExists()
        {
            Checkhash(Softwarename, null, out bool hashFound);
            return hashFound;
        }

        protected override void WriteValidation(Stream stream)
        {
            // Hashes from the stream's current position; Write rewinds to 0 first, so the whole
            // serialized file is covered.
            string hash = GetMD5FromStream(stream);
            using (Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser)
            using (Microsoft.Win32.RegistryKey regKey = hkcu.CreateSubKey(String.Format(RegistryHashKeyLocationTemplate, Softwarename)))
            {
                regKey.SetValue(RegistryHashKeyName, hash, Microsoft.Win32.RegistryValueKind.String);
            }

        }

        protected override void DeleteValidation()
        {
            using (Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser)
            using (Microsoft.Win32.RegistryKey regKey = hkcu.OpenSubKey(String.Format(RegistryHashKeyLocationTemplate, Softwarename), true))
            {
                if (regKey == null)
                {
                    return;
                }

                if (regKey.GetValue(RegistryHashKeyName) != null)
                {
                    regKey.DeleteValue(RegistryHashKeyName);
                }
            }
        }

        #endregion

        #region "Hilfsklassen"

        /// <summary>
        /// One named group of WMI values. Example: name BiosSerial with values A and B renders as
        /// "BiosSerial: A,B;".
        /// </summary>
        private class ManagementValues
        {
            public ManagementValues(string name)
            {
                Name = name;
            }

            public List<string> Values { get; } = new List<string>();

            public string Name { get; }

            public override string ToString()
            {
                return $"{Name}: {(Values == null ? "null" : String.Join(",", Values))};";
            }
        }

        public override string GetSettingDirectory()
        {
            // Both this method and GetFileName require Softwarename; an empty name throws
            // InvalidOperationException.
            if (String.IsNullOrEmpty(Softwarename))
            {
                throw new InvalidOperationException("Softwarename empty!");
            }

            return Core.IO.LSPath.GetAppSettingsDirectory(Softwarename);
        }

        #endregion "Hilfsklassen"
    }
}
