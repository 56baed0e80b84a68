namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Answers a SearchableTextBox: the items that match what the user typed, given the box's current item.
    /// </summary>
    public interface ISearchDataProvider
    {
        SearchResult DoSearch(string searchString, object currentItem);
    }

}
