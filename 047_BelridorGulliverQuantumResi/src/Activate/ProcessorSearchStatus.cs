/*
 * Marks the start and the finish of a processor search.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ProcessorSearchStatus
    {
        Started,
        Finished
    }
}
