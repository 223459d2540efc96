using System.Windows;

namespace de.BrileTia.UI.Designer
{
    /// <summary>
    /// Attached property <c>DesignTimeVisibility</c>: the visibility an element has in the
    /// designer only; at run time it has no effect.
    /// </summary>
    public static class DesignHelpers
    {
        /// <summary>
        /// An element that applies the design-time visibility itself instead of having its
        /// Visibility set.
        /// </summary>
        public interface IHandleDesignTimeVisibilityMyself
        {
            void UpdateVisibility();
        }

        public static readonly DependencyProperty DesignTimeVisibilityProperty = DependencyProperty.RegisterAttached(
            "DesignTimeVisibility", typeof(Visibility), typeof(DesignHelpers), new PropertyMetadata(Visibility.Visible, UpdateDesignTimeVisibility));

        public static Visibility GetDesignTimeVisibility(UIElement obj)
        {
            return (Visibility)obj.GetValue(DesignTimeVisibilityProperty);
        }

        public static void SetDesignTimeVisibility(UIElement obj, Visibility value)
        {
            obj.SetValue(DesignTimeVisibilityProperty, value);
        }

        private static void UpdateDesignTimeVisibility(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!d.IsInDesignMode())
                return;

            if (d is IHandleDesignTimeVisibilityMyself handler)
                handler.UpdateVisibility();
            else if (d is UIElement element)
                element.Visibility = (Visibility)e.NewValue;
        }
    }
}
