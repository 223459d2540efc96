/*
 * Provides attached properties that blur any UIElement by animating a BlurEffect radius. Setting
 * IsBlured runs a change callback that reads the element's BlurRadius and AnimationLength at that
 * moment and animates between 0 and the radius. Because those two values are read only when
 * IsBlured changes, set them before toggling it. The feature is skipped when the process was
 * started with the disableVisualEffects command-line argument, which is checked once and then
 * cached.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace de.BrileTia.UI
{
    public static class BlurHelper
    {
        /// <summary>
        /// Null until first read, then holds the cached command-line check so it is evaluated only
        /// once.
        /// </summary>
        private static bool? _BlurIsDisabled;

        private static bool BlurIsDisabled
        {
            get
            {
                if (!_BlurIsDisabled.HasValue)
                {
                    _BlurIsDisabled = Core.CommandLineArgument.ContainsKey("disableVisualEffects");
                }
                return _BlurIsDisabled.Value;
            }
        }

        /// <summary>
        /// These attributes make the property appear in the designer for the listed element types,
        /// and the same list repeats on the other getters.
        /// </summary>
        [Category("BrileTia UI")]
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [AttachedPropertyBrowsableForType(typeof(Grid))]
        [AttachedPropertyBrowsableForType(typeof(Border))]
        [AttachedPropertyBrowsableForType(typeof(Label))]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        [AttachedPropertyBrowsableForType(typeof(ListBox))]
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        [AttachedPropertyBrowsableForType(typeof(CheckBox))]
        [AttachedPropertyBrowsableForType(typeof(ComboBox))]
        public static int GetAnimationLength(DependencyObject obj)
        {
            return (int)obj.GetValue(AnimationLengthProperty);
        }

        [Category("BrileTia UI")]
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [AttachedPropertyBrowsableForType(typeof(Grid))]
        [AttachedPropertyBrowsableForType(typeof(Border))]
        [AttachedPropertyBrowsableForType(typeof(Label))]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        [AttachedPropertyBrowsableForType(typeof(ListBox))]
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        [AttachedPropertyBrowsableForType(typeof(CheckBox))]
        [AttachedPropertyBrowsableForType(typeof(ComboBox))]
        public static double GetBlurRadius(DependencyObject obj)
        {
            return (double)obj.GetValue(BlurRadiusProperty);
        }

        [Category("BrileTia UI")]
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [AttachedPropertyBrowsableForType(typeof(Grid))]
        [AttachedPropertyBrowsableForType(typeof(Border))]
        [AttachedPropertyBrowsableForType(typeof(Label))]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        [AttachedPropertyBrowsableForType(typeof(ListBox))]
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        [AttachedPropertyBrowsableForType(typeof(CheckBox))]
        [AttachedPropertyBrowsableForType(typeof(ComboBox))]
        public static bool GetIsBlured(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBluredProperty);
        }

        public static void SetAnimationLength(DependencyObject obj, int value)
        {
            obj.SetValue(AnimationLengthProperty, value);
        }

        public static void SetBlurRadius(DependencyObject obj, double value)
        {
            obj.SetValue(BlurRadiusProperty, value);
        }

        public static void SetIsBlured(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBluredProperty, value);
        }

        /// <summary>
        /// Change callback for IsBlured. It ignores targets that are not UIElements instead of
        /// rejecting them.
        /// </summary>
        private static void IsBluredChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement control) || BlurIsDisabled)
            {
                return;
            }
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            bool newValue = (bool)e.NewValue;
            // An existing BlurEffect is reused, so a new animation replaces the old one on the
            // same effect. Any other effect already on the element is overwritten by a new
            // BlurEffect.
            if (!(control.Effect is BlurEffect blurEffect))
            {
                blurEffect = new BlurEffect();
                control.Effect = blurEffect;
            }
            double bluredRadius = (double)(d.GetValue(BlurRadiusProperty) ?? 5d);
            int animationLength = (int)(d.GetValue(AnimationLengthProperty) ?? 200);
            // A length of zero or less means no animation: the radius jumps straight to its target
            // value.
            if (animationLength <= 0)
            {
                blurEffect.Radius = newValue ? bluredRadius : 0;
                return;
            }
            // The animation starts from the end value of the opposite state, not from the current
            // radius. For example, with radius 10 and length 200 it blurs from 0 to 10 over 200
            // ms, and unblurs from 10 to 0.
            double to, from;
            if (newValue)
            {
                from = 0;
                to = bluredRadius;
            }
            else
            {
                from = bluredRadius;
                to = 0;
            }
            // BeginAnimation on the effect's RadiusProperty replaces any animation already running
            // on that property.
            blurEffect.BeginAnimation(BlurEffect.RadiusProperty, new DoubleAnimation(from, to, new Duration(TimeSpan.FromMilliseconds(animationLength))));
        }

        /// <summary>
        /// Animation duration in milliseconds, default 200.
        /// </summary>
        public static readonly DependencyProperty AnimationLengthProperty = DependencyProperty.RegisterAttached(
            "AnimationLength",
            typeof(int),
            typeof(BlurHelper),
            new PropertyMetadata(200));

        /// <summary>
        /// Radius reached when blurred, default 10.
        /// </summary>
        public static readonly DependencyProperty BlurRadiusProperty = DependencyProperty.RegisterAttached(
            "BlurRadius",
            typeof(double),
            typeof(BlurHelper),
            new PropertyMetadata(10d));

        /// <summary>
        /// Changing this drives IsBluredChanged. The default of false means unblurred.
        /// </summary>
        public static readonly DependencyProperty IsBluredProperty = DependencyProperty.RegisterAttached(
            "IsBlured",
            typeof(bool),
            typeof(BlurHelper),
            new PropertyMetadata(false, IsBluredChanged));
    }
}
