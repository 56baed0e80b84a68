/*
 * Response from the account service after sign-in or token refresh, holding the outcome in Result,
 * the issued tokens and the user's details. DataMember names fix the serialized keys.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService
{
    /// <summary>
    /// Use to communicate with myBelridor API services to authenticate/refresh token.
    /// </summary>
    [DataContract(Name = "AuthenticationResultDto")]
    public class AuthenticationResultDto
    {
        #region Public Properties
        /// <summary>
        /// The security token generated after successful authentication from SSO server.
        /// </summary>
        [DataMember(Name = "SecurityToken")]
        public string SecurityToken { get; set; } = string.Empty;

        /// <summary>
        /// Second token returned next to SecurityToken; it starts as an empty string when the
        /// object is constructed in code.
        /// </summary>
        [DataMember(Name = "RefreshToken")]
        public string RefreshToken { get; set; } = string.Empty;

        /// <summary>
        /// Identify authetication status has been successful.
        /// </summary>
        [DataMember(Name = "Result")]
        public AuthenticationResult Result { get; set; }

        /// <summary>
        /// User details
        /// </summary>
        [DataMember(Name = "User")]
        public User User { get; set; }
        #endregion Public Properties
    }

}
