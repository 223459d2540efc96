/*
 * Turns four templated buttons into a dialog answer. A click on any of them is mapped to a
 * MessageBoxResult and stored in the read-only Result property. The strip then raises the bubbling
 * ButtonClick routed event and, unless SetDialogResult is off or a handler vetoes it, sets
 * DialogResult on the hosting Window. OnApplyTemplate must run before any click, because it looks
 * up the four named parts and attaches the one shared ClickHandler, which identifies the sender by
 * comparing it with those stored parts. Of the dependency properties, ClickHandler reads only
 * SetDialogResult; the per-button content, template, enabled and visibility values are just stored
 * for the template to bind to.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI.Controls
{
    /// <summary>
    /// Routed event data for ButtonClick. The same instance travels through every handler on the
    /// route, so a flag set by one handler is seen by later handlers and by the raiser after
    /// RaiseEvent returns.
    /// </summary>
    public class ButtonClickEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Passes the routed event and source to the base class so the args can be raised with
        /// RaiseEvent; result is the answer the strip derived from the clicked button.
        /// </summary>
        public ButtonClickEventArgs(MessageBoxResult result, RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
            Result = result;
        }

        /// <summary>
        /// Handlers set this to true to keep the strip from setting Window.DialogResult.
        /// ClickHandler reads it only after all handlers have run, so the value left by the last
        /// handler that wrote it decides. It starts as false.
        /// </summary>
        public bool CancelClose { get; set; }

        /// <summary>
        /// Fixed at construction; when raised by ClickHandler it is always one of Yes, No, OK or
        /// Cancel.
        /// </summary>
        public MessageBoxResult Result { get; }
    }

    /// <summary>
    /// Declares the four named Button parts a template must provide. OnApplyTemplate casts and
    /// subscribes to each one directly, so all four must be present under these exact names and
    /// must be Buttons.
    /// </summary>
    [TemplatePart(Type = typeof(Button), Name = "PART_YesButton")]
    [TemplatePart(Type = typeof(Button), Name = "PART_NoButton")]
    [TemplatePart(Type = typeof(Button), Name = "PART_OkButton")]
    [TemplatePart(Type = typeof(Button), Name = "PART_CancelButton")]
    public class DialogResultButtonStrip : Control
    {
        #region delegates

        /// <summary>
        /// Handler signature for ButtonClick, giving handlers the typed args so they can read
        /// Result and set CancelClose.
        /// </summary>
        public delegate void ButtonClickEventHandler(object sender, ButtonClickEventArgs e);

        #endregion delegates

        #region Dependency Properties

        /// <summary>
        /// For each button, the Content, ContentStringFormat, ContentTemplate and
        /// ContentTemplateSelector properties mirror the ContentControl members of the same names,
        /// so a template can bind each button's content settings to them. All of them default to
        /// null.
        /// </summary>
        public static readonly DependencyProperty CancelContentProperty = DependencyProperty.Register("CancelContent",
            typeof(object), typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty CancelContentStringFormatProperty =
            DependencyProperty.Register("CancelContentStringFormat", typeof(string),
                typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty CancelContentTemplateProperty =
            DependencyProperty.Register("CancelContentTemplate", typeof(DataTemplate),
                typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty CancelContentTemplateSelectorProperty =
            DependencyProperty.Register("CancelContentTemplateSelector", typeof(DataTemplateSelector),
                typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        /// <summary>
        /// The IsEnabled flags default to true for all four buttons.
        /// </summary>
        public static readonly DependencyProperty CancelIsEnabledProperty = DependencyProperty.Register(
            "CancelIsEnabled", typeof(bool), typeof(DialogResultButtonStrip), new PropertyMetadata(true));

        /// <summary>
        /// The visibility flags hold bool rather than Visibility values. Cancel and OK default to
        /// true and Yes and No to false, so an unconfigured strip offers OK and Cancel.
        /// </summary>
        public static readonly DependencyProperty CancelVisibilityProperty = DependencyProperty.Register(
            "CancelVisibility", typeof(bool), typeof(DialogResultButtonStrip), new PropertyMetadata(true));

        public static readonly DependencyProperty NoContentProperty = DependencyProperty.Register("NoContent",
            typeof(object), typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty NoContentStringFormatProperty =
            DependencyProperty.Register("NoContentStringFormat", typeof(string),
                typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty NoContentTemplateProperty = DependencyProperty.Register(
            "NoContentTemplate", typeof(DataTemplate), typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty NoContentTemplateSelectorProperty =
            DependencyProperty.Register("NoContentTemplateSelector", typeof(DataTemplateSelector),
                typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty NoIsEnabledProperty = DependencyProperty.Register(
            "NoIsEnabled", typeof(bool), typeof(DialogResultButtonStrip), new PropertyMetadata(true));

        public static readonly DependencyProperty NoVisibilityProperty = DependencyProperty.Register(
            "NoVisibility", typeof(bool), typeof(DialogResultButtonStrip), new PropertyMetadata(false));

        public static readonly DependencyProperty OkContentProperty = DependencyProperty.Register("OkContent",
            typeof(object), typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty OkContentStringFormatProperty =
            DependencyProperty.Register("OkContentStringFormat", typeof(string),
                typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty OkContentTemplateProperty = DependencyProperty.Register(
            "OkContentTemplate", typeof(DataTemplate), typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty OkContentTemplateSelectorProperty =
            DependencyProperty.Register("OkContentTemplateSelector", typeof(DataTemplateSelector),
                typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty OkIsEnabledProperty = DependencyProperty.Register(
            "OkIsEnabled", typeof(bool), typeof(DialogResultButtonStrip), new PropertyMetadata(true));

        public static readonly DependencyProperty OkVisibilityProperty = DependencyProperty.Register(
            "OkVisibility", typeof(bool), typeof(DialogResultButtonStrip), new PropertyMetadata(true));

        /// <summary>
        /// Registered read-only, so only the strip can write it through this key while outside code
        /// reads it via ResultProperty. It stays null until the first click and afterwards keeps
        /// the last clicked answer.
        /// </summary>
        private static readonly DependencyPropertyKey ResultPropertyKey = DependencyProperty.RegisterReadOnly(
            "Result", typeof(MessageBoxResult?), typeof(DialogResultButtonStrip),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ResultProperty = ResultPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to true, so a strip inside a window opened with ShowDialog closes that dialog
        /// on any click unless a handler sets CancelClose.
        /// </summary>
        public static readonly DependencyProperty SetDialogResultProperty = DependencyProperty.Register(
            "SetDialogResult", typeof(bool), typeof(DialogResultButtonStrip), new PropertyMetadata(true));

        public static readonly DependencyProperty YesContentProperty = DependencyProperty.Register("YesContent",
            typeof(object), typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty YesContentStringFormatProperty =
            DependencyProperty.Register("YesContentStringFormat", typeof(string),
                typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty YesContentTemplateProperty = DependencyProperty.Register(
            "YesContentTemplate", typeof(DataTemplate), typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty YesContentTemplateSelectorProperty =
            DependencyProperty.Register("YesContentTemplateSelector", typeof(DataTemplateSelector),
                typeof(DialogResultButtonStrip), new PropertyMetadata(null));

        public static readonly DependencyProperty YesIsEnabledProperty = DependencyProperty.Register(
            "YesIsEnabled", typeof(bool), typeof(DialogResultButtonStrip), new PropertyMetadata(true));

        public static readonly DependencyProperty YesVisibilityProperty = DependencyProperty.Register(
            "YesVisibility", typeof(bool), typeof(DialogResultButtonStrip), new PropertyMetadata(false));

        #endregion Dependency Properties

        #region RoutedEvents

        /// <summary>
        /// Bubble routing lets any ancestor, such as the window itself, handle the strip's clicks
        /// without holding a reference to it. The handler type is the typed delegate declared
        /// above.
        /// </summary>
        public static readonly RoutedEvent ButtonClickEvent = EventManager.RegisterRoutedEvent(nameof(ButtonClick),
            RoutingStrategy.Bubble, typeof(ButtonClickEventHandler), typeof(DialogResultButtonStrip));

        /// <summary>
        ///     Will be raised when the user clicks any of the Buttons (Yes, No, OK, Cancel)
        /// </summary>
        public event ButtonClickEventHandler ButtonClick
        {
            // The CLR event only wraps the routed event, so handlers added here and handlers added
            // through AddHandler with ButtonClickEvent are the same registrations.
            add => AddHandler(ButtonClickEvent, value);
            remove => RemoveHandler(ButtonClickEvent, value);
        }

        #endregion RoutedEvents

        #region Properties

        /// <summary>
        /// Groups the public properties under one designer category.
        /// </summary>
        private const string CategoryName = nameof(DialogResultButtonStrip);
        /// <summary>
        /// Template parts captured in OnApplyTemplate. ClickHandler compares the sender against
        /// these references to decide which answer was clicked, so they must point at the same
        /// buttons whose Click it is subscribed to.
        /// </summary>
        private Button PART_CancelButton;

        private Button PART_NoButton;

        private Button PART_OkButton;

        private Button PART_YesButton;

        [Category(CategoryName)]
        public object CancelContent
        {
            get => GetValue(CancelContentProperty);
            set => SetValue(CancelContentProperty, value);
        }

        [Category(CategoryName)]
        public string CancelContentStringFormat
        {
            get => (string) GetValue(CancelContentStringFormatProperty);
            set => SetValue(CancelContentStringFormatProperty, value);
        }

        [Category(CategoryName)]
        public DataTemplate CancelContentTemplate
        {
            get => (DataTemplate) GetValue(CancelContentTemplateProperty);
            set => SetValue(CancelContentTemplateProperty, value);
        }

        [Category(CategoryName)]
        public DataTemplateSelector CancelContentTemplateSelector
        {
            get => (DataTemplateSelector) GetValue(CancelContentTemplateSelectorProperty);
            set => SetValue(CancelContentTemplateSelectorProperty, value);
        }

        [Category(CategoryName)]
        public bool CancelIsEnabled
        {
            get => (bool) GetValue(CancelIsEnabledProperty);
            set => SetValue(CancelIsEnabledProperty, value);
        }

        [Category(CategoryName)]
        public bool CancelVisibility
        {
            get => (bool) GetValue(CancelVisibilityProperty);
            set => SetValue(CancelVisibilityProperty, value);
        }

        [Category(CategoryName)]
        public object NoContent
        {
            get => GetValue(NoContentProperty);
            set => SetValue(NoContentProperty, value);
        }

        [Category(CategoryName)]
        public string NoContentStringFormat
        {
            get => (string) GetValue(NoContentStringFormatProperty);
            set => SetValue(NoContentStringFormatProperty, value);
        }

        [Category(CategoryName)]
        public DataTemplate NoContentTemplate
        {
            get => (DataTemplate) GetValue(NoContentTemplateProperty);
            set => SetValue(NoContentTemplateProperty, value);
        }

        [Category(CategoryName)]
        public DataTemplateSelector NoContentTemplateSelector
        {
            get => (DataTemplateSelector) GetValue(NoContentTemplateSelectorProperty);
            set => SetValue(NoContentTemplateSelectorProperty, value);
        }

        [Category(CategoryName)]
        public bool NoIsEnabled
        {
            get => (bool) GetValue(NoIsEnabledProperty);
            set => SetValue(NoIsEnabledProperty, value);
        }

        [Category(CategoryName)]
        public bool NoVisibility
        {
            get => (bool) GetValue(NoVisibilityProperty);
            set => SetValue(NoVisibilityProperty, value);
        }

        [Category(CategoryName)]
        public object OkContent
        {
            get => GetValue(OkContentProperty);
            set => SetValue(OkContentProperty, value);
        }

        [Category(CategoryName)]
        public string OkContentStringFormat
        {
            get => (string) GetValue(OkContentStringFormatProperty);
            set => SetValue(OkContentStringFormatProperty, value);
        }

        [Category(CategoryName)]
        public DataTemplate OkContentTemplate
        {
            get => (DataTemplate) GetValue(OkContentTemplateProperty);
            set => SetValue(OkContentTemplateProperty, value);
        }

        [Category(CategoryName)]
        public DataTemplateSelector OkContentTemplateSelector
        {
            get => (DataTemplateSelector) GetValue(OkContentTemplateSelectorProperty);
            set => SetValue(OkContentTemplateSelectorProperty, value);
        }

        [Category(CategoryName)]
        public bool OkIsEnabled
        {
            get => (bool) GetValue(OkIsEnabledProperty);
            set => SetValue(OkIsEnabledProperty, value);
        }

        [Category(CategoryName)]
        public bool OkVisibility
        {
            get => (bool) GetValue(OkVisibilityProperty);
            set => SetValue(OkVisibilityProperty, value);
        }

        /// <summary>
        ///     Will be set when the user clicks any of the Buttons (Yes, No, OK, Cancel)
        /// </summary>
        public MessageBoxResult? Result
        {
            // Nullable: null means no button has been clicked yet on this instance.
            get => (MessageBoxResult?) GetValue(ResultProperty);
            // The private setter writes through the key, because ResultProperty itself is
            // read-only and SetValue on it would throw.
            private set => SetValue(ResultPropertyKey, value);
        }

        /// <summary>
        ///     When set to true the Window.DialogResult Property will be set.
        /// </summary>
        /// <remarks>
        ///     When reusing a <see cref="Window" /> Instance you need to call <see cref="DependencyObject.ClearValue"/>
        ///     after if this property was set to true.
        ///     Make sure to call <see cref="DialogResultButtonStrip.Result"/> in an binding or <see cref="DialogResultButtonStrip.ButtonClick"/> EventHandler.
        /// </remarks>
        [Category(CategoryName)]
        public bool SetDialogResult
        {
            get => (bool) GetValue(SetDialogResultProperty);
            set => SetValue(SetDialogResultProperty, value);
        }

        [Category(CategoryName)]
        public object YesContent
        {
            get => GetValue(YesContentProperty);
            set => SetValue(YesContentProperty, value);
        }

        [Category(CategoryName)]
        public string YesContentStringFormat
        {
            get => (string) GetValue(YesContentStringFormatProperty);
            set => SetValue(YesContentStringFormatProperty, value);
        }

        [Category(CategoryName)]
        public DataTemplate YesContentTemplate
        {
            get => (DataTemplate) GetValue(YesContentTemplateProperty);
            set => SetValue(YesContentTemplateProperty, value);
        }

        [Category(CategoryName)]
        public DataTemplateSelector YesContentTemplateSelector
        {
            get => (DataTemplateSelector) GetValue(YesContentTemplateSelectorProperty);
            set => SetValue(YesContentTemplateSelectorProperty, value);
        }

        [Category(CategoryName)]
        public bool YesIsEnabled
        {
            get => (bool) GetValue(YesIsEnabledProperty);
            set => SetValue(YesIsEnabledProperty, value);
        }

        [Category(CategoryName)]
        public bool YesVisibility
        {
            get => (bool) GetValue(YesVisibilityProperty);
            set => SetValue(YesVisibilityProperty, value);
        }

        #endregion Properties
        #region Ctr

        /// <summary>
        /// Overrides the default style key so WPF looks up the theme style keyed by this type. That
        /// style has to supply a template containing the four named parts.
        /// </summary>
        static DialogResultButtonStrip()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogResultButtonStrip),
                new FrameworkPropertyMetadata(typeof(DialogResultButtonStrip)));
        }

        #endregion

        #region Methodes

        /// <summary>
        ///     When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding
        ///     layout pass) call <see cref="Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each part is cast and subscribed at once, so a template lacking the named element,
            // or holding a non-Button under that name, makes this method throw. Reapplying a
            // template overwrites the stored references with the new buttons.
            PART_YesButton = (Button) GetTemplateChild("PART_YesButton");
            PART_YesButton.Click += ClickHandler;
            PART_NoButton = (Button) GetTemplateChild("PART_NoButton");
            PART_NoButton.Click += ClickHandler;
            PART_OkButton = (Button) GetTemplateChild("PART_OkButton");
            PART_OkButton.Click += ClickHandler;
            PART_CancelButton = (Button) GetTemplateChild("PART_CancelButton");
            PART_CancelButton.Click += ClickHandler;
        }

        private void ClickHandler(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result;

            // The sender is matched by reference against the stored parts; for example, a click on
            // the button held in PART_NoButton yields MessageBoxResult.No. Attaching this handler
            // to any other button leads to the InvalidOperationException below.
            if (sender == PART_YesButton)
                result = MessageBoxResult.Yes;
            else if (sender == PART_NoButton)
                result = MessageBoxResult.No;
            else if (sender == PART_OkButton)
                result = MessageBoxResult.OK;
            else if (sender == PART_CancelButton)
                result = MessageBoxResult.Cancel;
            else
                throw new InvalidOperationException("Bad source!");
            // Result is written before the event is raised, so handlers and bindings already see
            // the new answer while ButtonClick runs.
            Result = result;
            // Handlers run synchronously inside this call, and the returned args carry any
            // CancelClose they set.
            var eventArgs = RaiseButtonClickEvent(result);

            // Both conditions must hold: SetDialogResult allows closing in general, while
            // CancelClose lets a handler veto it for this one click. Result and the event are set
            // either way.
            if (SetDialogResult && !eventArgs.CancelClose)
            {
                // Finds the hosting Window. When the strip is not inside one, nothing is set and
                // the click ends with only Result and the event.
                var window = Window.GetWindow(this);
                if (window != null)
                    try
                    {
                        // Maps the four answers onto a bool: OK and Yes give true, No and Cancel
                        // give false, so Cancel sets DialogResult to false. Setting DialogResult
                        // on a window opened with ShowDialog closes that window.
                        window.DialogResult = result == MessageBoxResult.OK || result == MessageBoxResult.Yes;
                    }
                    catch (InvalidOperationException ex)
                    {
                        // WPF throws InvalidOperationException when DialogResult is set on a
                        // window not shown with ShowDialog. The exception is rethrown with a
                        // message naming the window type and the SetDialogResult switch, and the
                        // original is kept as the inner exception.
                        throw new InvalidOperationException(string.Format(
                                "Dialog can not be closed! Make sure {0}.{1}() was called or change {2}.{3} to false.",
                                window.GetType(), nameof(Window.ShowDialog), typeof(DialogResultButtonStrip),
                                nameof(SetDialogResult)), ex);
                    }
            }

            // Marks the button's Click as handled so it stops bubbling past the strip; ancestors
            // receive the click through ButtonClick instead. This line is not reached when the
            // rethrow above fires.
            e.Handled = true;
        }

        /// <summary>
        /// Builds the args with this strip as source, so handlers see the strip rather than the
        /// inner button as e.Source. The args are returned so ClickHandler can read CancelClose
        /// after all handlers have run.
        /// </summary>
        private ButtonClickEventArgs RaiseButtonClickEvent(MessageBoxResult result)
        {
            var eventArgs = new ButtonClickEventArgs(result, ButtonClickEvent, this);
            RaiseEvent(eventArgs);
            return eventArgs;
        }
        #endregion
    }
}
