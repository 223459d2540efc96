/*
 * Attaches a database name to a property: one per property, and inherited by overriding
 * properties.
 */
using System;

namespace de.BrileTia.Infoman.DBA {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class DatenbankNameAttribute : Attribute {
        public DatenbankNameAttribute(string name) {
            Name = name;
        }
        public string Name { get; private set; }
    }
}
