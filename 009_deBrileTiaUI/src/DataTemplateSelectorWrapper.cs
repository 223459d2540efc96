/*
 * Lets subclasses choose a template and wraps each choice in a new DataTemplate whose root
 * ContentPresenter shows the item with the chosen template.
 */
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI
{
    public abstract class DataTemplateSelectorWrapper : System.Windows.Controls.DataTemplateSelector
    {
        protected abstract DataTemplate InternalSelectTemplate(object item, DependencyObject container);

        public sealed override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var template = InternalSelectTemplate(item, container);
            if (template == null)
            {
                return null;
            }

            FrameworkElementFactory contentPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
            contentPresenter.SetValue(ContentPresenter.ContentTemplateProperty, template);
            // The item is fixed into the wrapper's visual tree at selection time, so each returned
            // wrapper belongs to that one item.
            contentPresenter.SetValue(ContentPresenter.ContentProperty, item);

            return new DataTemplate(typeof(ContentPresenter)) { VisualTree = contentPresenter };
        }
    }
}
