using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// interface which supports Link connections
    /// </summary>
    public interface ILinkConnectionOwner : IConnectionOwner
    {
        /// <summary>
        /// Coverts the inbound compatible connection to equivalent system Link PowerConsumption connection type.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="connectable"></param>
        /// <returns></returns>
        IConnection ConvertToCompatibleConnection(IConnection connection, IConnectable connectable);
    }
}
