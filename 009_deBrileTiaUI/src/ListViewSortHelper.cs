/*
 * Makes the columns of a ListView whose View is a GridView sortable by clicking their headers.
 * Turning on EnableSorting wires a Click handler on each column header once the ListView is
 * loaded, wrapping plain header content in a GridViewColumnHeader where needed. At that point
 * DefaultSortPropertyName is applied as a simulated click on the matching column. Each click
 * resolves the sort property from the column's GridColumnSortPropertyName or its
 * DisplayMemberBinding path, replaces the ListView's single SortDescription and moves a
 * SortAdorner to the clicked header. The last header and direction are kept in a per-ListView
 * ListViewSortInfo, which is how a repeated click on the same header flips the direction.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using de.BrileTia.Core;

namespace de.BrileTia.UI
{
    public static class ListViewSortHelper
    {
        /// <summary>
        /// This is a read-only attached property. Only this class holds the key, so other code can
        /// read the sort state, but only SetListViewSortInfo writes it.
        /// </summary>
        internal static readonly DependencyPropertyKey ListViewSortInfoPropertyKey
            = DependencyProperty.RegisterAttachedReadOnly("ListViewSortInfo", typeof(ListViewSortInfo), typeof(ListViewSortHelper), new PropertyMetadata(null));
        public static DependencyProperty ListViewSortInfoProperty
        {
            get { return ListViewSortInfoPropertyKey.DependencyProperty; }
        }

        public static readonly DependencyProperty DefaultSortDirectionProperty
            = DependencyProperty.RegisterAttached("DefaultSortDirection", typeof(ListSortDirection), typeof(ListViewSortHelper)
                , new PropertyMetadata(ListSortDirection.Ascending));
        /// <summary>
        /// The coerce callback rejects owners that are not a ListView when a value is set.
        /// </summary>
        public static readonly DependencyProperty DefaultSortPropertyNameProperty
            = DependencyProperty.RegisterAttached("DefaultSortPropertyName", typeof(string), typeof(ListViewSortHelper)
                , new PropertyMetadata(String.Empty, null, DefaultSortPropertyNameCoerceValueCallback));
        public static readonly DependencyProperty EnableSortingProperty
            = DependencyProperty.RegisterAttached("EnableSorting", typeof(bool), typeof(ListViewSortHelper), new PropertyMetadata(false, EnableSorting_Changed));
        /// <summary>
        /// Registered without metadata, so columns default to false and stay sortable.
        /// </summary>
        public static readonly DependencyProperty GridColumnDoNotSortProperty
            = DependencyProperty.RegisterAttached("GridColumnDoNotSort", typeof(bool), typeof(ListViewSortHelper));
        public static readonly DependencyProperty GridColumnSortPropertyNameProperty
            = DependencyProperty.RegisterAttached("GridColumnSortPropertyName", typeof(string), typeof(ListViewSortHelper), new PropertyMetadata(String.Empty));
        /// <summary>
        /// The brush is handed to each new SortAdorner and is Black when not set.
        /// </summary>
        public static readonly DependencyProperty SortAdornerBrushProperty
            = DependencyProperty.RegisterAttached("SortAdornerBrush", typeof(Brush), typeof(ListViewSortHelper), new PropertyMetadata(Brushes.Black));

        #region Attached Properties

        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        public static ListSortDirection GetDefaultSortDirection(DependencyObject obj)
        {
            return (ListSortDirection)obj.GetValue(DefaultSortDirectionProperty);
        }
        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        public static string GetDefaultSortPropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(DefaultSortPropertyNameProperty);
        }
        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        public static bool GetEnableSorting(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableSortingProperty);
        }
        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static bool GetGridColumnDoNotSort(DependencyObject obj)
        {
            return (bool)obj.GetValue(GridColumnDoNotSortProperty);
        }
        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static string GetGridColumnSortPropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(GridColumnSortPropertyNameProperty);
        }
        public static ListViewSortInfo GetListViewSortInfo(DependencyObject obj)
        {
            return (ListViewSortInfo)obj.GetValue(ListViewSortInfoProperty);
        }
        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        public static Brush GetSortAdornerBrushProperty(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SortAdornerBrushProperty);
        }
        public static void SetDefaultSortDirection(DependencyObject obj, ListSortDirection value)
        {
            obj.SetValue(DefaultSortDirectionProperty, value);
        }
        public static void SetDefaultSortPropertyName(DependencyObject obj, string value)
        {
            obj.SetValue(DefaultSortPropertyNameProperty, value);
        }
        public static void SetEnableSorting(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableSortingProperty, value);
        }
        public static void SetGridColumnDoNotSort(DependencyObject obj, bool value)
        {
            obj.SetValue(GridColumnDoNotSortProperty, value);
        }
        public static void SetGridColumnSortPropertyName(DependencyObject obj, string value)
        {
            obj.SetValue(GridColumnSortPropertyNameProperty, value);
        }
        public static void SetSortAdornerBrushProperty(DependencyObject obj, Brush value)
        {
            obj.SetValue(SortAdornerBrushProperty, value);
        }
        #endregion

        private static object DefaultSortPropertyNameCoerceValueCallback(DependencyObject d, object baseValue)
        {
            // A null owner passes through unchanged, while any other non-ListView owner throws;
            // e.g. setting the value on a Grid raises InvalidOperationException.
            if ((d != null) && !(d is ListView))
                throw new InvalidOperationException(String.Format("Can not define DependencyProperty {0}.DefaultSortPropertyName on a {1} object! Only {2} is supported!", typeof(ListViewSortHelper), d.GetType(), typeof(ListView)));
            return baseValue;
        }
        private static void EnableSorting_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
                return;
            ListView listView = d as ListView;
            if (listView == null)
                return;

            // On a ListView that is already loaded, the headers are wired at once. Otherwise the
            // wiring waits for Loaded, and that handler removes its own subscription afterwards.
            if ((bool)e.NewValue)
            {
                //Listview selbst ist noch nicht geladen:
                if (listView.IsLoaded)
                    SortListView_Loaded(listView, null);
                else
                    listView.Loaded += SortListView_Loaded;
            }
            else
            {
                // When turning off before load, nothing was wired yet; a Loaded handler attached
                // earlier is detached.
                listView.Loaded -= SortListView_Loaded;
                if (!listView.IsLoaded)
                    return;
                GridView gridView = listView.View as GridView;
                if (gridView == null)
                    return;
                foreach (GridViewColumn c in gridView.Columns)
                {
                    // Only GridViewColumnHeader instances can carry the Click handler, since
                    // SortListView_Loaded replaces every other kind of header with one.
                    if (c.Header is GridViewColumnHeader h)
                    {
                        h.Click -= SortListViewGridViewColumnHeader_Clicked;
                        // The sort arrow lives in the header's adorner layer. The null-conditional
                        // steps cover a header that has no layer or no adorners.
                        var layer = AdornerLayer.GetAdornerLayer(h);
                        var adorners = layer?.GetAdorners(h);
                        var adorner = adorners?.FindItem(a => a is SortAdorner);
                        if (adorner != null)
                            layer.Remove(adorner);
                    }
                }
            }
        }

        private static void SetListViewSortInfo(DependencyObject obj, ListViewSortInfo value)
        {
            obj.SetValue(ListViewSortInfoPropertyKey, value);
        }

        /// <summary>
        /// This is invoked either as the Loaded handler or directly from EnableSorting_Changed with
        /// null arguments; the arguments are not read.
        /// </summary>
        private static void SortListView_Loaded(object sender, RoutedEventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView == null)
                return;

            GridView gridView = listView.View as GridView;
            if (gridView == null)
                return;

            string defaultSortPropertyName = GetDefaultSortPropertyName(listView);
            // Blank or whitespace names count as no default, so no column is sorted on load.
            if (String.IsNullOrWhiteSpace(defaultSortPropertyName))
                defaultSortPropertyName = null;

            foreach (var c in gridView.Columns)
            {
                if (c == null)
                    continue;

                // A header given as plain content, such as the string "Name", is wrapped in a
                // GridViewColumnHeader that carries over the column's template, format, selector
                // and container style. This gives a header object whose Click can be subscribed.
                GridViewColumnHeader h = c.Header as GridViewColumnHeader;
                if (h == null)
                {
                    h = new GridViewColumnHeader();

                    h.Content = c.Header;
                    h.ContentTemplate = c.HeaderTemplate;
                    h.ContentStringFormat = c.HeaderStringFormat;
                    h.ContentTemplateSelector = c.HeaderTemplateSelector;

                    if (c.HeaderContainerStyle != null)
                        h.Style = c.HeaderContainerStyle;
                    c.Header = h;
                }
                // The handler stays subscribed until EnableSorting is turned off, which removes it
                // from each header.
                h.Click += SortListViewGridViewColumnHeader_Clicked;

                if (defaultSortPropertyName != null)
                {
                    // The column's sort name is resolved the same way the click handler does it:
                    // the explicit GridColumnSortPropertyName first, then the DisplayMemberBinding
                    // path. For example, a column bound to {Binding LastName} matches a
                    // DefaultSortPropertyName of "LastName".
                    string propertyName = GetGridColumnSortPropertyName(c);
                    if (String.IsNullOrWhiteSpace(propertyName))
                    {
                        Binding binding = c.DisplayMemberBinding as Binding;
                        if (binding != null)
                            propertyName = binding.Path.Path;
                    }
                    // The simulated click sends the default sort, adorner and sort state down the
                    // same path as a user click. Its source is the header, so the handler's
                    // OriginalSource check passes.
                    if (defaultSortPropertyName == propertyName)
                        SortListViewGridViewColumnHeader_Clicked(h, new RoutedEventArgs(GridViewColumnHeader.ClickEvent, h));
                }
            }

            // Unsubscribing after the first run keeps headers from gaining a second Click handler
            // on later Loaded events.
            listView.Loaded -= SortListView_Loaded;
        }
        private static void SortListViewGridViewColumnHeader_Clicked(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader h = sender as GridViewColumnHeader;
            if (h == null)
                return;

            // Only clicks raised by the header itself are acted on, not Click events bubbling up
            // from content inside it.
            if (e.OriginalSource != h)
                return;

            ListView listView = h.FindParent<ListView>();
            if (listView == null)
                return;

            GridViewColumn c = h.Column;
            if (c == null)
                return;

            if (GetGridColumnDoNotSort(c))
                return;

            string propertyName = GetGridColumnSortPropertyName(c);
            if (String.IsNullOrWhiteSpace(propertyName))
            {
                Binding binding = c.DisplayMemberBinding as Binding;
                if (binding != null)
                    propertyName = binding.Path.Path;
                else
                    Trace.TraceWarning("Property name was not found! Define DisplayMemberBinding or alternatively define GridViewColumnHelper.SortPropertyName on Column.");
            }

            // The sort state is created on the first click and kept on the ListView for later
            // clicks.
            var sortInfo = GetListViewSortInfo(listView);
            if (sortInfo == null)
            {
                sortInfo = new ListViewSortInfo();
                SetListViewSortInfo(listView, sortInfo);
            }

            // A click on a header different from the last one sorts in DefaultSortDirection, which
            // is Ascending unless it is set.
            var direction = GetDefaultSortDirection(listView);

            AdornerLayer layer = null;
            // The previous header loses its arrow and gets back the narrower padding of 4,2,4,2.
            if (sortInfo.LastColumnHeader != null)
            {
                layer = AdornerLayer.GetAdornerLayer(sortInfo.LastColumnHeader);
                var adornerPrev = layer?.GetAdorners(sortInfo.LastColumnHeader)?.FindItem(a => a is SortAdorner);
                sortInfo.LastColumnHeader.Padding = new Thickness(4, 2, 4, 2);
                if (adornerPrev != null)
                    layer.Remove(adornerPrev);
            }

            // When the same header is clicked again, the last direction is flipped, e.g. Ascending
            // becomes Descending. In that case layer already holds the layer found for the
            // previous header, which is this same header.
            if (sortInfo.LastColumnHeader == h)
                direction = sortInfo.LastDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            else
                layer = AdornerLayer.GetAdornerLayer(h);

            Brush brush = GetSortAdornerBrushProperty(listView);
            layer.Add(new SortAdorner(h, direction, brush));

            // The right padding of 20 leaves room for the arrow adorner.
            h.Padding = new Thickness(4, 2, 20, 4);
            // Clearing first keeps exactly one sort key, so the items are sorted by the clicked
            // column only.
            listView.Items.SortDescriptions.Clear();
            listView.Items.SortDescriptions.Add(new SortDescription(propertyName, direction));

            // These values are recorded last so that the next click can compare headers and decide
            // whether to flip the direction.
            sortInfo.LastColumnHeader = h;
            sortInfo.LastDirection = direction;
        }



        /// <summary>
        /// Per-ListView state read back by the click handler. LastDirection only matters while
        /// LastColumnHeader is set.
        /// </summary>
        public class ListViewSortInfo
        {
            public GridViewColumnHeader LastColumnHeader { get; set; }
            public ListSortDirection LastDirection { get; set; }
        }
    }
}
