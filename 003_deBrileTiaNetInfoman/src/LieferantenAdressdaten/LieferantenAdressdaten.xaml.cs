/*
 * Adds file-system access to a supplier document wrapper and defines a small pairing type for
 * printing. LieferantDokumentImage combines a base directory with the document's file names:
 * VollerDateiname is the full path, and Image lazily loads and caches the preview file. Changing
 * the directory or the preview file name drops the cached image, so the next read loads it again.
 * Clone and UpdateWith carry the directory along with the base data. LieferantDruckInfo holds a
 * feature and a supplier, fixed at construction.
 */
using de.BrileTia.Core.UI;
using de.BrileTia.Infoman;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace de.BrileTia.NetInfoman.LieferantenAdressdaten
{
    public class LieferantDokumentImage : LieferantDokument
    {
        #region Fields

        private string _BaseDirectory;

        private ImageSource _Image;

        #endregion Fields

        #region Constructors

        public LieferantDokumentImage()
        {
        }

        public LieferantDokumentImage(LIEFERANT_DOKUMENT a, int n, string baseDirectory) : base(a, n)
        {
            _BaseDirectory = baseDirectory;
        }

        #endregion Constructors

        #region Properties

        public string BaseDirectory
        {
            get { return _BaseDirectory; }
            set
            {
                _BaseDirectory = value;
                RaisePropertyChanged(nameof(BaseDirectory));
                RaisePropertyChanged(nameof(VollerDateiname));
                // Drops the cached preview so the next Image read loads it from the new directory,
                // and raises Image.
                Image = null;
            }
        }

        /// <summary>
        /// VollerDateiname is derived from Dateiname, so a new name also raises a change for the
        /// full path.
        /// </summary>
        public override string Dateiname { get => base.Dateiname; set {  base.Dateiname = value;
                RaisePropertyChanged(nameof(VollerDateiname));
            } }
        public ImageSource Image
        {
            get
            {
                // The image is built once and reused until the setter resets it to null.
                if (_Image == null)
                {
                    if (!string.IsNullOrWhiteSpace(Vorschaudateiname))
                    {
                        var path = System.IO.Path.Combine(BaseDirectory, Vorschaudateiname);
                        if (!System.IO.File.Exists(path))
                            path = null;
                        if (path != null)
                        {
                            try
                            {
                                // The file is copied into memory and decoded with OnLoad caching,
                                // so the bitmap keeps its pixels after the using blocks close the
                                // file and the stream.
                                using (var fs = System.IO.File.OpenRead(path))
                                using (var memoryStream = new System.IO.MemoryStream((int)fs.Length))
                                {
                                    fs.CopyTo(memoryStream);
                                    // CopyTo leaves the position at the end; rewinding lets the
                                    // decoder read from the first byte.
                                    memoryStream.Position = 0;
                                    var image = new BitmapImage();
                                    image.BeginInit();
                                    image.CacheOption = BitmapCacheOption.OnLoad;
                                    image.StreamSource = memoryStream;
                                    image.EndInit();
                                    _Image = image;
                                }
                            }
                            catch (Exception)
                            {
                                // Any read or decode failure falls through to the empty-image
                                // fallback below.
                                _Image = null;
                            }
                        }
                    }
                    // The getter never returns null: a missing or unreadable preview gives an
                    // empty BitmapImage. That result is cached too, so the file is not tried again
                    // until BaseDirectory or Vorschaudateiname changes.
                    if (_Image == null)
                        _Image = new BitmapImage();
                }

                return _Image;
            }
            private set
            {
                _Image = value;
                RaisePropertyChanged(nameof(Image));
            }
        }

        public string VollerDateiname
        {
            get
            {
                return System.IO.Path.Combine(BaseDirectory, Dateiname);
            }
        }

        /// <summary>
        /// A new preview file name clears the cached image, and the Image setter raises the change.
        /// </summary>
        public override string Vorschaudateiname { get => base.Vorschaudateiname; set { base.Vorschaudateiname = value; Image = null; } }

        #endregion Properties

        #region Methods

        public override InfomanStructWrapper<LIEFERANT_DOKUMENT> Clone()
        {
            // The base copy is cast back to this type so the directory can be set on the clone.
            var result = base.Clone() as LieferantDokumentImage;
            result.BaseDirectory = BaseDirectory;
            return result;
        }

        public override void UpdateWith(IInfomanStructWrapper item)
        {
            base.UpdateWith(item);
            // The item must be a LieferantDokumentImage; the as-cast gives null for any other
            // type, and reading BaseDirectory from it then throws.
            BaseDirectory = (item as LieferantDokumentImage).BaseDirectory;
        }
        #endregion Methods
    }

    /// <summary>
    /// Holds a feature and a supplier; they can only be set through the constructor, and the
    /// parameterless constructor leaves both null.
    /// </summary>
    public class LieferantDruckInfo : NotifyBase
    {
        private Merkmal _Merkmal;

        private Lieferant _Lieferant;


        public LieferantDruckInfo()
        {
        }

        public LieferantDruckInfo(Merkmal merkmal, Lieferant lieferant)
        {
            _Merkmal = merkmal;
            _Lieferant = lieferant;
        }


        public Lieferant Lieferant
        {
            get
            {
                return _Lieferant;
            }
        }

        public Merkmal Merkmal
        {
            get
            {
                return _Merkmal;
            }
        }
    }
}
