/*
 * Builds one staged object per syncable edit, choosing the path by modification type and by where
 * the edit came from. Created and Updated edits go to a per-source validator that switches on
 * object type and calls that staged type's ValidateAndCreateStagedObject. Every other modification
 * type becomes a DeletedStagedObject, and only for processor edits. Validators return an object
 * and a message together. A non-empty message, or an exception caught inside a validator, is
 * recorded on the diagnostic collector as a non-recoverable error, and the caller still gets
 * whatever object was produced, possibly null.
 */
namespace Belridor.PCDesigner.SystemSync.OverallProcess;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.Preprocess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSync.SyncFromCloud;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

[BelridorLogging]
internal partial class StagedObjectFactory
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// The source must implement the interface that matches the edit's origin:
    /// IProcessorDataSyncSource for processor edits and ICloudDataSyncSource for cloud edits. These
    /// casts sit outside any try, so a mismatch throws InvalidCastException to the caller. A
    /// validator may return both an object and a message, so a non-null result can still come with
    /// a recorded error.
    /// </summary>
    public IStagedObject? CreateStagedObject(ISyncableEdit edit, IDiagnosticCollector diagnosticCollector, IDataSyncSource source)
    {
        IStagedObject? stagedObject;
        // Only a non-empty value triggers the error record at the end. A validator that returns
        // null with an empty message therefore yields null with nothing recorded.
        var errorMessage = string.Empty;
        if (this.IsCreateOrUpdate(edit))
        {
            (stagedObject, errorMessage) = edit switch
            {
                ProcSyncableEdit pEdit => this.ValidateAndCreateStagedObjectFromProc(pEdit, diagnosticCollector, (IProcessorDataSyncSource)source),
                CloudSyncableEdit cEdit => this.ValidateAndCreateStagedObjectFromCloud(cEdit, diagnosticCollector, (ICloudDataSyncSource)source),
                _ => (null, $"Unknown SyncableEdit type: {edit.GetType()}")
            };
        }
        else // Deletes only deal with Proc edits
        {
            // Every modification type other than Created and Updated lands here. A
            // CloudSyncableEdit in this branch gets no staged object, and its error is recorded
            // below.
            var procEdit = edit as ProcSyncableEdit;
            stagedObject = procEdit != null ? new DeletedStagedObject(procEdit.ObjectID, string.Empty, procEdit.ObjectType) : null;

            if (stagedObject == null)
            {
                errorMessage = $"Unable to create deleted staged object for unknown edit type: {edit.GetType()}";
            }
        }

        if (!string.IsNullOrEmpty(errorMessage))
        {
            diagnosticCollector.AddNonRecoverableError(new StagedObjectCreationError(edit, errorMessage));
        }

        return stagedObject;
    }

    /// <summary>
    /// Only Created and Updated return true. Any other EntityModificationType value is treated as a
    /// delete by CreateStagedObject.
    /// </summary>
    private bool IsCreateOrUpdate(ISyncableEdit edit)
    {
        switch (edit.ModificationType)
        {
            case EntityModificationType.Create:
            case EntityModificationType.Update:
                return true;
        }

        return false;
    }

    private (IStagedObject? StagedObject, string ErrorMessage) ValidateAndCreateStagedObjectFromProc(ProcSyncableEdit edit, IDiagnosticCollector diagnosticCollector, IProcessorDataSyncSource source)
    {
        // The result starts as null with an empty message. An object type outside the switch
        // returns that pair unchanged, so the edit yields null and no error is recorded. The same
        // pair comes back after an exception thrown before assignment, but there the catch has
        // already recorded the error, so CreateStagedObject does not add a second one.
        var result = (StagedObject: default(IStagedObject), ErrorMessage: string.Empty);
        try
        {
            switch (edit.ObjectType)
            {
                // errorMsg is declared in this first section, but the whole switch block is one
                // scope. Later sections deconstruct into the same variable instead of declaring a
                // new one.
                case ObjectType.Zone:
                    (var stagedZone, var errorMsg) = StagedZone.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedZone, ErrorMessage: errorMsg);
                    break;
                case ObjectType.SwitchLeg:
                    (var stagedSwitchLeg, errorMsg) = StagedSwitchLeg.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedSwitchLeg, ErrorMessage: errorMsg);
                    break;
                case ObjectType.ControlStation:
                    (var stagedControlStation, errorMsg) = StagedControlStation.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedControlStation, ErrorMessage: errorMsg);
                    break;
                case ObjectType.ControlStationDevice:
                    (var stagedControlStationDevice, errorMsg) = StagedControlStationDevice.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedControlStationDevice, ErrorMessage: errorMsg);
                    break;
                case ObjectType.PegasusLinkNode:
                    (var stagedLinkNode, errorMsg) = StagedPegasusLinkNode.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedLinkNode, ErrorMessage: errorMsg);
                    break;
                case ObjectType.EngravingPosition:
                    (var stagedEngravingPosition, errorMsg) = StagedEngravingPosition.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedEngravingPosition, ErrorMessage: errorMsg);
                    break;
                case ObjectType.Button:
                    (var stagedButton, errorMsg) = StagedButton.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedButton, ErrorMessage: errorMsg);
                    break;
                case ObjectType.SwitchLegController:
                    (var stagedSwitchLegController, errorMsg) = StagedSwitchLegController.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedSwitchLegController, ErrorMessage: errorMsg);
                    break;
                case ObjectType.FixtureAssignment:
                    (var stagedFixtureAssignment, errorMsg) = StagedFixtureAssignment.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedFixtureAssignment, ErrorMessage: errorMsg);
                    break;
                case ObjectType.Fixture:
                    (var stagedFixture, errorMsg) = StagedFixture.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedFixture, ErrorMessage: errorMsg);
                    break;
                case ObjectType.ZoneControlUI:
                    (var stagedZoneControllerUserInterface, errorMsg) = StagedZoneControllerUserInterface.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedZoneControllerUserInterface, ErrorMessage: errorMsg);
                    break;
                case ObjectType.ButtonController:
                    (var stagedButtonController, errorMsg) = StagedButtonController.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedButtonController, ErrorMessage: errorMsg);
                    break;
                case ObjectType.ButtonGroup:
                    (var stagedButtonGroup, errorMsg) = StagedButtonGroup.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedButtonGroup, ErrorMessage: errorMsg);
                    break;
                case ObjectType.Led:
                    (var stagedLed, errorMsg) = StagedLed.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedLed, ErrorMessage: errorMsg);
                    break;
                case ObjectType.LedController:
                    (var stagedLedController, errorMsg) = StagedLedController.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedLedController, ErrorMessage: errorMsg);
                    break;
            }
        }
        catch (Exception e)
        {
            // The exception is logged and turned into a non-recoverable error instead of being
            // rethrown. One failing edit therefore does not stop AddStagedObjects from processing
            // the remaining edits.
            Log.LogError(e);
            diagnosticCollector.AddNonRecoverableError(new StagedObjectCreationError(edit, e.Message));
        }

        return result;
    }

    private (IStagedObject? StagedObject, string ErrorMessage) ValidateAndCreateStagedObjectFromCloud(CloudSyncableEdit edit, IDiagnosticCollector diagnosticCollector, ICloudDataSyncSource source)
    {
        var result = (StagedObject: default(IStagedObject), ErrorMessage: string.Empty);
        try
        {
            switch (edit.ObjectType)
            {
                case ObjectType.Area:
                    (var stagedZone, var errorMsg) = StagedCloudArea.ValidateAndCreateStagedObject(edit.ObjectID, edit.ModificationType, source, diagnosticCollector);
                    result = (StagedObject: stagedZone, ErrorMessage: errorMsg);
                    break;
                // Matched devices skip validation. The device looked up by ID from the cloud
                // source is itself returned as the staged object.
                case ObjectType.SmartLamp:
                    var device = source.GetDeviceByXId(edit.ObjectID);
                    // errorMsg was declared in the CloudArea section and is unassigned on this
                    // path, so it must be set before use. Empty means success.
                    errorMsg = "";
                    if (device == null)
                    {
                       errorMsg = "Error, device not found";
                    }

                    result = (StagedObject: device, ErrorMessage: errorMsg);
                    break;
            }
        }
        catch (Exception e)
        {
            // Same handling as the processor path: the result stays null with an empty message, so
            // the caller records nothing further.
            Log.LogError(e);
            diagnosticCollector.AddNonRecoverableError(new StagedObjectCreationError(edit, e.Message));
        }

        return result;
    }
}
