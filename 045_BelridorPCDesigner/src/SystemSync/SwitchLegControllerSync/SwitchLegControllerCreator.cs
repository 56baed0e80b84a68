/*
 * Handles a staged switch-leg controller that is marked new. It finds the matching controller
 * already under its parent control station device, binds it to the staged ids, and then copies the
 * staged properties onto it. No controller is constructed here: the parent, and a child with the
 * same output number, must already exist. Both steps catch every exception and record it as a
 * non-recoverable error, so Create does not throw for these failures.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.SwitchLegControllerSync;

internal static class SwitchLegControllerCreator
{
    internal static void Create(
        StagedSwitchLegController stagedSwitchLegController,
        IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector)
    {
        var switchLegController = CreateDomainObject(
             stagedSwitchLegController, domainObjectLoader, diagnosticCollector);


        // Null means the lookup failed and its error is already recorded, so property copying is
        // skipped.
        if (switchLegController != null)
        {
            UpdateProperties(
                switchLegController, 
                stagedSwitchLegController, 
                diagnosticCollector
            );
        }
    }

    private static SwitchLegController? CreateDomainObject(
        StagedSwitchLegController stagedSwitchLegController,
        IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector)
    {
        SwitchLegController? switchLegController = null;
        try
        {
            // The parent id and type come from the staged object. A missing parent is turned into
            // an exception, and a fetched object that is not a ControlStationDevice fails the
            // cast; both land in the catch below.
            var controlStationDevice = (ControlStationDevice?)domainObjectLoader.Fetch(stagedSwitchLegController.ParentId, (ObjectType)stagedSwitchLegController.ParentType);
            if (controlStationDevice == null)
            {
                throw new BelridorException($"Parent ControlStationDevice {stagedSwitchLegController.ParentId} is missing for SwitchLegController {stagedSwitchLegController.ObjectId}");
            }

            // Matches on output number rather than on the staged object id, which is only applied
            // to the found controller afterwards. If several children share the output number, the
            // first one in ChildSwitchLegControllers wins.
            switchLegController = controlStationDevice.ChildSwitchLegControllers.FirstOrDefault(x => x.OutputNumber == stagedSwitchLegController.OutputNumber);
            if (switchLegController == null)
            {
                throw new BelridorException($"SwitchLegController object is missing for id {stagedSwitchLegController.ObjectId} and OutputNumber {stagedSwitchLegController.OutputNumber}");
            }

            switchLegController.UpdateDomainObject(
                stagedSwitchLegController.ObjectId,
                stagedSwitchLegController.ExtendedObjectId
            );
        }
        catch (Exception ex)
        {
            // Only the exception's message is kept in the creation error, and switchLegController
            // is returned as null, also when UpdateDomainObject threw.
            diagnosticCollector.AddNonRecoverableError(
                new SyncingErrors.DomainObjectCreationError(
                    stagedSwitchLegController,
                    ObjectType.SwitchLegController,
                    ex.Message)
            );
            switchLegController = null;
        }

        return switchLegController;
    }

    private static void UpdateProperties(
        SwitchLegController switchLegController,
        StagedSwitchLegController stagedSwitchLegController,
        IDiagnosticCollector diagnosticCollector)
    {
        try
        {
            // SetAll turns a PreValidationException on a single property into a recoverable error
            // itself. Only exceptions that escape it are recorded here, as a non-recoverable
            // update error.
            SwitchLegControllerPropertySetter.SetAll(switchLegController, stagedSwitchLegController, diagnosticCollector);
        }
        catch (Exception ex)
        {
            diagnosticCollector.AddNonRecoverableError(
                new SyncingErrors.DomainObjectUpdationError(
                    stagedSwitchLegController,
                    ObjectType.SwitchLegController,
                    ex.Message)
            );
        }
    }
}
