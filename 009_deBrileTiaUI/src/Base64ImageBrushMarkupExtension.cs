/*
 * Turns base64-encoded image data written in XAML into a frozen ImageBrush. It decodes once and
 * returns the same cached brush from every later ProvideValue call.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace de.BrileTia.UI
{
    [System.Windows.Markup.ContentProperty("Data")]
    public class Base64ImageBrushMarkupExtension : System.Windows.Markup.MarkupExtension
    {
        public Base64ImageBrushMarkupExtension() { }

        public Base64ImageBrushMarkupExtension(string data)
        {
            Data = data;
        }

        public string Data { get; set; }

        public System.Windows.Media.ImageBrush Template { get; set; }

        private System.Windows.Media.ImageBrush imageBrush;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (imageBrush == null)
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.Default;
                bitmap.StreamSource = new MemoryStream(Convert.FromBase64String(Data));
                bitmap.EndInit();
                bitmap.Freeze();
                // When Template is set, it becomes the brush itself and receives the decoded
                // bitmap as its ImageSource, so its other settings carry over. It is frozen just
                // after, like a new brush.
                if (Template != null)
                {
                    imageBrush = Template;
                    imageBrush.ImageSource = bitmap;
                }
                else
                {
                    imageBrush = new System.Windows.Media.ImageBrush(bitmap);


                }
                imageBrush.Freeze();
                // The base64 text is dropped once decoded, since the cached brush replaces it.
                Data = null;
            }
            return imageBrush;
        }
    }
}
