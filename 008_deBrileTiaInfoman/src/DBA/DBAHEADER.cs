using System;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Header of most DBA files: time of the last write (32 bit, seconds since 1970), the number of
    /// records the file was created for and its version.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DBAHEADER : ILastWriteTimeHeader
    {
        public static readonly int Size = Marshal.SizeOf(typeof(DBAHEADER));

        public int lastwrite;
        public int anzahl;
        public int version;
        public int reserve;

        public DateTime LastWriteTime
        {
            get { return DateTimeOffset.FromUnixTimeSeconds((uint)lastwrite).LocalDateTime; }
            set { lastwrite = (int)new DateTimeOffset(value).ToUnixTimeSeconds(); }
        }
    }

    /// <summary>
    /// Marker for DBA files without a header.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NOHEADER
    {
    }

    /// <summary>
    /// Header of the transfer DB of a till: record count and the next record to hand on.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SDBA_MANAGER
    {
        public int anzahl;
        public int naechster;
        public int version;
    }
}
