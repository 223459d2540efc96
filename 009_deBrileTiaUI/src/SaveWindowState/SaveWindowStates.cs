using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using de.BrileTia.Core;

namespace de.BrileTia.UI.SaveWindowState
{
    /// <summary>
    /// Saves a window's placement, the states of its named elements that an
    /// <see cref="IStateElementHandler"/> handles and the window's extra data to a file when the
    /// window closes, and restores them when its handle has been created. A window or element type
    /// marked with <see cref="NoWindowStateSaveAttribute"/> is left out.
    /// </summary>
    public sealed class SaveWindowStates
    {
        #region Fields

        private static readonly ConditionalWeakTable<object, SaveWindowStates> storages = new ConditionalWeakTable<object, SaveWindowStates>();
        private static List<IStateElementHandler> handlers;
        private static int handlersAssemblyCount;

        #endregion Fields

        #region Constructors

        private SaveWindowStates(Window window)
        {
            Window = window;
            window.SourceInitialized += (s, e) => Load();
            window.Closing += (s, e) => Save();
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Raised after a saved state has been restored; the event data is the stored
        /// <see cref="StateObject.Additional"/> object.
        /// </summary>
        public event EventHandler<object> AdditionalDataLoadedEvent;

        /// <summary>
        /// Raised after a saved state has been restored, with the whole restored state.
        /// </summary>
        public event LSValueEventHandler<SaveWindowStates, StateObject> StateLoadedEvent;

        /// <summary>
        /// Raised before the state is written, so the window can put its extra data into
        /// <see cref="StateObject.Additional"/>.
        /// </summary>
        public event LSValueEventHandler<SaveWindowStates, StateObject> PreviewSaveEvent;

        #endregion Events

        #region Properties

        /// <summary>
        /// Full path of the state file of a window that names neither its file nor its directory.
        /// </summary>
        public static Func<Window, string> DefaultFileName { get; set; } = w => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WindowStates", w.GetType().FullName + Serializer.FileExtension);

        public static ISaveWindowStatesSerializer Serializer { get; set; } = new BinarySaveWindowStatesSerializer();

        /// <summary>
        /// The window's extra data: the stored one once restored, and the one the next save writes
        /// unless a <see cref="PreviewSaveEvent"/> handler puts another in.
        /// </summary>
        public object AdditionalData { get; set; }

        /// <summary>
        /// While false, the state is neither restored nor saved.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        public Window Window { get; }

        /// <summary>
        /// The window's own file name (<see cref="ISaveWindowStatesSpecialFileName"/>) and
        /// directory (<see cref="ISaveWindowStatesSpecialPath"/>) take the place of those of
        /// <see cref="DefaultFileName"/>.
        /// </summary>
        public string WindowFileName
        {
            get
            {
                string defaultFile = DefaultFileName(Window);
                string directory = Window is ISaveWindowStatesSpecialPath specialPath ? specialPath.GetDirectoryPath(Serializer) : Path.GetDirectoryName(defaultFile);
                string name = Window is ISaveWindowStatesSpecialFileName specialName ? specialName.GetFileName(Serializer) : Path.GetFileName(defaultFile);
                return Path.Combine(directory, name);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns the object that saves the window's state; with <paramref name="create"/> one is
        /// made on the first call, else null is returned while there is none.
        /// </summary>
        public static SaveWindowStates GetSaveWindowStates(Window window, bool create)
        {
            if (window == null)
                throw new ArgumentNullException(nameof(window));

            if (storages.TryGetValue(window, out SaveWindowStates ret) || !create)
                return ret;

            ret = new SaveWindowStates(window);
            storages.Add(window, ret);
            return ret;
        }

        /// <summary>
        /// Restores the saved state, if there is a readable one. A file that can't be read is left
        /// aside with a trace warning.
        /// </summary>
        public void Load()
        {
            string fileName = WindowFileName;
            if (!IsEnabled || IsExcluded(Window) || !File.Exists(fileName))
                return;

            StateObject state;
            try
            {
                state = StateObject.LoadFromFile(fileName, Serializer);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Window state file '" + fileName + "' can not be read: " + ex.Message);
                return;
            }

            Window.WindowStartupLocation = WindowStartupLocation.Manual;
            Window.Left = state.Left;
            Window.Top = state.Top;
            Window.Width = state.Width;
            Window.Height = state.Height;
            Window.MoveToValidScreenPosition();
            Window.WindowState = (WindowState)state.WindowState;

            foreach (var pair in GetHandledElements())
            {
                StateElement stored = state.Elements?.FirstOrDefault(el => el.ID == pair.Key.Name);
                try
                {
                    pair.Value.RestoreState(pair.Key, stored);
                }
                catch (Exception ex)
                {
                    throw new SaveWindowStateException(this, pair.Key, "The state of the element can not be restored!", ex, pair.Value, stored);
                }
            }

            AdditionalData = state.Additional;
            AdditionalDataLoadedEvent?.Invoke(this, state.Additional);
            StateLoadedEvent?.Invoke(this, new LSGenericEventArgs<StateObject>(state));
        }

        /// <summary>
        /// Writes the window's current state to <see cref="WindowFileName"/>.
        /// </summary>
        public void Save()
        {
            if (!IsEnabled || IsExcluded(Window))
                return;

            Rect bounds = Window.WindowState == WindowState.Normal ? new Rect(Window.Left, Window.Top, Window.ActualWidth, Window.ActualHeight) : Window.RestoreBounds;
            var state = new StateObject
            {
                Left = bounds.Left,
                Top = bounds.Top,
                Width = bounds.Width,
                Height = bounds.Height,
                // A window closed minimized opens normal again.
                WindowState = (int)(Window.WindowState == WindowState.Minimized ? WindowState.Normal : Window.WindowState),
                Additional = AdditionalData,
            };

            foreach (var pair in GetHandledElements())
            {
                StateElement element;
                try
                {
                    element = pair.Value.GetState(pair.Key);
                }
                catch (Exception ex)
                {
                    throw new SaveWindowStateException(this, pair.Key, "The state of the element can not be read!", ex, pair.Value);
                }

                if (element != null)
                {
                    element.ID = pair.Key.Name;
                    state.Elements.Add(element);
                }
            }

            try
            {
                PreviewSaveEvent?.Invoke(this, new LSGenericEventArgs<StateObject>(state));
            }
            catch (Exception ex)
            {
                throw new GetAdditionalDataException(ex);
            }

            state.SaveToFile(WindowFileName, Serializer);
        }

        /// <summary>
        /// The named elements of the window's logical tree that a handler takes; the handler of
        /// the most derived element type wins.
        /// </summary>
        private IEnumerable<KeyValuePair<FrameworkElement, IStateElementHandler>> GetHandledElements()
        {
            var handlerList = GetHandlers();
            var stack = new Stack<object>();
            stack.Push(Window);
            while (stack.Count > 0)
            {
                object current = stack.Pop();
                if (current is DependencyObject dependencyObject)
                {
                    foreach (object child in LogicalTreeHelper.GetChildren(dependencyObject))
                        stack.Push(child);
                }

                if (current is FrameworkElement element && !string.IsNullOrEmpty(element.Name) && !IsExcluded(element))
                {
                    var handler = handlerList.Where(h => h.ElementType.IsInstanceOfType(element)).OrderByDescending(h => GetDepth(h.ElementType)).FirstOrDefault();
                    if (handler != null)
                        yield return new KeyValuePair<FrameworkElement, IStateElementHandler>(element, handler);
                }
            }
        }

        private static int GetDepth(Type type)
        {
            int depth = 0;
            for (; type != null; type = type.BaseType)
                depth++;
            return depth;
        }

        /// <summary>
        /// The handlers of all loaded assemblies, looked up again when assemblies were loaded since.
        /// </summary>
        private static List<IStateElementHandler> GetHandlers()
        {
            int assemblyCount = AppDomain.CurrentDomain.GetAssemblies().Length;
            if (handlers != null && handlersAssemblyCount == assemblyCount)
                return handlers;

            var found = new List<IStateElementHandler>();
            AppDomain.CurrentDomain.EnumerateAllTypes((assembly, type) =>
            {
                if (typeof(IStateElementHandler).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters
                    && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    found.Add((IStateElementHandler)Activator.CreateInstance(type, true));
                }
                return true;
            }, ErrorHandling.Ignore);

            handlersAssemblyCount = assemblyCount;
            return handlers = found;
        }

        private static bool IsExcluded(object obj) => obj.GetType().IsDefined(typeof(NoWindowStateSaveAttribute), true);

        #endregion Methods
    }
}
