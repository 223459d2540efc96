/*
 * Masks a password for display by repeating a placeholder string once per password character. It
 * converts in one direction only, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace de.BrileTia.UI.Converter
{
  internal class PasswordReplaceWithPlaceholderConverter : IMultiValueConverter
  {
    public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
    {
      // Exactly two values are expected, with the password first. A null entry counts as empty
      // text.
      if(value == null || value.Length != 2)
      {
        throw new ArgumentException("value is not valid! Value must be { password, placeholder }");
      }

      var password = value[0]?.ToString() ?? string.Empty;
      var pph = value[1]?.ToString() ?? string.Empty;
      var sb = new StringBuilder(password.Length * pph.Length + 1);
      // Example: "abc" with placeholder "*" gives "***", and "ab" with "**" gives "****".
      for(var i = 0; i < password.Length; i++)
      {
        sb.Append(pph);
      }

      return sb.ToString();
    }

    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
