/*
 * Which side, left or right, a riser connection attaches on.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public enum ConnectionPosition
    {
        Left,
        Right
    }
}
