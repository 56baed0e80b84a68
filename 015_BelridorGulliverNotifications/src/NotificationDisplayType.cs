/*
 * Where a notice appears; NotificationCenter is first, so it is both the default value and the
 * converter's argument.
 */
using Belridor.Gulliver.CommonServices;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Notifications
{
    [JsonConverter(typeof(BelridorStringEnumConverter), NotificationDisplayType.NotificationCenter)]
    public enum NotificationDisplayType
    {
        NotificationCenter,
        Banner,
        Popup,
        Email,
        // members named by 047, written here; numbers not in the first commit
        Modal = 4
    }
}
