namespace de.BrileTia.Registrierung
{
    /// <summary>
    /// Outcome of checking the local registration file against its stored hash.
    /// </summary>
    public enum ValidationResult
    {
        Success,
        Failed,
        NotFound,
        Mismatch
    }
}
