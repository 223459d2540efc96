/*
 * Code-behind for a MetroWindow whose only code is a constructor that builds the window's
 * XAML-defined content through InitializeComponent.
 */
using de.BrileTia.Core;
using de.BrileTia.Core.UI;
using de.BrileTia.UI;
using MahApps.Metro.Controls;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// Interaction logic for UserManager.xaml
    /// </summary>
    partial class UserManager : MetroWindow
    {
        public UserManager()
        {
            InitializeComponent();
        }
    }
}
