using System;

namespace de.BrileTia.NetInfoman.Controls
{
    /// <summary>A <see cref="NetInfomanWindow"/> marked with this shows an About button in its title bar.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AboutButtonAttribute : Attribute
    {
    }

    /// <summary>A <see cref="NetInfomanWindow"/> marked with this shows a Settings button in its title bar.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SettingsButtonAttribute : Attribute
    {
    }
}
