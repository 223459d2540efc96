using System;
using System.Windows;
using System.Windows.Controls;
using de.BrileTia.Infoman.DBA;
using de.BrileTia.Infoman.DBA.WPF;
using de.BrileTia.NetInfoman.Dialogs;
using de.BrileTia.UI;

namespace de.BrileTia.NetInfoman.Controls
{
    /// <summary>
    /// Service entries shared by the windows that edit a feature list (<see cref="MerkmalAuswahlViewModelBase"/>).
    /// </summary>
    public static class MultiUseServiceEntries
    {
        /// <summary>
        /// "LSImPoRt" shows <paramref name="group"/> (hidden at first). <paramref name="import"/> reads a CSV
        /// file into the list: with <paramref name="importAdd"/> checked (or without that box) or without a
        /// number every line becomes a new entry, otherwise it overwrites the entry with its number.
        /// </summary>
        public static NetInfomanWindowServiceEntry LSImPoRtMerkmal(UIElement group, IconButton import, CheckBox importAdd, MerkmalAuswahlViewModelBase vModel)
        {
            import.Click += (s, e) =>
            {
                var typ = vModel.MerkmalType;
                bool anhaengen = importAdd == null || importAdd.IsChecked == true;
                new UniversalImport(typeof(Merkmal),
                    () => Mmlib.OeffneDatenbank(typ),
                    o =>
                    {
                        var m = (Merkmal)o;
                        var record = m.GetGenericBaseObject();
                        record.used = 1;
                        if (anhaengen || m.Nummer <= 0 ? Mmlib.MerkmalAnlegen(typ, record) <= 0 : !Mmlib.SchreibeMerkmal(typ, m.Nummer, record))
                            throw new InvalidOperationException(App.FindString("merkmalKonnteNichtGeschriebenWerden"));
                    },
                    () =>
                    {
                        Mmlib.SchliesseDatenbank(typ);
                        vModel.Items = null;
                    }).ShowDialog();
            };
            return new NetInfomanWindowServiceEntryToggleVisibility("LSImPoRt", null, group, true);
        }

        /// <summary>
        /// "LSExPoRt" shows <paramref name="group"/> (hidden at first); <paramref name="export"/> writes the
        /// listed entries to a CSV file.
        /// </summary>
        public static NetInfomanWindowServiceEntry LSExPoRtMerkmal(UIElement group, IconButton export, MerkmalAuswahlViewModelBase vModel)
        {
            export.Click += (s, e) => new UniversalExport(typeof(Merkmal), vModel.Items.GetEnumerator()).ShowDialog();
            return new NetInfomanWindowServiceEntryToggleVisibility("LSExPoRt", null, group, true);
        }

        /// <summary>
        /// "LSAeNdErN" unlocks every read-only or disabled text box of <paramref name="window"/>, e.g. the
        /// short text of a list whose short texts are fixed.
        /// </summary>
        public static NetInfomanWindowServiceEntry LSAeNdErN(Window window, MerkmalAuswahlViewModelBase vModel)
        {
            return new NetInfomanWindowServiceEntry("LSAeNdErN", App.FindString("aendern"), () =>
                window.ForEachCildOfType<TextBox>(t =>
                {
                    t.IsReadOnly = false;
                    t.IsEnabled = true;
                    return true;
                }));
        }

        /// <summary>
        /// "LSVnRsEt" drops the loaded list and the search text, so the list is read again from the file.
        /// </summary>
        public static NetInfomanWindowServiceEntry LSVnRsEt(Window window, MerkmalAuswahlViewModelBase vModel)
        {
            return new NetInfomanWindowServiceEntry("LSVnRsEt", null, () =>
            {
                vModel.SearchText = null;
                vModel.Items = null;
            });
        }
    }
}
