/*
 * Defines a templated content control with four optional commands (clear, default, edit, select),
 * one shared command parameter, and layout options for its buttons. It also defines the enum for
 * the button side. Each command property has a change callback that sets a matching read-only
 * Has…Command flag to whether the new command is non-null. A style or template can therefore show
 * only the buttons that have a command. The static constructor points the default style at this
 * type and publishes the public handles of the read-only flags. The visuals come from that default
 * style.
 */
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.Metro.Controls
{
    public class SelectRemoveDefaultDisplay : ContentControl
    {
        /// <summary>
        /// Used as the Category attribute value on every command property, so they appear together
        /// in a property grid.
        /// </summary>
        public const string CommandCategoryName = "Commands";

        /// <summary>
        /// AffectsMeasure and AffectsArrange make a change of orientation re-run layout instead of
        /// only re-rendering.
        /// </summary>
        public static readonly DependencyProperty ButtonOrientationProperty = DependencyProperty.Register(
            "ButtonOrientation", typeof(Orientation), typeof(SelectRemoveDefaultDisplay),
            new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty ButtonPositionProperty = DependencyProperty.Register(
            "ButtonPosition", typeof(SelectRemoveDefaultDisplayButtonPosition), typeof(SelectRemoveDefaultDisplay),
            new FrameworkPropertyMetadata(SelectRemoveDefaultDisplayButtonPosition.Right, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
        /// <summary>
        /// Defaults to null, which leaves the buttons with whatever style the template gives them.
        /// </summary>
        public static readonly DependencyProperty ButtonStyleProperty = DependencyProperty.Register(
            "ButtonStyle", typeof(Style), typeof(SelectRemoveDefaultDisplay), new PropertyMetadata(null));

        public static readonly DependencyProperty ClearCommandProperty = DependencyProperty.Register(
            "ClearCommand", typeof(System.Windows.Input.ICommand), typeof(SelectRemoveDefaultDisplay), new PropertyMetadata(null, ClearCommandPropertyChanged));
        /// <summary>
        /// Registered without metadata, so it defaults to null and has no change callback.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(SelectRemoveDefaultDisplay));
        public static readonly DependencyProperty DefaultCommandProperty = DependencyProperty.Register(
            "DefaultCommand", typeof(System.Windows.Input.ICommand), typeof(SelectRemoveDefaultDisplay), new PropertyMetadata(null, DefaultCommandPropertyChanged));
        public static readonly DependencyProperty EditCommandProperty = DependencyProperty.Register(
            "EditCommand", typeof(System.Windows.Input.ICommand), typeof(SelectRemoveDefaultDisplay), new PropertyMetadata(null, EditCommandPropertyChanged));

        /// <summary>
        /// Public handle of the read-only flag. It is assigned in the static constructor from the
        /// key below. Static field initializers run before the static constructor body, so the key
        /// already exists when it is read there.
        /// </summary>
        public static readonly DependencyProperty HasClearCommandProperty;
        /// <summary>
        /// Only holders of this private key can write the flag. The public property handle alone
        /// allows reads and bindings.
        /// </summary>
        private static readonly DependencyPropertyKey HasClearCommandPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                                                   "HasClearCommand", typeof(bool), typeof(SelectRemoveDefaultDisplay),
                                                                                                   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty HasDefaultCommandProperty;
        private static readonly DependencyPropertyKey HasDefaultCommandPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                                                   "HasDefaultCommand", typeof(bool), typeof(SelectRemoveDefaultDisplay),
                                                                                                   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty HasEditCommandProperty;
        private static readonly DependencyPropertyKey HasEditCommandPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                                                   "HasEditCommand", typeof(bool), typeof(SelectRemoveDefaultDisplay),
                                                                                                   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty HasSelectCommandProperty;
        private static readonly DependencyPropertyKey HasSelectCommandPropertyKey = DependencyProperty.RegisterReadOnly(
                                                                                                   "HasSelectCommand", typeof(bool), typeof(SelectRemoveDefaultDisplay),
                                                                                                   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty SelectCommandProperty = DependencyProperty.Register(
            "SelectCommand", typeof(System.Windows.Input.ICommand), typeof(SelectRemoveDefaultDisplay), new PropertyMetadata(null, SelectCommandPropertyChanged));



        /// <summary>
        /// Besides setting the default style key, copies each read-only key's DependencyProperty
        /// into its public field. Without that copy, the public fields would stay null and every
        /// Has… getter would fail.
        /// </summary>
        static SelectRemoveDefaultDisplay()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectRemoveDefaultDisplay), new FrameworkPropertyMetadata(typeof(SelectRemoveDefaultDisplay)));

            HasClearCommandProperty = HasClearCommandPropertyKey.DependencyProperty;
            HasDefaultCommandProperty = HasDefaultCommandPropertyKey.DependencyProperty;
            HasSelectCommandProperty = HasSelectCommandPropertyKey.DependencyProperty;
            HasEditCommandProperty = HasEditCommandPropertyKey.DependencyProperty;
        }




        public Orientation ButtonOrientation
        {
            get { return (Orientation)GetValue(ButtonOrientationProperty); }
            set { SetValue(ButtonOrientationProperty, value); }
        }
        public SelectRemoveDefaultDisplayButtonPosition ButtonPosition
        {
            get { return (SelectRemoveDefaultDisplayButtonPosition)GetValue(ButtonPositionProperty); }
            set { SetValue(ButtonPositionProperty, value); }
        }
        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }

        /// <summary>
        /// Each command property carries the shared category so a designer groups the four commands
        /// and the parameter.
        /// </summary>
        [System.ComponentModel.Category(CommandCategoryName)]
        public System.Windows.Input.ICommand ClearCommand
        {
            get { return GetValue(ClearCommandProperty) as System.Windows.Input.ICommand; }
            set { SetValue(ClearCommandProperty, value); }
        }
        [System.ComponentModel.Category(CommandCategoryName)]
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        [System.ComponentModel.Category(CommandCategoryName)]
        public System.Windows.Input.ICommand DefaultCommand
        {
            get { return GetValue(DefaultCommandProperty) as System.Windows.Input.ICommand; }
            set { SetValue(DefaultCommandProperty, value); }
        }

        [System.ComponentModel.Category(CommandCategoryName)]
        public System.Windows.Input.ICommand EditCommand
        {
            get { return GetValue(EditCommandProperty) as System.Windows.Input.ICommand; }
            set { SetValue(EditCommandProperty, value); }
        }
        /// <summary>
        /// The setter writes through the key and is protected, so derived classes can set it.
        /// However, the next change of ClearCommand overwrites it from the callback.
        /// </summary>
        public bool HasClearCommand
        {
            get { return (bool) GetValue(HasClearCommandProperty); }
            protected set { SetValue(HasClearCommandPropertyKey, value); }
        }

        public bool HasDefaultCommand
        {
            get { return (bool)GetValue(HasDefaultCommandProperty); }
            protected set { SetValue(HasDefaultCommandPropertyKey, value); }
        }
        public bool HasEditCommand
        {
            get { return (bool) GetValue(HasEditCommandProperty); }
            protected set { SetValue(HasEditCommandPropertyKey, value); }
        }
        public bool HasSelectCommand
        {
            get { return (bool) GetValue(HasSelectCommandProperty); }
            protected set { SetValue(HasSelectCommandPropertyKey, value); }
        }
        [System.ComponentModel.Category(CommandCategoryName)]
        public System.Windows.Input.ICommand SelectCommand
        {
            get { return GetValue(SelectCommandProperty) as System.Windows.Input.ICommand; }
            set { SetValue(SelectCommandProperty, value); }
        }




        /// <summary>
        /// The four callbacks below share one pattern and run only when the effective value of
        /// their command actually changes.
        /// </summary>
        private static void ClearCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The flag reflects only whether a command exists, not whether it can execute. For
            // example, assigning any command makes HasClearCommand true, and setting it back to
            // null makes it false.
            d.SetValue(HasClearCommandPropertyKey, e.NewValue != null);
        }
        private static void DefaultCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(HasDefaultCommandPropertyKey, e.NewValue != null);
        }
        private static void EditCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(HasEditCommandPropertyKey, e.NewValue != null);
        }
        private static void SelectCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(HasSelectCommandPropertyKey, e.NewValue != null);
        }
    }

    /// <summary>
    /// Selects which side of the content the buttons are placed on. Right is the registered
    /// default.
    /// </summary>
    public enum SelectRemoveDefaultDisplayButtonPosition
    {
        Left,
        Right,
    }
}
