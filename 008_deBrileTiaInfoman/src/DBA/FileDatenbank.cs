using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace de.BrileTia.Infoman.DBA
{
    /// <summary>
    /// Dateibasierte Datenbank mit fester Datensatzstruktur
    /// </summary>
    /// <typeparam name="T">Inhalt der Datenbank</typeparam>
    /// <typeparam name="THeader">Headerinhalt</typeparam>
    public class FileDatenbank<T, THeader> : DatenbankBase<T, THeader>, IFileDatenbank
        where THeader : struct
        where T : struct
    {
        #region Fields

        private readonly string _FileName;
        private readonly int _FixedSize;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// FileDatenbank mit austauschbarer Content-Struktur
        /// </summary>
        /// <param name="fileName">Dateiname der Datenbank</param>
        /// <param name="fixedSize">Größe der Datenbank fest vorgegeben</param>
        /// <param name="calcFileSize">Dateigröße aktiv errechnen lassen</param>
        /// <param name="cacheOptions">Option für den Cache</param>
        public FileDatenbank(string fileName, int? fixedSize = null, bool calcFileSize = false, CacheOptions cacheOptions = null, bool useFileDBEnumerator = true)
            : base(cacheOptions)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(null, fileName);
            }

            _FileName = fileName;
            FileBaseAddress = CalculateFileBaseAdresse();
            _FixedSize = fixedSize ?? -1;
            if ((fixedSize == null) && calcFileSize)
            {
                _FixedSize = CalculateMaxFileEntrys();
            }
            UseFileDBEnumerator = useFileDBEnumerator;
        }

        #endregion Constructors

        #region Properties

        public virtual bool ContainsHeader => FileBaseAddress != 0;

        public int FileBaseAddress { get; }

        public virtual string FileName => _FileName;

        public int HeaderSize { get; private set; }

        public virtual bool IsFixedSize => _FixedSize != -1;

        public override int MaxSize
        {
            get
            {
                if (IsFixedSize)
                {
                    return _FixedSize;
                }
                else
                {
                    return CalculateMaxFileEntrys();
                }
            }
        }

        public bool UseFileDBEnumerator { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Datenbank erzeugen
        /// </summary>
        /// <param name="filename">Dateiname der Datenbank</param>
        /// <param name="fixedSize">Nummer feste Größe in Einträgen</param>
        /// <param name="calcFileSize">Dateigröße ausrechnen</param>
        /// <param name="cacheOptions">Option für den Cache</param>
        /// <returns>Datenbank-Objekt</returns>
        public static FileDatenbank<T, THeader> CreateDB(string filename, int? fixedSize = null, bool calcFileSize = false, CacheOptions cacheOptions = null)
        {
            if (!File.Exists(filename))
            {
                string path = Path.GetDirectoryName(filename);
                if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            using (var fs = new FileStream(
                filename,
                FileMode.OpenOrCreate,
                FileAccess.ReadWrite,
                FileShare.ReadWrite))
            {
                var sizeInps = Marshal.SizeOf(typeof(T));
                if (fixedSize != null)
                {
                    sizeInps *= fixedSize.Value;
                }
                var newLength = Marshal.SizeOf(typeof(THeader)) + sizeInps;
                if (newLength > fs.Length)
                {
                    fs.SetLength(newLength);
                }
            }

            return new FileDatenbank<T, THeader>(filename, fixedSize, calcFileSize, cacheOptions);
        }

        public override DatenbankBase<T, THeader> Clone(CacheOptions cacheOptions, bool useOriginalCacheOptions = false)
        {
            return new FileDatenbank<T, THeader>(
                FileName,
                _FixedSize,
                false,
                (useOriginalCacheOptions) ? CacheOptions : cacheOptions,
                UseFileDBEnumerator
                );
        }

        /// <summary>
        /// Öffnet die DB mit dem Leserechten.
        /// Methode blockiert nicht (ReadWrite-Shared!).
        /// </summary>
        /// <param name="ignoreCache">Cache-Mechanismus ignorieren</param>
        /// <returns>Datenbank private-Handle zu Datenänderungen</returns>
        public DBHandleBase<T, THeader> OpenRead(bool ignoreCache = false)
        {
            return InternalOpen(FileAccess.Read, FileShare.ReadWrite, ignoreCache);
        }

        /// <summary>
        /// Öffnet die DB mit schreibenden Rechten.
        /// Methode blockiert nicht (ReadWrite-Shared!).
        /// </summary>
        /// <param name="ignoreCache">Cache-Mechanismus ignorieren</param>
        /// <returns>Datenbank private-Handle zu Datenänderungen</returns>
        public DBHandleBase<T, THeader> OpenReadWrite(bool ignoreCache = false)
        {
            return InternalOpen(FileAccess.ReadWrite, FileShare.ReadWrite, ignoreCache);
        }

        /// <summary>
        /// Berechnet die Basisadresse der DB-Datei
        /// </summary>
        /// <returns></returns>
        protected int CalculateFileBaseAdresse()
        {
            if (typeof(THeader) == typeof(NOHEADER))
            {
                HeaderSize = 0;
                return 0;
            }

            int size = Marshal.SizeOf(typeof(THeader));
            HeaderSize = size;
            if (typeof(IAdditionalHeaderSize).IsAssignableFrom(typeof(THeader)))
            {
                using (var DB = OpenRead())
                {
                    if (DB.ReadHeader(out THeader h))
                    {
                        var x = ((IAdditionalHeaderSize)h).AdditionalSize;
                        size += x;
                    }
                }
            }

            return size;
        }

        /// <summary>
        /// Berechnet die maximale Anzahl an Einträgen in der Datei.
        /// </summary>
        /// <returns>Anzahl an Einträgen in der Datenbank</returns>
        protected int CalculateMaxFileEntrys()
        {
            if (_FixedSize != -1)
            {
                // wenn die Größe der Datenbank fest ist, wird diese
                // nicht mehr ausgerechnet!
                return _FixedSize;
            }

            long fileLength = new FileInfo(_FileName).Length;
            fileLength -= FileBaseAddress;
            long remain;
            fileLength = Math.DivRem(fileLength, Marshal.SizeOf(typeof(T)), out remain);
            if (remain != 0) { throw new ArithmeticException("Wrong db or structure"); }
            if (fileLength == 0) { return 0; }
            return (int)fileLength - 1;
        }

        protected override DBHandleBase<T, THeader> InternalOpen(FileAccess access, FileShare share, bool ignoreCache)
        {
            return new FileDBHandle<T, THeader>(this, access, share, ignoreCache);
        }
        #endregion Methods
    }
}
