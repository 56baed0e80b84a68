/*
 * Where vertical wiring runs in a riser drawing: left, right, or at the processor.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public enum VerticalWiringLocation
    {
        Left,
        Right,
        Processor
    }
}
