/*
 * Header types that carry a last-write time implement this to expose that time for reading and
 * writing.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    public interface ILastWriteTimeHeader
    {
        DateTime LastWriteTime { get; set; }
    }
}
