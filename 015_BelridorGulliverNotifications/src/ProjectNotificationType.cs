/*
 * Identifies each project check; Unknown, being first, is the default value.
 */
namespace Belridor.Gulliver.Notifications
{
    public enum ProjectNotificationType
    {
        Unknown,
        ModifiedHalogenCurveFirmwareCheck,
        LinkAssignedOmnikeetControllerFirmwareCheck,
        StubProjectNotificationCheck
    }
}
