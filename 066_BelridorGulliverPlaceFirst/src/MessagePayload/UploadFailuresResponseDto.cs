/*
 * Response carrying the list of upload failures, one error manifest per entry.
 */
using System.Collections.Generic;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload;

[PlaceFirstMessageType(PlaceFirstMessageTypeEnum.MsgTypeXCAPIUploadFailuresResponse)]
public class UploadFailuresResponseDto : IPlaceFirstMessagePayload
{
    public List<ErrorManifestDto>? UploadFailures { get; set; }

    /// <summary>
    /// Always passes, so a null or empty failure list is a valid response.
    /// </summary>
    public bool Validate()
    {
        return true;
    }
}
