namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Whether a LatLongEditor or TimeZoneControl edits a latitude (north/south) or a longitude (east/west).
    /// </summary>
    public enum TimeZoneDirection
    {
        NorthSouth,
        EastWest,
    }
}
