/*
 * Returns a filtered copy of a list or array, keeping or dropping the elements equal to a
 * comparison value. That value comes from Equals, converted to EqualsType when one is set. IsNot
 * is true by default and then keeps the elements that differ. Arrays come back as new arrays of
 * their element type, and other lists as a new instance of their own type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using de.BrileTia.Core;

namespace de.BrileTia.UI.Converter
{
  public class RemoveEmptyValuesConverter : LSValueConverter, IIsNot
  {
    public bool IsNot { get; set; } = true;

    public Type EqualsType { get; set; }
    public object Equals { get; set; }
    private object _InternalEquals;
    /// <summary>
    /// Computed once and cached, so once set it ignores later changes to Equals or EqualsType.
    /// </summary>
    private object InternalEquals
    {
      get
      {
        if(_InternalEquals == null && Equals != null)
        {
          if(EqualsType != null)
          {
            _InternalEquals = System.Convert.ChangeType(Equals, EqualsType);
          }
          else
          {
            _InternalEquals = Equals;
          }
        }
        return _InternalEquals;
      }
    }

    public RemoveEmptyValuesConverter() : base() { }

    public static new readonly RemoveEmptyValuesConverter Instance = new RemoveEmptyValuesConverter();

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if(value == null)
      {
        return null;
      }

      var valueEnum = (value as IEnumerable).GetEnumerator(); //IEnumerable GetEnumerator sollte ja immer mÃ¶glich sein. null-Check sonst ist irgendwas komisch

      IList resultList = null;
      var valueType = value.GetType();
      var resultType = valueType;
      var isArray = valueType.IsArray;
      if(isArray)
      {
        // Arrays have a fixed size, so the kept items are gathered in a List of the element type
        // and copied into a new array at the end.
        resultType = typeof(List<>).MakeGenericType(valueType.GetElementType());
      }

      if (!(value.IsCompatibleTo(typeof(IList)) || isArray))
      {
        throw new InvalidCastException();
      }
      else
      {
        // The list type needs a public parameterless constructor for Activator.CreateInstance to
        // work.
        resultList = (IList)Activator.CreateInstance(resultType);
      }

      while(valueEnum.MoveNext() == true)
      {
        // Example: int[] {0, 3, 0, 5} with Equals "0" and EqualsType int gives {3, 5}. Without
        // EqualsType, the string "0" never equals a boxed 0, so nothing is removed.
        var add = valueEnum.Current.Equals(InternalEquals);
        if(IsNot == true)
        {
          add = !add;
        }
        if (add)
        { 
          resultList.Add(valueEnum.Current);
        }
      }

      if(isArray)
      {
        var array = Array.CreateInstance(valueType.GetElementType(), resultList.Count);
        resultList.CopyTo(array, 0);
        return array;
      }

      return resultList;
    }
  }
}
