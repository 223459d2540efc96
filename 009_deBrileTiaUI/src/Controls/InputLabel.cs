using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI.Controls
{
    /// <summary>
    /// A header and content pair placed inside an InputLabelViewer; the header column is aligned
    /// through a shared size group.
    /// </summary>
    public class InputLabel : HeaderedContentControl
    {
        #region Attached Dependency Properties

        /// <summary>
        /// Shares the inherited property registered by InputLabelViewer, so a label finds the
        /// viewer it sits in without walking the tree.
        /// </summary>
        public static readonly DependencyProperty ParentInputViewerProperty =
            InputLabelViewer.ParentInputViewerProperty.AddOwner(typeof(InputLabel));

       #endregion

        #region Dependency Properties

        public static readonly DependencyProperty ContentIsUIElementProperty;

        /// <summary>
        ///     When true a colon will be appended to the Label's Content.
        /// </summary>
        public static readonly DependencyProperty HeaderAddColonProperty = DependencyProperty.Register(
            "HeaderAddColon", typeof(bool), typeof(InputLabel), new PropertyMetadata(true));
        /// <summary>
        /// Inherited and defaulting to "labelCol", so all labels under one container share the same
        /// header column width unless a subtree overrides the name.
        /// </summary>
        public static readonly DependencyProperty HeaderGridColumnGroupNameProperty =
            DependencyProperty.RegisterAttached("HeaderGridColumnGroupName", typeof(string), typeof(InputLabel),
                new FrameworkPropertyMetadata((object) "labelCol",
                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                    FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty LabelStyleProperty = DependencyProperty.Register("LabelStyle",
            typeof(Style), typeof(InputLabel), new PropertyMetadata(null));
        #endregion Dependency Properties
        /// <summary>
        /// Kept private so only OnContentChanged can write ContentIsUIElement.
        /// </summary>
        private static readonly DependencyPropertyKey ContentIsUIElementPropertyKey;

        #region Properties

        public bool ContentIsUIElement
        {
            get => (bool) GetValue(ContentIsUIElementProperty);
            private set => SetValue(ContentIsUIElementPropertyKey, value);
        }

        /// <summary>
        ///     When true a colon will be appended to the Label's Content.
        /// </summary>
        [Category("InputLabel")]
        public bool HeaderAddColon
        {
            get => (bool) GetValue(HeaderAddColonProperty);
            set => SetValue(HeaderAddColonProperty, value);
        }

        [Category("InputLabel")]
        public Style LabelStyle
        {
            get => (Style) GetValue(LabelStyleProperty);
            set => SetValue(LabelStyleProperty, value);
        }

        public InputLabelViewer ParentInputViewer => (InputLabelViewer) GetValue(ParentInputViewerProperty);
        #endregion Properties
        #region Ctr

        static InputLabel()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InputLabel),
                new FrameworkPropertyMetadata(typeof(InputLabel)));
            // Registered here rather than inline because ContentIsUIElementProperty depends on the
            // key, and the static constructor guarantees the key exists first.
            ContentIsUIElementPropertyKey =
                DependencyProperty.RegisterReadOnly("ContentIsUIElement", typeof(bool), typeof(InputLabel),
                    new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));
            ContentIsUIElementProperty = ContentIsUIElementPropertyKey.DependencyProperty;
        }

        #endregion
        #region Methodes

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            
            // Lets the template treat element content differently from plain data content.
            ContentIsUIElement = newContent is UIElement;
        }

        /// <summary>
        ///     Gets the name of the group the first column of the parent <see cref="Grid" />. This property has incluence to the
        ///     <see cref="Grid.SharedSizeGroup" /> Attached
        ///     Dependency Property of the <see cref="Grid.ColumnDefinition" />.
        /// </summary>
        /// <param name="obj">The Object the <see cref="HeaderGridColumnGroupNameProperty" /> is applied to.</param>
        [Category("InputLabel")]
        [AttachedPropertyBrowsableForChildren]
        public static string GetHeaderGridColumnGroupName(DependencyObject obj)
        {
            return (string) obj.GetValue(HeaderGridColumnGroupNameProperty);
        }

        public static InputLabelViewer GetParentInputViewer(DependencyObject obj)
        {
            return (InputLabelViewer) obj.GetValue(ParentInputViewerProperty);
        }

        /// <summary>
        ///     Sets the name of the group the first column of the parent <see cref="Grid" />. This property has incluence to
        ///     the <see cref="Grid.SharedSizeGroup" /> Attached
        ///     Dependency Property of the <see cref="Grid.ColumnDefinition" />.
        /// </summary>
        /// <param name="obj">The Object the <see cref="HeaderGridColumnGroupNameProperty" /> is applied to.</param>
        /// <param name="value">The name of the Column PART_label's Group</param>
        public static void SetHeaderGridColumnGroupName(DependencyObject obj, string value)
        {
            obj.SetValue(HeaderGridColumnGroupNameProperty, value);
        }
        #endregion
    }
}
