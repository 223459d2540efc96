/*
 * Shows a busy overlay: a centred progress ring inside a border whose Background and Padding are
 * bound to this adorner's own properties. The constructor builds the whole tree once and sets it
 * as Content, so later changes to Background or Padding reach the border only through those
 * bindings.
 */
using de.BrileTia.UI;
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace de.BrileTia.Metro.Adorner
{
    /// <summary>
    /// The attribute message points callers to LoadingControl instead.
    /// </summary>
    [Obsolete("de.BrileTia.Metro.Controls.LoadingControl verwenden!")]
    public class LoadingAdorner : AdornerContentPresenter
    {

        public LoadingAdorner(UIElement element) : base(element)
        {

            var grid = new Grid();

            // This empty border fills the grid cell and serves only as a size reference for the
            // ring.
            var border2 = new Border();
            grid.Children.Add(border2);

            var loading = new ProgressRing() { MinHeight = 0, MinWidth = 0, MaxHeight = 60, MaxWidth = 60, VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            // Width and Height both bind to the reference border's ActualHeight, so the ring stays
            // square and follows the overlay's height. For example, a 40-pixel-tall area gives a
            // 40×40 ring, while a 200-pixel-tall one is capped at 60×60 by MaxWidth and MaxHeight.
            var bindloading = new System.Windows.Data.Binding("ActualHeight") { Source = border2 };
            loading.SetBinding(ProgressRing.WidthProperty, bindloading);
            loading.SetBinding(ProgressRing.HeightProperty, bindloading);
            grid.Children.Add(loading);

            var border = new Border() { Child = grid };
            var binding = new System.Windows.Data.Binding("Background") { Source = this };
            border.SetBinding(Border.BackgroundProperty, binding);
            var bindingpadding = new System.Windows.Data.Binding("Padding") { Source = this };
            border.SetBinding(Border.PaddingProperty, bindingpadding);
            this.Content = border;
        }

        /// <summary>
        /// The default background is black with alpha 80 of 255, so the adorned element stays dimly
        /// visible underneath.
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(LoadingAdorner), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(80,0,0,0))));
        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(LoadingAdorner), new PropertyMetadata(new Thickness(5)));
        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }
    }
}
