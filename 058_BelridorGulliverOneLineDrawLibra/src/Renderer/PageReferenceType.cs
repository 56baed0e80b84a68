/*
 * Kinds of page reference and label entries, each with an explicit value from 1 to 22, so values
 * stay fixed if members are reordered.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Type of a physical reference unit.
    /// </summary>
    internal enum PageReferenceType
    {
        /// <summary>
        /// None is 1 rather than 0, so default(PageReferenceType), which is 0, matches no member.
        /// </summary>
        None = 1,

        OutputToPage = 2,

        InputToPage = 3,

        QSLinkToPage = 4,

        FromPage = 5,

        ProcessorLinkToPageReference = 6,

        ProcessorLinkFromPageReference = 7,

        PowerToDevice = 8,

        PowerFromPowerSupply = 9,

        RightArrow = 10,

        LeftArrow = 11,

        SourceInformation = 12,

        WireLegend = 13,

        TTapLink = 14,

        QP2BallastLink = 15,

        QP2BallastLinkFromProcessor = 16,

        SpareEcosystemLoop = 17,

        FromPageDescription = 18,
        ToPageDescription = 19,
        InputToPageMultiLine = 20,

        SensorInputNumber = 21,
        TTapLegend = 22
    }
}
