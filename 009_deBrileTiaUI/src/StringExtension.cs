/*
 * String helpers for the clipboard and for text measurement. CopyToClipboard can schedule removal
 * of the copied text after a delay, and the obsolete MeasureSize overloads build a Typeface and
 * measure a FormattedText.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace de.BrileTia.UI
{
    public static class StringExtension
    {
        /// <summary>
        /// Passes -1, so the text stays on the clipboard.
        /// </summary>
        public static void CopyToClipboard(this string str)
        {
            CopyToClipboard(str, -1);
        }

        public static void CopyToClipboard(this string str, int removeaftermillis)
        {
            Clipboard.SetDataObject(str);
            if (removeaftermillis > 0)
            {
                // Captured on the calling thread so the later clipboard access runs back on it,
                // not on the thread-pool task that waits out the delay.
                System.Windows.Threading.Dispatcher dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                System.Threading.Tasks.Task.Run(
                    () =>
                    {
                        System.Threading.Tasks.Task.Delay(removeaftermillis).Wait();
                        dispatcher.Invoke(() =>
                        {
                            // Clears the clipboard only if it still holds this exact text, so
                            // anything copied in the meantime is kept.
                            if (str == Clipboard.GetText())
                            {
                                Clipboard.Clear();
                            }
                        });
                    });
            }
        }

        [Obsolete]
        public static Size MeasureSize(this string source, Typeface typeface, double emSize)
        {
            // Measured with the current UI culture and left-to-right flow. The brush does not
            // affect the size.
            FormattedText ft = new FormattedText(source,
                                                 CultureInfo.CurrentUICulture,
                                                 FlowDirection.LeftToRight,
                                                 typeface,
                                                 emSize,
                                                 Brushes.Black);
            return new Size(ft.Width, ft.Height);
        }

        [Obsolete]
        public static Size MeasureSize(this string source, string familyName, double emSize)
        {
            // Uses normal style, weight and stretch for the named family.
            return source.MeasureSize(new Typeface(new FontFamily(familyName),
                                                   FontStyles.Normal,
                                                   FontWeights.Normal,
                                                   FontStretches.Normal),
                                                   emSize);
        }

        [Obsolete]
        public static Size MeasureSize(this string source, string familyName, FontStyle style, FontWeight weight, FontStretch strech, double emSize)
        {
            return source.MeasureSize(new Typeface(new FontFamily(familyName),
                                                   style,
                                                   weight,
                                                   strech),
                                                   emSize);
        }
    }
}
