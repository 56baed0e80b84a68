/*
 * Attaches the keypad controller already held by a staged button controller's parent control
 * station device to the staged ids, then copies the staged settings onto it. The parent is fetched
 * through the loader using the staged ParentId and ParentType, and its KeypadController becomes
 * the target. UpdateDomainObject then receives the staged ObjectId and ExtendedObjectId. Property
 * copying runs only when a controller was found, and any exception in either step becomes a
 * non-recoverable diagnostic instead of leaving the method.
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

namespace Belridor.PCDesigner.SystemSync.KeypadControllerSync
{
    internal static class KeypadControllerCreator
    {
        internal static void Create(StagedButtonController stagedKeypadController, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            KeypadController keypadController = CreateDomainObject(stagedKeypadController, domainObjectLoader, diagnosticCollector);

            if (keypadController != null)
            {
                UpdateProperties(stagedKeypadController, diagnosticCollector, keypadController);
            }
        }

        private static KeypadController CreateDomainObject(StagedButtonController stagedKeypadController, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            KeypadController keypadController = null;
            try
            {
                // The fetched object is cast to ControlStationDevice, so a parent of another type
                // throws InvalidCastException, which the catch records as a creation error.
                ControlStationDevice parentCSD = (ControlStationDevice)domainObjectLoader.Fetch(stagedKeypadController.ParentId, (ObjectType)stagedKeypadController.ParentType);
                if (parentCSD == null)
                {
                    throw new BelridorException($"Parent ControlStationDevice {stagedKeypadController.ParentId} is missing for keypadcontroller");
                }
                // No controller is constructed here. A parent without a KeypadController is
                // treated as a creation failure.
                keypadController = parentCSD.KeypadController;
                if (keypadController == null)
                {
                    throw new BelridorException($"KeypadController is missing in ControlsStationDevice {stagedKeypadController.ParentId}");
                }
                keypadController.UpdateDomainObject(stagedKeypadController.ObjectId, stagedKeypadController.ExtendedObjectId);
            }
            catch (Exception exception)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedKeypadController, ObjectType.KeypadController, exception.Message));
                keypadController = null;
            }
            // If UpdateDomainObject throws, null is returned as for any other failure, so Create
            // copies no properties after the error is recorded.
            return keypadController;
        }

        /// <summary>
        /// An invalid MultitapTime or a model mismatch is reported by the setter as a recoverable
        /// error. Only exceptions reach this catch.
        /// </summary>
        private static void UpdateProperties(StagedButtonController stagedKeypadController, IDiagnosticCollector diagnosticCollector, KeypadController keypadController)
        {
            try
            {
                KeypadControllerPropertySetter.SetAll(keypadController, stagedKeypadController, diagnosticCollector);
            }
            catch (Exception exception)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedKeypadController, ObjectType.KeypadController, exception.Message));
            }
        }
    }
}
