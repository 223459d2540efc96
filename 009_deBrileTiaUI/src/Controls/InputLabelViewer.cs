/*
 * Lists items inside labelled input containers. Each item that is not already an
 * InputLabelViewerItem is wrapped in a new one, and when its template is applied the viewer stores
 * itself in an inherited read-only attached property so that elements below it can find it. The
 * column and width limits are the panel's properties added to this type.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI.Controls
{
    public class InputLabelViewer : ItemsControl
    {
        #region Dependency Properties

        /// <summary>
        /// Assigned in the static constructor by AddOwner on InputLabelViewerPanel, so the viewer
        /// and the panel use the same property identifiers.
        /// </summary>
        public static readonly DependencyProperty MaxColumnsProperty;

        public static readonly DependencyProperty MaxItemWidthProperty;

        public static readonly DependencyProperty MinColumnsProperty;

        /// <summary>
        /// Inherits down the element tree, so any descendant, including an InputLabel through its
        /// AddOwner field, reads the nearest viewer that set it.
        /// </summary>
        public static readonly DependencyProperty ParentInputViewerProperty;

        private static readonly DependencyPropertyKey ParentInputViewerPropertyKey;

        #endregion Dependency Properties

        #region Properties

        [Category("InputLabel")]
        public int? MaxColumns
        {
            get => (int?) GetValue(MaxColumnsProperty);
            set => SetValue(MaxColumnsProperty, value);
        }

        [Category("InputLabel")]
        public double MaxItemWidth
        {
            get => (double) GetValue(MaxItemWidthProperty);
            set => SetValue(MaxItemWidthProperty, value);
        }

        [Category("InputLabel")]
        public int? MinColumns
        {
            get => (int?) GetValue(MinColumnsProperty);
            set => SetValue(MinColumnsProperty, value);
        }

        public InputLabelViewer ParentInputViewer
        {
            get => (InputLabelViewer) GetValue(ParentInputViewerProperty);
            private set => SetValue(ParentInputViewerPropertyKey, value);
        }
        #endregion Properties
        #region CTR

        static InputLabelViewer()
        {
            // The key is created first so that the public property can be taken from it at the
            // end. It is registered as attached so it can hold a value on any element.
            ParentInputViewerPropertyKey =
                DependencyProperty.RegisterAttachedReadOnly("ParentInputViewer", typeof(InputLabelViewer),
                    typeof(InputLabelViewer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InputLabelViewer),
                new FrameworkPropertyMetadata(typeof(InputLabelViewer)));

            MaxColumnsProperty = InputLabelViewerPanel.MaxColumnsProperty.AddOwner(typeof(InputLabelViewer));
            MaxItemWidthProperty = InputLabelViewerPanel.MaxItemWidthProperty.AddOwner(typeof(InputLabelViewer));
            MinColumnsProperty = InputLabelViewerPanel.MinColumnsProperty.AddOwner(typeof(InputLabelViewer));
            ParentInputViewerProperty = ParentInputViewerPropertyKey.DependencyProperty;
        }

        #endregion
        #region Methodes

        public static InputLabelViewer GetParentInputViewer(DependencyObject obj)
        {
            return (InputLabelViewer) obj.GetValue(ParentInputViewerProperty);
        }

        public override void OnApplyTemplate()
        {
            // Sets the inherited value on this viewer, so every element below it resolves
            // ParentInputViewer to this instance; reapplying the template sets the same value
            // again.
            ParentInputViewer = this;
            base.OnApplyTemplate();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Wraps each plain item in a new InputLabelViewerItem; IsItemItsOwnContainerOverride
            // skips this wrapping for items that already are one.
            return new InputLabelViewerItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is InputLabelViewerItem;
        }

        #endregion
    }
}
