/*
 * Response carrying a list of notification manifests; the list may be null and is not validated.
 */
using Belridor.Gulliver.TelsaTra;
using System.Collections.Generic;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.GetNotificationsResponse)]
    public class NotificationsResponseDto : IPlaceFirstMessagePayload
    {
        public List<NotificationManifestDto>? Notifications { get; set; }

        public bool Validate()
        {
            return true;
        }
    }
}
