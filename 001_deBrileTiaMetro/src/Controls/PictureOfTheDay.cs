/*
 * Downloads a picture of the day in the background and publishes it, or the error that stopped it,
 * through the read-only ImageResult property. Initialization starts Load on a pool thread, which
 * picks one of two web services by day of year, reads the JSON answer, downloads the image bytes,
 * and then marshals back to the UI thread to build the bitmap and set ImageResult. Result is the
 * single object the style binds to: on success it carries author, title, bytes and image, on
 * failure only the exception.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;

namespace de.BrileTia.Metro.Controls
{
    /// <summary>
    /// Zeigt ein Bild des Tages an, abwechselnd von der NASA und aus einer weiteren Bildquelle.
    /// </summary>
    public class PictureOfTheDay : Control
    {
        /// <summary>
        /// Identifiziert die Eigenschaft <see cref="ImageResultProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ImageResultProperty;

        /// <summary>
        /// Identifiziert die Eigenschaft <see cref="ShowErrorsProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ShowErrorsProperty;

        /// <summary>
        /// Identifiziert die Eigenschaft <see cref="ShowProgressRingProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ShowProgressRingProperty;

        /// <summary>
        /// Starts as null, so until Load finishes there is neither image nor error to show.
        /// </summary>
        private static readonly DependencyPropertyKey ImageResultPropertyKey
            = DependencyProperty.RegisterReadOnly("ImageResult", typeof(Result), typeof(PictureOfTheDay), new PropertyMetadata(null));

        /// <summary>
        /// All registrations happen here in order; the key's field initializer has already run, so
        /// its identifier can be copied first.
        /// </summary>
        static PictureOfTheDay()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PictureOfTheDay), new FrameworkPropertyMetadata(typeof(PictureOfTheDay)));
            ImageResultProperty = ImageResultPropertyKey.DependencyProperty;
            // Both flags default to true, so errors and the progress ring are shown unless turned
            // off.
            ShowErrorsProperty = DependencyProperty.Register("ShowErrors", typeof(bool), typeof(PictureOfTheDay), new PropertyMetadata(true));
            ShowProgressRingProperty = DependencyProperty.Register("ShowProgressRing", typeof(bool), typeof(PictureOfTheDay), new PropertyMetadata(true));
            // This assignment replaces the process-wide protocol setting with TLS 1.2 only, for
            // every web request in the application, the first time this type is used.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Die geladene Datei.
        /// </summary>
        public Result ImageResult
        {
            get { return (Result)GetValue(ImageResultProperty); }
            // Private setter, so only Load changes the result; it must run on the UI thread
            // because dependency properties belong to the dispatcher that created the control.
            private set { SetValue(ImageResultPropertyKey, value); }
        }

        /// <summary>
        /// Bestimmt ob Fehler im UI angezeigt werden sollen.
        /// </summary>
        public bool ShowErrors
        {
            get { return (bool)GetValue(ShowErrorsProperty); }
            set { SetValue(ShowErrorsProperty, value); }
        }

        /// <summary>
        /// Bestimmt ob im UI ein Fortschrittsbalken angezeigt werden soll.
        /// </summary>
        public bool ShowProgressRing
        {
            get { return (bool)GetValue(ShowProgressRingProperty); }
            set { SetValue(ShowProgressRingProperty, value); }
        }

        /// <summary>
        /// <inheritdoc/>
        /// Startet das Laden des Bildes.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Running Load on a pool thread keeps the blocking downloads off the UI thread; the
            // task is not awaited, so all errors have to be handled inside Load.
            Task.Run(() => Load());
        }

        // Lädt das Bild
        private void Load()
        {
            try
            {
                // The client is disposed when both downloads are done; both the JSON and the image
                // bytes go through it.
                using (WebClient web = new WebClient())
                {
                    Result res;

                    // Odd days use the first service, even days the second: day 33 gives 33 % 2 =
                    // 1, so the first branch; day 34 the second. Day 365 and the next day 1 are
                    // both odd, so they use the same one.
                    if (DateTime.Now.DayOfYear % 2 != 0)
                    {
                        var obj = JObject.Parse(web.DownloadString("https://api.nasa.gov/planetary/apod?api_key=YOUR_API_KEY"));
                        res = new Result()
                        {
                            Author = obj["copyright"]?.Value<string>(),
                            Title = obj["title"].Value<string>(),
                            Data = web.DownloadData(obj["url"].Value<string>())
                        };
                    }
                    else
                    {
                        var array = JArray.Parse(web.DownloadString("https://pictures.example/handler.php?get&LS_Random_Picture"));
                        // Picks one entry of the returned array at random; an empty array gives
                        // index 0, indexing throws and the catch block reports it.
                        int index = new Random().Next(0, array.Count);
                        // The cast throws if the chosen entry is not a JSON object, which also
                        // ends in the catch block.
                        var obj = (JObject)array[index];

                        res = new Result()
                        {
                            Author = "PICTURES.example",
                            Title = obj["caption"].Value<string>(),
                            Data = web.DownloadData("https://pictures.example/" + obj["media_url"].Value<string>())
                        };
                    }

                    // The bytes are wrapped here on the pool thread, but the bitmap itself is
                    // built inside the dispatcher call so it belongs to the UI thread.
                    var ms = new MemoryStream(res.Data);

                    // Invoke blocks this pool thread until the UI thread has built the image and
                    // set ImageResult.
                    base.Dispatcher.Invoke(() =>
                    {
                        var source = new BitmapImage();
                        source.BeginInit();
                        // The stream is assigned between BeginInit and EndInit, which is where
                        // BitmapImage takes its source.
                        source.StreamSource = ms;
                        source.EndInit();

                        res.Image = source;
                        ImageResult = res;
                    });
                }
            }
            catch (Exception x)
            {
                // Any failure from the downloads, the JSON reading or the bitmap setup lands here
                // and is published on the UI thread the same way as a success.
                base.Dispatcher.Invoke(() =>
                {
                    // An error result carries only the exception; Author, Title, Data and Image
                    // stay null, which is how the two cases are told apart.
                    var res = new Result() { Exception = x };
                    ImageResult = res;
                    return res;
                });
            }
        }

        /// <summary>
        /// Stellt die Antwort des Services dar und wofür die View en Fehler bekommen hat.
        /// </summary>
        public class Result
        {
            /// <summary>
            /// Internal constructor and setters mean results are built only by this assembly and
            /// are read-only to callers.
            /// </summary>
            internal Result() { }

            /// <summary>
            /// Copyright-Informationen zum Bild.
            /// </summary>
            public string Author
            {
                get;
                internal set;
            }

            /// <summary>
            /// Die geladenen Binär-Daten.
            /// </summary>
            public byte[] Data
            {
                get;
                internal set;
            }

            /// <summary>
            /// Der Fehler welcher auftrat.
            /// </summary>
            public Exception Exception
            {
                get;
                internal set;
            }

            /// <summary>
            /// Das Bild als <see cref="ImageSource"/>.
            /// </summary>
            public ImageSource Image
            {
                get;
                internal set;
            }

            /// <summary>
            /// Der Titel zum Bild.
            /// </summary>
            public string Title
            {
                get;
                internal set;
            }
        }
    }
}
