/*
 * Runs one configure round trip for a debouncer key. SendRequestAsync gets a request creator from
 * its factory, builds the request and posts it to the translator API. ProcessResponse passes the
 * result to the response processor from the other factory. Each step that cannot go on logs and
 * returns null or nothing instead of throwing, and ProcessResponse accepts the null that
 * SendRequestAsync may return.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Requests
{
    /// <summary>
    /// Given a debouncer key, creates a request, sends the request, and processes
    /// the response if valid.
    /// </summary>
    [BelridorLogging]
    public class DesignerConfigureRequestExecutor : IRequestExecutor<DesignerConfigureRequest, DesignerConfigureResponse>
    {
        private IRequestCreatorFactory requestCreatorFactory;
        private IResponseProcessorFactory responseProcessorFactory;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="requestCreatorFactory">request creator factory</param>
        /// <param name="responseProcessorFactory">response processor factory</param>
        public DesignerConfigureRequestExecutor(
            IRequestCreatorFactory requestCreatorFactory, IResponseProcessorFactory responseProcessorFactory)
        {
            this.requestCreatorFactory = requestCreatorFactory;
            this.responseProcessorFactory = responseProcessorFactory;
        }

        /// <summary>
        /// Every exception from resolving the API service or from the call itself is caught here,
        /// including a cancellation exception, then logged with the key and turned into a null
        /// response.
        /// </summary>
        private static async Task<DesignerConfigureResponse> SendProductConfigurationRequestAsync(DesignerConfigureRequest request, DebouncerKey key, CancellationToken cancellationToken)
        {
            try
            {
                return await TelsaTraContainer.GetApiService<IPolarisProductTranslatorApiService>()
                    .CreateDesignerConfiguredProducts(request, cancellationToken);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error fetching configuration ID for domain object id {ObjectId} with type {ObjectType}",
                    key.ObjectId, key.ObjectType);
                return null;
            }
        }

        /// <inheritdoc/>
        /// <remarks>
        /// We do not throw any exceptions that may occur creating/sending the request because the
        /// debouncer swallows exceptions that are thrown while executing a request. In addition,
        /// individual property updates are transient and would cause more problems than they would
        /// solve because a subsequent (valid) request will be made later which updates the properties
        /// correctly.
        /// </remarks>
        public async Task<DesignerConfigureResponse> SendRequestAsync(DebouncerKey key, CancellationToken cancellationToken)
        {
            // The factory picks the creator by the request type's name and returns null when none
            // matches.
            var requestCreator = requestCreatorFactory.GetRequestCreator<DesignerConfigureRequest>();
            if (requestCreator == null)
            {
                Log.LogInformation("DesignerConfigureRequestExecutor: Could not find request creator for {RequestType}", nameof(DesignerConfigureRequest));
                return null;
            }

            // The creator returns null for a missing, deleted or non-configurable object, or for
            // one with no properties.
            var request = requestCreator.Create(key);
            if (request == null)
            {
                Log.LogInformation("DesignerConfigureRequestExecutor: Request recevieved from creator was not correct format for object with id {ObjectId} and object type {ObjectType}",
                    key.ObjectId, key.ObjectType);
                return null;
            }

            // Because of the catch in the helper, a failed or cancelled call reaches the caller as
            // null rather than as a faulted task.
            return await SendProductConfigurationRequestAsync(request, key, cancellationToken);
        }

        /// <inheritdoc/>
        public void ProcessResponse(DesignerConfigureResponse response, DebouncerKey key)
        {
            // A null response covers both a failed send and a null result from the API, and either
            // way nothing is updated.
            if (response == null)
            {
                Log.LogInformation("DesignerConfigureRequestExecutor: Response recevieved from API was not correct format for object with id {ObjectId} and object type {ObjectType}",
                    key.ObjectId, key.ObjectType);
                return;
            }

            // Resolved from the factory on each call, and the factory returns null for an
            // unrecognised response type.
            var responseProcessor = responseProcessorFactory.GetResponseProcessor<DesignerConfigureResponse>();
            if (responseProcessor == null)
            {
                Log.LogInformation("DesignerConfigureRequestExecutor: Could not find response processor for {ResponseType}", nameof(DesignerConfigureResponse));
                return;
            }

            // The processor in turn gets a domain object updater and applies the response to the
            // product's configuration information.
            responseProcessor.ProcessResponse(response, key);
        }

        private static ILogger<DesignerConfigureRequestExecutor> Log => BelridorLogging<DesignerConfigureRequestExecutor>.Log;
    }
}
