using System.Collections.Generic;

namespace de.BrileTia.Core
{
    /// <summary>
    /// Thrown when a key is not found; the message names the key.
    /// </summary>
    public class LSKeyNotFoundException : KeyNotFoundException
    {
        public LSKeyNotFoundException(string key) : base("The key '" + key + "' was not found.")
        {
            Key = key;
        }

        public string Key { get; }
    }
}
