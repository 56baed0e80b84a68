/*
 * The shade styles the loop layout and shade drive layout legends list: roller or drapery, and
 * Unknown for every other shade type (ShadeGroupStyleExtension).
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The style of a shade in the layout legends.
    /// </summary>
    public enum ShadeGroupStyle
    {
        Unknown,
        Roller,
        Drapery
    }
}
