/*
 * Extends the file setting with an entry count in which 0 means the count is unknown;
 * FromDBAConfig copies only the file name from a plain setting and attaches a size.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics;

namespace de.BrileTia.Infoman
{
    /// <summary>
    /// Configuration for DBAs with explicit size arguments
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{FileName}, {Size}")]
    public class DBAConfigSetSize : DBAConfig
    {
        /// <summary>
        /// Marker for an unknown size; the one-argument FromDBAConfig uses it.
        /// </summary>
        public const int InvalidSize = 0;

        /// <summary>
        /// Gets or sets the size of the DB in entries
        /// </summary>
        [XmlAttribute]
        public Int32 Size { get; set; }

        /// <summary>
        /// true iff size contains a valid number
        /// </summary>
        public bool IsValidSize
        {
            // Only 0, the value of InvalidSize, counts as invalid.
            get { return Size != 0; }
        }

        /// <summary>
        /// Blank <see cref="DBAConfigSetSize"/>, use other c-tors where possible
        /// </summary>
        public DBAConfigSetSize() { }

        /// <summary>
        /// Create with filename and size
        /// </summary>
        /// <param name="file"></param>
        /// <param name="size"></param>
        public DBAConfigSetSize(String file, Int32 size) : base(file) { this.Size = size; }

        /// <summary>
        /// Convert from DBAConfig with invalid size.
        /// </summary>
        /// <param name="conf">Source</param>
        /// <returns>DBAConfigSetSize</returns>
        public static DBAConfigSetSize FromDBAConfig(DBAConfig conf)
        {
            return FromDBAConfig(conf, InvalidSize);
        }

        /// <summary>
        /// Convert from DBAConfig with given size.
        /// </summary>
        /// <param name="conf">Source</param>
        /// <param name="size">Size</param>
        /// <returns>DBAConfigSetSize</returns>
        public static DBAConfigSetSize FromDBAConfig(DBAConfig conf, Int32 size)
        {
            // A null source gives null instead of an exception; otherwise a new object is built,
            // so later changes to conf do not reach it.
            if (conf == null)
                return null;
            return new DBAConfigSetSize(conf.FileName, size);
        }
    }
}
