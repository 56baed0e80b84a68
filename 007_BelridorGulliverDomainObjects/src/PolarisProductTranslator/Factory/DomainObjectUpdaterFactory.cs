/*
 * Hands out the updater that applies a configure response to its domain object, resolving it from
 * the Autofac context it was built with.
 */
using Autofac;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Requests;
using Belridor.Gulliver.Infrastructure.Debouncer;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Factory
{
    /// <summary>
    /// A concrete factory for constructing domain object updaters
    /// for product coniguration
    /// </summary>
    public class DomainObjectUpdaterFactory : IDomainObjectUpdaterFactory
    {
        private IComponentContext componentContext;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="context">the request executors autofac container</param>
        public DomainObjectUpdaterFactory(IComponentContext context)
        {
            componentContext = context;
        }

        /// <inheritdoc/>
        public IDomainObjectUpdater<T> GetDomainObjectUpdater<T>() where T : IResponse
        {
            var type = typeof(T).Name;
            // Dispatch is by the simple type name of T, so only a response type named
            // DesignerConfigureResponse gets an updater. Every other T yields null, which
            // DesignerConfigureResponseProcessor logs and treats as nothing to do.
            switch (type)
            {
                case "DesignerConfigureResponse":
                    return componentContext.Resolve<ProductConfigurationInformationDomainObjectUpdater>() as IDomainObjectUpdater<T>;

                default:
                    return null;
            }
        }
    }
}
