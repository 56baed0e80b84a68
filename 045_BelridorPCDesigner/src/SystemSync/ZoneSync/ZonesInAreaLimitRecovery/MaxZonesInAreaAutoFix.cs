/*
 * Recovers from a full area by placing the zone in a foster area instead. It first looks up the
 * staged switch leg bound to the zone, then that leg's controller, then the control station that
 * contains the controller's device, and moves that station into the foster area. It then adds the
 * zone there and applies all staged properties through ZonePropertySetter. On success or failure
 * it adjusts how the shared error is reported to the user.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ZoneSync.ZonesInAreaLimitRecovery;

/// <summary>
/// Will move a Zone to a new Area(foster) which can accommodate extra Zone. 
/// It will also create the foster area if needed. We describe this procedure as create a new foster parent (existing or new) and move the problematic digital DO to it.
/// </summary>
[BelridorLogging]
internal class MaxZonesInAreaAutoFix(
    MaxNumberOfZonesReachedError error,
    IDomainObjectLoader loader,
    IDiagnosticCollector diagnosticCollector,
    IStagedObjectsRepository stagedObjectsRepository) : Remedy
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly MaxNumberOfZonesReachedError error = error;
    private readonly IDomainObjectLoader domainObjectLoader = loader;
    private readonly IDiagnosticCollector diagnosticCollector = diagnosticCollector;
    private readonly IStagedObjectsRepository stagedObjectsRepository = stagedObjectsRepository;
    /// <summary>
    /// Stays null until the zone has been added, so the success message and log read it with null
    /// checks.
    /// </summary>
    private Zone? zone;

    /// <summary>
    /// Every read calls the loader again to get or create the foster area.
    /// </summary>
    private Area FosterArea => domainObjectLoader.GetOrNewFosterParentArea();
    private string FosterAreaPath => FosterArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;

    protected override string ActionTakenMessageOnSuccess =>
        SyncUtilities.StringManagerReader.GetString(I18NStringKey.MovedZoneToFosterArea, zone?.Name, FosterAreaPath);

    protected override string UserActionMessageOnFailure =>
        SyncUtilities.StringManagerReader.GetString(I18NStringKey.SuggestMoveZoneToOtherArea, FosterAreaPath);

    private void AddNewZoneAndCsInFosterArea()
    {
        // Finds the staged switch leg whose ZoneId matches the staged zone. The leg's ControllerId
        // then selects the staged controller.
        var stagedSwitchLeg = stagedObjectsRepository.Get<StagedSwitchLeg>(ObjectType.SwitchLeg,
                                                (stagedSWL) => stagedSWL.ZoneId == error.StagedZone.ObjectId);

        var stagedSway = stagedObjectsRepository.Get<StagedSwitchLegController>(ObjectType.SwitchLegController,
                                                                                (stagedSWLC) => stagedSWLC.ObjectId == stagedSwitchLeg?.ControllerId);
        
        // The controller's parent, if there is one, is fetched as a control station device. A
        // missing parent, or one of another type, ends the chain at null.
        var parentOfSway = stagedSway?.ParentId is { } parentId
            ? domainObjectLoader.Fetch(parentId, ObjectType.ControlStationDevice) as ControlStationDevice
            : null;

        ControlStation? parentOfSwayLocation = parentOfSway?.BelridorParent as ControlStation;

        // The control station is moved only when the whole chain resolves. Otherwise the zone is
        // still added, without its control station.
        if (parentOfSwayLocation is not null)
        {
            FosterArea.MoveControlStation(parentOfSwayLocation);
        }

        // The staged object and extended ids are reused. A null result throws, which ends
        // TryRemedy with an exception.
        zone = FosterArea.AddNewZone(error.StagedZone.ObjectId, error.StagedZone.ExtendedObjectId)
                ?? throw new SyncException("Could not create/add a new zone.");

        ZonePropertySetter.SetAll(zone, error.StagedZone, diagnosticCollector);
    }

    protected override void TryRemedy()
    {
        AddNewZoneAndCsInFosterArea();
    }

    protected override void OnRemedyFailure(Exception ex)
    {
        // After a failed remedy the error is reported as a popup only, and the failure itself is
        // logged here.
        error.UserReport = UserReportOptions.ShowAsAutoFixFailedInAfterActionReport;
        Log.LogError(ex, "Remedy: {RemedyType} failed to add more zone to foster area: {FosterAreaId}", GetType().Name, FosterArea.Id);
    }

    protected override void OnRemedySuccess()
    {
        Log.LogInformation("Added zone with name {ZoneName} and id {ZoneId} to foster area {FosterAreaPath}",
                             zone?.Name, zone?.Id, FosterAreaPath);
        // A successful move lowers the report to log-only, unless the error was already set to
        // Ignore, which is kept.
        if (error.UserReport != UserReportOptions.DoNotShowToUser)
        {
            error.UserReport = UserReportOptions.DoNotShowToUser;
        }
    }
}
