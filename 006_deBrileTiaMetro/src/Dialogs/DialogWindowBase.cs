#region

using de.BrileTia.UI;
using de.BrileTia.UI.SaveWindowState;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

#endregion

namespace de.BrileTia.Metro.Dialogs
{
    internal abstract class DialogWindowBase : MetroWindow, ISaveWindowStatesSpecialFileName
    {


        /// <summary>
        /// A single value becomes the whole ID; the date dialog passes its title, so each title
        /// gets its own saved size and position.
        /// </summary>
        public DialogWindowBase(string caption,WindowStartupLocation startuplocation, bool saveWindowStates, Func<object> getWindowHashIDValues) : this(caption,startuplocation,saveWindowStates,() => new object[] { getWindowHashIDValues() }) 
        {
        }

        /// <summary>
        /// Baut das BASIS Window für die Dialoge zusammen, einschliesslich des WindowStateSavers
        /// </summary>
        /// <param name="caption">Überschrift des Fensters</param>
        /// <param name="startuplocation"></param>
        /// <param name="saveWindowStates">ob sich die Fenstergrösse und Platzierung gemerkt wird.</param>
        /// <param name="getWindowHashIDValues">Die Werte (Und nur die) welche in den GetHashCode der Window ID reingehen. 
        /// So können verschiedene Optionen verschiedene Größen usw haben, falls man es möchte</param>
        public DialogWindowBase(string caption,WindowStartupLocation startuplocation, bool saveWindowStates, Func<object[]> getWindowHashIDValues)
        {
            Title = caption;
            WindowStartupLocation = startuplocation;
            SaveWindowStates = saveWindowStates;

            // Without saving, no file name is built and the ID callback is never called, so it may
            // be null.
            if (saveWindowStates)
            {
                if(getWindowHashIDValues==null)
                {
                    throw new ArgumentNullException(nameof(getWindowHashIDValues));
                }

                var hashIDValues = getWindowHashIDValues();
                if (hashIDValues == null)
                {
                    throw new ArgumentNullException(nameof(getWindowHashIDValues)+" Values");
                }
                var strings = new List<string> { GetType().ToString() };
                for (int i = 0; i < hashIDValues.Length; i++)
                {


                    // A null element throws here. String hash codes are not stable across runtimes
                    // or processes, so the file name can change between runs.
                    strings.Add(hashIDValues[i].GetHashCode().ToString());
                }
                // Example: type name, then "_" and each hash, then the serializer extension.
                SaveWindowStatesFileName = string.Join("_", strings) + de.BrileTia.UI.SaveWindowState.SaveWindowStates.Serializer.FileExtension;


                this.SetSaveWindowStates(true);

                var option = this.GetSaveWindowStatesStorage();

                // A saved state exists, so the stored position is used instead of the requested
                // startup location.
                if (File.Exists(option.WindowFileName))
                {
                    // Gespeicherten Screen nehmen
                    WindowStartupLocation = WindowStartupLocation.Manual;
                }

            }

        }

        public bool SaveWindowStates { get; }
        public string SaveWindowStatesFileName { get; }

        public string GetFileName(ISaveWindowStatesSerializer serializer)
        {
            return SaveWindowStatesFileName;
        }
    }


}
