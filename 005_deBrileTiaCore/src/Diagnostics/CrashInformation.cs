/*
 * Pairs a file name with a stream of crash data and owns that stream, disposing it in Dispose.
 */
using System;
using System.IO;
using System.Text;

namespace de.BrileTia.Core.Diagnostics
{
    public class CrashInformation : IDisposable
    {
        private bool disposedValue = false;

        public CrashInformation(string name)
        {
            Name = name;
        }

        public CrashInformation(string name, string value) : this(name)
        {
            Data = new MemoryStream();
            // leaveOpen keeps Data usable after the writer is gone. The UTF-8 encoding puts a
            // byte-order mark at the start, and Flush leaves Position at the end.
            var sw = new StreamWriter(Data, Encoding.UTF8, 4098, true);
            sw.Write(value);
            sw.Flush();
        }

        public CrashInformation(string name, Stream stream) : this(name)
        {
            // Takes ownership of the given stream, which Dispose will close.
            Data = stream;
        }

        public CrashInformation(string name, StringBuilder writer) : this(name, writer.ToString())
        {
        }

        public Stream Data { get; set; }
        public string Name { get;}

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Data?.Dispose();
                }
                disposedValue = true;
            }
        }
    }
}
