/*
 * Names four corner positions, top or bottom combined with left or right, for placing buttons.
 */
namespace de.BrileTia.Metro.Controls
{
    public enum EditItemsListContainerButtonAlignment
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
