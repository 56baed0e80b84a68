/*
 * Turns a new staged indicator into a domain object by finding the matching Led already on its
 * parent keypad device, rather than constructing one. Create first resolves the parent and the Led
 * and binds the staged ids to it, then copies properties through LedPropertySetter. Each stage
 * catches its own exceptions and none reach the caller: a lookup failure records a creation error
 * and skips property copying, while a property failure records an update error.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.LedSync
{
    [BelridorLogging]
    internal static partial class LedCreator
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        internal static void Create(StagedLed stagedLed, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            Led? led = CreateDomainObject(stagedLed, domainObjectLoader, diagnosticCollector);
            if (led != null)
            {
                UpdateProperties(stagedLed, diagnosticCollector, led);
            }
        }

        private static Led? CreateDomainObject(StagedLed stagedLed, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            Led? led = null;
            try
            {
                // Both casts are unchecked, so a fetched object that is not a ControlStationDevice
                // throws an invalid cast, and the catch below turns that into a creation error.
                ControlStationDevice? parentCsd = (ControlStationDevice?)domainObjectLoader.Fetch(stagedLed.ParentId, (ObjectType)stagedLed.ParentType);
                if (parentCsd == null)
                {
                    throw new BelridorException($"Parent device {stagedLed.ParentId} is missing for led");
                }
                led = GetLed(stagedLed, parentCsd);
                if (led == null)
                {
                    throw new BelridorException($"Led is missing with LedNumber {stagedLed.LedNumber} and ComponentNumber {stagedLed.DeviceComponentNumber}");
                }
                // If this call throws, the catch clears led, so Create sets no properties after the
                // creation error is recorded.
                led.UpdateDomainObject(stagedLed.ObjectId, stagedLed.ExtendedObjectId);
            }
            catch (Exception ex)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedLed, ObjectType.Led, ex.Message));
                led = null;
            }
            return led;
        }

        private static Led? GetLed(StagedLed stagedLed, ControlStationDevice parentCsd)
        {
            // LedNumber is tried first, and ComponentNumber only if no Led has that number. For
            // example, staged LedNumber 3 with no Led numbered 3 falls back to the Led whose
            // ComponentNumber equals DeviceComponentNumber; FirstOrDefault takes the first of any
            // duplicates.
            Led? led = parentCsd.ObservableLeds.FirstOrDefault(led => led.LedNumber == stagedLed.LedNumber);
            if (led == null)
            {
                Log.LogInformation("Led object is missing for id {ObjectId} and LedNumber {LedNumber}", stagedLed.ObjectId, stagedLed.LedNumber);
                led = parentCsd.ObservableLeds.FirstOrDefault(led => led.ComponentNumber == stagedLed.DeviceComponentNumber);
            }
            return led;
        }

        private static void UpdateProperties(StagedLed stagedLed, IDiagnosticCollector diagnosticCollector, Led led)
        {
            try
            {
                LedPropertySetter.SetAll(led, stagedLed, diagnosticCollector);
            }
            catch (Exception ex)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedLed, ObjectType.Led, ex.Message));
            }
        }
    }
}
