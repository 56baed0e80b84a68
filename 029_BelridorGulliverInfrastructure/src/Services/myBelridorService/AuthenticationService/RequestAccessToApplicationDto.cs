/*
 * Request for access to the client application; only the DataMember properties are serialized, and
 * User may be null.
 */
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;

[DataContract]
public class RequestAccessToApplicationDto
{
    [DataMember]
    public User? User { get; set; }

    [DataMember]
    public string ClientApplicationType { get; set; } = string.Empty;
}
