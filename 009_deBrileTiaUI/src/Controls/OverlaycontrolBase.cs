using de.BrileTia.UI.Designer;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace de.BrileTia.UI.Controls {
    /// <summary>
    /// A Basiscontrol for that uses the showprperty.
    /// </summary>
    public class OverlayControlBase : ContentControl, DesignHelpers.IHandleDesignTimeVisibilityMyself {

        /// <summary>
        /// Identifies the <see cref="BlurChild" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty BlurChildProperty;

        /// <summary>
        /// Identifies the <see cref="Show" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowProperty;

        /// <summary>
        /// Identifies the <see cref="ActualShow" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ActualShowProperty;

        /// <summary>
        /// The actual Show property key
        /// </summary>
        protected static readonly DependencyPropertyKey ActualShowPropertyKey;

        /// <summary>
        /// All three properties affect render, so a change to any of them redraws the control.
        /// </summary>
        static OverlayControlBase() {
            BlurChildProperty = DependencyProperty.Register(
                nameof(BlurChild),
                typeof(bool),
                typeof(OverlayControlBase),
                new FrameworkPropertyMetadata(RenderCapability.Tier > 0, FrameworkPropertyMetadataOptions.AffectsRender));

            ShowProperty = DependencyProperty.Register(
                nameof(Show),
                typeof(bool),
                typeof(OverlayControlBase),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, ActualValueValidationChangedCallback));

            ActualShowPropertyKey = DependencyProperty.RegisterReadOnly(
                nameof(ActualShow),
                typeof(bool),
                typeof(OverlayControlBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

            ActualShowProperty = ActualShowPropertyKey.DependencyProperty;
        }

        /// <summary>
        /// Gets the actual show.
        /// </summary>
        /// <value>
        /// The actual show.
        /// </value>
        public bool ActualShow {
            get { return (bool)GetValue(ActualShowProperty); }
            protected set { SetValue(ActualShowPropertyKey, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to blur the child.
        /// </summary>
        /// <value>
        ///   <c>true</c> if blur child; otherwise, <c>false</c>.
        /// </value>
        public bool BlurChild {
            get { return (bool)GetValue(BlurChildProperty); }
            set { SetValue(BlurChildProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show this instance.
        /// </summary>
        /// <value>
        ///   <c>true</c> if show; otherwise, <c>false</c>.
        /// </value>
        public bool Show {
            get { return (bool)GetValue(ShowProperty); }
            set { SetValue(ShowProperty, value); }
        }

        /// <summary>
        /// Updates the actual show.
        /// </summary>
        public void UpdateActualShow() {
            // ActualShow is the value templates should bind to, because in design mode it follows
            // the design-time visibility instead of Show.
            ActualShow = OnUpdateShow();
        }

        /// <summary>
        /// This functions is called from <see cref="DesignHelpers.UpdateDesignTimeVisibility"/> to get the new visibility of the UI Element. This is not called on Runtime.
        /// </summary>
        void DesignHelpers.IHandleDesignTimeVisibilityMyself.UpdateVisibility()
        {
            // Implemented explicitly, so it is reachable only through the interface.
            UpdateActualShow();
        }

        /// <summary>
        /// Calculates the actual show value. By default it is implemented with <see cref="DesignHelpers.GetDesignTimeVisibility(UIElement)"/> and IsInDesignMode.
        /// </summary>
        /// <returns></returns>
        protected virtual bool OnUpdateShow()
        {
            // In the designer, Show is ignored in favor of the design-time visibility setting.
            if (this.IsInDesignMode())
            {
                return DesignHelpers.GetDesignTimeVisibility(this) == Visibility.Visible;
            }
            else
            {
                return Show;
            }
        }

        /// <summary>
        /// Subclasses that override OnUpdateShow with more inputs must call UpdateActualShow
        /// themselves when those inputs change; only a change to Show triggers this callback.
        /// </summary>
        private static void ActualValueValidationChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OverlayControlBase control = d as OverlayControlBase;

            if (control != null)
            {
                control.UpdateActualShow();
            }
        }
    }
}
