namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Interface that specifies the contract for the message producer to request monitor identifiers.
    /// </summary>
    public interface IHasMonitorableRuntimeProperty : IHasCompositeMonitorableRuntimeProperty
    {
        /// <summary>
        /// Gets the monitor identifier for the passed in property name. This interface is meant to be requested by the message producer
        /// before attempting to monitor a specific domain object.
        /// </summary>
        /// <param name="propertyName">Name of the monitorable property.</param>
        /// <returns>Monitor identifier for the monitorable property.</returns>
        LeafMonitorIdentifierWithGatewayData GetLeafMonitorIdentifier(string propertyName);
    }
}
