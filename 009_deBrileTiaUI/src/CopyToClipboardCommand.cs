/*
 * Puts its parameter on the clipboard. Null clears the clipboard, and a set DataFormat stores the
 * object under that format. Otherwise strings go in as text, BitmapSource values as images, and
 * anything else through SetDataObject.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using de.BrileTia.Core.UI;

namespace de.BrileTia.UI
{
    public class CopyToClipboardCommand : CommandBase
    {
        public string DataFormat { get; set; }

        /// <summary>
        /// Always enabled, because even a null parameter has a meaning: it clears the clipboard.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            if (parameter == null)
            {
                Clipboard.Clear();
                return;
            }

            if (this.DataFormat != null)
            {
                Clipboard.SetData(this.DataFormat, parameter);
                return;
            }

            if (parameter is string txt)
            {
                Clipboard.SetText(txt);
                return;
            }

            if (parameter is BitmapSource img)
            {
                Clipboard.SetImage(img);
                return;
            }

            Clipboard.SetDataObject(parameter);
        }

    }
}
