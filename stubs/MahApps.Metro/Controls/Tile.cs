// Stand-in for MahApps.Metro / ControlzEx / MahApps.Metro.IconPacks, written from the repo's callers.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>A button used as a tile; subclasses react to clicks by overriding OnClick.</summary>
    public class Tile : Button
    {
    }
}
