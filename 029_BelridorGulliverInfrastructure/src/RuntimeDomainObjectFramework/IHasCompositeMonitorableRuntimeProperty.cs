namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Interface that specifies the contract for the message producer to request monitor identifiers for composite monitorable properties.
    /// </summary>
    public interface IHasCompositeMonitorableRuntimeProperty
    {
        /// <summary>
        /// Gets the monitor identifier for the passed in property name. This interface is meant to be requested by the message producer
        /// before attempting direct monitoring a composite object.
        /// </summary>
        /// <param name="propertyName">Name of the monitorable property.</param>
        /// <returns>Monitor identifier for the monitorable property.</returns>
        CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName);
    }
}
