/*
 * Defines a headered content control for a window header. It has optional left and right content
 * slots, each with a string format, template and template selector, plus a progress state. Setting
 * LeftContent or RightContent runs a callback that sets the matching read-only HasLeftContent or
 * HasRightContent flag to whether the new value is non-null, which a style can use to collapse an
 * empty side. IsIndeterminate, Minimum, Maximum and Value reuse the existing ProgressBar and
 * RangeBase properties through AddOwner instead of registering new ones.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MahApps.Metro.Controls;

namespace de.BrileTia.Metro.Controls
{
    public class WindowHeader : HeaderedContentControl
    {
        /// <summary>
        /// Defaults to zero thickness on all sides.
        /// </summary>
        public static readonly DependencyProperty BorderPaddingProperty = DependencyProperty.Register("BorderPadding", typeof(Thickness), typeof(WindowHeader), new PropertyMetadata(new Thickness(0)));
        /// <summary>
        /// Public read-only handles, assigned in the static constructor from their private keys,
        /// which are initialized first as static field initializers.
        /// </summary>
        public static readonly DependencyProperty HasLeftContentProperty;
        private static readonly DependencyPropertyKey HasLeftContentPropertyKey = DependencyProperty.RegisterReadOnly("HasLeftContent", typeof(bool), typeof(WindowHeader), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty HasRightContentProperty;
        private static readonly DependencyPropertyKey HasRightContentPropertyKey = DependencyProperty.RegisterReadOnly("HasRightContent", typeof(bool), typeof(WindowHeader), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// AddOwner shares the existing property identity, so a template can bind a ProgressBar
        /// inside it to this value directly.
        /// </summary>
        public static readonly DependencyProperty IsIndeterminateProperty = ProgressBar.IsIndeterminateProperty.AddOwner(typeof(WindowHeader));
        public static readonly DependencyProperty LeftAndRightContentShareWidthProperty = DependencyProperty.Register("LeftAndRightContentShareWidth", typeof(bool), typeof(WindowHeader), new PropertyMetadata(true));
        public static readonly DependencyProperty LeftContentProperty = DependencyProperty.Register("LeftContent", typeof(object), typeof(WindowHeader), new FrameworkPropertyMetadata(null, OnLeftContentChanged));
        public static readonly DependencyProperty LeftContentStringFormatProperty = DependencyProperty.Register("LeftContentStringFormat", typeof(string), typeof(WindowHeader), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty LeftContentTemplateProperty = DependencyProperty.Register("LeftContentTemplate", typeof(DataTemplate), typeof(WindowHeader), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty LeftContentTemplateSelectorProperty = DependencyProperty.Register("LeftContentTemplateSelector", typeof(DataTemplateSelector), typeof(WindowHeader), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Minimum, Maximum and Value are the RangeBase properties themselves, shared by identity
        /// like IsIndeterminate above.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = RangeBase.MaximumProperty.AddOwner(typeof(WindowHeader));
        public static readonly DependencyProperty MinimumProperty = RangeBase.MinimumProperty.AddOwner(typeof(WindowHeader));
        public static readonly DependencyProperty RightContentProperty = DependencyProperty.Register("RightContent", typeof(object), typeof(WindowHeader), new FrameworkPropertyMetadata(null, OnRightContentChanged));
        public static readonly DependencyProperty RightContentStringFormatProperty = DependencyProperty.Register("RightContentStringFormat", typeof(string), typeof(WindowHeader), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty RightContentTemplateProperty = DependencyProperty.Register("RightContentTemplate", typeof(DataTemplate), typeof(WindowHeader), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty RightContentTemplateSelectorProperty = DependencyProperty.Register("RightContentTemplateSelector", typeof(DataTemplateSelector), typeof(WindowHeader), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ValueProperty = RangeBase.ValueProperty.AddOwner(typeof(WindowHeader));

        /// <summary>
        /// Besides the default style key, publishes the two read-only content flags. Without this,
        /// HasLeftContentProperty and HasRightContentProperty would stay null.
        /// </summary>
        static WindowHeader()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowHeader), new FrameworkPropertyMetadata(typeof(WindowHeader)));

            HasLeftContentProperty = HasLeftContentPropertyKey.DependencyProperty;
            HasRightContentProperty = HasRightContentPropertyKey.DependencyProperty;
        }

        public Thickness BorderPadding
        {
            get { return (Thickness)GetValue(BorderPaddingProperty); }
            set { SetValue(BorderPaddingProperty, value); }
        }
        /// <summary>
        /// Getter only. The flags change solely through the content change callbacks, which write
        /// via the private keys.
        /// </summary>
        public bool HasLeftContent => (bool)GetValue(HasLeftContentProperty);
        public bool HasRightContent => (bool)GetValue(HasRightContentProperty);
        public bool IsIndeterminate
        {
            get { return (bool)GetValue(IsIndeterminateProperty); }
            set { SetValue(IsIndeterminateProperty, value); }
        }
        public bool LeftAndRightContentShareWidth
        {
            get { return (bool)GetValue(LeftAndRightContentShareWidthProperty); }
            set { SetValue(LeftAndRightContentShareWidthProperty, value); }
        }
        public object LeftContent
        {
            get { return GetValue(LeftContentProperty); }
            set { SetValue(LeftContentProperty, value); }
        }
        public string LeftContentStringFormat
        {
            get { return (string)GetValue(LeftContentStringFormatProperty); }
            set { SetValue(LeftContentStringFormatProperty, value); }
        }
        public DataTemplate LeftContentTemplate
        {
            get { return (DataTemplate)GetValue(LeftContentTemplateProperty); }
            set { SetValue(LeftContentTemplateProperty, value); }
        }
        public DataTemplateSelector LeftContentTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(LeftContentTemplateSelectorProperty); }
            set { SetValue(LeftContentTemplateSelectorProperty, value); }
        }
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        public object RightContent
        {
            get { return GetValue(RightContentProperty); }
            set { SetValue(RightContentProperty, value); }
        }
        public string RightContentStringFormat
        {
            get { return (string)GetValue(RightContentStringFormatProperty); }
            set { SetValue(RightContentStringFormatProperty, value); }
        }
        public DataTemplate RightContentTemplate
        {
            get { return (DataTemplate)GetValue(RightContentTemplateProperty); }
            set { SetValue(RightContentTemplateProperty, value); }
        }
        public DataTemplateSelector RightContentTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(RightContentTemplateSelectorProperty); }
            set { SetValue(RightContentTemplateSelectorProperty, value); }
        }
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Runs on every effective change of LeftContent. Only null counts as empty, so an empty
        /// string still sets HasLeftContent to true.
        /// </summary>
        private static void OnLeftContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(HasLeftContentPropertyKey, e.NewValue != null);
        }
        /// <summary>
        /// Mirrors the left callback for the right slot. For example, setting RightContent to a
        /// button makes HasRightContent true, and clearing it to null makes it false.
        /// </summary>
        private static void OnRightContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(HasRightContentPropertyKey, e.NewValue != null);
        }
    }
}
