namespace de.BrileTia.UI.SaveWindowState
{
    /// <summary>
    /// A window that names its own state file (the file name only, extension included).
    /// </summary>
    public interface ISaveWindowStatesSpecialFileName
    {
        string GetFileName(ISaveWindowStatesSerializer serializer);
    }
}
