namespace de.BrileTia.UI
{
    /// <summary>
    /// A window that takes commands sent through <see cref="AppEx.SendCommandToWindow{TTargetWindow, TParam}"/>.
    /// </summary>
    public interface IWindowCommandReceiver<TParam>
    {
        /// <summary>
        /// Returns whether the command was handled.
        /// </summary>
        bool Handle(TParam param);
    }
}
