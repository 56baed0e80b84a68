/*
 * Creates a zone domain object for a staged zone, or reuses one already loaded under the same id,
 * and then copies the staged properties onto it. Creation runs on the application dispatcher,
 * while the property update afterwards runs on the calling thread. Creation and update failures
 * are recorded as diagnostics instead of being thrown. A rule error for too many zones in one area
 * is recorded as recoverable, and an automatic remedy is run for it.
 */
using System;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.Preprocess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSync.ZoneSync.ZonesInAreaLimitRecovery;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.PCDesigner.SystemSync.ZoneSync;

static class ZoneCreator
{
    internal static void Create(
        StagedZone stagedZone, IDiagnosticCollector diagnosticCollector,
        IDomainObjectLoader domainObjectLoader, IStagedObjectsRepository stagedObjectsRepository)
    {
        // Set inside the dispatcher callback; UpdateProperties runs only when a zone came back, so
        // a failed creation adds no update error.
        Zone? zone = null;
        UtilityFunctions.RunOnApplicationDispatcher(() =>
        {
            zone = CreateDomainObject(stagedZone, diagnosticCollector, domainObjectLoader, stagedObjectsRepository);
        });
        if (zone != null)
        {
            UpdateProperties(zone, stagedZone, diagnosticCollector);
        }
    }

    private static Zone? CreateDomainObject(StagedZone stagedZone,
        IDiagnosticCollector diagnosticCollector, IDomainObjectLoader domainObjectLoader,
        IStagedObjectsRepository stagedObjectsRepository)
    {
        Zone? zone = null;
        // Looked up before the try, so an exception while finding the parent area is not turned
        // into a diagnostic here.
        var zoneParent = ObjectSyncHelper.GetParentArea(stagedZone.ParentId, domainObjectLoader, diagnosticCollector);
        var creationErrorHandled = false;
        try
        {
            // An existing object with this id is reused; if the fetch yields nothing or something
            // that is not a Zone, the as-cast leaves null and a new zone is added to the parent.
            zone = domainObjectLoader.Fetch(stagedZone.ObjectId, ObjectType.Zone) as Zone;

            UtilityFunctions.RunOnApplicationDispatcher(() =>
            {
                try
                {
                    zone ??= zoneParent.AddNewZone(stagedZone.ObjectId, stagedZone.ExtendedObjectId);
                }
                catch (PreValidationException ex)
                {
                    // A rule failure from AddNewZone is handled inside the dispatcher callback, so
                    // it never reaches the outer catch and zone stays null.
                    creationErrorHandled = true;
                    HandleZoneCreationException(zoneParent, stagedZone, ex, diagnosticCollector, domainObjectLoader,
                        stagedObjectsRepository);
                }
            });

            if (zone == null && !creationErrorHandled)
            {
                throw new BelridorException("Failed to create new " + ObjectType.Zone + " DO");
            }
        }
        catch (PreValidationException ex)
        {
            HandleZoneCreationException(zoneParent, stagedZone, ex, diagnosticCollector, domainObjectLoader, stagedObjectsRepository);
        }
        catch (Exception ex)
        {
            diagnosticCollector.AddNonRecoverableError(
                new DomainObjectCreationError(stagedZone, ObjectType.Zone, ex.Message));
        }

        return zone;
    }
    private static void UpdateProperties(Zone zone, StagedZone stagedZone, IDiagnosticCollector diagnosticCollector)
    {
        try
        {
            ZonePropertySetter.SetAll(zone, stagedZone, diagnosticCollector);
        }
        catch (Exception ex)
        {
            diagnosticCollector.AddNonRecoverableError(
                new DomainObjectUpdationError(stagedZone, ObjectType.Zone, ex.Message));
        }
    }
    
    private static void HandleZoneCreationException(Area zoneParent, StagedZone stagedZone, PreValidationException ex, IDiagnosticCollector diagnosticCollector, IDomainObjectLoader domainObjectLoader, IStagedObjectsRepository stagedObjectsRepository)
    {
        // Only the zone-count limit (the code 007's MaxNumberOfZonesPerArea rule raises) goes to the auto-fix, and any other rule failure becomes a
        // non-recoverable creation error.
        if ((int)ex.BusinessRulesErrorCodeEnum == ((int)BusinessRulesErrorCodeEnum.MaxZonesPerAreaErrorCode))
        {
            HandleMaxNumberOfZonesPerAreaViolation(zoneParent, stagedZone, diagnosticCollector, domainObjectLoader,
                stagedObjectsRepository);
        }
        else
        {
            diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedZone, ObjectType.Zone,
                ex.Message));
        }
    }
    
    private static void HandleMaxNumberOfZonesPerAreaViolation(Area zoneParent, StagedZone stagedZone,
        IDiagnosticCollector diagnosticCollector, IDomainObjectLoader domainObjectLoader, IStagedObjectsRepository stagedObjectsRepository)
    {
        // The same error object goes to both the collector and MaxZonesInAreaAutoFix, so the
        // remedy works from the staged zone and parent area that were recorded.
        var maxZonesInAreaError = new MaxNumberOfZonesReachedError(stagedZone, zoneParent);
        diagnosticCollector.AddAndRunRemedyForRecoverableError(maxZonesInAreaError,
            new MaxZonesInAreaAutoFix(maxZonesInAreaError, domainObjectLoader, diagnosticCollector, stagedObjectsRepository));
    }
}
