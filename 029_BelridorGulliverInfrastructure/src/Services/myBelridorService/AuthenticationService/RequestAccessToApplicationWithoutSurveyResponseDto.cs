/*
 * Reply to an access request made without a survey; the flag carries the service's result.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;

[DataContract]
public class RequestAccessToApplicationWithoutSurveyResponseDto
{
    [DataMember]
    public bool RequestAccessToApplicationWithoutSurveyResult { get; set; }
}
