/*
 * Translates between an int index and an Excel column name through the two Excel helper methods.
 * It implements IValueConverter directly rather than deriving from LSValueConverter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using de.BrileTia.Core.Data;

namespace de.BrileTia.UI.Converter
{
  public class IntToExcelIndexConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Non-int input, including null, yields null instead of throwing.
      if (!(value is int arrayIndex))
      {
        return null;
      }

      return Excel.ExcelColumnFromArrayIndex(arrayIndex);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Non-string input falls back to index 0.
      if (!(value is string excelColumnName))
      {
        return 0;
      }

      return Excel.ExcelColumnToArrayIndex(excelColumnName);
    }

    public static readonly IntToExcelIndexConverter Instance = new IntToExcelIndexConverter();
  }
}
