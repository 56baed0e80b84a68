/*
 * Contract for calls to the online account service. It exchanges a user's code for an
 * authentication result, requests application access with a survey, refreshes the security token
 * and validates a third-party token. It also fetches tutorials, exposes the ids of countries with
 * GDPR on, and signs out. Code authentication, access requests and token refresh run
 * synchronously, while tutorials and token validation return Tasks that must be awaited.
 * RefreshToken yields an AuthenticationResult such as AuthenticationSuccess or TokenExpired, and
 * omitting its argument passes true.
 */
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;

namespace Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService
{
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.Services;
    using System.Threading.Tasks;

    /// <summary>
    /// Extends IMonitorService. IUserManager declares a SingleSignOut with the same signature, so a
    /// class implementing both interfaces can satisfy both with one public method.
    /// </summary>
    public interface ImyBelridorServiceManager : IMonitorService
    {
        /// <summary>
        /// Authenticates the code.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <returns>
        /// </returns>
        AuthenticationResultDto AuthenticateCode(User user);

        /// <summary>
        /// Requests the access to application with survey.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="survey">
        /// The survey.
        /// </param>
        /// <returns>
        /// </returns>
        bool RequestAccessToApplicationWithSurvey(User user, SurveyInformation survey);

        /// <summary>
        /// Refreshes the security token.
        /// </summary>
        /// <param name="updateUserProfile">if set to <c>true</c> [update user profile].</param>
        /// <returns>
        ///   <c>true</c> if refresh token is sucessfull; otherwise, <c>false</c>.
        /// </returns>
        AuthenticationResult RefreshToken(bool updateUserProfile = true);

        /// <summary>
        /// Gets the tutorials.
        /// </summary>
        /// <param name="tutorialType">Type of the tutorial.</param>
        /// <param name="mediaType">Type of the media.</param>
        /// <returns></returns>
        Task<IEnumerable<TutorialDto>> GetTutorials(TutorialType tutorialType, MediaType mediaType);
        /// <summary>
        /// Validate a 3rd Party Token
        /// </summary>
        /// <param name="accessToken">The 3rd Party Token</param>
        /// <returns></returns>
        Task<ValidatedTokenIdentity> ValidateTokenAsync(string accessToken);

        /// <summary>
        /// Gets the country ids with GDPR on.
        /// </summary>
        /// <value>
        /// The country ids with GDPR on.
        /// </value>
        IEnumerable<int> CountryIdsWithGDPROn { get; }

        /// <summary>
        /// Singles the sign out.
        /// </summary>
        void SingleSignOut();
    }
}
