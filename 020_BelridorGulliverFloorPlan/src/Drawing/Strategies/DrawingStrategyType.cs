namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// Enumerates Drawing strategies supported.
    /// </summary>
    public enum DrawingStrategyType
    {
        // Device Drawing Strategy
        DeviceDrawingStrategy = 0,

        // Switchleg Drawing Strategy
        SwitchlegDrawingStrategy = 1,
        // named by the floor plan's own files; numbers not in the first commit
        EccoDaliDrawingStrategy = 2,
    }
}
