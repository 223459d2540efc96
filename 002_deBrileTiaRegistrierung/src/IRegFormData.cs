/*
 * Declares the registration fields that are sent to the registration server and turns them into
 * the form fields of a request. IP, RDPSession, Username, Version and both system keys are
 * read-only because the machine supplies them instead of the user. ToNamedValueCollection maps
 * each property to a fixed lowercase field name, so renaming a key changes what the server
 * receives.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Serialization;

namespace de.BrileTia.Registrierung
{
    public interface IRegFormData
    {
        string Adresse { get; set; }
        string EMail { get; set; }
        string Firma { get; set; }
        string IP { get; }
        uint Kundennummer { get; set; }
        string Name { get; set; }
        string PLZOrt { get; set; }
        bool RDPSession { get; }
        string Softwarename { get; set; }
        string Standort { get; set; }
        string Username { get; }
        string Telefon { get; set; }
        string Version { get; }
        string Systemschluessel { get; }
        string RoherSystemschluessel { get; }
    }

    internal static class IRegFormExtension
    {
        /// <summary>
        /// Kundennummer goes out as decimal text and RDPSession as "1" or "0". Null properties are
        /// added as null values. Some field names differ from their properties, such as winusername
        /// for Username and tel for Telefon.
        /// </summary>
        public static System.Collections.Specialized.NameValueCollection ToNamedValueCollection(this IRegFormData form)
        {
            System.Collections.Specialized.NameValueCollection returnCollection = new System.Collections.Specialized.NameValueCollection
            {
                { "adresse", form.Adresse },
                { "email", form.EMail },
                { "firma", form.Firma },
                { "ip", form.IP },
                { "kundennummer", form.Kundennummer.ToString() },
                { "name", form.Name },
                { "plzort", form.PLZOrt },
                { "rdpsitzung", form.RDPSession ? "1" : "0" },
                { "softwarename", form.Softwarename },
                { "standort", form.Standort },
                { "systemschluessel",form.Systemschluessel },
                { "winusername", form.Username },
                { "tel",form.Telefon },
                { "rawsystemschluessel",form.RoherSystemschluessel },
                { "version", form.Version }
            };
            return returnCollection;

        }
    }
}
