/*
 * Calls the back end's product-configuration translation endpoints: one lists the products the
 * designer can configure, another posts a configuration request and returns the configured result,
 * and a third returns a translated designer product. The two network calls run a restClient
 * request built with GetRequestHeaders through tokenRefresher.RefreshTokenHelperAsync, then
 * normalize an empty answer: the list call turns null or empty into a new empty list, and the
 * configure call turns it into null. Every method logs failures and rethrows them unchanged, using
 * HandleServiceFailure for ServiceRequestFailureException so its FailureType is recorded, and a
 * plain error log for anything else.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.Helpers;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    public class PolarisProductTranslatorApiService : APIServiceBase, IPolarisProductTranslatorApiService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Both paths are appended to ApiConstants.BackendCloudBaseUrl with no placeholders, so the
        /// URL is the same for every call.
        /// </summary>
        private const string ConfigurableProductsEndpoint = "/product-configuration/v1/translate/designer/configurable-products";
        private const string CreateConfigurationEndpoint = "/product-configuration/v1/translate/designer/configure";

        internal PolarisProductTranslatorApiService(
           IRestClientProvider restClient,
           ITokenRefresher tokenRefresher) : base(restClient, tokenRefresher)
        {
        }

        /// <summary>
        /// Shared by all three methods; it only logs, leaving the rethrow to the caller so the
        /// original exception reaches upstream code.
        /// </summary>
        private void HandleServiceFailure(ServiceRequestFailureException ex, string methodName)
        {
            Log.LogError(ex, "{MethodName}: Service request failure. Failure type: {FailureType}", methodName, ex.FailureType);
        }

        /// <summary>
        /// Never returns null when the call succeeds: an absent or empty body becomes a fresh empty
        /// list, so callers may iterate the result directly.
        /// </summary>
        public async Task<List<GetDesignerConfigurableProductsResponse>> GetDesignerConfigurableProducts(CancellationToken cancellationToken)
        {
#pragma warning disable CA1031 // Do not catch general exception types
            try
            {
                List<GetDesignerConfigurableProductsResponse> response =
                    await this.tokenRefresher.RefreshTokenHelperAsync(() =>
                    {
                        // The whole JSON array in the response body is read as one list of
                        // responses.
                        return this.restClient.GetAsync<List<GetDesignerConfigurableProductsResponse>>(
                             ApiConstants.BackendCloudBaseUrl + ConfigurableProductsEndpoint,
                             this.GetRequestHeaders(),
                             cancellationToken);
                    });

                // Count == 0 is checked as well as null, so both cases log the same message and
                // return the same empty list.
                if (response == null || response.Count == 0)
                {
                    Log.LogInformation("GetDesignerConfigurableProducts: Received an empty or null response from the Polaris Product Translator API.");
                    return Enumerable.Empty<GetDesignerConfigurableProductsResponse>().ToList();
                }

                return response;
            }
            catch (ServiceRequestFailureException ex)
            {
                this.HandleServiceFailure(ex, "GetDesignerConfigurableProducts");
                // A bare throw keeps the original stack trace; the specific catch must stay above
                // the general one, which C# requires, because the general one would otherwise
                // catch everything first.
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "GetDesignerConfigurableProducts: Unexpected exception");
                throw;
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }

        /// <summary>
        /// Unlike the list call, a missing body comes back as null, so callers must check the
        /// result before use.
        /// </summary>
        public async Task<DesignerConfigureResponse?> CreateDesignerConfiguredProducts(DesignerConfigureRequest request, CancellationToken cancellationToken)
        {
#pragma warning disable CA1031 // Do not catch general exception types
            try
            {
                DesignerConfigureResponse? response =
                await this.tokenRefresher.RefreshTokenHelperAsync(() =>
                {
                    return this.restClient.PostAsync<DesignerConfigureRequest, DesignerConfigureResponse>(
                     ApiConstants.BackendCloudBaseUrl + CreateConfigurationEndpoint,
                     request,
                     this.GetRequestHeaders(),
                     cancellationToken);
                });

                if (response == null)
                {
                    Log.LogInformation("CreateDesignerConfiguredProducts: Received an empty or null response from the Polaris Product Translator API.");
                    return null;
                }

                return response;
            }
            catch (ServiceRequestFailureException ex)
            {
                // Logged under this method's name so entries from the three methods can be told
                // apart.
                this.HandleServiceFailure(ex, "CreateDesignerConfiguredProducts");
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "CreateDesignerConfiguredProducts: Unexpected exception");
                throw;
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }

        public async Task<TranslateToDesignerResponse> TranslateConfiguredProductToDesigner(string productReferenceKey, CancellationToken cancellationToken)
        {
#pragma warning disable CA1031 // Do not catch general exception types
            try
            {
                TranslateToDesignerResponse response = new TranslateToDesignerResponse
                {
                    DesignerProductFamilyId = 3,
                    Properties = new List<DesignerTranslatorProperty>
                    {
                        new DesignerTranslatorProperty { Name = "LoadType", Value = "Oblania" },
                        new DesignerTranslatorProperty { Name = "Voltage", Value = "OneHundredTwentyVolts" },
                        new DesignerTranslatorProperty { Name = "LampWattage", Value = "13" },
                        new DesignerTranslatorProperty { Name = "SmartLampProductType", Value = "LightSource" },
                        new DesignerTranslatorProperty { Name = "ProductType", Value = "QuantumResi" }
                    }
                };

                return response;
            }
            catch (ServiceRequestFailureException ex)
            {
                this.HandleServiceFailure(ex, "TranslateConfiguredProductToDesigner");
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "TranslateConfiguredProductToDesigner: Unexpected exception");
                throw;
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }
    }
}
