/*
 * Gives the connection point of a PoE port's owner, computed when the connection line is drawn.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections
{
    /// <summary>
    /// Gives the connection point of a port's owner.
    /// </summary>
    public delegate ConnectionPointResult ConnectionPointProviderDelegate(uint ownerId);
}
