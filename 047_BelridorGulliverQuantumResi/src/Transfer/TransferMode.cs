/*
 * Whether a transfer runs online or offline; Online is the zero default.
 */
namespace Belridor.Gulliver.QuantumResi.Transfer
{
    public enum TransferMode
    {
        Online,
        Offline
    }
}
