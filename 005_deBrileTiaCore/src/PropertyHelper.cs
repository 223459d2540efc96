using System;

namespace de.BrileTia.Core
{
    /// <summary>
    /// Helpers for property getters.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Returns the field, filling it from the factory on first use.
        /// </summary>
        public static T LazyGetter<T>(ref T field, Func<T> factory) where T : class
        {
            return field ?? (field = factory());
        }
    }
}
