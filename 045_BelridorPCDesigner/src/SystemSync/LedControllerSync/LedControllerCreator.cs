/*
 * Attaches the LED controller already held by a staged controller's parent control station device
 * to the staged ids, then fills it from the staged settings. The parent is fetched through the
 * loader, its LedController becomes the target, and that controller receives the staged ObjectId
 * and ExtendedObjectId. Create calls CreateDomainObject first and runs UpdateProperties only on a
 * non-null result, so a missing parent or controller stops before any property is set. Every
 * exception in either step is caught and recorded as a non-recoverable error, so nothing is thrown
 * to the caller.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.LedControllerSync
{
    internal static class LedControllerCreator
    {
        internal static void Create(StagedLedController stagedLedController, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            LedController ledController = CreateDomainObject(stagedLedController, domainObjectLoader, diagnosticCollector);

            if (ledController != null)
            {
                UpdateProperties(stagedLedController, diagnosticCollector, ledController);
            }
        }

        private static LedController CreateDomainObject(StagedLedController stagedLedController, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            LedController ledController = null;
            try
            {
                // The loader is given the staged ParentId and ParentType cast to ObjectType. The
                // result is cast to ControlStationDevice, so a parent of another type throws
                // InvalidCastException, and the catch below records that as the same creation
                // error.
                ControlStationDevice parentCSD = (ControlStationDevice)domainObjectLoader.Fetch(stagedLedController.ParentId, (ObjectType)stagedLedController.ParentType);
                if (parentCSD == null)
                {
                    throw new BelridorException($"Parent ControlStationDevice {stagedLedController.ParentId} is missing for ledcontroller");
                }
                // No controller is built here: it must already exist on the parent, and this step
                // only binds the staged ids to it.
                ledController = parentCSD.LedController;
                if (ledController == null)
                {
                    throw new BelridorException($"LedController is missing in ControlsStationDevice {stagedLedController.ParentId}");
                }
                ledController.UpdateDomainObject(stagedLedController.ObjectId, stagedLedController.ExtendedObjectId);
            }
            catch (Exception exception)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedLedController, ObjectType.LedController, exception.Message));
                ledController = null;
            }
            // If UpdateDomainObject throws, null is returned as for any other failure, so Create
            // applies no properties after the error is recorded.
            return ledController;
        }

        /// <summary>
        /// Only exceptions reach this catch. A model mismatch is reported by the setter as a
        /// recoverable error and does not land here.
        /// </summary>
        private static void UpdateProperties(StagedLedController stagedLedController, IDiagnosticCollector diagnosticCollector, LedController ledController)
        {
            try
            {
                LedControllerPropertySetter.SetAll(ledController, stagedLedController, diagnosticCollector);
            }
            catch (Exception exception)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedLedController, ObjectType.LedController, exception.Message));
            }
        }
    }
}
