/*
 * Adds file facts to a table: its name, header size and presence, base address and fixed size.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    public interface IFileDatenbank : IDatenbank
    {
        String FileName { get; }

        Int32 HeaderSize { get; }

        Int32 FileBaseAddress { get; }

        bool ContainsHeader { get; }

        bool IsFixedSize { get; }
    }
}
