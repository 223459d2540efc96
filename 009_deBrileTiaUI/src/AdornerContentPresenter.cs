/*
 * Hosts arbitrary content over an adorned element. The constructor puts one stretching
 * ContentPresenter into a VisualCollection, and Content forwards to that presenter. The
 * visual-child overrides expose this single child so WPF can render and hit-test it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace de.BrileTia.UI
{
    public class AdornerContentPresenter : Adorner
    {

        public AdornerContentPresenter(UIElement adornedElement) : base(adornedElement)
        {
            visualCollection = new VisualCollection(this);

            ContentPresenter = new ContentPresenter() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            visualCollection.Add(ContentPresenter);

        }

        public object Content { get => ContentPresenter.Content; set => ContentPresenter.Content = value; }

        internal ContentPresenter ContentPresenter { get; }

        protected override int VisualChildrenCount => visualCollection.Count;

        /// <summary>
        /// Arranges the presenter over the full final size given by the adorner layer and reports
        /// the size the presenter actually rendered at.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            ContentPresenter.Arrange(new Rect(finalSize));
            return ContentPresenter.RenderSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return visualCollection[index];
        }

        private readonly VisualCollection visualCollection;
    }
}
