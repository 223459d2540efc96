/*
 * Supplies an attribute description that is looked up through AppEx.AppFindString by the stored
 * key each time Description is read, not when the attribute is built.
 */
using System.Windows;

using de.BrileTia.Core;


namespace de.BrileTia.UI
{
  public class LocalizedDescriptionAttribute
    : LSDescriptionAttribute
  {
    public string Key
    {
      get;
      private set;
    }

    public LocalizedDescriptionAttribute(string key)
    {
      Key = key;
    }

    public override string Description
    {
      get
      {
        return AppEx.AppFindString(Key);
      }
    }
  }
}
