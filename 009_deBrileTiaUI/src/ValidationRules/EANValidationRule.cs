/*
 * Two LSValidationRule subclasses that treat an empty value as valid and otherwise check it as an
 * EAN code or as an absolute URI.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

using de.BrileTia.Core.Data;

namespace de.BrileTia.UI.ValidationRules
{
    public class EANValidationRule : LSValidationRule
    {
        public override bool IsValid(object value, CultureInfo cultureInfo)
        {
            var str = value?.ToString();
            if (string.IsNullOrEmpty(str)) return true;

            return EAN.Validate(str);
        }
        /// <summary>
        /// Passes straight to the base, which at the UpdatedValue and CommittedValue steps hands
        /// the binding expression on to the sealed Validate.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo, BindingExpressionBase owner)
        {
            return base.Validate(value, cultureInfo, owner);
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo, BindingGroup owner)
        {
            return base.Validate(value, cultureInfo, owner);
        }
    }

    public class URLValidationRule : LSValidationRule
    {
        public override bool IsValid(object value, CultureInfo cultureInfo)
        {
            if (value is System.Uri)
                return true;

            var str = value?.ToString();

            if (string.IsNullOrEmpty(str)) return true;

            // A relative string, such as a bare path, fails because UriKind.Absolute is required.
            return System.Uri.IsWellFormedUriString(str, System.UriKind.Absolute);
        }
    }
}
