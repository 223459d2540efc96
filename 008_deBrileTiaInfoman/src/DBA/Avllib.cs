/*
 * Declares a delegate type for native callbacks that take a handle and two ints and return a long.
 */
using System;

namespace de.BrileTia.Infoman.DBA
{
    public static class Avllib
    {
        public delegate long SHOW_ELEMENT_METHODE(IntPtr handle, int i1, int i2);
    }
}
