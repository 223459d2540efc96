using System;
using System.Windows.Markup;

using de.BrileTia.Core;

namespace de.BrileTia.UI
{
    /// <summary>
    /// Provides a value that can be set in XAML for an application instance.
    /// </summary>
    [MarkupExtensionReturnType(typeof(XAMLMarkupValue))]
    public sealed class XAMLMarkupValue : MarkupExtension, IValue
    {
        #region Fields

        private object _Value;

        #endregion Fields

        #region Constructors

        public XAMLMarkupValue([System.ComponentModel.TypeConverter(typeof(TypeTypeConverter))] Type type)
        {
            TargetType = type;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the type of the <see cref="Value"/> property.
        /// </summary>
        public Type TargetType { get; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get => _Value; set => _Value = value.ChangeType(TargetType); }

        #endregion Properties

        #region Overridden methods
        public override object ProvideValue(IServiceProvider serviceProvider) => Value;
        #endregion Overridden methods
    }

    /// <summary>
    /// Provides a typed value that can be set in XAML for an application instance.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public class XAMLMarkupValue<T> : MarkupExtension, IValue<T>
    {
        #region Properties
        object IValue.Value { get => Value; set => Value = (T)value; }
        object IValueReadOnly.Value => Value;

        public virtual T Value { get; set; }
        #endregion Properties

        #region Overridden Methods
        public override object ProvideValue(IServiceProvider serviceProvider) => Value;
        #endregion Overridden Methods
    }

    /// <summary>
    /// Provides a boolean value that can be set in XAML for an application instance.
    /// </summary>
    public sealed class XAMLMarkupValueBool : XAMLMarkupValue<bool> { }

    /// <summary>
    /// Provides a double value that can be set in XAML for an application instance.
    /// </summary>
    public sealed class XAMLMarkupValueDouble : XAMLMarkupValue<double> { }

    /// <summary>
    /// Provides a single value that can be set in XAML for an application instance.
    /// </summary>
    public sealed class XAMLMarkupValueFloat : XAMLMarkupValue<float> { }

    /// <summary>
    /// Provides an interger value that can be set in XAML for an application instance.
    /// </summary>
    public sealed class XAMLMarkupValueInt : XAMLMarkupValue<int> { }

    /// <summary>
    /// Provides a string value that can be set in XAML for an application instance.
    /// </summary>
    public sealed class XAMLMarkupValueString : XAMLMarkupValue<string> { }


}
