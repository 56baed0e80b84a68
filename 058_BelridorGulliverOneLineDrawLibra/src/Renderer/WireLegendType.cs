/*
 * Kinds of wire legend, numbered 1 to 8; the default value 0 matches no member.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Defines wire legend type.
    /// </summary>
    public enum WireLegendType
    {
        QSLink = 1,
        PoweredLink = 2,
        EcoSystemLoad = 3,
        DaliLoad = 4,
        TriacLoad = 5,
        LoopNumber = 6,
        AWGWiredLegend = 7,
        PowerPanelLink = 8,
    }
}
