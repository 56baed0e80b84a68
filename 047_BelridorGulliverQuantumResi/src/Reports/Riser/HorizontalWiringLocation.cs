/*
 * Whether horizontal wiring in a riser drawing runs along the top or the bottom.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public enum HorizontalWiringLocation
    {
        Top,
        Bottom
    }
}
