/*
 * Defines a ContentControl for showing a list with an add button and an optional set of extra
 * buttons; all of its settings are dependency properties that its style reads. The static
 * constructor points WPF at this type's own default style, so the look and button layout come from
 * that template. One read-only flag, HasAddButtonContent, is derived: every change to
 * AddButtonContent runs a callback that writes it through a private key, so callers and the
 * template can read it but not set it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace de.BrileTia.Metro.Controls
{
    /// <summary>
    /// Zeigt eine Liste in einem <see cref="ContentControl"/> und ermöglicht eine Schaltfläche zum Hinzufügen neuer Elemente zur Liste.
    /// </summary>
    public class EditItemsListContainer : ContentControl
    {
        /// <summary>
        /// Name der Kategorie für Eigenschaften der Schaltflächen.
        /// </summary>
        public const string ButtonCategoryName = "Buttons";

        /// <summary>
        /// The change callback keeps HasAddButtonContent in step with this value; without it the
        /// read-only flag would stay at its default false.
        /// </summary>
        public static readonly DependencyProperty AddButtonContentProperty
            = DependencyProperty.Register("AddButtonContent", typeof(object), typeof(EditItemsListContainer), new PropertyMetadata(AddButtonContentPropertyChangedCallback));

        public static readonly DependencyProperty AddButtonToolTipProperty
            = DependencyProperty.Register("AddButtonToolTip", typeof(object), typeof(EditItemsListContainer));

        /// <summary>
        /// Starts Visible, so the add button shows unless a caller hides it;
        /// AdditionalButtonsVisibility below follows the same rule.
        /// </summary>
        public static readonly DependencyProperty AddButtonVisibilityProperty
            = DependencyProperty.Register("AddButtonVisibility", typeof(Visibility), typeof(EditItemsListContainer), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty AddCommandParameterProperty
            = DependencyProperty.Register("AddCommandParameter", typeof(object), typeof(EditItemsListContainer));

        public static readonly DependencyProperty AddCommandProperty
            = DependencyProperty.Register("AddCommand", typeof(ICommand), typeof(EditItemsListContainer));

        /// <summary>
        /// Holds a whole ItemsControl instance, not a collection of items, so callers build the
        /// extra buttons themselves and hand over the finished control.
        /// </summary>
        public static readonly DependencyProperty AdditionalButtonsProperty
            = DependencyProperty.Register("AdditionalButtons", typeof(ItemsControl), typeof(EditItemsListContainer));

        public static readonly DependencyProperty AdditionalButtonsVisibilityProperty
            = DependencyProperty.Register("AdditionalButtonsVisibility", typeof(Visibility), typeof(EditItemsListContainer), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Defaults to BottomRight when no alignment is set.
        /// </summary>
        public static readonly DependencyProperty ButtonAlignmentProperty
            = DependencyProperty.Register("ButtonAlignment", typeof(EditItemsListContainerButtonAlignment), typeof(EditItemsListContainer), new PropertyMetadata(EditItemsListContainerButtonAlignment.BottomRight));

        /// <summary>
        /// Defaults to Vertical, so the buttons are stacked unless set otherwise.
        /// </summary>
        public static readonly DependencyProperty ButtonOrientationProperty
            = DependencyProperty.Register("ButtonOrientation", typeof(Orientation), typeof(EditItemsListContainer), new PropertyMetadata(Orientation.Vertical));

        /// <summary>
        /// The single-value Thickness puts 17.5 on all four sides of the button panel.
        /// </summary>
        public static readonly DependencyProperty ButtonPaddingProperty
            = DependencyProperty.Register("ButtonPadding", typeof(Thickness), typeof(EditItemsListContainer), new PropertyMetadata(new Thickness(17.5)));

        /// <summary>
        /// Public identifier of the read-only property; it stays null until the static constructor
        /// copies it from the key below.
        /// </summary>
        public static readonly DependencyProperty HasAddButtonContentProperty;

        /// <summary>
        /// Registered read-only, so only code holding this private key can write the value; its
        /// default false matches a null AddButtonContent.
        /// </summary>
        private static readonly DependencyPropertyKey HasAddButtonContentPropertyKey
            = DependencyProperty.RegisterReadOnly("HasAddButtonContent", typeof(bool), typeof(EditItemsListContainer), new PropertyMetadata(false));

        /// <summary>
        /// Content of add button.
        /// </summary>
        [Category(ButtonCategoryName)]
        public object AddButtonContent
        {
            get { return GetValue(AddButtonContentProperty); }
            set { SetValue(AddButtonContentProperty, value); }
        }

        /// <summary>
        /// ToolTip of add button.
        /// </summary>
        [Category(ButtonCategoryName)]
        public object AddButtonToolTip
        {
            get { return GetValue(AddButtonToolTipProperty); }
            set { SetValue(AddButtonToolTipProperty, value); }
        }

        /// <summary>
        /// Visibility of add button.
        /// </summary>
        [Category(ButtonCategoryName)]
        public Visibility AddButtonVisibility
        {
            get { return (Visibility)GetValue(AddButtonVisibilityProperty); }
            set { SetValue(AddButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// Command of the add button.
        /// </summary>
        [Category(ButtonCategoryName)]
        public ICommand AddCommand
        {
            get { return (ICommand)GetValue(AddCommandProperty); }
            set { SetValue(AddCommandProperty, value); }
        }

        /// <summary>
        /// Command-parameter that will be send by <see cref="AddCommand"/>.
        /// </summary>
        [Category(ButtonCategoryName)]
        public object AddCommandParameter
        {
            get { return GetValue(AddCommandParameterProperty); }
            set { SetValue(AddCommandParameterProperty, value); }
        }

        /// <summary>
        /// <see cref="ItemsControl"/> with the additional buttons.
        /// </summary>
        [Category(ButtonCategoryName)]
        public ItemsControl AdditionalButtons
        {
            get { return (ItemsControl)GetValue(AdditionalButtonsProperty); }
            set { SetValue(AdditionalButtonsProperty, value); }
        }

        /// <summary>
        /// Visibility of additional buttons.
        /// </summary>
        [Category(ButtonCategoryName)]
        public Visibility AdditionalButtonsVisibility
        {
            get { return (Visibility)GetValue(AdditionalButtonsVisibilityProperty); }
            set { SetValue(AdditionalButtonsVisibilityProperty, value); }
        }

        /// <summary>
        /// Determines where the buttons will placed in.
        /// </summary>
        [Category(ButtonCategoryName)]
        public EditItemsListContainerButtonAlignment ButtonAlignment
        {
            get { return (EditItemsListContainerButtonAlignment)GetValue(ButtonAlignmentProperty); }
            set { SetValue(ButtonAlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the orientation of the buttons.
        /// </summary>
        [Category(ButtonCategoryName)]
        public Orientation ButtonOrientation
        {
            get { return (Orientation)GetValue(ButtonOrientationProperty); }
            set { SetValue(ButtonOrientationProperty, value); }
        }

        /// <summary>
        /// Padding of the button-panel.
        /// </summary>
        [Category(ButtonCategoryName)]
        public Thickness ButtonPadding
        {
            get { return (Thickness)GetValue(ButtonPaddingProperty); }
            set { SetValue(ButtonPaddingProperty, value); }
        }

        /// <summary>
        /// Determines wheter the <see cref="AddButtonContentProperty"/> is not null.
        /// </summary>
        public bool HasAddButtonContent
        {
            // No setter: the value only changes through AddButtonContentPropertyChangedCallback.
            get { return (bool)GetValue(HasAddButtonContentProperty); }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="EditItemsListContainer"/>.
        /// </summary>
        public EditItemsListContainer()
        {
        }

        /// <summary>
        /// Static field initializers run before this body, so the key is already registered when
        /// its DependencyProperty is read here.
        /// </summary>
        static EditItemsListContainer()
        {
            // Makes WPF resolve this type's own default style instead of inheriting the
            // ContentControl style, which would drop the button panel.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditItemsListContainer), new FrameworkPropertyMetadata(typeof(EditItemsListContainer)));
            // The public identifier is taken from the key so reads go through the same
            // registration the callback writes to.
            HasAddButtonContentProperty = HasAddButtonContentPropertyKey.DependencyProperty;
        }

        /// <summary>
        /// WPF runs this only when AddButtonContent actually changes, so the initial null never
        /// triggers it and the flag keeps its default false.
        /// </summary>
        private static void AddButtonContentPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any non-null value counts, even an empty string: setting "" gives true, setting null
            // back gives false.
            d.SetValue(HasAddButtonContentPropertyKey, e.NewValue != null);
        }
    }
}
