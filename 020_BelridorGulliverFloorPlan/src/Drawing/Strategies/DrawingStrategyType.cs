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
        SwitchlegDrawingStrategy = 1
    }
}
