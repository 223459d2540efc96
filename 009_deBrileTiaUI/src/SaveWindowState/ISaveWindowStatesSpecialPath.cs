namespace de.BrileTia.UI.SaveWindowState
{
    /// <summary>
    /// A window that keeps its state file in a directory of its own.
    /// </summary>
    public interface ISaveWindowStatesSpecialPath
    {
        string GetDirectoryPath(ISaveWindowStatesSerializer serializer);
    }
}
