/*
 * A window with no logic of its own beyond closing itself when its close button is clicked.
 */
using de.BrileTia.Infoman.DBA;
using de.BrileTia.NetInfoman.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.NetInfoman.VerkauferBearbeiten
{
    /// <summary>
    /// Interaktionslogik für VerkauferEditor.xaml
    /// </summary>
    [ApplicationModule("VerkauferEditor", "verkauferBearbeiten")]
    public partial class VerkauferEditor : NetInfomanWindow
    {
        public VerkauferEditor()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
