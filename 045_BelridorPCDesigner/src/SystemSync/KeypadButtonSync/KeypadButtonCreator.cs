/*
 * Attaches a keypad button already present on a staged button's parent control station device to
 * the staged ids, then copies the staged button settings onto it. CreateDomainObject fetches the
 * parent through the loader and picks the matching child button with GetButton. It then passes the
 * staged ObjectId and ExtendedObjectId to UpdateDomainObject. Create runs
 * KeypadButtonPropertySetter only when a button came back. A missing parent, a missing button or
 * any exception becomes a non-recoverable error, so nothing is thrown to the caller.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Belridor.PCDesigner.SystemSync.KeypadButtonSync
{
    [BelridorLogging]
    internal static partial class KeypadButtonCreator
    {
        internal static void Create(StagedButton stagedButton, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            KeypadButton keypadButton = CreateDomainObject(stagedButton, domainObjectLoader, diagnosticCollector);

            if (keypadButton != null)
            {
                UpdateProperties(stagedButton, diagnosticCollector, keypadButton);
            }
        }

        private static KeypadButton CreateDomainObject(StagedButton stagedButton, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            KeypadButton keypadButton = null;
            try
            {
                // The fetched object is cast to ControlStationDevice, so a parent of another type
                // throws InvalidCastException, which the catch records as a creation error.
                ControlStationDevice parentCSD = (ControlStationDevice)domainObjectLoader.Fetch(stagedButton.ParentId, (ObjectType)stagedButton.ParentType);
                if (parentCSD == null)
                {
                    throw new BelridorException($"Parent ControlStationDevice {stagedButton.ParentId} is missing for button");
                }
                keypadButton = GetButton(stagedButton, parentCSD);
                if (keypadButton == null)
                {
                    // The message lists all three keys because GetButton has tried each of them
                    // before returning null.
                    throw new BelridorException($"Button is missing with ButtonNumber {stagedButton.ButtonNumber}, ButtonInfoId {stagedButton.ButtonInfoId} and LeapButtonNumber {stagedButton.LeapButtonNumber}");
                }
                keypadButton.UpdateDomainObject(stagedButton.ObjectId, stagedButton.ExtendedObjectId);
            }
            catch (Exception exception)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedButton, ObjectType.Button, exception.Message));
                keypadButton = null;
            }
            // If UpdateDomainObject throws, null is returned as for any other failure, so Create
            // copies no properties after the error is recorded.
            return keypadButton;
        }

        private static KeypadButton GetButton(StagedButton stagedButton, ControlStationDevice parentCsd)
        {
            // Three keys are tried in turn, each over the full child list: ButtonNumber first,
            // then ButtonInfoId, then LEAPButtonNumber. The first match in enumeration order wins,
            // so duplicates after it are ignored. Example: with no child numbered 3 but one child
            // whose ButtonInfoId equals the staged one, that child is returned after one
            // information log.
            KeypadButton keypadButton = parentCsd.GetChildButtons().FirstOrDefault(b => b.ButtonNumber == stagedButton.ButtonNumber);
            if (null == keypadButton)
            {
                // This is logged as information rather than an error because a later key may still
                // find the button.
                Log.LogInformation("Keypad button object is missing for id {ObjectId} and ButtonNumber {ButtonNumber}", stagedButton.ObjectId, stagedButton.ButtonNumber);
                keypadButton = parentCsd.GetChildButtons().FirstOrDefault(b => b.ButtonInfoId == stagedButton.ButtonInfoId);
            }
            if (null == keypadButton)
            {
                Log.LogInformation("Keypad button object is missing for id {ObjectId} and ButtonInfoId {ButtonInfoId}", stagedButton.ObjectId, stagedButton.ButtonInfoId);
                // This is the last fallback. A null result here makes CreateDomainObject raise the
                // missing-button error.
                keypadButton = parentCsd.GetChildButtons().FirstOrDefault(b => b.LEAPButtonNumber == stagedButton.LeapButtonNumber);
            }
            return keypadButton;
        }

        private static void UpdateProperties(StagedButton stagedButton, IDiagnosticCollector diagnosticCollector, KeypadButton keypadButton)
        {
            try
            {
                KeypadButtonPropertySetter.SetAll(keypadButton, stagedButton, diagnosticCollector);
            }
            catch (Exception exception)
            {
                // Exceptions from the property setter are recorded as an update error against the
                // KeypadButton type.
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedButton, ObjectType.Button, exception.Message));
            }
        }

        /// <summary>
        /// This logger is used for the fallback messages written by GetButton.
        /// </summary>
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
    }
}
