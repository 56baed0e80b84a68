/*
 * Holds the client settings for the account sign-in flow: client id and secret, requested scopes,
 * redirect address and authorization address. Each starts as an empty string.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService
{
    public class ClientRequestDto
    {
        [DataMember(Name = "ClientId")]
        public string ClientId { get; set; } = string.Empty;
        [DataMember(Name = "ClientSecret")]
        public string ClientSecret { get; set; } = string.Empty;
        [DataMember(Name = "Scopes")]
        public string Scopes { get; set; } = string.Empty;
        [DataMember(Name = "RedirectUri")]
        public string RedirectUri { get; set; } = string.Empty;
        [DataMember(Name = "AuthUri")]
        public string AuthUri { get; set; } = string.Empty;
    }
}
