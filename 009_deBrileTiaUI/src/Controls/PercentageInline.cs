using System;
using System.Windows;
using System.Windows.Documents;

namespace de.BrileTia.UI.Controls {

    /// <summary>
    /// A inline that calculates the Perecentage based on the Value, Max and Min and shows this percentage in Text
    /// </summary>
    /// <seealso cref="System.Windows.Documents.Run" />
    public class PercentageInline : Run {

        /// <summary>
        /// The dependency property for <see cref="Max" />.
        /// </summary>
        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register(nameof(Max), typeof(double), typeof(PercentageInline), new PropertyMetadata(0.0, Property_ChangedCallback));

        /// <summary>
        /// The dependency property for <see cref="Min" />.
        /// </summary>
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register(nameof(Min), typeof(double), typeof(PercentageInline), new PropertyMetadata(0.0, Property_ChangedCallback));

        /// <summary>
        /// The dependency property for <see cref="Value" />.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(PercentageInline), new PropertyMetadata(0.0, Property_ChangedCallback));

        /// <summary>
        /// Gets or sets the Maximum Value.
        /// </summary>
        /// <value>
        /// The maximum.
        /// </value>
        public double Max {
            get {
                return (double)GetValue(MaxProperty);
            }
            set {
                SetValue(MaxProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Minimum Value.
        /// </summary>
        /// <value>
        /// The minimum.
        /// </value>
        public double Min {
            get {
                return (double)GetValue(MinProperty);
            }
            set {
                SetValue(MinProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public double Value {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.FrameworkContentElement.Initialized" /> event. This method is invoked whenever <see cref="P:System.Windows.FrameworkElement.IsInitialized" /> is set to <see langword="true" />  internally.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> that contains the event data.</param>
        protected override void OnInitialized(EventArgs e) {
            base.OnInitialized(e);

            // Texts are computed once after initialization, because a Run whose properties all
            // keep their defaults never gets a change callback.
            Property_ChangedCallback(this, new DependencyPropertyChangedEventArgs());
        }

        /// <summary>
        /// Each of Min, Max and Value recomputes the text. For example, Min 10, Max 30 and Value 25
        /// give (15 / 20) * 100 = 75%.
        /// </summary>
        private static void Property_ChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            PercentageInline inline = d as PercentageInline;
            if (inline == null) return;

            double min = inline.Min;
            double range = inline.Max - min;
            var value = inline.Value - min;

            int proz;

            // An empty range shows 0% instead of dividing by zero.
            if (range == 0) {
                proz = 0;
            } else {
                // The cast truncates toward zero, so 99.9 shows as 99%. Values outside Min and Max
                // are not clamped, so the result can exceed 100% or go negative.
                proz = (int)((value / range) * 100.0);
            }

            inline.Text = proz.ToString() + "%";
        }
    }
}
