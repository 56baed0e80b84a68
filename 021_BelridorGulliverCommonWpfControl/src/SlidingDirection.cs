namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// The direction in which a SlidingPanel slides in.
    /// </summary>
    public enum SlidingDirection
    {
        FromRightToLeft,
        FromLeftToRight,
    }
}
