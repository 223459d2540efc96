/*
 * Declares an empty marker attribute that carries no data of its own.
 */
using System;
using System.Windows;
namespace de.BrileTia.UI
{
  public class NoWindowStateSaveAttribute
    : Attribute
  {
  }
}
