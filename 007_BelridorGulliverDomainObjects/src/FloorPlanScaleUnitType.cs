namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Floor plan unit scale
    /// </summary>
    public enum FloorPlanScaleUnitType
    {
        /// <summary>
        /// Inch To Feet
        /// </summary>
        InchToFeet,
    }
}
