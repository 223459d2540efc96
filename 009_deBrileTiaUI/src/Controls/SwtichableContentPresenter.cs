using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI.Controls {

    /// <summary>
    /// A ContentPresenter that can use tow DataTemplates switched by <see cref="UseSecondDataTemplate"/>.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.ContentPresenter" />
    public class SwtichableContentPresenter : ContentPresenter {

        /// <summary>
        /// The dependency property for <see cref="FirstContentTemplate"/>.
        /// </summary>
        public static readonly DependencyProperty FirstContentTemplateProperty = DependencyProperty.RegisterAttached(nameof(FirstContentTemplate), typeof(DataTemplate), typeof(SwtichableContentPresenter), new PropertyMetadata(UpdateDataTemplate));

        /// <summary>
        /// The dependency property for <see cref="SecondContentTemplate"/>.
        /// </summary>
        public static readonly DependencyProperty SecondContentTemplateProperty = DependencyProperty.RegisterAttached(nameof(SecondContentTemplate), typeof(DataTemplate), typeof(SwtichableContentPresenter), new PropertyMetadata(UpdateDataTemplate));

        /// <summary>
        /// The dependency property for <see cref="UseSecondDataTemplate"/>.
        /// </summary>
        public static readonly DependencyProperty UseSecondDataTemplateProperty = DependencyProperty.RegisterAttached(nameof(UseSecondDataTemplate), typeof(bool), typeof(SwtichableContentPresenter), new PropertyMetadata(UpdateDataTemplate));

        /// <summary>
        /// Gets or sets the first DataTemplate that is using when <see cref="UseSecondDataTemplate"/> is <c>false</c>.
        /// </summary>
        /// <value>
        /// The first data template.
        /// </value>
        public DataTemplate FirstContentTemplate {
            get { return (DataTemplate)GetValue(FirstContentTemplateProperty); }
            set { SetValue(FirstContentTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the second DataTemplate that is use when <see cref="UseSecondDataTemplate"/> is  <c>true</c>.
        /// </summary>
        /// <value>
        /// The second data template.
        /// </value>
        public DataTemplate SecondContentTemplate {
            get { return (DataTemplate)GetValue(SecondContentTemplateProperty); }
            set { SetValue(SecondContentTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="SecondContentTemplate"/> is used.
        /// </summary>
        /// <value>
        ///   <c>true</c> to use the <see cref="SecondContentTemplate"/>; otherwise, <c>false</c> to use the <see cref="FirstContentTemplate"/>.
        /// </value>
        public bool UseSecondDataTemplate {
            get { return (bool)GetValue(UseSecondDataTemplateProperty); }
            set { SetValue(UseSecondDataTemplateProperty, value); }
        }

        /// <summary>
        /// The same callback serves all three properties and writes the chosen template into
        /// ContentTemplate.
        /// </summary>
        private static void UpdateDataTemplate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DataTemplate actualDataTemplate = d.GetValue(ContentTemplateProperty) as DataTemplate;

            // UseSecondDataTemplate defaults to false, so the first template is used until it is
            // set.
            bool useSecondDataTemplate = (bool)d.GetValue(UseSecondDataTemplateProperty);
            DataTemplate toBeDataTemplate = d.GetValue(useSecondDataTemplate ? SecondContentTemplateProperty : FirstContentTemplateProperty) as DataTemplate;

            // Reference comparison skips writing the template again when it is unchanged. Setting
            // ContentTemplate directly is overwritten by the next change to any of the three
            // properties.
            if (actualDataTemplate != toBeDataTemplate) {
                d.SetValue(ContentTemplateProperty, toBeDataTemplate);
            }
        }
    }
}
