// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System.Threading.Tasks;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>Opens dialogs for a context object registered through <see cref="DialogParticipation"/>.</summary>
    public interface IDialogCoordinator
    {
        Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null);

        Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null);
    }

    public class DialogCoordinator : IDialogCoordinator
    {
        public static readonly IDialogCoordinator Instance = new DialogCoordinator();

        public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            return DialogManager.ShowMessage(DialogParticipation.GetWindow(context), title, message, style, settings);
        }

        public Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null)
        {
            return DialogManager.ShowProgress(DialogParticipation.GetWindow(context), title, message);
        }
    }
}
