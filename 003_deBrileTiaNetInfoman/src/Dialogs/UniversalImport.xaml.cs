/*
 * Lets the user pick a semicolon-separated file, shows each column of its first line next to a
 * drop-down of writable properties of a target type, and then turns every data line into a new
 * instance of that type. The constructor builds the property list and stores the three callbacks.
 * file_TextChanged rebuilds one UniversalImportProperty row per column whenever the path changes.
 * import_Click reads the whole file, fills each instance through the chosen mappings and hands it
 * to readLineCallback. The callbacks run in a fixed order: preReadCallback once, readLineCallback
 * once per filled line, then postReadCallback once at the end.
 */
using de.BrileTia.Core.IO;
using de.BrileTia.NetInfoman.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace de.BrileTia.NetInfoman.Dialogs
{
    /// <summary>
    /// Interaction logic for UniversalImport.xaml
    /// </summary>
    public partial class UniversalImport : NetInfomanWindow
    {
        Action postReadCallback;

        Action preReadCallback;

        /// <summary>
        /// Choices offered in every row's drop-down; the first entry is always the
        /// EmptyPropertyInfo entry, which means the column is not imported.
        /// </summary>
        List<PropertyInfo> propList;

        /// <summary>
        /// One entry per column of the file's first line, bound to the list box, in column order 0,
        /// 1, 2 and so on.
        /// </summary>
        ObservableCollection<UniversalImportProperty> propTargetList;

        Action<object> readLineCallback;

        /// <summary>
        /// Type instantiated once per imported line through its parameterless constructor.
        /// </summary>
        Type type;

        public UniversalImport(Type type, Action preReadCallback, Action<object> readLineCallback, Action postReadCallback, IEnumerable<string> propWhitelist = null)
        {
            this.InitializeComponent();
            this.type = type;
            propList = new List<PropertyInfo>();
            // Added first so that a blank choice appears at the top of each drop-down.
            propList.Add(new EmptyPropertyInfo());

            foreach (PropertyInfo prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only public instance properties that can be written and whose type is in
                // UniversalExport.exportableTypes qualify; a non-null whitelist further limits
                // them by exact property name.
                if (prop.CanWrite && UniversalExport.exportableTypes.Contains(prop.PropertyType))
                {
                    if (propWhitelist != null && !propWhitelist.Contains(prop.Name))
                        continue;

                    propList.Add(prop);
                }
            }

            // The row template binds its ComboBox ItemsSource to this window's Tag by element
            // name, so all rows share this one list.
            Tag = propList;
            this.preReadCallback = preReadCallback;
            this.readLineCallback = readLineCallback;
            this.postReadCallback = postReadCallback;

            propTargetList = new ObservableCollection<UniversalImportProperty>();
            propertyList.ItemsSource = propTargetList;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void chnangeFileButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = App.FindString("fileFilterImport");
            if (dlg.ShowDialog() == true)
            {
                file.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Runs on every edit of the path, including each typed character. The Import button is
        /// enabled for any non-blank text, the rows and any mappings already chosen are discarded,
        /// and only the first line of the file is read to create one row per column. A path that
        /// cannot be opened shows an error message and leaves the list empty.
        /// </summary>
        private async void file_TextChanged(object sender, TextChangedEventArgs e)
        {
            import.IsEnabled = !string.IsNullOrWhiteSpace(file.Text);

            propTargetList.Clear();
            try
            {
                using (StreamReader reader = new StreamReader(File.OpenRead(file.Text), new UTF8Encoding(true)))
                {
                
                    string line = reader.ReadLine();
                    if (line != null)
                    {
                        // For example, a first line "Name;Ort;Plz" yields three rows with column
                        // indices 0, 1 and 2.
                        List<string> parts = CSVUtility.SplitCSV(line, ';');
                        for (int i = 0; i < parts.Count; i++)
                        {
                            propTargetList.Add(new UniversalImportProperty(parts[i], i));

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await this.ShowMessageAsync(App.FindString("fehler"), App.FindString("fehlerBeimOeffnenDerDatei", ex.Message));
            }
        }

        /// <summary>
        /// Linear search for the row of a column. It returns null when the first line had fewer
        /// columns than the current data line, so such extra columns are ignored.
        /// </summary>
        private UniversalImportProperty FindUniversalImportPropertywithIndex(int index)
        {
            foreach (UniversalImportProperty uip in propTargetList)
            {
                if (uip != null && uip.ColoumnIndex == index)
                    return uip;
            }
            return null;
        }

        /// <summary>
        /// Reads the whole file again and, for each line, creates one instance of type, sets the
        /// mapped properties and passes the instance to readLineCallback. postReadCallback runs in
        /// finally, so it is called even when reading fails; by then the instances from lines
        /// before the failure have already been handed over.
        /// </summary>
        private async void import_Click(object sender, RoutedEventArgs e)
        {
            preReadCallback?.Invoke();

            try
            {
                using (StreamReader reader = new StreamReader(File.OpenRead(file.Text)))
                {
                    bool skipLine = false;
                    // Reads the header checkbox through the dispatcher; the flag causes only the
                    // very first line to be skipped.
                    Dispatcher.Invoke(new Func<bool>(delegate
                    {
                        skipLine = containsHeaderRow.IsChecked.Value;
                        return true;
                    }));
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (skipLine)
                        {
                            skipLine = false;
                            continue;
                        }

                        // Becomes true as soon as one column has a real target, even if its value
                        // falls back to a default.
                        bool valWasChanged = false;

                        object o = Activator.CreateInstance(type);
                        List<string> parts = CSVUtility.SplitCSV(line, ';');
                        for (int i = 0; i < parts.Count; i++)
                        {
                            UniversalImportProperty uip = FindUniversalImportPropertywithIndex(i);
                            // Skips columns without a row, without a selection or with the empty
                            // entry. The empty entry must be filtered out here because its
                            // PropertyType and SetValue throw NotSupportedException.
                            if (uip != null && uip.TargetProperty != null && !(uip.TargetProperty is EmptyPropertyInfo))
                            {
                                PropertyInfo prop = uip.TargetProperty;
                                Type targetType = prop.PropertyType;
                                object valAsTartgetType = null;

                                if (!string.IsNullOrWhiteSpace(parts[i]))
                                {
                                    try
                                    {
                                        // Conversion uses the current culture; a value that cannot
                                        // be converted is swallowed and treated like a blank cell.
                                        valAsTartgetType = Convert.ChangeType(parts[i], targetType);
                                    }
                                    catch (Exception) { }
                                }

                                // Blank or unconvertible cells get the type's default: for an int
                                // target, "abc" or "" sets 0, while a string or other reference
                                // type receives null.
                                if (valAsTartgetType == null)
                                {
                                    if (targetType.IsValueType)
                                        valAsTartgetType = Activator.CreateInstance(targetType);
                                }
                                prop.SetValue(o, valAsTartgetType);
                                valWasChanged = true;
                                valAsTartgetType = null;
                            }
                        }
                        // Lines with no mapped column produce no callback, so an import with
                        // nothing mapped reads the file without delivering anything.
                        if (valWasChanged)
                            readLineCallback(o);
                    }
                }
                // The window closes only after every line has been processed; on an exception it
                // stays open and shows the message.
                Dispatcher.Invoke(Close);
            }
            catch (Exception ex)
            {
                await this.ShowMessageAsync(App.FindString("fehler"), App.FindString("fehlerBeimImport", ex.Message));
            }
            finally
            {
                postReadCallback?.Invoke();
            }
        }

        /// <summary>
        /// Drop-down entry meaning "do not import this column". Its empty Name shows as a blank
        /// item through DisplayMemberPath, and every other member throws NotSupportedException, so
        /// callers must test for this type before using a selected property.
        /// </summary>
        private class EmptyPropertyInfo : PropertyInfo
        {
            public override PropertyAttributes Attributes => throw new NotSupportedException();

            public override bool CanRead => throw new NotSupportedException();

            public override bool CanWrite => throw new NotSupportedException();

            public override Type DeclaringType => throw new NotSupportedException();

            public override string Name => string.Empty;

            public override Type PropertyType => throw new NotSupportedException();

            public override Type ReflectedType => throw new NotSupportedException();

            public override MethodInfo[] GetAccessors(bool nonPublic)
            {
                throw new NotSupportedException();
            }

            public override object[] GetCustomAttributes(bool inherit)
            {
                throw new NotSupportedException();
            }

            public override object[] GetCustomAttributes(Type attributeType, bool inherit)
            {
                throw new NotSupportedException();
            }

            public override MethodInfo GetGetMethod(bool nonPublic)
            {
                throw new NotSupportedException();
            }

            public override ParameterInfo[] GetIndexParameters()
            {
                throw new NotSupportedException();
            }

            public override MethodInfo GetSetMethod(bool nonPublic)
            {
                throw new NotSupportedException();
            }

            public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }

            public override bool IsDefined(Type attributeType, bool inherit)
            {
                throw new NotSupportedException();
            }

            public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
