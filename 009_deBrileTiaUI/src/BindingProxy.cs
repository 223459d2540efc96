using System.Windows;

namespace de.BrileTia.UI
{
    /// <summary>
    /// Freezeable class. See https://stackoverflow.com/questions/1787716/how-can-i-bind-in-xaml-in-wpf-to-something-that-isnt-the-datacontext-or-the-te
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable is required for the instance to take part in inheritance in resources, where
        /// bindings can reach the DataContext.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
