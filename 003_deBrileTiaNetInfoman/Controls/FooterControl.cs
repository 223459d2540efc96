using System;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.NetInfoman.Controls
{
    /// <summary>
    /// The footer of NetInfoman's windows: a close button (text from the resource "schliessen")
    /// that raises <see cref="CloseClicked"/>; the window decides what closing means.
    /// </summary>
    public class FooterControl : UserControl
    {
        public FooterControl()
        {
            var close = new Button { HorizontalAlignment = HorizontalAlignment.Right, MinWidth = 80, Margin = new Thickness(5) };
            close.SetResourceReference(ContentProperty, "schliessen");
            close.Click += (s, e) => CloseClicked?.Invoke(this, EventArgs.Empty);
            Content = close;
        }

        public event EventHandler CloseClicked;
    }

    /// <summary>The command button of NetInfoman's windows (save, delete, import, export ...).</summary>
    public class IconButton : Button
    {
    }
}
