/*
 * Gives IZonable one way to read fixture, ballast, emergency and load details by pattern-matching
 * on its two concrete kinds, SwitchLeg and Emitter, and forwarding to that type's own members. Any
 * other implementer gets a neutral answer: an empty collection, null, Normal or Unassigned. The
 * controller queries are built on GetFixtureAssignments, so they share its rule that only switch
 * legs and emitters have assignments.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

public static class IZonableExtensionMethods
{
    public static ReadOnlyCollection<FixtureAssignment> GetFixtureAssignments(this IZonable zonable)
    {
        switch (zonable)
        {
            case SwitchLeg switchLeg:
                return switchLeg.GetFixtureAssignments();
            case Emitter emitter:
                return emitter.GetFixtureAssignments();
            default:
                // A new empty read-only list is returned instead of null, so callers can enumerate
                // without checking.
                return new List<FixtureAssignment>().AsReadOnly();
        }
    }

    public static Link GetAssociatedBallastLink(this IZonable zonable)
    {
        switch (zonable)
        {
            case SwitchLeg switchLeg:
                return switchLeg.AssociatedBallastLink;
            case Emitter emitter:
                return emitter.AssociatedBallastLink;
            default:
                return null;
        }
    }

    public static EmergencyModeType GetEmergencyModeType(this IZonable zonable)
    {
        var emergencyModeType = EmergencyModeType.Normal;
        switch (zonable)
        {
            case SwitchLeg switchLeg:
                emergencyModeType = switchLeg.EmergencyModeType;
                break;
            case Emitter emitter:
                emergencyModeType = emitter.EmergencyModeType;
                break;
        }

        return emergencyModeType;
    }

    public static LoadType GetLoadType(this IZonable zonable)
    {
        var loadType = LoadType.Unassigned;
        switch (zonable)
        {
            case SwitchLeg switchLeg:
                loadType = switchLeg.LoadType;
                break;
            case Emitter emitter:
                loadType = emitter.LoadType;
                break;
        }

        return loadType;
    }

    public static DomainDeviceBase GetControllerDevice(this IZonable zonable)
    {
        // Only the first assignment is used. The result is null when there are no assignments or
        // when the first has no controller device.
        return zonable.GetFixtureAssignments().FirstOrDefault()?.ControllerDevice;
    }

    public static bool IsAssignedOnFixtureController(this IZonable zonable)
    {
        // True only when the first assignment's controller device has a communications master and
        // that master is a fixture controller device.
        var communicationMasterDevice = zonable.GetControllerDevice()?.CommunicationsMasterDevice;
        return (communicationMasterDevice != null && communicationMasterDevice.IsFixtureControllerDevice);
    }

    public static DomainObjectBase GetAutoAssociatedController(this IZonable zonable)
    {
        // Returns the AutoAssociatedController of the first fixture assignment that has one set,
        // or null when none has one.
        return zonable.GetFixtureAssignments().FirstOrDefault(fa => fa.AutoAssociatedController != null)?.AutoAssociatedController;
    }

    public static DomainDeviceBase GetAutoAssociatedControllerDevice(this IZonable zonable)
    {
        // Unlike GetControllerDevice, this scans every assignment rather than just the first.
        return zonable.GetFixtureAssignments().FirstOrDefault(fa => fa.AutoAssociatedControllerDevice != null)?.AutoAssociatedControllerDevice;
    }

    public static bool CanCopyIntegratedControllerSeparately(this IZonable zonable)
    {
        // The `is true` test makes any null along the model, enclosure or type chain count as
        // false for that fixture.
        return zonable.GetAssociatedFixtures().Any(fixture =>
            fixture.HasIntegratedController &&
            fixture.FixtureControllerModelInfo?.EnclosureInfo?.EnclosureType.CanIntegratedControllerExistWithoutLoad() is true);
    }
}
