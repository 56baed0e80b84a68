namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface to get the gateway data from the GulliverRuntimeFilterManager.
    /// </summary>
    public interface ICompositeDomainObjectHandler
    {
        /// <summary>
        /// Method to get the composite proxy for the specified object id.
        /// </summary>
        /// <param name="objectId">Id of the object whose composite proxy has to be obtained.</param>
        /// <returns>Composite Proxy of the specified object id.</returns>
        IHasMonitorableRuntimeProperty GetCompositeProxy(uint objectId);

        /// <summary>
        /// Gets the list of web service all href.
        /// </summary>
        IList<string> GetAllHref();
    }
}
