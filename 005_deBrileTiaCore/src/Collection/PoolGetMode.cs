namespace de.BrileTia.Core.Collection {
    /// <summary>
    /// Set the mode for waiting to get an item from the pool
    /// </summary>
    public enum PoolGetMode {
        /// <summary>
        /// If no item is available, wait for the next released item
        /// </summary>
        Blocking,
        /// <summary>
        /// If no item is available, just return null
        /// </summary>
        NonBlocking
    }
}
