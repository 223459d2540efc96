using System.IO;

namespace de.BrileTia.UI.SaveWindowState
{
    /// <summary>
    /// Writes and reads the <see cref="StateObject"/> of a window; <see cref="FileExtension"/> ends
    /// the file names.
    /// </summary>
    public interface ISaveWindowStatesSerializer
    {
        string FileExtension { get; }

        StateObject Deserialize(Stream stream);
        void Serialize(Stream stream, StateObject states);
    }
}
