namespace de.BrileTia.Metro.Controls
{
    using de.BrileTia.UI;
    using MahApps.Metro.Controls;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Erkennt über die Show-Property die Enabled/Disabled Änderung und versieht die gesetzte
    /// Componente mit einer Transparenten Box. Dies simuliert somit das Verhalten unter
    /// Metro-UI Guidelines, damit unter anderem der Inhalt nicht mehr entsprechend ausgewählt
    /// werden kann!
    /// </summary>
    public class LoadingAdorner : AdornerContentPresenter
    {
        #region Public Fields

        /// <summary>
        /// DIe Abhängigeitseigenschaft was durch das Attachet Property "Show" den Adorner mit der Componente verbindet.
        /// DIe Eigenschaft ist ReadOnly daher auch nur mit einem solchen zu ermitteln.
        /// </summary>
        public static DependencyProperty LoadingAdornerProperty;
        /// <summary>
        /// Diese Abhängigkeitseigenschaft ist als Attached Property für alle möglichen Elemente gedacht
        /// Wird diese Eigenschaft auf True gesetzt so wird ein Adorner über das jeweilige Elemente geblendet
        /// beim Auf FALSE setzen wird der Adorner wieder entfernt. dies simmuliert die Metro UI Guidelined in denen
        /// es heißt, ein Element darf man nicht mehr sehen so kann man auch aber markieren usw.!
        /// </summary>
        public static DependencyProperty ShowProperty;

        #endregion Public Fields

        #region Protected Fields

        /// <summary>
        /// Diese Abhängigkeitseigenschaftsschllüssel wird für <see cref="LoadingAdornerProperty"/>
        /// DIe Eigenschaft ist ReadOnly daher muss ein solcher benutzt werden!
        /// </summary>
        protected static DependencyPropertyKey LoadingAdornerPropertyKey;

        #endregion Protected Fields

        #region Static Constructors

        /// <summary>
        /// Registration order matters: LoadingAdornerProperty is read from its key, so the key must
        /// be registered before line 68 runs.
        /// </summary>
        static LoadingAdorner()
        {
            // Show defaults to false, so the callback runs only on a real change, and the first
            // true adds the adorner.
            ShowProperty = DependencyProperty.RegisterAttached(
                "Show",
                typeof(bool),
                typeof(LoadingAdorner),
                new PropertyMetadata(false, ShowPropertyChangedCallback)
            );

            // Read-only attached property that caches one adorner per element, so repeated Show
            // toggles add and remove the same instance instead of stacking new ones.
            LoadingAdornerPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
                "LoadingAdorner",
                typeof(LoadingAdorner),
                typeof(LoadingAdorner),
                new PropertyMetadata(null)
           );
            LoadingAdornerProperty = LoadingAdornerPropertyKey.DependencyProperty;
        }

        #endregion Static Constructors

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement"></param>
        public LoadingAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // The border stretches over the whole adorned element and its nearly transparent fill
            // (alpha 10 of 255) takes the mouse hits, so the content underneath cannot be clicked
            // or selected while the ring spins.
            Content = new Border()
            {
                Background = new SolidColorBrush(Color.FromArgb((byte)10, 0, 0, 0)),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Child = new ProgressRing()
                {
                    Width = 50,
                    Height = 50,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                }
            };
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Die get methode für die <see cref="ShowProperty"/>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [Category("Contoso .NET Metro")]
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
        public static bool GetShow(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowProperty);
        }

        /// <summary>
        /// Die Set Methode für die <see cref="ShowProperty"/> .
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetShow(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowProperty, value);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Soll für die gewünschten Componenten (UIElement) die jeweiligen UIElemente errechnen!
        /// Grid z.b. kann nicht die Größe des Adornied Elementes erkennen, da es nicht abgebildet wird!
        /// somit ist dies notwendig!
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The adorner takes exactly the rendered size of the element and ignores the
            // constraint, so the overlay covers the element even where the layer would measure it
            // smaller.
            return AdornedElement.RenderSize;
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Runs only when Show really changes value, so setting true twice does not add the adorner
        /// twice.
        /// </summary>
        private static void ShowPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Show can be attached to any DependencyObject, but only a UIElement can be adorned;
            // other targets are skipped silently.
            var element = d as UIElement;
            if (element == null)
            {
                return;
            }

            // The adorner is created once on first use and then kept on the element, also after it
            // has been removed from the layer.
            var adorner = d.GetValue(LoadingAdornerProperty) as LoadingAdorner;
            if (adorner == null)
            {
                adorner = new LoadingAdorner(element);
                d.SetValue(LoadingAdornerPropertyKey, adorner);
            }

            // The layer exists only once the element sits under an AdornerDecorator, such as a
            // window; setting Show before that throws here.
            var adornerLayer = AdornerLayer.GetAdornerLayer(element);
            if (adornerLayer == null)
            {
                throw new NullReferenceException("Can not get AdronerLayer for Controll!");
            }
            // The null fallback treats a missing value as false, which removes the overlay.
            var isChecked = (e.NewValue as bool?) ?? false;
            // The blur follows the same flag as the overlay, so both always switch on and off
            // together.
            BlurHelper.SetIsBlured(element, isChecked);
            if (isChecked)
            {
                adornerLayer.Add(adorner);
            }
            else
            {
                // Removing an adorner that is not in the layer does nothing, so a false without an
                // earlier true is harmless.
                adornerLayer.Remove(adorner);
            }
        }

        #endregion Private Methods
    }
}
