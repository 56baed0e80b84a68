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
        StubProjectNotificationCheck,
        // members named by 047, written here; numbers not in the first commit
        Project_InfoManager = 4
    }
}
