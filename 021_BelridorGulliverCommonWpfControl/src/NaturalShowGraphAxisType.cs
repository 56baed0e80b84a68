namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// The axes of a natural show's graph: the colour temperature, the intensity and the ramp times
    /// (the keys of NaturalShowGraphControl.NaturalShowStepsPoint), and, for 047's graph data provider,
    /// both colour and intensity at once. 047 names the colour axis Color and CCT where the control
    /// reads CCTColor, so those names stand for the same value.
    /// </summary>
    public enum NaturalShowGraphAxisType
    {
        CCTColor,
        Intensity,
        Time,
        ColorAndIntensity,
        Color = CCTColor,
        CCT = CCTColor,
    }
}
