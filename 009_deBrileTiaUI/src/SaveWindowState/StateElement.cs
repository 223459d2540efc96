using System;

namespace de.BrileTia.UI.SaveWindowState
{
    /// <summary>
    /// The saved state of one element of a window; <see cref="ID"/> is the element's name.
    /// </summary>
    [Serializable]
    public abstract class StateElement
    {
        public string ID { get; set; }
    }
}
