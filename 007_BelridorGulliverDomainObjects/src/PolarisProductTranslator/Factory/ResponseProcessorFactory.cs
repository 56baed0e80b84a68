/*
 * Hands out the processor that handles configure responses returned by the translator service,
 * resolving it from the Autofac context supplied at construction.
 */
using Autofac;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Requests;
using Belridor.Gulliver.Infrastructure.Debouncer;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Factory
{
    /// <summary>
    /// A concrete factory for constructing response processors
    /// for different types of response
    /// </summary>
    public class ResponseProcessorFactory : IResponseProcessorFactory
    {
        private IComponentContext componentContext;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="context">the request executors autofac container</param>
        public ResponseProcessorFactory(IComponentContext context)
        {
            componentContext = context;
        }

        /// <inheritdoc/>
        public IResponseProcessor<T> GetResponseProcessor<T>() where T : IResponse
        {
            var type = typeof(T).Name;
            // Matches on the simple type name of T, and other response types get null, after which
            // DesignerConfigureRequestExecutor.ProcessResponse logs and stops without touching the
            // domain object. The resolved processor is cast with as, so a type mismatch gives null
            // rather than an exception.
            switch (type)
            {
                case "DesignerConfigureResponse":
                    return componentContext.Resolve<DesignerConfigureResponseProcessor>() as IResponseProcessor<T>;

                default:
                    return null;
            }
        }
    }
}
