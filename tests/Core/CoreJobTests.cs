/*
 * Unit tests for the core library, each building its own input and asserting one behaviour:
 * command-line parsing, INI and CSV files, money arithmetic, number and XML parsing, EAN check
 * digits, Excel column names, record mapping, an object pool, tracing, crash reports, path helpers
 * and background queues. Tests that touch shared process state, such as the thread culture, a
 * static crash event or a temporary file, restore or remove it in a finally block so later tests
 * start clean. The queue tests coordinate a worker thread with wait handles and bound every wait
 * at five seconds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using de.BrileTia.Core;
using de.BrileTia.Core.Collection;
using de.BrileTia.Core.Data;
using de.BrileTia.Core.Diagnostics;
using de.BrileTia.Core.IO;
using de.BrileTia.Core.Mapper;
using de.BrileTia.Core.Threading;
using Xunit;

namespace NetInfoman.Tests.Core
{
    public class CoreJobTests
    {
        [Fact]
        public void CommandLine_ParsesRawLineAndWritesItBack()
        {
            // Spaces split the line into arguments except inside quotes, so the quoted pair keeps
            // its space; a bare word like debug has no value and is only checked for presence.
            var args = CommandLineArgument.ParseRaw("port=8080 \"name=Anna Maier\" debug");

            Assert.Equal(8080, args.ValueAs<int>("port"));
            Assert.Equal("Anna Maier", args.ValueAs<string>("name"));
            Assert.True(args.ContainsKey("debug"));
            Assert.Throws<LSKeyNotFoundException>(() => args.Get("missing"));
            // Writing the arguments back reproduces the raw line, quotes included, so parsing and
            // ToString round-trip.
            Assert.Equal("port=8080 \"name=Anna Maier\" debug", args.ToString());
        }

        [Fact]
        public void CommandLine_KeepsEscapedCharactersAndRejectsAnOpenQuote()
        {
            // A caret escapes the next character: ^" yields a literal quote and ^ followed by a
            // space keeps the space inside the value instead of splitting, giving x"y z.
            Assert.Equal("x\"y z", CommandLineArgument.ParseRaw("a=x^\"y^ z").Value("a"));
            Assert.Throws<InvalidOperationException>(() => CommandLineArgument.ParseRaw("a=\"open"));
        }

        [Fact]
        public void WindowsIniFile_WritesReadsAndTellsMissingKeys()
        {
            // A Guid file name keeps concurrent runs from sharing one file; the finally block
            // deletes it even when an assertion fails.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            try
            {
                var ini = new WindowsIniFile(path);
                Assert.True(ini.WriteValue("Main", "Filiale", "3"));
                Assert.True(ini.WriteValue("Other", "Pfad", "C:\\Daten"));
                // Section and key match case-insensitively, so this overwrites the earlier
                // Main/Filiale entry; the file therefore holds two section headers and two keys,
                // four lines in all.
                Assert.True(ini.WriteValue("main", "FILIALE", "7"));

                Assert.Equal("7", ini.ReadValue("MAIN", "filiale"));
                Assert.Equal("C:\\Daten", ini.ReadValue("Other", "Pfad"));
                // A missing key yields null, not an empty string.
                Assert.Null(ini.ReadValue("Main", "Fehlt"));
                Assert.Equal(4, File.ReadAllLines(path).Length);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Csv_SplitsQuotedCellsAndEscapesThemBack()
        {
            // The semicolon inside quotes stays in the cell and each doubled quote collapses to
            // one.
            var cells = CSVUtility.SplitCSV("1;\"a;b\";\"say \"\"hi\"\"\"", ';');

            Assert.Equal(new[] { "1", "a;b", "say \"hi\"" }, cells);
            // Writing the cells back quotes only the cells holding the separator or a quote and
            // doubles their quotes, giving the input again.
            Assert.Equal("1;\"a;b\";\"say \"\"hi\"\"\"", CSVUtility.ToCSVLine(cells, ';'));
        }

        [Fact]
        public void Csv_ReadsQuotedCellsAcrossLinesUntilTheEnd()
        {
            var reader = new StringReader("1;\"a\r\nb\";2\r\nlast");

            // The quoted cell spans the CRLF, and the break comes back as Environment.NewLine.
            Assert.Equal(new[] { "1", "a" + Environment.NewLine + "b", "2" }, CSVUtility.ReadNextCSVLine(reader, ';'));
            Assert.Equal(new[] { "last" }, CSVUtility.ReadNextCSVLine(reader, ';'));
            // Null marks the end of input, after the last unterminated line was still returned.
            Assert.Null(CSVUtility.ReadNextCSVLine(reader, ';'));
        }

        [Fact]
        public void Money_RoundsToCentsAndAppliesVat()
        {
            var netto = new Money(9.99m);

            // 9.99 × 1.19 = 11.8881, rounded to 11.89; 119 / 1.19 gives exactly 100.
            Assert.Equal(new Money(11.89m), netto.NettoToBrutto(19));
            Assert.Equal(new Money(100m), new Money(119m).BruttoToNetto(19));
            // TotalFraction is the amount in cents with halves rounded away from zero: 12.345
            // gives 1235 and -12.345 gives -1235.
            Assert.Equal(1235, new Money(12.345m).TotalFraction);
            Assert.Equal(-1235, new Money(-12.345m).TotalFraction);
            Assert.True(Money.TryParse("12.5", System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var parsed));
            Assert.Equal(1250, parsed.TotalFraction);
        }

        [Fact]
        public void Money_KeepsCentsOfNegativeAmountsAndParsesInTheGivenCulture()
        {
            // Fraction stays positive for a negative amount: -12.34 has 34 cents.
            Assert.Equal(34, new Money(-12.34m).Fraction);
            // The culture passed to the converter decides the separator, so de-DE reads 12,50 as
            // 12.5.
            Assert.Equal(new Money(12.5m), new MoneyConverter().ConvertFrom(null, new System.Globalization.CultureInfo("de-DE"), "12,50"));
        }

        [Fact]
        public void Parser_TryParseNumerNeedsADigit()
        {
            // A lone sign has no digit and fails; -42x reads the sign and digits and stops at the
            // letter.
            Assert.False(de.BrileTia.Core.Parser.ParserHelpers.TryParseNumer("-", out _));
            Assert.True(de.BrileTia.Core.Parser.ParserHelpers.TryParseNumer("-42x", out var number));
            Assert.Equal(-42, number);
        }

        [Fact]
        public void Ini_ReadsDotAndCommaDecimalsAndSpacedKeysOnACommaCulture()
        {
            // The culture is saved and restored in finally, since other tests on this thread would
            // otherwise run under de-DE.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // Under de-DE both 2.5 and 1,5 must read as decimals, and the spaces around the
                // equals sign of Filiale must not break the lookup.
                var ini = new INIReaderWriter(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("[Kasse]\nRabatt=2.5\nSkonto=1,5\nFiliale = 7\n")), true);
                Assert.Equal(2.5, ini.GetValue<double>("Kasse", "Rabatt"));
                Assert.Equal(1.5, ini.GetValue<double>("Kasse", "Skonto"));
                Assert.Equal(7, ini.GetValue<int>("Kasse", "Filiale"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Ini_ReadsBackASavedBoolean()
        {
            var stream = new MemoryStream();
            var ini = new INIReaderWriter(stream);
            ini.AddSetValue("Kasse", "Aktiv", true);
            ini.AddSetValue("Kasse", "Gesperrt", false);
            ini.Save();
            // The reader must start at the beginning of the stream that Save just wrote.
            stream.Position = 0;

            var read = new INIReaderWriter(stream, true);
            Assert.True(read.GetValue<bool>("Kasse", "Aktiv"));
            // The default here is true, so a false result proves the stored value was read rather
            // than the default returned.
            Assert.False(read.GetValue<bool>("Kasse", "Gesperrt", true));
        }

        /// <summary>
        /// Each property is a group class that becomes an INI section; the test round-trips both.
        /// </summary>
        public class IniEinstellungen
        {
            public IniAllgemein Allgemein { get; set; }
            public IniKasse Kasse { get; set; }
        }

        public class IniAllgemein : IniSerializerGroup
        {
            public string Name { get; set; }
        }

        public class IniKasse : IniSerializerGroup
        {
            public int Nummer { get; set; }
        }

        [Fact]
        public void IniSerializer_ReadsBackEverySection()
        {
            var stream = new MemoryStream();
            new IniSerializer<IniEinstellungen>().Serialize(stream, new IniEinstellungen { Allgemein = new IniAllgemein { Name = "Anna" }, Kasse = new IniKasse { Nummer = 3 } });
            stream.Position = 0;

            var read = new IniSerializer<IniEinstellungen>().Deserialize(stream);
            Assert.Equal("Anna", read.Allgemein.Name);
            Assert.Equal(3, read.Kasse.Nummer);
        }

        public class XmlKunde
        {
            public string Name { get; set; }
        }

        [Fact]
        public void Xml_SerializesStringsInTheGivenEncoding()
        {
            // With Encoding.Unicode the declaration names utf-16, and the non-ASCII character must
            // survive deserializing with the same encoding.
            var xml = new XmlKunde { Name = "Jürgen" }.XmlSerializeString(System.Text.Encoding.Unicode);

            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-16\"?>", xml, StringComparison.Ordinal);
            Assert.Equal("Jürgen", xml.XmlDeserialize<XmlKunde>(System.Text.Encoding.Unicode).Name);
        }

        [Fact]
        public void Ean_ChecksTheCheckDigit()
        {
            // EAN-13 weights the first twelve digits 1,3,1,3…: 4+0+0+18+3+24+1+9+3+9+9+9 = 89, and
            // (10 - 9) mod 10 = 1 matches the last digit.
            Assert.True(EAN.Validate("4006381333931"));
            Assert.False(EAN.Validate("4006381333932"));
            // Twelve digits are too short for a valid code.
            Assert.False(EAN.Validate("400638133393"));
        }

        [Fact]
        public void Excel_ConvertsColumnLettersBothWays()
        {
            // Array indexes start at 0 (A = 0, Z = 25, AA = 26, AB = 27), Excel indexes at 1, so
            // 26 is Z.
            Assert.Equal("AB", Excel.ExcelColumnFromArrayIndex(27));
            Assert.Equal("Z", Excel.ExcelColumnFromExcelIndex(26));
            Assert.Equal(27, Excel.ExcelColumnToArrayIndex("ab"));
            // A name containing a digit is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => Excel.ExcelColumnToExcelIndex("A1"));
        }

        public class Kunde : MappableObject
        {
            [Mappable("nummer"), PrimaryKey]
            public int Nummer { get; set; }

            [Mappable("name")]
            public string Name { get; set; }

            [Mappable("rabatt")]
            public int? Rabatt { get; set; }
        }

        [Fact]
        public void Mapper_MapsDataRecordColumnsToProperties()
        {
            // Column names and types differ from the properties (upper-case NUMMER as long, rabatt
            // as string "5"), so the mapping must match names ignoring case and convert values.
            var table = new DataTable();
            table.Columns.Add("NUMMER", typeof(long));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("rabatt", typeof(string));
            table.Rows.Add(42L, "Anna", "5");
            using (var reader = table.CreateDataReader())
            {
                Assert.True(reader.Read());
                var kunde = MappableObject.Map<Kunde>(reader);

                Assert.Equal(42, kunde.Nummer);
                Assert.Equal("Anna", kunde.Name);
                Assert.Equal(5, kunde.Rabatt);
                // Primary values are keyed by the mapped column name, not the property name.
                Assert.Equal(42, kunde.GetPrimaryValues()["nummer"]);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task Pool_LendsItemsAndHandsThemToWaitersOnRelease()
        {
            // A pool of one item makes a second request wait until the first is returned.
            using (var pool = new Pool<string>(new[] { "a" }))
            {
                var handle = pool.Get();
                Assert.Equal(0, pool.UnusedItemsCount);
                var waiting = pool.GetAsync();
                Assert.False(waiting.IsCompleted);

                handle.Dispose();
                // The second Dispose must not return the item twice; the final count of 1, not 2,
                // confirms it.
                handle.Dispose();

                var next = await waiting;
                // The released item went straight to the waiter, so none is idle.
                Assert.Equal(0, pool.UnusedItemsCount);
                next.Dispose();
                Assert.Equal(1, pool.UnusedItemsCount);
            }
        }

        [Fact]
        public void Trace_WritesCallsAndDetailedExceptions()
        {
            var writer = new StringWriter();
            // SourceLevels.All lets every event through, and clearing the listeners leaves the
            // writer as the only output.
            var source = new TraceSource("test", SourceLevels.All);
            source.Listeners.Clear();
            source.Listeners.Add(new TextWriterTraceListener(writer));

            source.EnterArg(5, true);
            source.TraceError(new InvalidOperationException("outer", new ArgumentNullException("p")));
            // Flushing pushes buffered text into the writer before it is read.
            source.Flush();

            var text = writer.ToString();
            // EnterArg writes the calling method with its arguments, the bool formatted as True.
            Assert.Contains("Trace_WritesCallsAndDetailedExceptions(5, True);", text);
            Assert.Contains("System.InvalidOperationException: outer", text);
            Assert.Contains("---> System.ArgumentNullException", text);
        }

        [Fact]
        public void Crash_AnUnhandledException_CollectsTheModuleListForTheReport()
        {
            // The event is static, so the handler is removed in finally to keep it out of other
            // tests.
            CollectCrashInformationEventArgs report = null;
            EventHandler<CollectCrashInformationEventArgs> keep = (s, e) => report = e;
            Crash.CrashInfoCollected += keep;
            try
            {
                // the handler RegisterCrashHandler puts on the AppDomain, raised as an unhandled exception raises it
                typeof(Crash).GetMethod("CurrentDomain_UnhandledException", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .Invoke(null, new object[] { null, new UnhandledExceptionEventArgs(new InvalidOperationException("boom"), false) });
            }
            finally
            {
                Crash.CrashInfoCollected -= keep;
            }

            Assert.Equal("boom", report.Exception.Message);
            // The collected report must hold a non-empty Modules.txt entry.
            Assert.Contains(report.CrashInformation, i => i.Name == "Modules.txt" && i.Data.Length > 0);
        }

        [Fact]
        public void LSPath_ExtractsThePathOfARunArgument()
        {
            // A quoted path keeps its spaces and loses the quotes; an unquoted one ends at the
            // first space.
            Assert.Equal("C:\\Program Files\\app.exe", LSPath.ExtractPathFromRunArgument("\"C:\\Program Files\\app.exe\" /min"));
            Assert.Equal("app.exe", LSPath.ExtractPathFromRunArgument("app.exe /min"));
            Assert.EndsWith(Path.Combine("Selritia-Software", "NetInfoman"), LSPath.GetAppSettingsDirectory("NetInfoman"));
        }

        public class QueueItem : IWorkItem
        {
            public Action Run { get; set; }

            public void Execute(BackgroundQueue queue, IProgress progress) => Run?.Invoke();
        }

        /// <summary>
        /// Work items are stored only in an in-memory concurrent queue, so update and remove have
        /// nothing to do.
        /// </summary>
        public class StopHookQueue : BackgroundQueue
        {
            private readonly System.Collections.Concurrent.ConcurrentQueue<IWorkItem> items = new System.Collections.Concurrent.ConcurrentQueue<IWorkItem>();

            public StopHookQueue() : base(1, null, 0)
            {
            }

            public System.Threading.ManualResetEventSlim Stopped { get; } = new System.Threading.ManualResetEventSlim();

            /// <summary>
            /// Stopped is set only when the worker is still busy and its progress is not cancelled,
            /// which the test awaits.
            /// </summary>
            protected override void OnStoppingWorker(IBackgroundQueueWorker worker, IWorkItem work, IProgress progress)
            {
                if (worker.IsWorking && !progress.IsCanceled)
                    Stopped.Set();
            }

            protected override void RemoveWorkItemFromStorage(IWorkItem item) { }

            protected override void SaveWorkItemToStorage(IWorkItem item) => items.Enqueue(item);

            protected override bool TryGetNextWorkItem(out IWorkItem item) => items.TryDequeue(out item);

            protected override void UpdateWorkItemInStorage(IWorkItem item) { }
        }

        [Fact]
        public void BackgroundQueue_AStopHookReadsTheWorkerAndTheCancelFlag()
        {
            var queue = new StopHookQueue();
            queue.Add(new QueueItem());

            Assert.True(queue.Stopped.Wait(5000));
            queue.Dispose();
        }

        [Fact]
        public void MemoryQueue_OverrideOfAQueuedItemKeepsItQueuedOnce()
        {
            // busy signals that the first item runs, release holds the single worker on it, and
            // done signals that the second item ran.
            var busy = new System.Threading.ManualResetEventSlim();
            var release = new System.Threading.ManualResetEventSlim();
            var done = new System.Threading.ManualResetEventSlim();
            var queue = new MemoryBackgroundQueue(1, null, 0);
            queue.Add(new QueueItem { Run = () => { busy.Set(); release.Wait(); } });
            // Waiting for busy ensures the second item is still queued, not running, when it is
            // overridden.
            Assert.True(busy.Wait(5000));

            var item = new QueueItem { Run = done.Set };
            queue.Add(item);
            queue.Override(item);
            // The count is read before release, while the item is still queued; 1 shows Override
            // did not add a second copy.
            var count = queue.Count;

            release.Set();
            Assert.True(done.Wait(5000));
            queue.Dispose();
            Assert.Equal(1, count);
        }
    }
}
