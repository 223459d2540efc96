/*
 * Keeps an observable list of the source items that pass a predicate, and keeps it in step with
 * the source. The constructor subscribes to the source's change events and then fills the view
 * with Refresh. After that, new source items are filtered and appended, removed ones are removed,
 * and a Reset rebuilds the view. The one-type-argument subclass fixes the source type to
 * ObservableCollection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;

using de.BrileTia.Core;

namespace de.BrileTia.UI
{
  public class ObservableCollectionFilterHelper<T>
      : ObservableCollectionFilterHelper<T, ObservableCollection<T>>
  {
    public ObservableCollectionFilterHelper(ObservableCollection<T> source, Predicate<T> filter)
      : base(source, filter)
    {
    }
  }

  public class ObservableCollectionFilterHelper<T, TCollection>
      : ObservableCollection<T>
    where TCollection : INotifyCollectionChanged, IEnumerable<T>
  {
    private readonly Predicate<T> filterCallback;

    public TCollection Source { get; }

    public ObservableCollectionFilterHelper(TCollection source, Predicate<T> filter)
    {
      Source = source;
      Source.CollectionChanged += Source_CollectionChanged;
      filterCallback = filter;

      Refresh();
    }

    public void Refresh()
    {
      // Matching items go to the end of the view, not to their source position. The Contains check
      // means repeated calls, or duplicates in the source, add no second copy.
      foreach (T item in Source)
      {
        if (Filter(item))
        {
          if (!Contains(item))
          {
            Add(item);
          }
        }
        else
        {
          // Removing an item that is not in the view does nothing, so non-matching items need no
          // membership check.
          Remove(item);
        }
      }
    }

    /// <summary>
    /// Refresh runs from the constructor, so an override is already called before a subclass
    /// constructor body has run.
    /// </summary>
    protected virtual bool Filter(T item)
    {
      return filterCallback(item);
    }

    private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // A Reset event carries neither NewItems nor OldItems, so the view is rebuilt from the source.
      if (e.Action == NotifyCollectionChangedAction.Reset)
      {
        Clear();
        Refresh();
        return;
      }

      if (!e.NewItems.IsEmpty())
      {
        foreach (T item in e.NewItems)
        {
          if (Filter(item))
          {
            // New items are appended whatever their index in the source was.
            Add(item);
          }
        }
      }

      if (!e.OldItems.IsEmpty())
      {
        foreach (T item in e.OldItems)
        {
          Remove(item);
        }
      }
    }
  }
}
