/*
 * Creates or reuses the live device for a staged control-station device, then applies its
 * properties. CreateDomainObject resolves the parent station and reuses a device already stored
 * under the staged id; otherwise it builds one from the model info through the application
 * dispatcher and stamps it with the staged ids. Create calls UpdateProperties only when a device
 * came back. Failures in the two stages become non-recoverable errors of separate types, one for
 * creation and one for update.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.ControlStationDeviceSync;

internal static class ControlStationDeviceCreator
{
    internal static void Create(StagedControlStationDevice stagedControlStationDevice,
                              IDiagnosticCollector diagnosticCollector,
                              IDomainObjectLoader domainObjectLoader, IStagedObjectsRepository stagedObjectsRepository)
    {
        ControlStationDevice? cSDevice = CreateDomainObject(stagedControlStationDevice, diagnosticCollector, domainObjectLoader);
        if (cSDevice is not null)
        {
            UpdateProperties(stagedControlStationDevice, domainObjectLoader, diagnosticCollector, cSDevice, stagedObjectsRepository);
        }
    }

    private static ControlStationDevice? CreateDomainObject(StagedControlStationDevice stagedControlStationDevice,
                                                         IDiagnosticCollector diagnosticCollector,
                                                         IDomainObjectLoader domainObjectLoader)
    {
        ControlStationDevice? csd = null;

        try
        {
            // The parent is looked up by the staged parent id and type; a missing parent throws
            // into the catch below, so the device is neither created nor updated.
            var csdParent = (Gulliver.DomainObjects.ControlStation)domainObjectLoader.Fetch(stagedControlStationDevice.ParentId, (ObjectType)stagedControlStationDevice.ParentType)
                ?? throw new BelridorException($"Parent ControlStation {stagedControlStationDevice.ParentId} is missing for ControlStationDevice");

            // An existing device is reused as it is, with no model lookup and no id update.
            csd = domainObjectLoader.Fetch(stagedControlStationDevice.ObjectId, ObjectType.ControlStationDevice) as ControlStationDevice;
            if (csd is null)
            {
                var modelInfo = ModelInfo.Fetch(stagedControlStationDevice.ModelInfoId);
                if (modelInfo is null)
                {
                    throw new BelridorException($"ModelInfo is coming null for ModelInfoId : {stagedControlStationDevice.ModelInfoId}");
                }

                // Creation through the parent runs via the application dispatcher, and csd is
                // assigned inside the delegate, so it is checked for null afterwards.
                UtilityFunctions.RunOnApplicationDispatcher(() =>
                {
                    csd = csdParent.AddNewCSDAndOverrideAutoLinkAssignment(modelInfo);
                });

                if (csd is null)
                {
                    throw new BelridorException($"Failed to create new {ObjectType.ControlStationDevice} DO");
                }

                // Stamps the new device with the staged ObjectId and ExtendedObjectId.
                csd.UpdateDomainObject(stagedControlStationDevice.ObjectId, stagedControlStationDevice.ExtendedObjectId);
            }
        }
        catch (Exception ex)
        {
            // csd is cleared on any failure, so if the stamping step fails, the new device is
            // not returned and its properties are not applied.
            csd = null;
            diagnosticCollector.AddNonRecoverableError(
                    new DomainObjectCreationError(stagedControlStationDevice, ObjectType.ControlStationDevice, ex.Message)
                );
        }

        return csd;
    }

    private static void UpdateProperties(StagedControlStationDevice stagedControlStationDevice,
                                                  IDomainObjectLoader domainObjectLoader,
                                                  IDiagnosticCollector diagnosticCollector,
                                                  ControlStationDevice cSDevice, IStagedObjectsRepository stagedObjectsRepository)
    {
        try
        {
            ControlStationDevicePropertySetter.SetAll(cSDevice, stagedControlStationDevice,
                                                                        diagnosticCollector,
                                                                        domainObjectLoader, stagedObjectsRepository);
        }
        catch (Exception ex)
        {
            // Any exception from the property setter is reported here as an update error rather
            // than a creation error.
            diagnosticCollector.AddNonRecoverableError(
                    new DomainObjectUpdationError(stagedControlStationDevice, ObjectType.ControlStationDevice, ex.Message)
                );
        }
    }
}
