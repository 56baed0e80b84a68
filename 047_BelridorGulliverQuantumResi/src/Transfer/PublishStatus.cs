/*
 * Progress of a publish operation; NotStarted is the zero default.
 */
namespace Belridor.Gulliver.QuantumResi.Transfer
{
    public enum PublishStatus
    {
        NotStarted,
        InProgress,
        Complete
    }
}
