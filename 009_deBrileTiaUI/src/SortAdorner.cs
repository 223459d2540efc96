/*
 * Draws a small sort-direction glyph near the right edge of an adorned element. It picks one of
 * two static geometries by Direction and paints it with the given brush.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace de.BrileTia.UI
{
    public class SortAdorner : Adorner
    {
        private static readonly Geometry ascGeometry = Geometry
            .Parse("M 0 4 L 3.5 0 L 7 4 Z");

        private static readonly Geometry descGeometry = Geometry
            .Parse("M 0 0 L 3.5 4 L 7 0 Z");

        public SortAdorner(UIElement element, ListSortDirection dir, Brush brush)
          : base(element)
        {
            Direction = dir;
            Brush = brush;
        }

        public Brush Brush { get; private set; }

        public ListSortDirection Direction { get; private set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Elements narrower than 20 units get no glyph at all.
            if (AdornedElement.RenderSize.Width < 20)
                return;

            // Shifts the glyph to 15 units left of the right edge and centres a 5-unit-tall band
            // vertically; e.g. a 100 by 25 element places it at (85, 10).
            TranslateTransform transform = new TranslateTransform(AdornedElement.RenderSize.Width - 15, (AdornedElement.RenderSize.Height - 5) / 2);
            drawingContext.PushTransform(transform);

            Geometry geometry = ascGeometry;
            if (Direction == ListSortDirection.Descending)
                geometry = descGeometry;
            drawingContext.DrawGeometry(Brush, null, geometry);

            drawingContext.Pop();
        }
    }
}
