using System;
using System.Windows;

using de.BrileTia.Core.UI;

namespace de.BrileTia.UI
{
    /// <summary>
    /// Represents a command that sends its <see cref="CommandBase{TParam}.Execute(TParam)"/> parameter to a single or all <see cref="Window"/> objects. 
    /// The Windows to receive <see cref="SendWindowCommand{TTargetWindow, TParam}"/> commands needs to implement the <see cref="IWindowCommandReceiver{TParam}"/> interface.
    /// </summary>
    /// <typeparam name="TTargetWindow">The type of the window instance(s) that are send the <see cref="CommandBase{TParam}.Execute(TParam)"/> parameter. This type needs to have the <see cref="IWindowCommandReceiver{TParam}"/> interface.</typeparam>
    /// <typeparam name="TParam">The type of the <see cref="CommandBase{TParam}.Execute(TParam)"/> parameter.</typeparam>
    public sealed class SendWindowCommand<TTargetWindow, TParam> : CommandBase<TParam> where TTargetWindow : Window, IWindowCommandReceiver<TParam>
    {
        #region Fields

        Predicate<TParam> canExecuteCallback;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SendWindowCommand{TTargetWindow, TParam}"/> class.
        /// </summary>
        public SendWindowCommand() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendWindowCommand{TTargetWindow, TParam}"/> class.
        /// </summary>
        /// <param name="canExecute">Defines the method that determines whether the command can execute its <see cref="CommandBase{TParam}.Execute(TParam)"/> parameter.</param>
        public SendWindowCommand(Predicate<TParam> canExecute) { this.canExecuteCallback = canExecute; }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Defines the method that determines whether the command can execute its <see cref="CommandBase{TParam}.Execute(TParam)"/> parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public override bool CanExecute(TParam parameter) { return this.canExecuteCallback == null || this.canExecuteCallback(parameter); }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        public override void Execute(TParam parameter) { AppEx.CurrentAppEx.SendCommandToWindow<TTargetWindow, TParam>(parameter); }
        #endregion Methods
    }
}
