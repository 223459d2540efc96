/*
 * Holds one shared constant, a category name string for this library's controls.
 */
namespace de.BrileTia.Metro.Helper
{
    public static class ControlHelper
    {
        public const string CategoryName = "BrileTia Metro";
    }
}
