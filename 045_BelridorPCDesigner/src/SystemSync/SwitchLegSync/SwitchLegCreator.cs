/*
 * Builds a SwitchLeg domain object from a StagedSwitchLeg. It reuses one already loaded under the
 * same ObjectId, or else adds a new one to the parent area on the application dispatcher. When the
 * area rejects the add because a switch leg may not sit under a zone, validations are suspended
 * and the leg is added to the area above the zone instead. Once an object exists, its properties
 * are copied and its daylighting design type is taken from the staged controller. Failures are
 * recorded as non-recoverable errors rather than thrown to the caller.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSync.SwitchLegControllerSync;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using System;
using StagedEnums = Belridor.PCDesigner.StagedEnums;

namespace Belridor.PCDesigner.SystemSync.SwitchLegSync
{
    /// <summary>
    /// Helps with creating the SwitchLeg domain object
    /// </summary>
    static class SwitchLegCreator
    {
        /// <summary>
        /// Properties are updated only when creation returns an object; a null result means an
        /// error has already been recorded.
        /// </summary>
        internal static void Create(StagedSwitchLeg stagedSwitchLeg, IDiagnosticCollector diagnosticCollector, IDomainObjectLoader domainObjectLoader, IStagedObjectsRepository stagedObjectsRepository )
        {
            SwitchLeg? switchLeg = default;
            // The lambda assigns the captured local, which is read once the dispatcher call has
            // returned.
            UtilityFunctions.RunOnApplicationDispatcher(() =>
            switchLeg = CreateDomainObject(stagedSwitchLeg, diagnosticCollector, domainObjectLoader));

            if (switchLeg != null)
            {
                UpdateProperties(switchLeg, stagedSwitchLeg, diagnosticCollector, stagedObjectsRepository);

            }
        }

        private static SwitchLeg? CreateDomainObject(StagedSwitchLeg stagedSwitchLeg, IDiagnosticCollector diagnosticCollector, IDomainObjectLoader domainObjectLoader)
        {
            SwitchLeg? switchLeg = default;
            try
            {
                // The cast to Area throws if the parent is another type; the outer catch records
                // this like a missing parent.
                Area? parentArea = (Area)domainObjectLoader.Fetch(stagedSwitchLeg.ParentId, (ObjectType)stagedSwitchLeg.ParentType);
                if (!stagedSwitchLeg.LoadType.HasValue || parentArea is null)
                {
                    throw new BelridorException($"Parent area {parentArea?.Id} missing or LoadType HasValue : {stagedSwitchLeg.LoadType.HasValue} for SwitchLeg ");
                }
                // An existing leg with this ObjectId is reused, so a repeated sync adds no
                // duplicate.
                switchLeg = domainObjectLoader.Fetch(stagedSwitchLeg.ObjectId, ObjectType.SwitchLeg) as SwitchLeg;
                if (switchLeg is null)
                {
                    var loadType = SyncUtilities.ConvertStagedEnumToDOEnum<LoadType, StagedEnums.LoadType>(stagedSwitchLeg.LoadType.Value);

                    UtilityFunctions.RunOnApplicationDispatcher(() =>
                    {
                        try
                        {
                            switchLeg = parentArea.AddNewSwitchLeg(stagedSwitchLeg.ObjectId, stagedSwitchLeg.ExtendedObjectId, loadType);
                        }
                        catch (PreValidationException ex)
                        {
                            // Only PreValidationException is handled here; any other exception
                            // reaches the outer catch.
                            switchLeg = HandleSwitchlegCreationException(stagedSwitchLeg, domainObjectLoader, loadType, ex);
                        }
                    });

                    // Null here means the zone fallback found no zone to use.
                    if (switchLeg is null)
                    {
                        throw new BelridorException($"Failed to create new {ObjectType.SwitchLeg} DO");
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure above ends here, with the staged LoadType prefixed to the message,
                // and the method then returns null.
                diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedSwitchLeg, ObjectType.SwitchLeg, $"LoadType: {stagedSwitchLeg.LoadType} | {ex.Message}"));
            }
            return switchLeg;
        }
        private static SwitchLeg? HandleSwitchlegCreationException(StagedSwitchLeg stagedSwitchLeg, IDomainObjectLoader domainObjectLoader, LoadType loadType, PreValidationException ex)
        {
            SwitchLeg? switchLeg = default;
            if(ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.BR_SWITCHLEG_UNDER_ZONE_NOT_ALLOWED)
            {
                // Validations stay suspended until this block is disposed when the if branch ends,
                // so the fallback add is not rechecked against the under-zone rule.
                using var block = Singleton<BusinessRuleManager>.Instance.SuspendValidationsBlock();
                if (!stagedSwitchLeg.ZoneId.HasValue)
                {
                    throw new BelridorException("Error occurred while creating SwitchLeg due to missing ZoneId");
                }

                // A zone that cannot be fetched leaves switchLeg null, and the caller records a
                // creation error.
                var zone = (Zone)domainObjectLoader.Fetch(stagedSwitchLeg.ZoneId.Value, ObjectType.Zone);
                if (zone != null)
                {
                    // The leg is added to the zone's parent, which the code casts to Area, using
                    // the same ids and load type as the first attempt.
                    switchLeg = ((Area)zone.BelridorParent)!.AddNewSwitchLeg(stagedSwitchLeg.ObjectId, stagedSwitchLeg.ExtendedObjectId, loadType);
                }
            }
            // Any other business rule failure is reported as an error
            else
            {
                throw new BelridorException($"Business rule failed while creating the switchleg | Error code: {ex.BusinessRulesErrorCodeEnum} Message: {ex.Message}");
            }

            return switchLeg;
        }

        private static void UpdateProperties(SwitchLeg switchLeg, StagedSwitchLeg stagedSwitchLeg, IDiagnosticCollector diagnosticCollector, IStagedObjectsRepository stagedObjectsRepository)
        {
            try
            {
                // SetAll runs before the ControllerId check, so properties are still copied when
                // the id is missing, and only the daylighting step is skipped.
                SwitchLegPropertySetter.SetAll(switchLeg, stagedSwitchLeg, diagnosticCollector);

                if (!stagedSwitchLeg.ControllerId.HasValue)
                {
                    throw new BelridorException("SwitchLegController Id is missing");
                }

                SetDaylightDesigningType(switchLeg, stagedSwitchLeg.ControllerId.Value, stagedObjectsRepository);

            }
            catch (Exception exception)
            {
                // Errors from SetAll, the id check and the controller lookup are all recorded as
                // one update error.
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedSwitchLeg, ObjectType.SwitchLeg, exception.Message));
            }
        }

        private static void SetDaylightDesigningType(SwitchLeg switchLeg, uint switchLegControllerId, IStagedObjectsRepository stagedObjectsRepository)
        {
            // The controller is read from the staged repository by id, not from loaded domain
            // objects.
            var stagedController = stagedObjectsRepository.Get<StagedSwitchLegController>(ObjectType.SwitchLegController, switchLegControllerId);
            SwitchLegControllerPropertySetter.SetDaylightingDesignType(switchLeg, stagedController);
        }
    }
}
