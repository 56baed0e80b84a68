/*
 * Reply to an access request made with a survey; the flag carries the service's result.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;

[DataContract]
public class RequestAccessToApplicationWithSurveyResponseDto
{
    [DataMember]
    public bool RequestAccessToApplicationWithSurveyResult { get; set; }
}
