using System.Globalization;

namespace de.BrileTia.UI
{
    /// <summary>
    /// Validation rule that checks if the string is not null or composed only of white-spaces.
    /// </summary>
    public class StringNotEmptyValidationRule : LSValidationRule
    {        
        #region Overridden Methods
        public override bool IsValid(object value, CultureInfo cultureInfo)
        {
            return (value is string str) && !string.IsNullOrWhiteSpace(str);
        }
        #endregion Overridden Methods
    }
}
