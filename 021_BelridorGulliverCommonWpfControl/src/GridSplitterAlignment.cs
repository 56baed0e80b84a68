namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Which rows an ExtendedGridSplitter resizes: none, the row above it (Top) or the rows on both sides (Center).
    /// </summary>
    public enum GridSplitterAlignment
    {
        None,
        Top,
        Center,
    }
}
