using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace de.BrileTia.UI.Controls {

    /// <summary>
    /// A Panel that should be hold by a InputLabelViewer and layouts in MaxColumns based on MaxItemWidth.
    /// </summary>
    public class InputLabelViewerPanel : UniformGrid {

        /// <summary>
        /// The MaxColumns attached property
        /// </summary>
        public static readonly DependencyProperty MaxColumnsProperty = DependencyProperty.RegisterAttached(nameof(MaxColumns), typeof(int?), typeof(InputLabelViewerPanel), new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits, AttatchedProperty_ChangedCallback));

        /// <summary>
        /// The MaxItemWidth attached property
        /// </summary>
        public static readonly DependencyProperty MaxItemWidthProperty = DependencyProperty.RegisterAttached(nameof(MaxItemWidth), typeof(double), typeof(InputLabelViewerPanel), new FrameworkPropertyMetadata(250.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits, AttatchedProperty_ChangedCallback));

        /// <summary>
        /// The MinColumns attached property
        /// </summary>
        public static readonly DependencyProperty MinColumnsProperty = DependencyProperty.RegisterAttached(nameof(MinColumns), typeof(int?), typeof(InputLabelViewerPanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.Inherits, AttatchedProperty_ChangedCallback));

        /// <summary>
        /// The name for the Catetory in de Visual Studio propertie sheet.
        /// </summary>
        public const string CategoryName = "InputLabel";

        /// <summary>
        /// Initializes a new instance of the <see cref="InputLabelViewerPanel"/> class.
        /// </summary>
        public InputLabelViewerPanel() {
            // The column count is recomputed on resize, on changes to the three attached
            // properties and when children are added or removed.
            SizeChanged += InputLabelViewerPanel_SizeChanged;
        }

        /// <summary>
        /// Recomputes the column count when children are added or removed.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved) {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            InputLabelViewerPanel_SizeChanged(this, null);
        }

        /// <summary>
        /// Gets or sets the maximum columns.
        /// </summary>
        /// <value>
        /// The maximum columns.
        /// </value>
        [Category(InputLabelViewerPanel.CategoryName)]
        public int? MaxColumns {
            get {
                return (int?)GetValue(MaxColumnsProperty);
            }
            set {
                SetValue(MaxColumnsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of the item.
        /// </summary>
        /// <value>
        /// The maximum width of the item.
        /// </value>
        [Category(InputLabelViewerPanel.CategoryName)]
        public double MaxItemWidth {
            get {
                return (double)GetValue(MaxItemWidthProperty);
            }
            set {
                SetValue(MaxItemWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum columns.
        /// </summary>
        /// <value>
        /// The minimum columns.
        /// </value>
        [Category(InputLabelViewerPanel.CategoryName)]
        public int? MinColumns {
            get {
                return (int?)GetValue(MinColumnsProperty);
            }
            set {
                SetValue(MinColumnsProperty, value);
            }
        }

        /// <summary>
        /// Gets the maximum columns.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static int? GetMaxColumns(DependencyObject obj) {
            return (int?)obj.GetValue(MaxColumnsProperty);
        }

        /// <summary>
        /// Gets the maximum width of the item.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static double GetMaxItemWidth(DependencyObject obj) {
            return (double)obj.GetValue(MaxItemWidthProperty);
        }

        /// <summary>
        /// Gets the minimum columns.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static int? GetMinColumns(DependencyObject obj) {
            return (int?)obj.GetValue(MinColumnsProperty);
        }

        /// <summary>
        /// Sets the maximum columns.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        public static void SetMaxColumns(DependencyObject obj, int? value) {
            obj.SetValue(MaxColumnsProperty, value);
        }

        /// <summary>
        /// Sets the maximum width of the item.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        public static void SetMaxItemWidth(DependencyObject obj, double value) {
            obj.SetValue(MaxItemWidthProperty, value);
        }

        /// <summary>
        /// Sets the minimum columns.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        public static void SetMinColumns(DependencyObject obj, int? value) {
            obj.SetValue(MinColumnsProperty, value);
        }

        /// <summary>
        /// Shared change callback for all three attached properties; because they inherit, it also
        /// fires on descendants, which are ignored here unless they are panels themselves.
        /// </summary>
        private static void AttatchedProperty_ChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            InputLabelViewerPanel panel = d as InputLabelViewerPanel;
            if (panel != null) {
                // Reuses the resize handler so a property change recomputes columns at once; the
                // handler never reads its arguments, so passing null for the event data is
                // harmless.
                panel.InputLabelViewerPanel_SizeChanged(d, null);
            }
        }

        /// <summary>
        /// Columns come from width over item width, then are clamped by MinColumns, then
        /// MaxColumns, then the child count, then raised to at least 1. For example, 760 wide at
        /// 250 per item gives 3, and MaxColumns 2 lowers that to 2.
        /// </summary>
        private void InputLabelViewerPanel_SizeChanged(object sender, SizeChangedEventArgs e) {
            double maxItemWidth = GetMaxItemWidth(this);

            // A negative item width becomes NaN so that it falls into the single-column branch
            // below.
            if (0.0 > maxItemWidth) {
                maxItemWidth = double.NaN;
            }

            double width = ActualWidth;

            int columns;

            // A zero item width gives an infinite quotient; casting that to int does not throw,
            // and the later clamps bound the result.
            if (!(double.IsNaN(maxItemWidth) || double.IsInfinity(maxItemWidth) || double.IsNaN(width) || double.IsInfinity(width))) {
                columns = (int)(width / maxItemWidth);
            } else {
                columns = 1;
            }

            int? minColumns = GetMinColumns(this);
            // MinColumns is applied before MaxColumns, so when the two conflict MaxColumns wins.
            if (minColumns.HasValue && minColumns.Value > columns) {
                columns = minColumns.Value;
            }

            int? maxColumns = GetMaxColumns(this);
            if (maxColumns.HasValue && maxColumns.Value < columns) {
                columns = maxColumns.Value;
            }

            int childCount = Children.Count;

            // Never more columns than children, so a few items still fill the full width.
            if (columns > childCount) {
                columns = childCount;
            }

            // Zero children or a zero maximum would give 0 columns; this keeps the count at 1 or
            // more.
            if (columns < 1) {
                columns = 1;
            }

            // Setting Columns only when it differs avoids a needless re-measure of the grid.
            if (columns != Columns) {
                Columns = columns;
            }
        }
    }
}
