using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace de.BrileTia.UI.SaveWindowState
{
    /// <summary>
    /// Uses binary serialization to serialize and deserialze the <see cref=" StateObject"/>. Typically files created with this serializer are very small.
    /// </summary>
    public sealed class BinarySaveWindowStatesSerializer : ISaveWindowStatesSerializer
    {
        public string FileExtension => ".dat";

        public StateObject Deserialize(Stream stream)
        {
            var formatter = new BinaryFormatter();
            return (StateObject)formatter.Deserialize(stream);
        }

        public void Serialize(Stream stream, StateObject states)
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, states);
        }
    }
}
