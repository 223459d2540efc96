using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// Picks one of the known permissions that is not yet given.
    /// </summary>
    partial class SelectPermissionWindow : MahApps.Metro.Controls.MetroWindow
    {
        public SelectPermissionWindow(ObservableCollection<Permission> existing)
        {
            InitializeComponent();
            list.ItemsSource = PermissionManager.CurrentManager.GetAvailablePermissions().Where(p => !existing.Contains(p)).ToList();
        }

        public Permission Permission { get; private set; }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            Permission = list.SelectedItem as Permission;
            if (Permission != null)
            {
                DialogResult = true;
            }
        }
    }
}
