/*
 * Exception for a failed database initialization that carries the file's configuration. ToString
 * puts the file name in front of the standard exception text, and for set-size files the expected
 * record count as well.
 */
using System;
using System.Security.Permissions;

namespace de.BrileTia.Infoman.DBA {
    [Serializable]
    public class DBInitException : Exception {
        public DBInitException(string message, Exception innerException, DBAConfig conf) : base(message, innerException) {
            DBAConfig = conf;
        }
        public DBAConfig DBAConfig { get; private set; }
        public override string ToString() {
            string s = "File: " + DBAConfig.FileName + ";";
            if (DBAConfig is DBAConfigSetSize setSize) {
                s += String.Format(" Expected size: {0};", setSize.Size);
            }


            return " " + s + Environment.NewLine + base.ToString();
        }
    }
}
