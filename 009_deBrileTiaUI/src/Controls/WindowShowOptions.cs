namespace de.BrileTia.UI.Controls
{
    /// <summary>
    /// How <see cref="WindowOpenerEx.OpenWindowEX"/> opens a window.
    /// </summary>
    public enum WindowShowOptions
    {
        None,
        /// <summary>One window, reused and activated on the next open.</summary>
        Single,
        /// <summary>A new modal window each time.</summary>
        SingleDialog,
        /// <summary>A new window each time.</summary>
        Multiple
    }
}
