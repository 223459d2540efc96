// Stand-in for the outside report engine of the printouts (it loads a form file and fills it through the printout's
// callbacks IPGetObject, IPNeedsNextPage and IPNextDetail, then prints). This one reads a form in its own plain text
// format and "prints" by appending the filled text to a file: the environment variable REPORTENGINE_OUTPUT, by default
// %TEMP%\ReportEngine.txt.
//
// Form format, one statement a line; empty lines and lines starting with '#' are skipped:
//   head   F F ...   a line printed at the top of every page
//   detail F F ...   a line printed for every detail, i.e. each time IPNextDetail() returns true
//   foot   F F ...   a line printed at the end of every page
//   details N        details per page (none when missing)
// F is a field index[:decimals[:tsdpoint]], e.g. 28:2:1; its text is IPGetObject(index, decimals, tsdpoint, page),
// the fields of one line joined by a space (a line without fields prints empty). Pages are printed while
// IPNeedsNextPage() returns true; on each page the detail lines are repeated while IPNextDetail() returns true, at most
// N times: a detail fetched once the page is full is printed first on the next page, as one that no longer fits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ReportEngine
{
    public static class Report
    {
        /// <summary>The file the printouts are appended to.</summary>
        public static string OutputPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("REPORTENGINE_OUTPUT");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "ReportEngine.txt") : path;
            }
        }

        public static void Print(string formPath, Func<int, int, int, int, string> getObject, Func<bool> needsNextPage, Func<bool> nextDetail, string title = null)
        {
            using (var form = File.OpenRead(formPath))
                Print(form, getObject, needsNextPage, nextDetail, title ?? Path.GetFileName(formPath));
        }

        public static void Print(Stream form, Func<int, int, int, int, string> getObject, Func<bool> needsNextPage, Func<bool> nextDetail, string title = null)
        {
            var lines = new Dictionary<string, List<int[][]>> { ["head"] = new List<int[][]>(), ["detail"] = new List<int[][]>(), ["foot"] = new List<int[][]>() };
            int details = 0;
            using (var reader = new StreamReader(form))
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0 || words[0].StartsWith("#"))
                        continue;
                    if (words[0] == "details")
                        details = int.Parse(words[1]);
                    else if (lines.TryGetValue(words[0], out var section))
                        section.Add(words.Skip(1).Select(w => w.Split(':').Select(int.Parse).ToArray()).ToArray());
                    else
                        throw new FormatException("Unknown form line: " + line);
                }

            var printer = new StringWriter();
            printer.WriteLine("==== " + title + " ====");
            // A detail fetched when the page is already full is printed first on the next page.
            bool pending = false;
            for (int page = 1; needsNextPage(); page++)
            {
                printer.WriteLine("---- page " + page + " ----");
                Write(printer, lines["head"], getObject, page);
                for (int i = 0; details > 0 && (pending || nextDetail()); i++)
                {
                    if (pending = i == details)
                        break;
                    Write(printer, lines["detail"], getObject, page);
                }
                Write(printer, lines["foot"], getObject, page);
            }
            File.AppendAllText(OutputPath, printer.ToString());
        }

        private static void Write(TextWriter printer, List<int[][]> lines, Func<int, int, int, int, string> getObject, int page)
        {
            foreach (var fields in lines)
                printer.WriteLine(string.Join(" ", fields.Select(f => getObject(f[0], f.Length > 1 ? f[1] : 0, f.Length > 2 ? f[2] : 0, page))).TrimEnd());
        }
    }
}
