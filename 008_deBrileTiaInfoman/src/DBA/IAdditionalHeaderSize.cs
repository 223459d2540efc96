/*
 * Lets a header type report, as a 32-bit count, the extra bytes it occupies beyond its own size.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    public interface IAdditionalHeaderSize
    {
        Int32 AdditionalSize { get; }
    }

}
