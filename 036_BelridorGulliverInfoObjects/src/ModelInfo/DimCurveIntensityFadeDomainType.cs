namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// IntensityFadeDomainType for fade settings in the Dim curves
    /// </summary>
    public enum DimCurveIntensityFadeDomainType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Square Law, for Casada loads
        /// </summary>
        SquareLaw,

        /// <summary>
        /// DALI, for DALI based loads
        /// </summary>
        DALI
    }
}
