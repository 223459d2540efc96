/*
 * Moves the item given as the command parameter by a fixed offset within a collection that is
 * fetched anew on every call. The target index is clamped to the collection's bounds.
 */
using de.BrileTia.Core.UI;
using System;
using System.Collections.ObjectModel;

namespace de.BrileTia.UI
{
  public class ObservableCollectionMoveCommand<T>
    : CommandBase<T>
  {
    private readonly Func<ObservableCollection<T>> getCollection;

    public int MoveOffset { get; }

    public ObservableCollectionMoveCommand(int offset, Func<ObservableCollection<T>> getCollection)
    {
      // Zero is rejected. The sign decides which end of the collection makes CanExecute return
      // false.
      if (offset  == 0) { throw new ArgumentException("offset == 0", nameof(offset)); }

      MoveOffset = offset;
      this.getCollection = getCollection ?? throw new ArgumentNullException(nameof(getCollection));
    }

    public override bool CanExecute(T parameter)
    {
      ObservableCollection<T> coll = getCollection();

      if (coll.Count == 0) { return false; }
      if (MoveOffset < 0)
      {
        if (ReferenceEquals(parameter, coll[0])) { return false; }
      }
      else
      {
        if (ReferenceEquals(parameter, coll[coll.Count - 1])) { return false; }
      }

      return true;
    }

    public override void Execute(T parameter)
    {
      ObservableCollection<T> coll = getCollection();

      int oldIndex = coll.IndexOf(parameter);
      // A parameter that is not in the collection is ignored.
      if (oldIndex < 0) { return; }
      // Example: with Count 5 and index 3, offset +4 gives 7, which is clamped to 4. Offset -5
      // gives -2, which is clamped to 0.
      int newIndex = oldIndex + MoveOffset;
      if (newIndex < 0)
        newIndex = 0;
      else if (newIndex > coll.Count - 1)
        newIndex = coll.Count - 1;

      // This is reached when clamping leaves the item in place, for example when an offset of -1
      // is applied to the item at index 0.
      if (oldIndex == newIndex) { return; }

      coll.Move(oldIndex, newIndex);
    }
  }
}
