/*
 * Application base that, for each added window, registers the window's DataContext for MahApps
 * dialogs and links its glow brush to the accent brush resource.
 */
using de.BrileTia.UI;
using System.Windows;

namespace de.BrileTia.Metro
{
    public class MetroAppEx : AppEx
    {
        protected override void OnWindowAdded(Window wind)
        {
            base.OnWindowAdded(wind);
            // An empty Binding resolves to the window's own DataContext.
            wind.SetBinding(MahApps.Metro.Controls.Dialogs.DialogParticipation.RegisterProperty, new System.Windows.Data.Binding());
            wind.SetResourceReference(MahApps.Metro.Controls.MetroWindow.GlowBrushProperty, "MahApps.Brushes.Accent");
        }


    }
}
