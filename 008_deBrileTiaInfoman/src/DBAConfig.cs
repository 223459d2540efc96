/*
 * Holds the file name of a database file, written as an XML attribute by XmlSerializer, and
 * converts implicitly to that name so it can be passed wherever a string path is expected.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace de.BrileTia.Infoman
{
    /// <summary>
    /// Configuration for DBAs that are ready to use as-is
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{FileName}")]
    public class DBAConfig
    {
        /// <summary>
        /// Gets or sets the filename of the DB
        /// </summary>
        [XmlAttribute]
        public String FileName { get; set; }

        /// <summary>
        /// Blank DBAConfig, use other c-tor where possible
        /// </summary>
        public DBAConfig() { }

        /// <summary>
        /// Create with filename
        /// </summary>
        /// <param name="file">Filename</param>
        public DBAConfig(String file)
        {
            this.FileName = file;
        }

        /// <summary>
        /// Get filename
        /// </summary>
        /// <param name="conf">DBA Config</param>
        /// <returns>Conf.FileName</returns>
        public static implicit operator String(DBAConfig conf)
        {
            // A null conf throws NullReferenceException here instead of yielding null.
            return conf.FileName;
        }
    }
}
