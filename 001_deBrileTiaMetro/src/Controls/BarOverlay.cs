/*
 * A WPF overlay control that adds a styleable bar through six dependency properties: a brush, a
 * padding, and four content members (content, string format, template, template selector) that
 * mirror ContentControl's. All six are registered once in the static constructor. The default
 * style key is overridden so WPF looks up a style keyed to BarOverlay instead of the base class
 * style. The CLR properties are plain wrappers over GetValue and SetValue with no extra logic.
 */
using de.BrileTia.UI.Controls;
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace de.BrileTia.Metro.Controls
{
    public class BarOverlay : OverlayControlBase
    {
        public static readonly DependencyProperty BarBrushProperty;
        public static readonly DependencyProperty BarContentProperty;
        public static readonly DependencyProperty BarContentStringFormatProperty;
        public static readonly DependencyProperty BarContentTemplateProperty;
        public static readonly DependencyProperty BarContentTemplateSelectorProperty;
        public static readonly DependencyProperty BarPaddingProperty;

        /// <summary>
        /// The fields are set here, before any instance exists. With no metadata given, BarBrush,
        /// BarContent, the string format and both template members default to null.
        /// </summary>
        static BarOverlay()
        {
            BarBrushProperty = DependencyProperty.Register("BarBrush", typeof(Brush), typeof(BarOverlay));
            BarContentProperty = DependencyProperty.Register("BarContent", typeof(object), typeof(BarOverlay));
            BarContentStringFormatProperty = DependencyProperty.Register("BarContentStringFormat", typeof(string), typeof(BarOverlay));
            BarContentTemplateProperty = DependencyProperty.Register("BarContentTemplate", typeof(DataTemplate), typeof(BarOverlay));
            BarContentTemplateSelectorProperty = DependencyProperty.Register("BarContentTemplateSelector", typeof(DataTemplateSelector), typeof(BarOverlay));
            // BarPadding defaults to 10 device-independent units on every side, so the bar keeps
            // spacing even when no padding is set.
            BarPaddingProperty = DependencyProperty.Register("BarPadding", typeof(Thickness), typeof(BarOverlay), new PropertyMetadata(new Thickness(10)));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BarOverlay), new FrameworkPropertyMetadata(typeof(BarOverlay)));
        }

       
        public Brush BarBrush
        {
            get
            {
                return (Brush)GetValue(BarBrushProperty);
            }
            set
            {
                SetValue(BarBrushProperty, value);
            }
        }

        /// <summary>
        /// Typed as object, so it accepts any value. BarContentStringFormat, BarContentTemplate and
        /// BarContentTemplateSelector hold the matching display settings for it.
        /// </summary>
        public object BarContent
        {
            get
            {
                return GetValue(BarContentProperty);
            }
            set
            {
                SetValue(BarContentProperty, value);
            }
        }

        public string BarContentStringFormat
        {
            get
            {
                return (string)GetValue(BarContentStringFormatProperty);
            }
            set
            {
                SetValue(BarContentStringFormatProperty, value);
            }
        }

        public DataTemplate BarContentTemplate
        {
            get
            {
                return (DataTemplate)GetValue(BarContentTemplateProperty);
            }
            set
            {
                SetValue(BarContentTemplateProperty, value);
            }
        }

        public DataTemplateSelector BarContentTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)GetValue(BarContentTemplateSelectorProperty);
            }
            set
            {
                SetValue(BarContentTemplateSelectorProperty, value);
            }
        }

        public Thickness BarPadding
        {
            get
            {
                return (Thickness)GetValue(BarPaddingProperty);
            }
            set
            {
                SetValue(BarPaddingProperty, value);
            }
        }
        
    }
}
