namespace de.BrileTia.Core.Windows {
    /// <summary>
    /// Defines the configuration environment of a automatic startup rule
    /// </summary>
    public enum AutoRunUserScope : byte {
        /// <summary>
        /// Stored as a byte, with all users being zero.
        /// </summary>
        AllUsers = 0,
        CurrentUser
    }
}
