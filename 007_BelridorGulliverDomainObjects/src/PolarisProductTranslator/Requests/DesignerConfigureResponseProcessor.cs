/*
 * Forwards a configure response to the domain object updater chosen by the factory, which writes
 * the validation status, configuration id, environment and update time onto the product. A null at
 * either step is logged and ends processing without changes.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Requests
{
    /// <summary>
    /// Processes the received DesignerConfigureResponse by updating the relevant (quotable product) DO's
    /// ConfigurationInformation object with the updated details from the response.
    /// </summary>
    [BelridorLogging]
    public class DesignerConfigureResponseProcessor : IResponseProcessor<DesignerConfigureResponse>
    {
        private IDomainObjectUpdaterFactory domainObjectUpdaterFactory;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObjectUpdaterFactory">the domain object updater factory</param>
        public DesignerConfigureResponseProcessor(IDomainObjectUpdaterFactory domainObjectUpdaterFactory)
        {
            this.domainObjectUpdaterFactory = domainObjectUpdaterFactory;
        }

        /// <inheritdoc/>
        public void ProcessResponse(DesignerConfigureResponse response, DebouncerKey key)
        {
            // A null response is logged with the object id and ignored, as in the executor and the
            // updater.
            if (response == null)
            {
                Log.LogInformation("DesignerConfigureResponseProcessor: Received null response for object id - {ObjectId}", key.ObjectId);
                return;
            }

            // The factory resolves the updater by the response type's name, and a null result is
            // logged with nothing updated.
            var domainObjectUpdater = domainObjectUpdaterFactory.GetDomainObjectUpdater<DesignerConfigureResponse>();
            if (domainObjectUpdater == null)
            {
                Log.LogInformation("DesignerConfigureResponseProcessor: Could not find domain object updater for {ResponseType}", nameof(DesignerConfigureResponse));
                return;
            }

            // Update looks the product up again from the key, so an object that was deleted after
            // the request was sent is skipped there.
            domainObjectUpdater.Update(response, key);
        }

        private static ILogger<DesignerConfigureResponseProcessor> Log => BelridorLogging<DesignerConfigureResponseProcessor>.Log;

    }
}
