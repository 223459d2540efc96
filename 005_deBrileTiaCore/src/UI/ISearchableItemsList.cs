namespace de.BrileTia.Core.UI
{
    /// <summary>
    /// A list of items, loaded in the background and filtered by a search text.
    /// </summary>
    public interface ISearchableItemsList : IItemsList, IIsLoading
    {
        string SearchText { get; set; }
    }

    /// <summary>
    /// An editable <see cref="ISearchableItemsList"/>.
    /// </summary>
    public interface ISearchableItemsEditList : ISearchableItemsList, IItemsEditList
    {
    }
}
