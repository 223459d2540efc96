using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using Microsoft.Win32;

namespace de.BrileTia.NetInfoman.Controls
{
    /// <summary>
    /// Base of NetInfoman's windows. Subclasses marked [AboutButton]/[SettingsButton] get those
    /// buttons in the title bar (running <see cref="AboutAction"/>/<see cref="EditSettingsAction"/>,
    /// which the program sets at start). Typing the code of one of <see cref="GetServiceCommands"/>
    /// in the window runs it; the code "LSDuMp" writes <see cref="DumpAction"/>'s report to a file.
    /// </summary>
    public class NetInfomanWindow : MetroWindow
    {
        private const string DumpCode = "LSDuMp";

        private List<NetInfomanWindowServiceEntry> serviceEntries;
        private string typed = "";

        public NetInfomanWindow()
        {
            // The program's font size (App.xaml, replaced by the fontsize start parameter).
            SetResourceReference(FontSizeProperty, "FontSizeKey");
            var commands = new WindowCommands();
            if (GetType().IsDefined(typeof(AboutButtonAttribute), true))
                commands.Items.Add(CommandButton("?", "ueber", () => AboutAction?.Invoke()));
            if (GetType().IsDefined(typeof(SettingsButtonAttribute), true))
                commands.Items.Add(CommandButton("\u2699", "einstellungen", () => EditSettingsAction?.Invoke()));
            if (commands.Items.Count > 0)
                RightWindowCommands = commands;

            // The subclass's controls exist only after its InitializeComponent, so the entries
            // (which may hide some of them) are built when the window is loaded.
            Loaded += (s, e) =>
            {
                if (serviceEntries != null)
                    return;
                serviceEntries = (GetServiceCommands() ?? Enumerable.Empty<NetInfomanWindowServiceEntry>()).ToList();
                serviceEntries.Add(new NetInfomanWindowServiceEntry(DumpCode, null, WriteDump));
            };
        }

        public static Action AboutAction { get; set; }

        public static Action<Stream> DumpAction { get; set; }

        public static Action EditSettingsAction { get; set; }

        /// <summary>Version of the window's tutorial; 0 = the window has none.</summary>
        public virtual uint GetTutorialVersion { get { return 0; } }

        protected virtual IEnumerable<NetInfomanWindowServiceEntry> GetServiceCommands()
        {
            return Enumerable.Empty<NetInfomanWindowServiceEntry>();
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            if (serviceEntries == null || string.IsNullOrEmpty(e.Text))
                return;
            // Only the last characters typed are kept, as many as the longest code has.
            typed += e.Text;
            int max = serviceEntries.Max(s => s.Code.Length);
            if (typed.Length > max)
                typed = typed.Substring(typed.Length - max);

            var entry = serviceEntries.FirstOrDefault(s => typed.EndsWith(s.Code, StringComparison.Ordinal));
            if (entry == null)
                return;
            typed = "";
            if (!string.IsNullOrEmpty(entry.Description) &&
                MessageBox.Show(this, entry.Description, entry.Code, MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                return;
            entry.Execute();
        }

        private static Button CommandButton(string text, string toolTipKey, Action action)
        {
            var button = new Button { Content = text, Focusable = false };
            button.SetResourceReference(ToolTipProperty, toolTipKey);
            button.Click += (s, e) => action();
            return button;
        }

        private void WriteDump()
        {
            if (DumpAction == null)
                return;
            var dialog = new SaveFileDialog { FileName = "NetInfoman_Dump_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt", Filter = "Text|*.txt" };
            if (dialog.ShowDialog(this) != true)
                return;
            using (var stream = File.Create(dialog.FileName))
                DumpAction(stream);
        }
    }
}
