/*
 * Picks the localized Omnikeet firmware-update text by where the need arose; each member's
 * I18NInformation names its string resource.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Notifications
{
    public enum LinkAssignedOmnikeetMessageLocation
    {
        [I18NInformation(Strings.NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED_FROM_LINKASSIGNMENT)]
        FromLinkAssignment,

        [I18NInformation(Strings.NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED)]
        FromSyncBack
    }
}
