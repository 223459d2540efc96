using System;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.UI.Controls {

    /// <summary>
    /// A User control that show a hyperlink for a library
    /// </summary>
    public class LibraryAboutLink : Control {
        /// <summary>
        /// The depengy property for <see cref="LibraryLicenseFontSize" />
        /// </summary>
        public static readonly DependencyProperty LibraryLicenseFontSizeProperty;

        /// <summary>
        /// The depengy property for <see cref="LibraryLicenseName" />
        /// </summary>
        public static readonly DependencyProperty LibraryLicenseNameProperty;

        /// <summary>
        /// The depengy property for <see cref="LibraryLicenseURL" />
        /// </summary>
        public static readonly DependencyProperty LibraryLicenseURLProperty;

        /// <summary>
        /// the depency property for <see cref="LibraryName" />
        /// </summary>
        public static readonly DependencyProperty LibraryNameProperty;

        /// <summary>
        /// The dependy property for <see cref="LibraryURL" />
        /// </summary>
        public static readonly DependencyProperty LibraryURLProperty;

        /// <summary>
        /// The default style key makes the control look up its template in the theme resources by
        /// this type.
        /// </summary>
        static LibraryAboutLink() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LibraryAboutLink), new FrameworkPropertyMetadata(typeof(LibraryAboutLink)));

            // The license text gets its own font size, with 10 as the default.
            LibraryLicenseFontSizeProperty = DependencyProperty.Register(nameof(LibraryLicenseFontSize), typeof(double), typeof(LibraryAboutLink), new PropertyMetadata(10.0));

            // The names and links have no defaults and stay null until set; the template decides
            // how nulls are shown.
            LibraryLicenseNameProperty = DependencyProperty.Register(nameof(LibraryLicenseName), typeof(string), typeof(LibraryAboutLink));

            LibraryLicenseURLProperty = DependencyProperty.Register(nameof(LibraryLicenseURL), typeof(Uri), typeof(LibraryAboutLink));

            LibraryNameProperty = DependencyProperty.Register(nameof(LibraryName), typeof(string), typeof(LibraryAboutLink));

            LibraryURLProperty = DependencyProperty.Register(nameof(LibraryURL), typeof(Uri), typeof(LibraryAboutLink));
        }

        /// <summary>
        /// Gets or sets the size of the library license font.
        /// </summary>
        /// <value>
        /// The size of the library license font.
        /// </value>
        public double LibraryLicenseFontSize {
            get {
                return (double)GetValue(LibraryLicenseFontSizeProperty);
            }
            set {
                SetValue(LibraryLicenseFontSizeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of library license.
        /// </summary>
        public string LibraryLicenseName {
            get {
                return (string)GetValue(LibraryLicenseNameProperty);
            }
            set {
                SetValue(LibraryLicenseNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the library license URL.
        /// </summary>
        public Uri LibraryLicenseURL {
            get {
                return (Uri)GetValue(LibraryLicenseURLProperty);
            }
            set {
                SetValue(LibraryLicenseURLProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the library.
        /// </summary>
        public string LibraryName {
            get {
                return (string)GetValue(LibraryNameProperty);
            }
            set {
                SetValue(LibraryNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the library URL.
        /// </summary>
        public Uri LibraryURL {
            get {
                return (Uri)GetValue(LibraryURLProperty);
            }
            set {
                SetValue(LibraryURLProperty, value);
            }
        }
    }
}
