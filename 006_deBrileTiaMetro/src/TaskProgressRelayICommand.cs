/*
 * Relay command that gives each run a fresh TaskProgressController. The settings are read anew
 * from getSettings, and the progress dialog opens first when ShowOnLoad is set. The execute
 * delegate then receives the controller, and any dialog still open is closed afterwards. The
 * non-generic class fixes the parameter type to object.
 */
#region

using de.BrileTia.Core.Threading;
using de.BrileTia.Core.UI;
using System;
using System.Threading.Tasks;

#endregion

namespace de.BrileTia.Metro
{
    /// <summary>
    /// more or less the same as <see cref="TaskRelayICommand{T}" /> with a progress bar
    /// </summary>
    public class TaskProgressRelayICommand : TaskProgressRelayICommand<object>

    {
        public TaskProgressRelayICommand(Predicate<object> canExecute, Func<TaskProgressSettings> getSettings, Action<object, TaskProgressController> execute) : base(canExecute, getSettings, execute)
        {
        }

        public TaskProgressRelayICommand(Func<TaskProgressSettings> getSettings, Action<object, TaskProgressController> execute) : base(getSettings, execute)
        {
        }

        protected TaskProgressRelayICommand()
        {
        }
    }

    public class TaskProgressRelayICommand<T> : TaskRelayICommandBase<T>
    {

        protected Action<T, TaskProgressController> execute;

        protected Func<TaskProgressSettings> getSettings;

        public TaskProgressRelayICommand(Predicate<T> canExecute, Func<TaskProgressSettings> getSettings, Action<T, TaskProgressController> execute)
        {
            this.canExecute = canExecute;
            this.getSettings = getSettings;
            this.execute = execute;


        }

        /// <summary>
        /// Without a predicate the command can always execute.
        /// </summary>
        public TaskProgressRelayICommand(Func<TaskProgressSettings> getSettings, Action<T, TaskProgressController> execute) : this(t => true, getSettings, execute)
        {

        }

        protected TaskProgressRelayICommand()
        {
        }

        protected override async Task AsyncExecuteLogic(T parameter)
        {
            var controller = new TaskProgressController(getSettings(), dispatcher);

            if (controller.Settings.ShowOnLoad)
            {
                await controller.Show();
            }


            try
            {

                // execute is an Action and runs to completion here before the dialog is closed.
                execute(parameter, controller);
            }
            finally
            {
                // Runs in finally so that the dialog closes even when execute throws; the
                // exception still propagates afterwards.
                await controller.CloseIfOpen();
            }

        }




  
    }
}
