/*
 * Shows a single part through the view model vModel, with printing and display options that
 * persist, plus three value converters used by its bindings. The constructor stores an optional
 * ident number in vModel.SelectAfterLoad. It also hooks the window-state saver, so that the EK and
 * SVK display flags are written as extra data on save and read back on load. Printing temporarily
 * sizes the window to the printable area with a white background and no footer. It prints the
 * content and then restores those settings. The converters turn payment flags into localized text,
 * zero into null, and shop-info values into one character and back.
 */
using de.BrileTia.Core;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.NetInfoman.Controls;
using de.BrileTia.NetInfoman.NativeApi;
using de.BrileTia.NetInfoman.SearchModifier;
using de.BrileTia.UI.SaveWindowState;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace de.BrileTia.NetInfoman.EinzelteilAnzeigen
{
    /// <summary>
    /// Interaction logic for EinzelteilAnzeige.xaml
    /// </summary>
    [SettingsButton]
    [AboutButton]
    [ApplicationModule("EinzeilteilAnzeigen", "einzelteilAnzeigen")]
    public partial class EinzelteilAnzeige : NetInfomanWindow
    {

        /// <summary>
        /// Extra data kept with the window state; Sws_PreviewSaveEvent sets only the two display
        /// flags, so LastIdentnummer is stored at its default of zero.
        /// </summary>
        [Serializable]
        public struct ETData
        {
            public Int32 LastIdentnummer;
            public Boolean ShowEKValues;
            public Boolean ShowSVKValues;

        }

        /// <summary>
        /// A null ident leaves the current selection unchanged.
        /// </summary>
        internal void SetSelectedIdentNummer(int? selectedIdent)
        {
            if (selectedIdent.HasValue)
                vModel.SelectedEinzelteilNummer = selectedIdent.Value;
        }

        public EinzelteilAnzeige() :
            this(null)
        {

        }

        public EinzelteilAnzeige(Int32? selectAfterLoad)
        {
            InitializeComponent();
            vModel.SelectAfterLoad = selectAfterLoad;

            var sws = SaveWindowStates.GetSaveWindowStates(this, true);
            sws.AdditionalDataLoadedEvent += Sws_AdditionalDataLoaded;
            sws.PreviewSaveEvent += Sws_PreviewSaveEvent;
        }

        private void Sws_AdditionalDataLoaded(object sender, Object e)
        {
            // Extra data that is missing or of another type leaves the current flags as they are.
            if (e != null && e is ETData)
            {
                var et = (ETData)e;
                vModel.ShowEKValues = et.ShowEKValues;
                vModel.ShowSVKValues = et.ShowSVKValues;
            }
        }

        private void Sws_PreviewSaveEvent(SaveWindowStates source, LSGenericEventArgs<StateObject> e)
        {
            if (source != null)
            {
                ETData d = new ETData();
                d.ShowEKValues = vModel.ShowEKValues;
                d.ShowSVKValues = vModel.ShowSVKValues;
                e.Value.Additional = d;
            }
        }

        private void Print(Boolean selectPrinter)
        {
            var printDialog = new PrintDialog();
            if (selectPrinter)
            {
                if (printDialog.ShowDialog() != true)
                    return;
            }
            else
            {
                // Quick print uses the default queue without asking; a cancelled printer dialog
                // returns before any window property is changed.
                printDialog.PrintQueue = LocalPrintServer.GetDefaultPrintQueue();
            }
            if (printDialog.PrintQueue == null)
                return;

            // The current values are kept so that the finally block can put the window back after
            // printing, even when printing throws.
            var background = this.Background;
            var width = this.Width;
            var height = this.Height;
            var minHeight = this.MinHeight;
            var minWidth = this.MinWidth;
            var sizeToContent = this.SizeToContent;

            this.Background = Brushes.White;
            this.SizeToContent = SizeToContent.Manual;
            // Clearing the minimum sizes lets the window shrink to a printable area smaller than
            // its normal minimum.
            this.ClearValue(MinWidthProperty);
            this.ClearValue(MinHeightProperty);
            this.Width = printDialog.PrintableAreaWidth;
            this.Height = printDialog.PrintableAreaHeight;

            footer.Visibility = Visibility.Collapsed;
            try
            {
                // Invoking an empty action at ContextIdle priority blocks until the pending layout
                // and render work has run. Without it, the visual could be printed before it takes
                // the new size and the collapsed footer.
                Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.ContextIdle, null);
                printDialog.PrintVisual(this.Content as Visual, "NetInfoman ET " + vModel.SelectedEinzelteilNummer);
            }
            finally
            {
                this.SizeToContent = sizeToContent;
                this.Background = background;
                this.MinWidth = minWidth;
                this.MinHeight = minHeight;
                this.Width = width;
                this.Height = height;
                footer.Visibility = Visibility.Visible;
            }
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            Print(true);
        }

        private void QuickPrint_Click(object sender, RoutedEventArgs e)
        {
            Print(false);
        }

        private void DBUsedRepresenter_ImageRendered(object sender, EventArgs e)
        {
            // Once the usage image has been drawn, the list behind it is replaced with an empty
            // one and a collection is forced, so the memory of the old list can be reclaimed.
            vModel.Used = new List<Boolean>();
            GC.Collect();

        }

        private void FooterControl_CloseClicked(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ArtikelBildAnzeigen_Click(object sender, RoutedEventArgs e)
        {
            GDIAnzeige.CallBilderAnzeigenCallback(this, vModel.SelectedEinzelteil.ArtikelNummer, vModel.SelectedEinzelteil.Zusatz.Farbtext);
        }


    }

    public class ZahlartFlagToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, or a value of another type, returns null instead of a text.
            if (value == null || !(value is EINZELTEIL_FLAGS_Short)) return null;

            EINZELTEIL_FLAGS_Short flags = (EINZELTEIL_FLAGS_Short)value;

            string lang = null;
            // Only the first matching flag in this order is used; for example, flags holding both
            // DTA and BARZAHLUNG give the DTA text.
            if ((flags & EINZELTEIL_FLAGS_Short.DTA) == EINZELTEIL_FLAGS_Short.DTA)
                lang = "dtaZahlung";
            else if ((flags & EINZELTEIL_FLAGS_Short.BARZAHLUNG) == EINZELTEIL_FLAGS_Short.BARZAHLUNG)
                lang = "barzahlung";
            else if ((flags & EINZELTEIL_FLAGS_Short.MISCHZAHLUNG) == EINZELTEIL_FLAGS_Short.MISCHZAHLUNG)
                lang = "mischzahlung";
            else if ((flags & EINZELTEIL_FLAGS_Short.SCHECK) == EINZELTEIL_FLAGS_Short.SCHECK)
                lang = "scheck";
            else if ((flags & EINZELTEIL_FLAGS_Short.KARTENZAHLUNG) == EINZELTEIL_FLAGS_Short.KARTENZAHLUNG)
                lang = "kartenzahlung";
            else if ((flags & EINZELTEIL_FLAGS_Short.RECHNUNG) == EINZELTEIL_FLAGS_Short.RECHNUNG)
                lang = "rechnung";
            else if ((flags & EINZELTEIL_FLAGS_Short.GUTSCHEIN) == EINZELTEIL_FLAGS_Short.GUTSCHEIN)
                lang = "gutschein";
            else if ((flags & EINZELTEIL_FLAGS_Short.GUTSCHRIFT) == EINZELTEIL_FLAGS_Short.GUTSCHRIFT)
                lang = "gutschrift";
            else if ((flags & EINZELTEIL_FLAGS_Short.KREDITKARTE) == EINZELTEIL_FLAGS_Short.KREDITKARTE)
                lang = "kreditkarte";
            else
                lang = "";

            return App.FindString(lang);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ZeroToNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Zero, and any value that converts to no number, returns null; for example 0 gives
            // null and 5 gives 5.
            int? i = value.ChangeType<int?>();
            if (!i.HasValue || i == 0)
                return null;
            return i;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ShopInfoZeichenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only these three values map to a character; any other value, NONE included, returns
            // null.
            switch ((ETZ_SHOPINFO)value)
            {
                case ETZ_SHOPINFO.SPERRE:
                    return 'S';
                case ETZ_SHOPINFO.UNVERKAEUFLICH:
                    return 'X';
                case ETZ_SHOPINFO.NACHBESTELLEN:
                    return '0';
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the last character counts, in either case: "abs" gives SPERRE and "x" gives
            // UNVERKAEUFLICH. Null, empty or unmatched text gives NONE.
            string str = value as string;
            if (str != null) str = str.ToUpper();
            switch (str?.LastOrDefault())
            {
                case 'S':
                    return ETZ_SHOPINFO.SPERRE;
                case 'X':
                    return ETZ_SHOPINFO.UNVERKAEUFLICH;
                case '0':
                    return ETZ_SHOPINFO.NACHBESTELLEN;
            }
            return ETZ_SHOPINFO.NONE;
        }
    }

}
