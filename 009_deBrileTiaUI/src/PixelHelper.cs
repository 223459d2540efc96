/*
 * Reads the X and Y device scale factors from a temporary Win32 window source, which is disposed
 * right after reading.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace de.BrileTia.UI
{
  public static class PixelHelper
  {
    public static void GetDPIPixelScaleFactor(out double x, out double y)
    {
      using (HwndSource win32Source = new HwndSource(new HwndSourceParameters()))
      {
        Matrix transformToDevice = win32Source.CompositionTarget.TransformToDevice;
        // M11 and M22 are the horizontal and vertical scales. At 150% display scaling, both are
        // 1.5.
        x = transformToDevice.M11;
        y = transformToDevice.M22;
      }
    }
  }
}
