namespace de.BrileTia.Metro.Dialogs
{
    /// <summary>
    /// Single-button sets of <see cref="MetroMessageBox"/>; the box answers OK or Cancel.
    /// </summary>
    public enum MetroMessageBoxButton
    {
        OK,
        Cancel,
    }
}
