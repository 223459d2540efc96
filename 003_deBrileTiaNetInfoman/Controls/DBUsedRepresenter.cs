using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace de.BrileTia.NetInfoman.Controls
{
    /// <summary>
    /// Shows which records of a database are in use: one pixel column per record of
    /// <see cref="Used"/> (used = dark, free = light), stretched to the control's size. Once the
    /// picture is made, <see cref="ImageRendered"/> tells the owner that it may drop the list.
    /// </summary>
    public class DBUsedRepresenter : Image
    {
        public static readonly DependencyProperty UsedProperty =
            DependencyProperty.Register("Used", typeof(IList<bool>), typeof(DBUsedRepresenter),
                new PropertyMetadata(null, (d, e) => ((DBUsedRepresenter)d).Render((IList<bool>)e.NewValue)));

        public DBUsedRepresenter()
        {
            Stretch = Stretch.Fill;
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
        }

        public event EventHandler ImageRendered;

        public IList<bool> Used
        {
            get { return (IList<bool>)GetValue(UsedProperty); }
            set { SetValue(UsedProperty, value); }
        }

        private void Render(IList<bool> used)
        {
            // An empty list is what the owner sets after ImageRendered; the picture stays.
            if (used == null || used.Count == 0)
                return;
            var pixels = new byte[used.Count];
            for (int i = 0; i < used.Count; i++)
                pixels[i] = used[i] ? (byte)0x40 : (byte)0xE0;
            var bitmap = BitmapSource.Create(used.Count, 1, 96, 96, PixelFormats.Gray8, null, pixels, used.Count);
            bitmap.Freeze();
            Source = bitmap;
            ImageRendered?.Invoke(this, EventArgs.Empty);
        }
    }
}
