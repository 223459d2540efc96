/*
 * Turns an unhandled AppDomain exception into a crash report in two phases:
 * CollectCrashInformation handlers add named data items to one shared argument, then
 * CrashInfoCollected handlers consume them. The static constructor wires the module list and then
 * the dump as collectors, plus a default consumer that saves the items and shows a message box.
 * Nothing runs until RegisterCrashHandler is called, and by default nothing runs while a debugger
 * is attached.
 */
using de.BrileTia.Core.IO;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace de.BrileTia.Core.Diagnostics
{
    public static class Crash
    {
        static Crash()
        {
            DisableInDebug = true;
            CrashInfoCollected += DefaultCrashInfoCollectedHandler;
            CollectCrashInformation += Collectors.CollectModules;
            CollectCrashInformation += Collectors.CollectDump;
        }

        public static event EventHandler<CollectCrashInformationEventArgs> CollectCrashInformation;
        public static event EventHandler<CollectCrashInformationEventArgs> CrashInfoCollected;

        public static bool DisableInDebug { get; set; }

        /// <summary>
        /// Registriert die Crash-Event überwachung
        /// </summary>
        public static void RegisterCrashHandler()
        { AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            // Removing the handler first keeps repeated calls from subscribing it twice.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException; }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (DisableInDebug && Debugger.IsAttached)
                return;

            var args = new CollectCrashInformationEventArgs(e.ExceptionObject as Exception, e.IsTerminating);
            try
            {
                // A multicast invoke stops at the first handler that throws, so a failing
                // collector skips the ones after it. The exception is swallowed so that the
                // consumers still run with whatever was gathered.
                CollectCrashInformation?.Invoke(sender, args);
            }
            catch (Exception) { }

            try
            { CrashInfoCollected?.Invoke(sender, args); }
            catch (Exception) { }
        }

        private static void DefaultCrashInfoCollectedHandler(object sender, CollectCrashInformationEventArgs e)
        {
            // Acts only while it is the sole subscriber, so adding any other handler replaces the
            // default save-and-show behaviour.
            if (CrashInfoCollected == null || CrashInfoCollected.GetInvocationList().Length != 1) return;

            var saveDir = Debugger.IsAttached ? Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "CrashReport") : LSPath.GetAppSettingsDirectory("Crash");
            // The name runs minutes, 24-hour hour, day, month, year, so crashes within the same
            // minute share a folder, and FileMode.Create overwrites same-named files.
            saveDir = Path.Combine(saveDir, DateTime.Now.ToString("mm_HH_dd_MM_yyyy"));

            string exceptionHandlerMessage = "An unhandled error has occurred!\r\n\r\n";

            bool dataWritten = false;
            if (e.CrashInformation != null && e.CrashInformation.Count > 0)
            {

                try
                {
                    Directory.CreateDirectory(saveDir);
                    foreach (var item in e.CrashInformation)
                    {
                        if (string.IsNullOrWhiteSpace(item.Name) || item.Data == null) continue;

                        using (FileStream writer = File.Open(Path.Combine(saveDir, item.Name), FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            // Rewinds because producers such as CrashInformation's string
                            // constructor leave the stream at its end; this requires a seekable
                            // stream.
                            item.Data.Position = 0;
                            item.Data.CopyTo(writer);
                            if (writer.Length != 0) dataWritten = true;
                        }
                    }
                    if (dataWritten)
                        exceptionHandlerMessage += "All information have been written to " + saveDir;
                }
                catch (Exception)
                {
                    // A failure partway through cancels any earlier success, so the detailed
                    // exception text is appended instead.
                    exceptionHandlerMessage += "Could not write any information to " + saveDir + "\r\n\r\n";
                    dataWritten = false;
                }
            }

            if (!dataWritten)
                exceptionHandlerMessage += e.Exception.ToDetailedString();

            MessageBox.Show(exceptionHandlerMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static class Collectors
        {
            internal static void CollectDump(object sender, CollectCrashInformationEventArgs e)
            {
                // Only the dump's path joins the report, as DumpPath.txt; the dump itself stays
                // under the temp folder.
                var procName = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);

                var saveFile = Path.Combine(Path.GetTempPath(), "BrileTia", procName, DateTime.Now.ToString("mm_HH_dd_MM_yyyy") + ".dmp");
                // Runs on the thread raising UnhandledException, which is the thread whose ID is
                // used; anything thrown here is swallowed by the caller.
                if (Memorydump.DumpCurrentException(saveFile))
                {
                    e.Add(new CrashInformation("DumpPath.txt", saveFile));
                }
            }

            internal static void CollectModules(object sender, CollectCrashInformationEventArgs e)
            {
                var sb = new StringBuilder();
                void WriteProp(string key, object value)
                {
                    sb.WriteIndents(1);

                    sb.Append(key);
                    sb.Append(": ");
                    sb.AppendLine(value?.ToString());
                }
                void WriteModuleInfo(ProcessModule mod)
                {
                    sb.AppendLine(mod.ModuleName);
                    WriteProp("ModulePath", mod.FileName);
                    WriteProp("FileVersion", mod.FileVersionInfo.FileVersion);
                    WriteProp("InternalName", mod.FileVersionInfo.InternalName);
                    WriteProp("IsDebug", mod.FileVersionInfo.IsDebug);
                    WriteProp("OriginalFilename", mod.FileVersionInfo.OriginalFilename);
                }

                var proc = Process.GetCurrentProcess();
                // The main module appears first, then again in the full list after the blank line.
                WriteModuleInfo(proc.MainModule);
                sb.AppendLine();
                foreach (ProcessModule mod in proc.Modules)
                {
                    WriteModuleInfo(mod);
                }
                e.Add(new CrashInformation("Modules.txt", sb));
            }
        }
    }
}
