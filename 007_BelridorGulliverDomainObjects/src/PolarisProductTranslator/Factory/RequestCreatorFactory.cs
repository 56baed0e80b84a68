/*
 * Hands out the creator that builds outgoing configure requests, resolving it from the Autofac
 * context supplied at construction.
 */
using Autofac;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Requests;
using Belridor.Gulliver.Infrastructure.Debouncer;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Factory
{
    /// <summary>
    /// A concrete factory for constructing request creators
    /// for different types of request and response
    /// </summary>
    public class RequestCreatorFactory : IRequestCreatorFactory
    {
        private IComponentContext componentContext;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="context">the request executors autofac container</param>
        public RequestCreatorFactory(IComponentContext context)
        {
            componentContext = context;
        }

        /// <inheritdoc/>
        public IRequestCreator<T> GetRequestCreator<T>() where T : IRequest
        {
            var type = typeof(T).Name;
            // Matches on the simple type name of T, and any request type other than
            // DesignerConfigureRequest gets null, which DesignerConfigureRequestExecutor logs
            // before returning no response. The as cast also yields null if the resolved creator
            // does not implement IRequestCreator<T>.
            switch (type)
            {
                case "DesignerConfigureRequest":
                    return componentContext.Resolve<DesignerConfigureRequestCreator>() as IRequestCreator<T>;

                default:
                    return null;
            }
        }
    }
}
