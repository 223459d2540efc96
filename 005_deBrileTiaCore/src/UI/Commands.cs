/*
 * ICommand implementations for view models: RelayICommand runs delegates on the calling thread
 * (or through the dispatcher it is given), TaskRelayICommand runs them as a task and hands them the
 * dispatcher of the thread that started them. CanExecuteChanged follows CommandManager.RequerySuggested.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace de.BrileTia.Core.UI
{
    /// <summary>
    /// Base of commands with a typed parameter.
    /// </summary>
    public abstract class CommandBase<TParam> : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public abstract bool CanExecute(TParam parameter);

        public abstract void Execute(TParam parameter);

        bool ICommand.CanExecute(object parameter) => CanExecute(CastParameter<TParam>(parameter));

        void ICommand.Execute(object parameter) => Execute(CastParameter<TParam>(parameter));

        /// <summary>
        /// Converts a command parameter; null gives the default value.
        /// </summary>
        internal static T CastParameter<T>(object parameter)
        {
            if (parameter == null)
                return default(T);
            return parameter is T t ? t : parameter.ChangeType<T>();
        }
    }

    /// <summary>
    /// Base of commands with an untyped parameter.
    /// </summary>
    public abstract class CommandBase : CommandBase<object>
    {
    }

    /// <summary>
    /// Command that calls the given delegates.
    /// </summary>
    public class RelayICommand<T> : CommandBase<T>
    {
        private readonly Predicate<T> canExecute;
        private readonly Action<T> execute;

        public RelayICommand(Action<T> execute) : this(null, execute)
        {
        }

        public RelayICommand(Predicate<T> canExecute, Action<T> execute)
        {
            this.canExecute = canExecute;
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public override bool CanExecute(T parameter) => canExecute == null || canExecute(parameter);

        public override void Execute(T parameter) => execute(parameter);
    }

    /// <inheritdoc/>
    public class RelayICommand : RelayICommand<object>
    {
        public RelayICommand(Action<object> execute, Dispatcher dispatcher = null) : this(null, execute, dispatcher)
        {
        }

        public RelayICommand(Predicate<object> canExecute, Action<object> execute, Dispatcher dispatcher = null)
            : base(canExecute, dispatcher == null ? execute : p => dispatcher.Invoke(() => execute(p)))
        {
        }
    }

    /// <summary>
    /// Command that runs <see cref="AsyncExecuteLogic"/> and can't execute again until it has finished.
    /// </summary>
    public abstract class TaskRelayICommandBase<T> : CommandBase<T>
    {
        protected Predicate<T> canExecute;
        /// <summary>
        /// Dispatcher of the thread that executed the command.
        /// </summary>
        protected Dispatcher dispatcher;

        protected TaskRelayICommandBase()
        {
        }

        public bool IsRunning { get; private set; }

        public override bool CanExecute(T parameter) => !IsRunning && (canExecute == null || canExecute(parameter));

        public override async void Execute(T parameter)
        {
            dispatcher = Dispatcher.CurrentDispatcher;
            IsRunning = true;
            CommandManager.InvalidateRequerySuggested();
            try
            {
                await AsyncExecuteLogic(parameter);
            }
            finally
            {
                IsRunning = false;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        protected abstract Task AsyncExecuteLogic(T parameter);
    }

    /// <summary>
    /// Runs the delegate in a task; it receives the dispatcher of the thread that executed the command.
    /// </summary>
    public class TaskRelayICommand<T> : TaskRelayICommandBase<T>
    {
        private readonly Action<T, Dispatcher> execute;

        public TaskRelayICommand(Predicate<T> canExecute, Action<T, Dispatcher> execute)
        {
            this.canExecute = canExecute;
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        protected override Task AsyncExecuteLogic(T parameter)
        {
            var d = dispatcher;
            return Task.Run(() => execute(parameter, d));
        }
    }

    /// <inheritdoc/>
    public class TaskRelayICommand : TaskRelayICommand<object>
    {
        public TaskRelayICommand(Predicate<object> canExecute, Action<object, Dispatcher> execute) : base(canExecute, execute)
        {
        }
    }
}
