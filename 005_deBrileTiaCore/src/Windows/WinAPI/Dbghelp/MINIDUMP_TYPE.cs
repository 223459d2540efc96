namespace de.BrileTia.Core.Windows.WinAPI.Dbghelp
{
    /// <summary>
    /// Kinds of minidump written by MiniDumpWriteDump.
    /// </summary>
    public enum MINIDUMP_TYPE
    {
        MiniDumpNormal = 0,
        MiniDumpWithFullMemory = NativeMethods.MINIDUMP_TYPE_MiniDumpWithFullMemory
    }
}
