/*
 * Request body sent to the account service to sign in or refresh a token, carrying either a
 * username and password or an authorization code with its verifier. DataMember names fix the
 * serialized keys, and every member starts as an empty string rather than null.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService
{
    /// <summary>
    /// Use to communicate with myBelridor API services to authenticate/refresh token.
    /// </summary>
    [DataContract(Name = "AuthenticationRequestDto")]
    public class AuthenticationRequestDto
    {
        #region Public Properties
        /// <summary>
        /// Username of the user
        /// </summary>
        [DataMember(Name = "Username")]
        public string Username { get; set; } = string.Empty;

        /// <summary>
        /// Password of the user
        /// </summary>
        [DataMember(Name = "Password")]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Code of the user
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code { get; set; } = string.Empty;

        /// <summary>
        /// Verifier value paired with Code; like the other members it starts as an empty string.
        /// </summary>
        [DataMember(Name = "CodeVerifier")]
        public string CodeVerifier { get; set; } = string.Empty;

        #endregion Public Properties
    }
}
