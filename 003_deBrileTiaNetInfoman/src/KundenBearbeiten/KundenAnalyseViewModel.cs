/*
 * Charts the customers with the highest turnover. When `Items` is first read and the database is
 * ready, `Laden` starts on a background task. It totals each customer's parts chain, keeps the top
 * 100 and raises `Items` and `Chart`. `Chart` draws one 18-unit row per customer. `CursorPosition`
 * maps a mouse height to one of those rows, which becomes `SelectedItem`.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman.DBA;

namespace de.BrileTia.NetInfoman.KundenBearbeiten
{
    /// <summary>A customer in the analysis chart with the sum of the actual prices of its purchases.</summary>
    public class KundenAnalyseItem
    {
        public int Kundennummer { get; set; }

        public string Name { get; set; }

        /// <summary>Turnover in currency units (the parts store hundredths).</summary>
        public double Umsatz { get; set; }

        public override string ToString() => string.Format("{0} {1}: {2:N2}", Kundennummer, Name, Umsatz);
    }

    /// <summary>
    /// The analysis tab of the customer editor: a bar chart of the customers with the highest
    /// turnover. The row under the mouse is <see cref="SelectedItem"/>, which the editor opens on a
    /// click.
    /// </summary>
    public class KundenAnalyseViewModel : NotifyBase
    {
        private const int MaxKunden = 100;
        private const double ZeilenHoehe = 18;
        private const double TextBreite = 250;

        private double _CanvasWidth = 600;
        private Point? _CursorPosition;
        private List<KundenAnalyseItem> _Items;
        private KundenAnalyseItem _SelectedItem;
        private bool laden;

        public KundenAnalyseViewModel() { }

        public double CanvasWidth
        {
            get { return _CanvasWidth; }
            set
            {
                // Raising `Chart` as well makes the chart redraw with bars fitted to the new
                // width.
                _CanvasWidth = value;
                RaisePropertyChanged(nameof(CanvasWidth));
                RaisePropertyChanged(nameof(Chart));
            }
        }

        public Point? CursorPosition
        {
            get { return _CursorPosition; }
            set
            {
                _CursorPosition = value;
                // Rows are 18 high, so Y = 40 gives index 2, the third customer. A point below the
                // last row gives null through `ElementAtOrDefault`.
                SelectedItem = value == null || value.Value.Y < 0 ? null : Items?.ElementAtOrDefault((int)(value.Value.Y / ZeilenHoehe));
            }
        }

        /// <summary>The customers, highest turnover first; read in the background on first use (null until then).</summary>
        public List<KundenAnalyseItem> Items
        {
            get
            {
                if (_Items == null && !laden && Kunddba.DatabaseIsInitialized())
                {
                    // The flag is set before the task starts, so repeated getter calls during the
                    // load don't start a second one. It is never cleared.
                    laden = true;
                    Task.Run(new Action(Laden));
                }
                return _Items;
            }
        }

        public KundenAnalyseItem SelectedItem
        {
            get { return _SelectedItem; }
            private set
            {
                _SelectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>One row per customer: its text, then a bar scaled to the highest turnover.</summary>
        public ImageSource Chart
        {
            get
            {
                var items = Items;
                if (items == null || items.Count == 0)
                    return null;
                // The floor of 0.01 keeps the division below defined when every turnover is 0.
                double max = Math.Max(items.Max(i => i.Umsatz), 0.01);
                // With the default width of 600, bars get 600 − 250 − 10 = 340 units, and never
                // fewer than 50.
                double balkenBreite = Math.Max(CanvasWidth - TextBreite - 10, 50);
                var typeface = new Typeface("Segoe UI");
                var drawing = new DrawingGroup();
                using (var dc = drawing.Open())
                {
                    dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, TextBreite + balkenBreite, items.Count * ZeilenHoehe));
                    for (int i = 0; i < items.Count; i++)
                    {
                        double y = i * ZeilenHoehe;
                        dc.DrawText(new FormattedText(items[i].ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                            typeface, 11, Brushes.Black, 1.0) { MaxTextWidth = TextBreite - 5, MaxLineCount = 1 }, new Point(0, y + 2));
                        // Each bar's length is proportional to the highest turnover: half of the
                        // maximum gives 170 of 340 units. Every bar is at least 1 unit long, and
                        // it is inset 3 units at the top and bottom of its row.
                        dc.DrawRectangle(Brushes.SteelBlue, null, new Rect(TextBreite, y + 3, Math.Max(balkenBreite * items[i].Umsatz / max, 1), ZeilenHoehe - 6));
                    }
                }
                var image = new DrawingImage(drawing);
                // Freezing makes the image read-only, so it can be used by a thread other than the
                // one that built it.
                image.Freeze();
                return image;
            }
        }

        private void Laden()
        {
            try
            {
                var kunden = new List<Tuple<KundenAnalyseItem, int>>();
                Kunddba.MitAllenKunden((k, i) =>
                {
                    // Only non-empty records are kept, each with its record number and the start
                    // of its parts chain.
                    if (!Kunddba.KundeIstLeer(k))
                        kunden.Add(Tuple.Create(new KundenAnalyseItem { Kundennummer = i, Name = (k.vorname + " " + k.name).Trim() }, k.kettenanfang));
                    return true;
                });

                // The turnover is the sum over the customer's chain of parts, as in the purchases dialog.
                EinzelteileDBA.OeffneDatenbank();
                try
                {
                    foreach (var kunde in kunden)
                    {
                        long ivk = 0;
                        // The chain ends at position 0; a customer whose chain starts at 0 keeps a
                        // turnover of 0.
                        for (int pos = kunde.Item2; pos != 0;)
                        {
                            EINZELTEIL t = EinzelteileDBA.LeseEinzelteil(pos);
                            ivk += t.ivk;
                            pos = t.knachfolger;
                        }
                        // The parts store hundredths: a summed `ivk` of 12345 becomes 123.45.
                        kunde.Item1.Umsatz = ivk / 100.0;
                    }
                }
                finally
                {
                    // The parts database is closed even when a read throws; the exception then
                    // reaches the message box below.
                    EinzelteileDBA.SchliesseDatenbank();
                }

                // Sorting before `Take` keeps the 100 largest turnovers, in descending order.
                _Items = kunden.Select(k => k.Item1).OrderByDescending(k => k.Umsatz).Take(MaxKunden).ToList();
                RaisePropertyChanged(nameof(Items));
                RaisePropertyChanged(nameof(Chart));
            }
            catch (Exception ex)
            {
                MessageBox.Show(App.FindString("fehlerBeimLaden", ex.Message), App.FindString("fehler"));
            }
        }
    }
}
