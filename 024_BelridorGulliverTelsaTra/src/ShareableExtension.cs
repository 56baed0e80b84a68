/*
 * Pairs cloud entities with share codes. Sharer can ask the share service for a permanent
 * administrator code and return the entity together with it. When claiming, it instead fetches the
 * entity through a caller-supplied delegate and returns it with the passcode it was given.
 * ShareApiService makes the HTTP calls through the token refresher: creating a code POSTs with the
 * entity's href in an extra Entity-Href header, and claiming POSTs the passcode after checking
 * that it is present.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.TelsaTra;

/// <summary>
/// Provides helper methods for sharing entities such as projects and designs.
/// </summary>
[BelridorLogging]
public static class Sharer
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Generates a permanent admin passcode for the entity asynchronously.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="claimableDto">The claimable dto.</param>
    /// <param name="shareApiService">The share API service.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException">claimableDto</exception>
    public static Task<ShareableDto<T>> GeneratePermanentAdminShareableDTO<T>(T claimableDto,
        IShareApiService shareApiService,
        CancellationToken cancellationToken) where T : CloudHrefDto
    {
        // Because this method is not async, a null claimableDto throws ArgumentNullException at
        // the call itself rather than inside the returned task; the async work is left to
        // CreatePermanentAdminShareableDtoAsync.
        ArgumentNullException.ThrowIfNull(claimableDto, nameof(claimableDto));
        return CreatePermanentAdminShareableDtoAsync<T>(claimableDto, shareApiService, cancellationToken);
    }

    /// <summary>
    /// Claims the project asynchronous.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="claimCode">The claim code.</param>
    /// <param name="shareApiService">The share API service.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <param name="getEntity">The get entity function.</param>
    /// <returns></returns>
    public static async Task<ShareableDto<T>> ClaimDTO<T>(ShareClaimCodeDTO claimCode, IShareApiService shareApiService,
       CancellationToken cancellationToken, Func<Task<T>> getEntity) where T : CloudHrefDto
    {
        Log.LogInformation("We are about to fetch an entity of type '{EntityType}'", typeof(T));

        // The passcode in the result is copied from claimCode, not obtained from a server
        // response.
        var passcodeResponse = new ShareCreateCodeResponseDTO { Passcode = claimCode.Passcode };
        // Declared outside the try so the finally block can see whether getEntity produced an
        // entity.
        T fetchedEntity = default!;

        try
        {
            fetchedEntity = await getEntity();

            return new ShareableDto<T>
            {
                Dto = fetchedEntity,
                PassCode = passcodeResponse
            };
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Could not get entity of type '{EntityType}'", typeof(T));
            // throw; rethrows the original exception with its stack trace after logging, and the
            // finally block still runs afterwards.
            throw;
        }
        finally
        {
            // fetchedEntity is null either when getEntity threw or when it returned null; in the
            // second case the null entity is still returned in Dto.
            if (fetchedEntity == null)
            {
                Log.LogInformation("Failed to fetch entity of type '{EntityType}'", typeof(T));
            }
            else
            {
                Log.LogInformation("Returning entity with href '{EntityHref}'", fetchedEntity.Href);
            }
        }
    }

    internal static async Task<ShareableDto<T>> CreatePermanentAdminShareableDtoAsync<T>(T claimableDto,
        IShareApiService shareApiService,
        CancellationToken cancellationToken) where T : CloudHrefDto
    {
        Log.LogInformation("Generating a new share code for entity '{EntityHref}'", claimableDto.Href);

        // Codes made here are always permanent and carry the administrator role, and the entity's
        // Href tells the service which entity the code belongs to.
        var dto = new ShareCreateCodeDTO(CodeType.Permanent, ShareRoleName.Administrator);
        var result = await shareApiService.CreateNewCodeAsync(dto, claimableDto.Href, cancellationToken);

        Log.LogInformation("Successfully generated a share code for entity '{EntityHref}'", claimableDto.Href);

        var shareableDto = new ShareableDto<T>
        {
            PassCode = result,
            Dto = claimableDto
        };
        return shareableDto;
    }
}

/// <summary>
/// Share API service to create new share code and claim share code.
/// </summary>
/// <param name="restClient">
/// Autofac created RestClientProvider dependency is used in API Service base class.
/// </param>
/// <param name="tokenRefresher">
/// Autofac created token refresher.
/// </param>
[BelridorLogging]
internal class ShareApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
    : APIServiceBase(restClient, tokenRefresher), IShareApiService
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// API relative path for creating Code
    /// </summary>
    internal const string RelativePathForCreatingCode = "/code";

    /// <summary>
    /// API relative path for claiming Code
    /// </summary>
    internal const string RelativePathForClaimingCode = "/code/claim";

    /// <inheritdoc/>
    public async Task<ShareCreateCodeResponseDTO> CreateNewCodeAsync(ShareCreateCodeDTO shareDto, string entityHref,
        CancellationToken cancellationToken)
    {
        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PostAsync<ShareCreateCodeDTO, ShareCreateCodeResponseDTO>(
                ApiConstants.ShareApiBaseUrl + RelativePathForCreatingCode, shareDto,
                GetCreateNewCodeRequestHeaders(entityHref), cancellationToken));
    }

    /// <inheritdoc/>
    public async Task<ShareClaimCodeResponseDTO> ClaimCodeAsync(ShareClaimCodeDTO shareDto,
        CancellationToken cancellationToken)
    {
        // The passcode is checked before any request, so a null or empty passcode fails at once
        // with a logged ArgumentException and no network call.
        if (string.IsNullOrEmpty(shareDto.Passcode))
        {
            var argumentException = new ArgumentException("ClaimCode Passcode is required.");
            Log.LogError(argumentException);
            throw argumentException;
        }

        return await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PostAsync<ShareClaimCodeDTO, ShareClaimCodeResponseDTO>(
                ApiConstants.ShareApiBaseUrl + RelativePathForClaimingCode, shareDto, GetRequestHeaders(),
                cancellationToken));
    }

    /// <summary>
    /// Gets the create new code request headers.
    /// </summary>
    /// <param name="entityHref">entity href key value pair added to the headers</param>
    /// <returns></returns>
    private IDictionary<string, string> GetCreateNewCodeRequestHeaders(string entityHref)
    {
        IDictionary<string, string> head = GetRequestHeaders();
        // Add throws if the dictionary already holds an Entity-Href key. This runs inside the
        // delegate given to the token refresher, so the headers are built from GetRequestHeaders
        // each time the delegate runs.
        head.Add("Entity-Href", entityHref);
        return head;
    }
}
