/*
 * Finds text and inserts inline elements in WPF flow documents. FindNextText walks forward one
 * context position at a time and searches the text run at each position with TryFindTextInRun, so
 * a match that spans two runs is not found. The insert helpers go through Replace, which splits
 * the run holding the range start into the text before, the new element and the text after.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;

namespace de.BrileTia.UI
{
  public static class RichTextBoxExtension
  {
    public static TextRange FindNextText(this TextPointer start, string search, StringComparison comparison)
    {
      TextRange res;

      // Check in current run.
      if (TryFindTextInRun(start, search, comparison, out res))
        return res;

      // Each step moves to the next context position. A null position marks the end of the content
      // and ends the search with no result.
      while (true)
      {
        var curr = start.GetNextContextPosition(LogicalDirection.Forward);

        if (curr == null)
          break;

        // Check in the next run;
        if (TryFindTextInRun(curr, search, comparison, out res))
          return res;

        start = curr;
      }

      // Nothing found.
      return null;
    }

    public static TextPointer Insert(this TextPointer pointer, Inline element)
    {
      return new TextRange(pointer, pointer).Replace(element);
    }

    public static TextPointer InsertAtCurrentPosition(this RichTextBox box, Inline element)
    {
      return box.CaretPosition.Insert(element);
    }

    public static TextPointer Replace(this TextRange range, Inline element)
    {
      if (range.Start.Parent is Run r)
      {
        // Example: for the run "Hello world" and a range covering "lo w", before is "Hel" and
        // after is "orld".
        TextRange rangeBefore = new(r.ContentStart, range.Start);
        TextRange rangeAfter = new(range.End, r.ContentEnd);

        InlineCollection siblings = r.SiblingInlines;

        // Each insert is placed directly after r, so inserting in the order after-text, element,
        // before-text leaves the final order as before, element, after.
        if (!string.IsNullOrEmpty(rangeAfter.Text))
          siblings.InsertAfter(r, new Run(rangeAfter.Text));

        siblings.InsertAfter(r, element);

        if (!string.IsNullOrEmpty(rangeBefore.Text))
          siblings.InsertAfter(r, new Run(rangeBefore.Text));

        // The end pointer comes from the inserted element, which stays in the document when r is
        // removed.
        TextPointer end = element.ElementEnd;
        siblings.Remove(r);
        // Returns the end of the inserted element.
        return end;
      }
      else if (range.Start.Parent is Paragraph p)
      {
        // When the range starts directly in a paragraph, the element is appended at the
        // paragraph's end, not at the range position.
        p.Inlines.Add(element);
        return element.ElementEnd;
      }

      // Any other parent leaves the document unchanged and returns the range end.
      return range.End;
    }

    public static TextPointer ReplaceAtCurrentSelection(this RichTextBox box, Inline element)
    {
      return box.Selection.Replace(element);
    }

    private static bool TryFindTextInRun(TextPointer curr, string search, StringComparison comparison, out TextRange range)
    {
      range = null;

      var text = curr.GetTextInRun(LogicalDirection.Forward);
      // Empty text means curr does not sit next to text in a run, for example at an element edge.
      if (string.IsNullOrEmpty(text)) return false;

      var idx = text.IndexOf(search, comparison);

      if (idx < 0) return false;

      // Within one run each character is one symbol, so offsets idx and idx plus the search length
      // mark the start and end of the match.
      range = new TextRange(
        curr.GetPositionAtOffset(idx, LogicalDirection.Forward),
        curr.GetPositionAtOffset(idx + search.Length, LogicalDirection.Forward));
      return true;
    }
  }

}
