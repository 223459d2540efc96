namespace de.BrileTia.Registrierung.Net45
{
    /// <summary>
    /// Loading bar shown while a registration check runs; the check closes it when it is done, and
    /// the user may close it earlier to stop waiting.
    /// </summary>
    internal partial class RegistrierungLaden : WindowBase
    {
        public RegistrierungLaden()
        {
            InitializeComponent();
        }
    }
}
