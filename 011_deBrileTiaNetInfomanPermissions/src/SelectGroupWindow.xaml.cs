using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace de.BrileTia.NetInfoman.Permissions
{
    /// <summary>
    /// Picks one of the groups the user is not yet in.
    /// </summary>
    partial class SelectGroupWindow : MahApps.Metro.Controls.MetroWindow
    {
        public SelectGroupWindow(ObservableCollection<NotifyGroup> existing)
        {
            InitializeComponent();
            list.ItemsSource = PermissionManager.CurrentManager.GetGroups().Where(g => !existing.Any(e => e.GroupID == g.GroupID)).ToList();
        }

        public NotifyGroup Group { get; private set; }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            Group = list.SelectedItem as NotifyGroup;
            if (Group != null)
            {
                DialogResult = true;
            }
        }
    }
}
