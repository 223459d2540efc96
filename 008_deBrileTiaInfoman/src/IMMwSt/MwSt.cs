namespace de.BrileTia.Infoman.IMMwSt
{
    /// <summary>
    /// The VAT rates of the native engine; the program only marks them as initialised by the host.
    /// </summary>
    public static class MwSt
    {
        private static bool IsInitialized;

        public static bool DatabaseIsInitialized() => IsInitialized;

        internal static void SetInitializedTrue()
        {
            IsInitialized = true;
        }
    }
}
