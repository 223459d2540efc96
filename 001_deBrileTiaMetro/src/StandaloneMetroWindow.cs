/*
 * A MahApps window that configures itself from an IDialogSettings object when it is initialized:
 * startup location, topmost, owner and title, optional window-state saving to a file named from
 * the window type and the settings, and keyboard shortcuts. The settings must be given to the
 * constructor, because the sealed OnInitialized throws without them. Subclasses hook in afterwards
 * through InternalOnInitialized. When the DataContext offers an export command, an export button
 * is added to the right window commands. The explicit IWindowAccess members forward to the base
 * Window.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.UI;
using de.BrileTia.UI.Dialogs;
using de.BrileTia.UI.Resources;
using de.BrileTia.UI.SaveWindowState;
using MahApps.Metro.Controls;
using MahApps.Metro.IconPacks;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Markup;
using DateTime = System.DateTime;

namespace de.BrileTia.Metro
{
    public class StandaloneMetroWindow : MetroWindow, ISaveWindowStatesSpecialFileName, IWindowAccess
    {
        Button exportButton;

        /// <summary>
        /// The settings are only stored here; ApplySetting reads them later, in OnInitialized.
        /// </summary>
        public StandaloneMetroWindow(IStringResourceLoader resourceLoader, IDialogSettings settings) : base()
        {
            DataContextChanged += StandaloneMetroWindow_DataContextChanged;

            DialogSettings = settings;
            // MahApps styles and the default theme are merged only when the application does not
            // already provide them.
            MahAppsHelper.ApplyMahAppsIfRequiered(this);
            ResourceLoader = resourceLoader;
            ResourceLoader.AddResourceStrings(this);
            // WPF defaults Language to en-US, so that value is replaced with the current culture
            // and bindings format dates and numbers in the user's way. Any other tag is kept.
            if (Language?.IetfLanguageTag.ToUpper() == "EN-US")
                Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);

        }

        /// <summary>
        /// The button is created once and only while the DataContext implements IHaveExportCommand.
        /// Switching to a context without it removes the button. Switching between two contexts
        /// that both have it keeps the existing button.
        /// </summary>
        private void StandaloneMetroWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IHaveExportCommand && exportButton == null)
            {
                if (RightWindowCommands == null)
                    RightWindowCommands = new WindowCommands();
                exportButton = new Button()
                {
                    Content = new PackIconFontAwesome() { Kind = PackIconFontAwesomeKind.FileExportSolid }
                };
                exportButton.SetResourceReference(ToolTipProperty, "export");
                // The binding has no source, so it reads ExportCommand from the inherited
                // DataContext.
                exportButton.SetBinding(Button.CommandProperty, new System.Windows.Data.Binding("ExportCommand") { Mode = System.Windows.Data.BindingMode.OneWay });
                RightWindowCommands.Items.Add(exportButton);
            }
            else
                if (!(e.NewValue is IHaveExportCommand) && exportButton != null)
            {
                RightWindowCommands?.Items.Remove(exportButton);
                exportButton = null;
            }
        }

        /// <summary>
        /// Get-only and set by the constructor; a subclass may override it to supply settings
        /// another way.
        /// </summary>
        public virtual IDialogSettings DialogSettings
        { 
            get;
        }

        /// <summary>
        /// Null unless the settings contain key actions. It counts presses per action for shortcuts
        /// that need several presses.
        /// </summary>
        public Dictionary<KeyAction, int> KeyActionCounter { get; private set; }

        public IStringResourceLoader ResourceLoader
        { 
            get;
        }

        public string SaveWindowStatesFileName 
        { 
            get; 
            private set;
        }

        event EventHandler IWindowAccess.Closed
        {
            add => base.Closed += value;
            remove => base.Closed -= value;
        }

        event RoutedEventHandler IWindowAccess.Loaded
        {
            add => base.Loaded += value;
            remove => base.Loaded -= value;
        }

        bool? IWindowAccess.DialogResult => base.DialogResult;

        Dispatcher IWindowAccess.Dispatcher => base.Dispatcher;

        Window IWindowAccess.Owner { get => base.Owner; set => base.Owner = value; }
        bool IWindowAccess.Topmost { get => base.Topmost; set => base.Topmost = value; }
        WindowState IWindowAccess.WindowState { get => base.WindowState; set => base.WindowState = value; }

        bool IWindowAccess.Activate() => base.Activate();


        void IWindowAccess.Close() => base.Close();

        public string GetFileName(ISaveWindowStatesSerializer serializer)
        {
            return SaveWindowStatesFileName;
        }

        void IWindowAccess.Show() => base.Show();

        bool? IWindowAccess.ShowDialog() => base.ShowDialog();

        /// <summary>
        /// SystemCommands.RestoreWindow returns a minimized or maximized window to normal size.
        /// This method always reports true.
        /// </summary>
        public bool Restore()
        {
            SystemCommands.RestoreWindow(this);

            return true;
        }

        /// <summary>
        /// Returns false when a hidden window was shown instead, and true when a visible window was
        /// restored.
        /// </summary>
        public bool RestoreOrShow()
        {
            if (!IsVisible) { Show(); return false; }
            return Restore();
        }

        protected virtual void ApplySetting(IDialogSettings settings)
        {
            WindowStartupLocation = settings.WindowStartupLocation;
            Topmost = settings.Topmost;
            if (settings.Owner != null)
                Owner = settings.Owner;
            if (!string.IsNullOrWhiteSpace(settings.Title))
                Title = settings.Title;

            if (settings.SaveWindowStates)
            {
                // Example: attributes {null, typeof(Foo), enum value Bar} add the parts "null",
                // "Foo" and "Bar". The parts are joined with underscores after the type name, and
                // the serializer's extension is appended. A string contributes its hash code, and
                // any other object contributes its type name.
                object[] attributes = settings.GetSaveWindowStatesFileNameAttribute();
                List<string> fileNameStrs = GetType().ToString().ToOneElementList();
                if (attributes != null)
                {
                    foreach (var attr in attributes)
                    {
                        string fileNamePart = null;
                        if (attr == null)
                            fileNamePart = "null";
                        else if (attr is string atts)
                            fileNamePart = atts.GetHashCode().ToString();
                        else if (attr is Type t)
                            fileNamePart = t.Name;
                        else if (attr.GetType().IsEnum)
                            fileNamePart = Enum.GetName(attr.GetType(), attr);
                        else
                            fileNamePart = attr.GetType().Name;
                        fileNameStrs.Add(fileNamePart);
                    }
                }

                string fileName = GetType().FullName;
                if (fileNameStrs.Count > 0)
                    fileName += "_" + string.Join("_", fileNameStrs);
                fileName += SaveWindowStates.Serializer.FileExtension;
                SaveWindowStatesFileName = fileName;
                SaveWindowStates sws = SaveWindowStates.GetSaveWindowStates(this, settings.SaveWindowStates);
                sws.StateLoadedEvent += OnSaveWindowStatesLoaded;
                sws.PreviewSaveEvent += OnSaveWindowStatesSaving;
                // When a saved state file exists, Manual startup stops the startup location
                // setting from overriding the restored position.
                if (File.Exists(sws.WindowFileName))
                    WindowStartupLocation = WindowStartupLocation.Manual;

            }

            // The handler is attached together with the counter dictionary, so
            // KeyActionsKeyUpEventHandler never sees a null counter.
            if (!settings.KeyActions.IsEmpty())
            {
                KeyActionCounter = new Dictionary<KeyAction, int>();
                KeyUp += KeyActionsKeyUpEventHandler;
            }
        }

        protected virtual void InternalOnInitialized(EventArgs e)
        {

        }

        /// <summary>
        /// Sealed so the order stays fixed: base initialization, then the settings, then the
        /// subclass hook. A null DialogSettings stops initialization with an exception.
        /// </summary>
        protected sealed override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            IDialogSettings settings = DialogSettings;
            if (settings == null)
                throw new InvalidOperationException("DialogSettings can not be null!");

            ApplySetting(settings);

            InternalOnInitialized(e);
        }

        /// <summary>
        /// Virtual hooks wired to the SaveWindowStates events; one runs after state is loaded and
        /// one before it is saved. Both are empty by default.
        /// </summary>
        protected virtual void OnSaveWindowStatesLoaded(SaveWindowStates sws, LSGenericEventArgs<StateObject> additionalData)
        {

        }

        protected virtual void OnSaveWindowStatesSaving(SaveWindowStates sws, LSGenericEventArgs<StateObject> states)
        {

        }

        void ExecuteKeyAction(KeyAction act)
        {
            act.Execute();
            // Setting DialogResult closes a modal window; on a window shown without ShowDialog
            // this throws, so that window is closed directly.
            if (act.CloseAfterExecution)
            {
                try
                {
                    DialogResult = true;
                }
                catch (InvalidOperationException)
                {
                    Close();
                }
            }

        }

        /// <summary>
        /// Checks every configured action on each key release. An action without PressCount runs at
        /// once. Releasing a key that does not match an action clears that action's count, so the
        /// presses must come one after another.
        /// </summary>
        void KeyActionsKeyUpEventHandler(object sender, KeyEventArgs e)
        {
            foreach (KeyAction act in DialogSettings.KeyActions)
            {
                if (act.IsKey(e.Key, e.KeyboardDevice))
                    if (act.PressCount == null)
                        ExecuteKeyAction(act);
                    else
                    {
                        // Example with PressCount 3: the first matching release stores 1 and the
                        // second stores 2. The third reaches 3, runs the action and drops the
                        // entry, so counting starts over.
                        int counter = 0;
                        bool hasCounter = KeyActionCounter.ContainsKey(act);
                        if (hasCounter)
                            counter = KeyActionCounter[act];
                        counter++;
                        if (counter >= act.PressCount.Value)
                        {
                            ExecuteKeyAction(act);
                            if (hasCounter)
                                KeyActionCounter.Remove(act);
                        }
                        else if (hasCounter)
                            KeyActionCounter[act] = counter;
                        else KeyActionCounter.Add(act, counter);
                    }
                else
                    if (KeyActionCounter.ContainsKey(act))
                    KeyActionCounter.Remove(act);

            }
        }



    }

}
