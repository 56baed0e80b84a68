/*
 * Calls the on-premises server's place, system, delete, health and diagnostics endpoints. Each
 * method gets its URL from the URL provider, adds the base class request headers and passes the
 * call to the REST client, returning its deserialized result. The REST client and URL provider
 * come from OnPremSupportContainer when an instance is constructed, so each instance uses
 * whichever container is current at that moment. Failures are not caught here, so they reach the
 * caller as whatever the REST client throws or returns.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremServerDTOs;
using Belridor.PCDesigner.OnPremSupport.UrlProvider;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.PCDesigner.OnPremSupport;

[BelridorLogging]
public class OnPremPlaceApiService : OnPremApiServiceBase, IOnPremPlaceApiService
{
    private static ILogger<OnPremPlaceApiService> Log => BelridorLogging<OnPremPlaceApiService>.Log;
    private IRestClientProvider restClientProvider = OnPremSupportContainer.GetService<IRestClientProvider>();
    private IOnPremUrlProvider onPremUrlProvider = OnPremSupportContainer.GetService<IOnPremUrlProvider>();

    /// <summary>
    /// The base class FormUrlWithQueryParameters adds the caller's continuation token and page size
    /// to the place URL.
    /// </summary>
    public async Task<PagedPlaceDto<OnPremPlaceDto>?> GetAllPlaces(
        string continuationToken,
        CancellationToken cancellationToken,
        string pageSize)
    {
        var urlForPlace = onPremUrlProvider.GetUrlForPlace();

        return await restClientProvider.GetAsync<PagedPlaceDto<OnPremPlaceDto>>(FormUrlWithQueryParameters(urlForPlace, continuationToken, pageSize),
            GetRequestHeaders(), cancellationToken);
    }

    public async Task<OnPremPlaceDto?> GetPlace(string placeXid, CancellationToken cancellationToken)
    {
        string url = onPremUrlProvider.GetUrlForCurrentPlace(placeXid);
        return await restClientProvider.GetAsync<OnPremPlaceDto>(url, GetRequestHeaders(), cancellationToken);
    }

    /// <summary>
    /// Reads the response as raw JSON and keeps only its systems array; a null response or a
    /// missing systems key gives an empty list rather than null.
    /// </summary>
    public async Task<IReadOnlyList<OnPremSystemClusterDto>> GetSystemsForPlace(
        string placeXid,
        CancellationToken cancellationToken)
    {
        string url = onPremUrlProvider.GetUrlForSystemsForPlace(placeXid);        
        JToken results = await restClientProvider.GetAsync<JToken>(url,
            GetRequestHeaders(), cancellationToken);
        return results?["systems"]?.ToObject<List<OnPremSystemClusterDto>>() ?? [];
    }

     public async Task<ServerDiagnosticsResponse> GetServerDiagnosticsResult(CancellationToken cancellationToken)
     {
         var url = onPremUrlProvider.GetServerDiagnosticsUrl();
         var result = await restClientProvider.GetAsync<ServerDiagnosticsResponse>(url, GetRequestHeaders(), cancellationToken);
         return result;
     }
     
     /// <summary>
     /// Uses the GetAsync overload without request headers and reads the raw response. Only status
     /// 200 counts as healthy, so a null result or any other code, even another 2xx, gives false.
     /// </summary>
     public async Task<bool> CheckServerHealthAsync(CancellationToken cancellationToken)
     {
         var urlForHealthCheck = onPremUrlProvider.GetHealthCheckUrl();
         var result = await restClientProvider.GetAsync<HttpResponseMessage>(urlForHealthCheck, cancellationToken);

         if (result?.StatusCode == HttpStatusCode.OK)
             return true;

         return false;
     }

    /// <summary>
    /// Places and system clusters share one delete endpoint; the request sets only the id for the
    /// kind being deleted and leaves the other unset.
    /// </summary>
    public async Task<DeleteResponse> DeletePlace(string placeXid, CancellationToken cancellationToken)
    {
        var deleteRequest = new DeleteRequest
        {
            PlaceId = placeXid
        };

        return await DeleteAsync(deleteRequest, cancellationToken);
    }

    public async Task<DeleteResponse> DeleteSystemCluster(string systemClusterXid, CancellationToken cancellationToken)
    {
        var deleteRequest = new DeleteRequest
        {
            SystemClusterId = systemClusterXid
        };

        return await DeleteAsync(deleteRequest, cancellationToken);
    }

    /// <summary>
    /// Unlike the other calls, this one posts to a URL the caller supplies instead of one from the
    /// URL provider.
    /// </summary>
    public async Task<PreSignedUrlResponse> PostPresignedUrlRequestAsync(
        string apiUrl, 
        PreSignedUrlRequest request, 
        CancellationToken cancellationToken)
    {
        return await restClientProvider.PostAsync<PreSignedUrlRequest, PreSignedUrlResponse>(
            apiUrl, 
            request, 
            GetRequestHeaders(), 
            cancellationToken);
    }

    private async Task<DeleteResponse> DeleteAsync(
        DeleteRequest deleteRequest,
        CancellationToken cancellationToken
        )
    {
        string deleteUrl = onPremUrlProvider.GetUrlForDelete();
        return await restClientProvider.DeleteAsync<DeleteRequest, DeleteResponse>(deleteUrl, deleteRequest,
            GetRequestHeaders(), cancellationToken);
    }
}
