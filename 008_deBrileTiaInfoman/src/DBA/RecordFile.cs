/*
 * Copies a struct to and from a file as its raw marshalled bytes. Write lays the record out in a
 * buffer of exactly Marshal.SizeOf bytes and replaces the file with it. Read turns the file bytes
 * back into the struct.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Reads and writes a file that holds exactly one record (the claim and repair folders).
    /// </summary>
    internal static class RecordFile
    {
        internal static T Read<T>(string file) where T : struct
        {
            byte[] data = File.ReadAllBytes(file);
            // A file shorter than the record is refused; a longer one is read, and the bytes past
            // the record are ignored.
            if (data.Length < Marshal.SizeOf(typeof(T)))
                throw new InfomanException("Could not read entry!");
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        internal static void Write<T>(string file, T record) where T : struct
        {
            byte[] data = new byte[Marshal.SizeOf(typeof(T))];
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(record, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            File.WriteAllBytes(file, data);
        }
    }
}
