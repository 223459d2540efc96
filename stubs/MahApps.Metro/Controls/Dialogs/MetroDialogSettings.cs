// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>Button texts of a message dialog.</summary>
    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; } = "OK";
        public string NegativeButtonText { get; set; } = "Cancel";
    }

    /// <summary>Which buttons a message dialog offers.</summary>
    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative
    }

    /// <summary>The button that closed a message dialog; closing it otherwise counts as Negative.</summary>
    public enum MessageDialogResult
    {
        Negative,
        Affirmative
    }
}
