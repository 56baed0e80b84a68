/*
 * Calls the personalization web service's four operations: fetch, lock, validate and copy. Each is
 * a POST of a request list to the base address plus a relative path. Every method checks the
 * cancellation token first and returns null without sending anything if it is already cancelled.
 * Each post runs inside the token refresher's helper, which receives a delegate rather than a
 * started task. Because the delegate calls GetRequestHeaders, the headers, including the current
 * SecurityToken, are rebuilt each time the helper invokes it.
 */
using System.Globalization;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.Infrastructure;
using IRestClientProvider = Belridor.Gulliver.CommonServices.IRestClientProvider;
namespace Belridor.Gulliver.Engraving;

public class PStoreService : APIServiceBase, IEngravingService
{
    /// <summary>
    /// Relative paths, one per operation. They are joined to the base address by plain
    /// concatenation, with no separator added.
    /// </summary>
    private const string RelativePathForGettingPersonalizationInfo = "/getPersonalizationInfo";
    private const string RelativeApimPathForLockingPersonalizationId = "/lock";
    private const string RelativeApimPathForValidationPersonalizationId = "/validate";
    private const string RelativeApimPathForClonePersonalizationId = "/copy";

    /// <summary>
    /// Both dependencies go to the base class; the methods below use them as restClient and
    /// tokenRefresher.
    /// </summary>
    public PStoreService(IRestClientProvider restClient, ITokenRefresher tokenRefresher) : base(restClient, tokenRefresher)
    {
    }

    /// <summary>
    /// Posts the personalization IDs to the info path. Returns null if already cancelled, otherwise
    /// whatever the refresher helper yields.
    /// </summary>
    public async Task<EngravingInfoResponseDto?> GetEngravingData(List<EngravingInfoRequestDto> requestDTO, CancellationToken cancellationToken)
    {
        EngravingInfoResponseDto? engravingInfoResponseDto = null;
        if (!cancellationToken.IsCancellationRequested)
        {
            engravingInfoResponseDto = await tokenRefresher.RefreshTokenHelperAsync(() =>
               restClient.PostAsync<List<EngravingInfoRequestDto>, EngravingInfoResponseDto>(ApiConstants.PStoreEngravingApimURL + RelativePathForGettingPersonalizationInfo, requestDTO, GetRequestHeaders(), cancellationToken));
        }
        return engravingInfoResponseDto;
    }

    /// <summary>
    /// Posts the lock requests. The response type derives from Payload and also nests its own
    /// payload.
    /// </summary>
    public async Task<LockEngravingResponseDto?> LockEngravingID(List<LockEngravingRequestDto> lockEngravingRequestDto, CancellationToken cancellationToken)
    {
        LockEngravingResponseDto? lockEngravingResponseDto = null;
        if (!cancellationToken.IsCancellationRequested)
        {
            lockEngravingResponseDto = await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.PostAsync<List<LockEngravingRequestDto>, LockEngravingResponseDto>(ApiConstants.PStoreEngravingApimURL + RelativeApimPathForLockingPersonalizationId, lockEngravingRequestDto, GetRequestHeaders(), cancellationToken)
                );
        }
        return lockEngravingResponseDto;
    }

    /// <summary>
    /// Posts model and personalization pairs for validation; the results come back in the payload's
    /// data list.
    /// </summary>
    public async Task<ValidationResponseDto?> ValidateEngravingInfo(List<ValidationRequestDto> requestDTO, CancellationToken cancellationToken)
    {
        ValidationResponseDto? validationResponseDto = null;
        if (!cancellationToken.IsCancellationRequested)
        {
            validationResponseDto = await tokenRefresher.RefreshTokenHelperAsync(() =>
               restClient.PostAsync<List<ValidationRequestDto>, ValidationResponseDto>(ApiConstants.PStoreEngravingApimURL + RelativeApimPathForValidationPersonalizationId, requestDTO, GetRequestHeaders(), cancellationToken));
        }
        return validationResponseDto;
    }

    /// <summary>
    /// Posts copy requests. Each result links a source personalization to the new one for the
    /// target model.
    /// </summary>
    public async Task<CloneEngravingResponseDto?> CloneEngravingInfo(List<CloneEngravingRequestDto> requestDTO, CancellationToken cancellationToken)
    {
        CloneEngravingResponseDto? cloneEngravingResponseDto = null;
        if (!cancellationToken.IsCancellationRequested)
        {
            cloneEngravingResponseDto = await tokenRefresher.RefreshTokenHelperAsync(() =>
               restClient.PostAsync<List<CloneEngravingRequestDto>, CloneEngravingResponseDto>(ApiConstants.PStoreEngravingApimURL + RelativeApimPathForClonePersonalizationId, requestDTO, GetRequestHeaders(), cancellationToken));
        }
        return cloneEngravingResponseDto;
    }

    /// <summary>
    /// Rebuilt on every call. The Authorization value is the bearer scheme, a space and the current
    /// SecurityToken, formatted with the invariant culture. The subscription key is read from the
    /// connection provider under its own key.
    /// </summary>
    protected override Dictionary<string, string> GetRequestHeaders()
    {
        var ocpSubscriptionKey = BelridorServiceConnectionUrlProvider.GetConnectionString("PStoreOcpApimSubscriptionToken");
        return new Dictionary<string, string>
           {
              { ApiConstants.AuthorizationKey, string.Format(CultureInfo.InvariantCulture, "{0} {1}", ApiConstants.AuthorizationBearerKey, SecurityToken) },
              { "Ocp-Apim-Subscription-Key", ocpSubscriptionKey }
           };
    }
}
