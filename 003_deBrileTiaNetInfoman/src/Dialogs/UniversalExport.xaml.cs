/*
 * Writes the items of an enumerator to a semicolon-separated text file, one line per item and one
 * column per ticked property. The constructor collects the public, readable instance properties of
 * the given type whose type is listed in exportableTypes and, if a whitelist is given, whose name
 * is in it. It sorts them by name and binds them to the property list, where the user ticks the
 * columns. The export button is enabled only while a file name is entered. Export optionally
 * writes a header line of the ticked names, then resets and walks the enumerator, writing each
 * ticked property's value as text.
 */
using de.BrileTia.Core.UI;
using Microsoft.Win32;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using de.BrileTia.Core;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Reflection.Emit;
using de.BrileTia.Infoman;
using de.BrileTia.NetInfoman.Controls;

namespace de.BrileTia.NetInfoman.Dialogs
{
    /// <summary>
    /// Interaction logic for UniversalExport.xaml
    /// </summary>
    public partial class UniversalExport : NetInfomanWindow
    {
        List<UniversalExportProperty> propList;
        private readonly System.Collections.IEnumerator sourceItemEnumerator;
        /// <summary>
        /// Only properties of exactly these types are offered, since Contains compares the property
        /// type for equality; a property of type Int32? or of any other listed type's nullable form
        /// is left out.
        /// </summary>
        public static readonly Type[] exportableTypes = new Type[]
        {
            typeof(String),
            typeof(Boolean),
            typeof(Int32),
            typeof(Double),
            typeof(Single),
            typeof(UInt32),
            typeof(Int16),
            typeof(UInt16),
            typeof(Int64),
            typeof(UInt64),
            typeof(DateTime),
            typeof(Datum),
            typeof(UhrzeitTAZ)
        };

        public UniversalExport(Type type, IEnumerator sourceItemEnumerator, IEnumerable<string> propWhitelist = null) :
            base()
        {
            InitializeComponent();

            this.sourceItemEnumerator = sourceItemEnumerator;

            propList = new List<UniversalExportProperty>();

            foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.CanRead && exportableTypes.Contains(prop.PropertyType)
                    && (propWhitelist == null || propWhitelist.Contains(prop.Name)))
                    propList.Add(new UniversalExportProperty(prop));
            }
            // Sorting by Name fixes the column order for the header and for every item line alike.
            propList = new List<UniversalExportProperty>(propList.OrderBy(i => i.Name));

            propertyList.ItemsSource = propList;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void chnangeFileButton_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new SaveFileDialog();
            openFileDialog.Filter = App.FindString("fileFilterExport");
            if (openFileDialog.ShowDialog() == true)
                file.Text = openFileDialog.FileName;
        }

        private async void export_Click(object sender, RoutedEventArgs e)
        {
            Boolean createHeader = false;
            Dispatcher.Invoke(() => createHeader = createHeadercheckBox.IsChecked.Value);

            try
            {
                // The file is created or overwritten, and UTF8Encoding(true) writes a byte order
                // mark at its start.
                using (var writer = new StreamWriter(File.Open(file.Text, FileMode.Create), new UTF8Encoding(true)))
                {
                    if (createHeader)
                        WriteEntryLine(writer, (p) => p.Name);
                    // Reset rewinds the enumerator so that each export starts at the first item;
                    // any exception from it ends in the error message below.
                    sourceItemEnumerator.Reset();
                    while (sourceItemEnumerator.MoveNext())
                    {
                        object index = sourceItemEnumerator.Current;
                        // A property value of null becomes an empty column, because concatenating
                        // a null string adds no text.
                        WriteEntryLine(writer, (p) => p.PropertyInfo.GetValue(index)?.ToString());
                    }
                }

                Dispatcher.Invoke(this.Close);
            }
            catch (Exception ex)
            {
                await DialogManager.ShowMessageAsync(this,
                    App.FindString("fehler"), App.FindString("fehlerBeimExport", ex.Message));
            }
        }

        private void WriteEntryLine(StreamWriter writer, Func<UniversalExportProperty, String> callback)
        {
            String line = "";

            for (int i = 0; i < propList.Count; i++)
            {
                UniversalExportProperty prop = propList[i];
                if (prop.IsChecked)
                    line += callback(prop) + ";";
            }
            // Drops the trailing separator, so ticked columns with values a and b give "a;b;" and
            // then "a;b"; with no column ticked, an empty line is still written for each item.
            if (line.Length > 0) line = line.Substring(0, line.Length - 1);
            writer.WriteLine(line);
        }

        private void file_TextChanged(object sender, TextChangedEventArgs e)
        {
            export.IsEnabled = !String.IsNullOrWhiteSpace(file.Text);
        }
    }

    public class UniversalExportProperty : NotifyBase
    {
        public UniversalExportProperty(PropertyInfo prop)
        {
            _PropertyInfo = prop;
            // Properties without a setter start unticked and writable ones start ticked; the user
            // can change either in the list.
            if (IsReadOnly)
                IsChecked = false;
            else
                IsChecked = true;
        }

        private Boolean _IsChecked;

        public Boolean IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; RaisePropertyChanged("IsChecked"); }
        }

        public Boolean IsReadOnly => !_PropertyInfo.CanWrite;

        public String Name => _PropertyInfo.Name;

        private PropertyInfo _PropertyInfo;

        public PropertyInfo PropertyInfo => _PropertyInfo;
    }
}
