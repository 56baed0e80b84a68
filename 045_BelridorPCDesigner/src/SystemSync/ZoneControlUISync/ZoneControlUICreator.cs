/*
 * Rebuilds one zone control UI from its staged record in two phases. First it finds the existing
 * domain object under its parent control station device; then it copies the staged settings onto
 * it. Finding fetches the parent by the staged parent id and type, matches a child by
 * ControlNumber, and stamps the staged object ids onto the match. An exception while finding is
 * recorded as a non-recoverable creation error. An exception escaping the property setter is
 * recorded as a non-recoverable update error. Neither is rethrown, and properties are copied only
 * when an object was found.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ZoneControlUISync;

#pragma warning disable CA1515
[BelridorLogging]
#pragma warning restore CA1515
static class ZoneControlUICreator
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    internal static void Create(StagedZoneControllerUserInterface stagedZoneControlUI, IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector)
    {
        ZoneControlUI domainObject = CreateDomainObject(stagedZoneControlUI, domainObjectLoader, diagnosticCollector);

        if (domainObject is not null)
        {
            UpdateProperties(stagedZoneControlUI, diagnosticCollector, domainObject);
        }
    }

    private static ZoneControlUI CreateDomainObject(StagedZoneControllerUserInterface stagedZoneControlUI, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
    {
        // Declared outside the try so that the matched object can be returned; the catch clears
        // it, so no properties are set after a recorded creation error.
        ZoneControlUI zoneControlUI = null;
        try
        {
            // If the fetched object is not a ControlStationDevice, this cast throws
            // InvalidCastException, which the catch below records like any other failure.
            ControlStationDevice parentCsd = (ControlStationDevice)domainObjectLoader.Fetch(stagedZoneControlUI.ParentId, (ObjectType)stagedZoneControlUI.ParentType);
            if (parentCsd is null)
            {
                throw new BelridorException($"Parent ControlStationDevice {stagedZoneControlUI.ParentId} is missing for ZoneControllerUI");
            }

            zoneControlUI = GetZoneControlUI(stagedZoneControlUI, parentCsd);
            if (zoneControlUI is null)
            {
                throw new BelridorException("ZoneControlUI is missing");
            }

            zoneControlUI.UpdateDomainObject(stagedZoneControlUI.ObjectId, stagedZoneControlUI.ExtendedObjectId);
        }
        catch (Exception e)
        {
            diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedZoneControlUI, ObjectType.ZoneControlUI, e.Message));
            zoneControlUI = null;
        }

        return zoneControlUI;
    }

    private static ZoneControlUI GetZoneControlUI(StagedZoneControllerUserInterface stagedZoneControlUI, ControlStationDevice parentCsd)
    {
        ZoneControlUI zoneControlUI = parentCsd.ChildZoneControlUIs.FirstOrDefault(x => x.ControlNumber == stagedZoneControlUI.ControlNumber);

        // Fallback for models that define exactly one zone control UI: the first child is used
        // whatever its ControlNumber. For example, staged ControlNumber 2 is accepted against a
        // lone child numbered 1. If there are no children at all, the result stays null and the
        // caller throws.
        if (zoneControlUI is null && parentCsd.ModelInfo.ZoneControlUIInfoList.Count == 1)
        {
            Log.LogInformation("ZoneControlUI object is missing for id {ObjectId} and ControlNumber {ControlNumber}",
                stagedZoneControlUI.ObjectId, stagedZoneControlUI.ControlNumber);

            zoneControlUI = parentCsd.ChildZoneControlUIs.FirstOrDefault();
        }

        return zoneControlUI;
    }

    private static void UpdateProperties(StagedZoneControllerUserInterface stagedZoneControlUI,
        IDiagnosticCollector diagnosticCollector, ZoneControlUI zoneControlUI)
    {
        try
        {
            // Properties set before an exception stay applied; only the error message reaches the
            // collector.
            ZoneControlUIPropertySetter.SetAll(zoneControlUI, stagedZoneControlUI, diagnosticCollector);
        }
        catch (Exception e)
        {
            diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedZoneControlUI, ObjectType.ZoneControlUI, e.Message));
        }
    }

}
