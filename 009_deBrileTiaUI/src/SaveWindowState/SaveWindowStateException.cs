/*
 * Describes a failure tied to a SaveWindowStates object and turns its context into a multi-line
 * message. The constructor stores the window-state object, the UI object involved and a short
 * message, plus an optional handler and state element. GetMessage appends one indented line for
 * each piece that is present and renders the UI object as its path through logical parents.
 */
using System.Windows;
using System.Windows.Threading;

using de.BrileTia.Core;

namespace de.BrileTia.UI.SaveWindowState
{
    public sealed class SaveWindowStateException : LSException
    {
        #region Constructors

        /// <summary>
        /// Only the inner exception goes to the base, and everything else is kept here for
        /// GetMessage.
        /// </summary>
        public SaveWindowStateException(SaveWindowStates windowStates, DispatcherObject dispatcherObject, string message, System.Exception innerException = null, IStateElementHandler stateElementHandler = null, StateElement stateElement = null) : base(innerException)
        {
            SaveWindowStates = windowStates;
            DispatcherObject = dispatcherObject;
            ShortMessage = message;
            StateElementHandler = stateElementHandler;
            StateElement = stateElement;
        }

        #endregion Constructors

        #region Properties

        public DispatcherObject DispatcherObject { get; }
        public SaveWindowStates SaveWindowStates { get; }
        public string ShortMessage { get; }
        public StateElement StateElement { get; }
        public IStateElementHandler StateElementHandler { get; }

        #endregion Properties

        #region Overridden Methods

        protected override string GetMessage()
        {
            // Reads SaveWindowStates.Window unconditionally, so both must be non-null when the
            // message is built.
            var str = $"A Exception was thrown for the {typeof(SaveWindowStates)}-Object targeting the Window {SaveWindowStates.Window.GetType()}!";
            str += System.Environment.NewLine + "\tMessage: " + ShortMessage;
            if (InnerException != null)
                str += System.Environment.NewLine + "\tInnerMessage: " + InnerException.Message;
            if (DispatcherObject != null)
            {
                str += $"{System.Environment.NewLine}\tObject: {DispatcherObject.GetType()}{System.Environment.NewLine}\t\tat {GetDispatcherObjectPath(DispatcherObject)}";
            }
            if (StateElement != null)
            {
                str += $"{System.Environment.NewLine}\tStateElement: '{StateElement.ID}' {StateElement}";
            }
            if (StateElementHandler != null)
            {
                str += $"{System.Environment.NewLine}\tStateElementHandler: {StateElementHandler.GetType()}";
            }
            return str;
        }

        #endregion Overridden Methods

        #region Methods

        /// <summary>
        /// Builds the path from the top down: each FrameworkElement recurses into its logical
        /// Parent, then ends with its Name if set, otherwise its type name. For example, a Button
        /// named Ok inside an unnamed Grid inside a Window named Main gives Main -&gt; Grid -&gt;
        /// Ok. A non-FrameworkElement contributes only its type name and stops the walk.
        /// </summary>
        private static string GetDispatcherObjectPath(DispatcherObject element)
        {
            string ret = null;
            if (element is FrameworkElement fel)
            {
                if (fel.Parent != null)
                    ret = GetDispatcherObjectPath(fel.Parent) + " -> ";

                if (!string.IsNullOrEmpty(fel.Name))
                    return ret + fel.Name;
            }

            ret += element.GetType().Name;
            return ret;
        }

        #endregion Methods
    }
}
