/*
 * Defines an items control for window buttons. It wraps items in WindowControlStripGroup
 * containers, wires a close button from its template, and has an orientation that is either fixed
 * or taken from its size. The read-only ActualOrientation is produced only by its coerce callback.
 * Both a change of Orientation and every render-size change call CoerceValue on it. The callback
 * returns the set Orientation, or, when that is null, Horizontal if the control is wider than tall
 * and Vertical otherwise.
 */
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.Metro.Controls
{
    /// <summary>
    /// The template is expected to supply a Button under this name. OnApplyTemplate looks it up and
    /// hooks its Click.
    /// </summary>
    [TemplatePart(Name = "PART_CloseButton", Type = typeof(Button))]
    public class WindowControlStrip : ItemsControl
    {
        public static readonly DependencyProperty ActualOrientationProperty;
        private static readonly DependencyPropertyKey ActualOrientationPropertyKey;
        public static readonly DependencyProperty IsBackgroundVisibleOnHorizontalOrientationProperty = DependencyProperty.Register("IsBackgroundVisibleOnHorizontalOrientation", typeof(bool), typeof(WindowControlStrip), new PropertyMetadata(false));
        /// <summary>
        /// Nullable on purpose: null means "derive from size", while a value forces that
        /// orientation into ActualOrientation.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation?), typeof(WindowControlStrip), new FrameworkPropertyMetadata(null, OrientationPropertyChanged));
        public static readonly DependencyProperty ShowCloseButtonProperty = DependencyProperty.Register("ShowCloseButton", typeof(bool), typeof(WindowControlStrip), new PropertyMetadata(true));

        private Button PART_CloseButton;

        static WindowControlStrip()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowControlStrip), new FrameworkPropertyMetadata(typeof(WindowControlStrip)));

            // The coerce callback, not a setter, decides the value. The stored base value stays
            // the default Horizontal and is replaced whenever CoerceValue is called.
            ActualOrientationPropertyKey = DependencyProperty.RegisterReadOnly("ActualOrientation", typeof(Orientation), typeof(WindowControlStrip), new FrameworkPropertyMetadata(System.Windows.Controls.Orientation.Horizontal, null, ActualOrientationPropertyCoerceValue));
            ActualOrientationProperty = ActualOrientationPropertyKey.DependencyProperty;
        }

        public Orientation ActualOrientation
        {
            get { return (Orientation)GetValue(ActualOrientationProperty); }
            private set { SetValue(ActualOrientationPropertyKey, value); }
        }
        public bool IsBackgroundVisibleOnHorizontalOrientation
        {
            get { return (bool)GetValue(IsBackgroundVisibleOnHorizontalOrientationProperty); }
            set { SetValue(IsBackgroundVisibleOnHorizontalOrientationProperty, value); }
        }
        public Orientation? Orientation
        {
            get { return (Orientation?)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        public bool ShowCloseButton
        {
            get { return (bool)GetValue(ShowCloseButtonProperty); }
            set { SetValue(ShowCloseButtonProperty, value); }
        }





        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            PART_CloseButton = (Button)GetTemplateChild("PART_CloseButton");
            PART_CloseButton.Click += delegate (object s, RoutedEventArgs e) {
                // Closes the window that contains the clicked button. The null-conditional skips
                // the call when the button is not inside a window.
                Window.GetWindow((Button)s)?.Close();
            };
        }
        /// <summary>
        /// Items that are not already groups each get a new WindowControlStripGroup as their
        /// container.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride() => new WindowControlStripGroup();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is WindowControlStripGroup;
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The automatic case depends on ActualWidth and ActualHeight, so it is recomputed
            // after each size change. For example, 300×40 gives Horizontal, and 40×300 gives
            // Vertical.
            CoerceValue(WindowControlStrip.ActualOrientationProperty);
        }
        private static object ActualOrientationPropertyCoerceValue(DependencyObject d, object baseValue)
        {
            var windowControlStrip = (WindowControlStrip)d;
            // An explicit Orientation always wins. When width and height are equal, the strict
            // comparison fails and the result is Vertical.
            if (windowControlStrip.Orientation != null)
                return windowControlStrip.Orientation.Value;
            else if (windowControlStrip.ActualWidth > windowControlStrip.ActualHeight)
                return System.Windows.Controls.Orientation.Horizontal;
            else
                return System.Windows.Controls.Orientation.Vertical;
        }
        private static void OrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-runs the coercion so a newly set or cleared Orientation shows up in
            // ActualOrientation right away, without waiting for a resize.
            d.CoerceValue(WindowControlStrip.ActualOrientationProperty);
        }
    }
}
