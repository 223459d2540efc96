using System;
using System.ComponentModel;

namespace de.BrileTia.UI.Resources
{
    /// <summary>
    /// Puts a property in this library's designer category.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LSCategoryDesignHelperAttribute : CategoryAttribute
    {
        public LSCategoryDesignHelperAttribute() : base("BrileTia UI") { }
    }
}
