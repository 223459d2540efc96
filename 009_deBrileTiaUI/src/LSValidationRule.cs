/*
 * Base for validation rules whose subclasses only decide validity. Validate resolves the value to
 * check, passes it to IsValid, and on failure returns ErrorContent as the error. When WPF hands
 * over a BindingExpression instead of a value, as it does for rules run at the UpdatedValue or
 * CommittedValue step, the bound property is first read afresh from the source object.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace de.BrileTia.UI
{
    public abstract class LSValidationRule : ValidationRule
    {
        #region Fields

        private BindingProxy _ErrorContentProxy;

        #endregion Fields

        #region Properties

        public object ErrorContent { get { return ErrorContentProxy.Data; } set { ErrorContentProxy.Data = value; } }
        /// <summary>
        /// Created on first read, so ErrorContent can be read or set before any proxy is assigned.
        /// </summary>
        public BindingProxy ErrorContentProxy { get { if (_ErrorContentProxy == null) _ErrorContentProxy = new BindingProxy(); return _ErrorContentProxy; } set { _ErrorContentProxy = value; } }

        #endregion Properties

        #region Overridden Methods

        public abstract bool IsValid(object value, CultureInfo cultureInfo);

        /// <summary>
        /// Sealed so that every subclass goes through the same resolution of BindingExpression
        /// values before IsValid runs.
        /// </summary>
        public sealed override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            //Damit Validation in anderen Properties/Werten erfolgen kann wird zusätzlich ein BindingProxy verwendet
            if (value is BindingExpression bindingExpArgs)
            {
                //Binding wird an DataItem gehängt und danach an andere Eigenschaft

                //DataItem holen
                var itemToValidate = bindingExpArgs.DataItem;
                //Path holen
                var propertyPath = bindingExpArgs.ParentBinding.Path;
                //Aktuellen Wert ermitteln
                var evaluator = new FrameworkElement();
                // A throwaway element's Tag is bound one-time to the same source and path, so
                // reading Tag yields the property's current value on the data item.
                BindingOperations.SetBinding(evaluator, FrameworkElement.TagProperty, new Binding { Source = itemToValidate, Path = propertyPath, Mode = BindingMode.OneTime });
                value = evaluator.Tag;
                // Detaches the temporary binding so the evaluator no longer refers to the data
                // item.
                BindingOperations.ClearBinding(evaluator, FrameworkElement.TagProperty);
            }
            //else --> Binding an Control

            if (IsValid(value, cultureInfo))
                return ValidationResult.ValidResult;
            else
                return new ValidationResult(false, ErrorContent);
        }

        #endregion Overridden Methods
    }
}
