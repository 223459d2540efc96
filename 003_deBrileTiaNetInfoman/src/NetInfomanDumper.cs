using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace de.BrileTia.NetInfoman
{
    /// <summary>
    /// Writes the program's state as UTF-16 text, for the crash report and the windows' dump service
    /// command: start parameters, open windows and loaded assemblies. The stream is left open, its
    /// position at the end of the text.
    /// </summary>
    public static class NetInfomanDumper
    {
        public static void Dump(Stream stream)
        {
            using (var writer = new StreamWriter(stream, Encoding.Unicode, 1024, true))
            {
                writer.WriteLine("Time: " + DateTime.Now.ToString("O"));
                writer.WriteLine("CommandLine: " + Environment.CommandLine);

                var sp = App.StartParameter;
                if (sp != null)
                {
                    writer.WriteLine("StartParameter:");
                    writer.WriteLine("  RunApplication: " + sp.RunApplication);
                    writer.WriteLine("  FontSize: " + sp.FontSize);
                    writer.WriteLine("  DoNotCreateWindowOnStart: " + sp.DoNotCreateWindowOnStart);
                    writer.WriteLine("  SkipFileDBInitAndUseRelayDBs: " + sp.SkipFileDBInitAndUseRelayDBs);
                    writer.WriteLine("  IniFile: " + sp.InitConfig?.IniFile);
                    writer.WriteLine("  LocalIniFile: " + sp.InitConfig?.LocalIniFile);
                    writer.WriteLine("  Cache: " + (sp.CacheOptions == null ? "-" :
                        sp.CacheOptions.IsEnabled + ", MaxAge " + sp.CacheOptions.MaxAge + ", MemoryLimitByte " + sp.CacheOptions.MemoryLimitByte));
                }

                writer.WriteLine("Windows:");
                var app = Application.Current;
                if (app != null)
                {
                    // The windows belong to the UI thread; a blocked UI thread leaves the list out.
                    string windows = null;
                    Action list = () => windows = string.Join(Environment.NewLine,
                        app.Windows.Cast<Window>().Select(w => "  " + w.GetType().FullName + " \"" + w.Title + "\"" + (w == app.MainWindow ? " (main)" : "")));
                    if (app.Dispatcher.CheckAccess())
                        list();
                    else
                        app.Dispatcher.Invoke(list, DispatcherPriority.Send, CancellationToken.None, TimeSpan.FromSeconds(2));
                    writer.WriteLine(windows ?? "  (UI thread not responding)");
                }

                writer.WriteLine("Assemblies:");
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    writer.WriteLine("  " + assembly.FullName);
            }
        }
    }
}
