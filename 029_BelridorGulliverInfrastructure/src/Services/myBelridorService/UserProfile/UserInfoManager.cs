/*
 * Fetches the signed-in user's identity record from the backend's identity endpoint and blocks
 * until the reply arrives.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System.Net.Http.Headers;

namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.UserProfile;

internal class UserInfoManager
    : IUserInfoManager
{
    internal const string UserInfoEndPoint = "identity/userinfo";
    private readonly IRestClientProvider restClient;

    internal UserInfoManager()
    {
        // The backend address is read from configuration once per manager, and each request times
        // out after five seconds.
        restClient = new HttpClientProvider(new Uri(BelridorServiceConnectionUrlProvider.GetConnectionString("BackendCloudBaseUrl")), TimeSpan.FromSeconds(5));
    }

    public UserInfoDTO GetUserInfo()
    {
        try
        {
            // Task.Run keeps the awaited call off the caller's context while the thread blocks on
            // Result.
            return Task.Run(() => restClient.GetAsync<UserInfoDTO>(UserInfoEndPoint, GetRequestHeaders(), CancellationToken.None)).Result;
        }
        catch (Exception ex)
        {
            // Failures are reported at the highest severity and then rethrown, so callers must
            // still handle them.
            ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Highest);
            throw;
        }
    }

    private static Dictionary<string, string> GetRequestHeaders()
    {
        // The token is read from UserManager on every call.
        return new Dictionary<string, string>
        {
            { "Authorization", UserManager.Instance.SecurityToken }
        };
    }
}
