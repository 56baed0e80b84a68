/*
 * Adds a control station described by a staged object to its parent area and then copies the
 * staged properties onto it. CreateDomainObject first resolves the parent area and reuses an
 * existing control station with the same ObjectId when one exists. Otherwise it creates one on the
 * application dispatcher and gives it the staged ids. UpdateProperties runs only when a domain
 * object came back, and each phase turns any exception into its own non-recoverable error instead
 * of throwing.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.ControlStationSync;

/// <summary>
/// Supporting class that acts on a <see cref="StagedControlStation"/> of "IsNewObject" and <see cref="ObjectState.Add"/>.
/// </summary>
internal static class ControlStationCreator
{
    internal static void Create(StagedControlStation stagedControlStation, IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector)
    {
        var controlStation = CreateDomainObject(stagedControlStation, domainObjectLoader, diagnosticCollector);
        if (controlStation is not null)
            UpdateProperties(stagedControlStation, domainObjectLoader, diagnosticCollector, controlStation);
    }

    private static ControlStation CreateDomainObject(StagedControlStation stagedControlStation,
        IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
    {
        // Stays null if the parent lookup or creation throws before an object is obtained, which
        // makes Create skip the property update.
        ControlStation? controlStation = null;
        try
        {
            Area controlStationParent = ObjectSyncHelper.GetParentArea(stagedControlStation.ParentId, domainObjectLoader, diagnosticCollector);
            // An object that already has this ObjectId is reused rather than duplicated, and its
            // properties are then updated just as a new object's would be.
            controlStation = domainObjectLoader.Fetch(stagedControlStation.ObjectId, ObjectType.ControlStation) as ControlStation;
            if (controlStation is null)
            {
                // # AddNewControlStation() needs to run on the UI thread since more than just the DO internals are updated!
                UtilityFunctions.RunOnApplicationDispatcher(() =>
                {
                    controlStation = controlStationParent.AddNewControlStation();
                });

                // The dispatcher callback can leave the variable null; that case is thrown here so
                // the catch below reports it as a creation failure.
                if (controlStation is null)
                    throw new BelridorException($"Failed to create new {ObjectType.ControlStation} DO");

                // The new domain object takes the staged ObjectId and ExtendedObjectId, so a later
                // Fetch by the staged ObjectId finds it.
                controlStation.UpdateDomainObject(stagedControlStation.ObjectId, stagedControlStation.ExtendedObjectId);
            }
        }
        catch (Exception e)
        {
            // Only the exception's message is kept in the creation error.
            diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedControlStation, ObjectType.ControlStation, e.Message));
            controlStation = null;
        }

        return controlStation;
    }

    private static void UpdateProperties(StagedControlStation stagedControlStation, IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector, ControlStation controlStation)
    {
        try
        {
            ControlStationPropertySetter.SetAll(controlStation, stagedControlStation, domainObjectLoader, diagnosticCollector);
        }
        catch (Exception e)
        {
            // Property failures are reported as an update error, and the control station already
            // added to the area is left in place.
            diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedControlStation, ObjectType.ControlStation, e.Message));
        }
    }
}
