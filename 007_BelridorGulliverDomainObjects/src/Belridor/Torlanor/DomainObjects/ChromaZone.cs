/*
 * Describes a colour-tunable zone whose totals and links come from the emitters assigned to it,
 * and whose control type comes from its first load type. The warm-dim curve data is built in two
 * cached steps: the curve definitions come from the zone's smart lamp info, and the project's
 * curve objects are then matched to those definitions by id. Both caches stay in place until
 * ResetWarmDimCurveInfo clears them, and curve-id validation reads them through the same
 * properties. The static constructor registers the business rules that PreValidate and the command
 * framework apply to this type, and the load-type and fixture updates run with validation
 * suspended.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.DomainObjects.Serialization;
using Belridor.Gulliver.DomainObjects.Interfaces;

namespace Belridor.Gulliver.DomainObjects;

public class ChromaZone : Zone
{
    /// <summary>
    /// Created on first read of RuntimeDomainObject and reused for the object's lifetime.
    /// </summary>
    private ChromaZoneRuntimeDomainObject runtimeZone;

    /// <summary>
    /// Cache behind AvailableWarmDimCurveInfos; null means not yet computed, and only
    /// ResetWarmDimCurveInfo sets it back to null.
    /// </summary>
    protected List<DimCurveDefinitionInfo> availableWarmDimCurveInfos;
    /// <summary>
    /// Cache behind AvailableWarmDimCurves, with the same null-means-unset rule as the field above.
    /// </summary>
    protected IEnumerable<DimCurve> availableWarmDimCurves;

    /// <summary>
    /// The total wattage of each emitter assigned to the Chroma zone
    /// </summary>
    public override uint TotalWattage
    {
        get
        {
            // Only Emitter zonables are summed, so any other assigned zonable adds no wattage,
            // unlike TotalFixtureQuantity, which counts every zonable.
            return (uint)GetAssignedZonables().OfType<Emitter>()
                .Sum(emitter => emitter.GetTotalWattage());
        }
    }

    public override ControlType ControlType
    {
        get
        {
            // Only the first load type decides the control type; with no load types the enum
            // default is returned.
            if (LoadTypes.Any())
            {
                return LoadTypeReference.Instance.GetControlTypeForGivenLoadType(LoadTypes.First());
            }

            return default;
        }
    }

    /// <summary>
    /// BACnet Id for Chroma Zone
    /// </summary>
    public uint? CCTBACnetId
    {
        get
        {
            var bacnetId = BACNetId;
            // The CCT id exists only when the base BACnet id is set, and it is derived from the
            // zone number rather than from that id: zone 5 gives 10005.
            if (bacnetId == null)
            {
                return null;
            }

            return 10000 + ZoneNumber;
        }
    }
    
    public override Dictionary<BACnetObjectInstanceType, uint> GetAllObjectInstanceIdsForBacnet()
    {
        Dictionary<BACnetObjectInstanceType, uint> objectIdDictionary = base.GetAllObjectInstanceIdsForBacnet();

        if (CCTBACnetId != null)
        {
            // The indexer adds the CCT entry or overwrites one the base dictionary already holds.
            objectIdDictionary[BACnetObjectInstanceType.CCT] = (uint)CCTBACnetId;
        }

        return objectIdDictionary;
    }

    /// <summary>
    /// The set of DimCurveDefinitionInfo associated with the chroma zone
    /// this uses the associated SmartLamp to determine the WarmDimCurveGroupType
    /// </summary>
    public List<DimCurveDefinitionInfo> AvailableWarmDimCurveInfos
    {
        get
        {
            SmartLampInfo associatedSmartLampInfo = GetAssociatedSmartLampInfo();
            // When no lamp is assigned, a DALIDualChannelColor zone falls back to the first
            // filtered smart lamp info of type RobinBulb.
            if (associatedSmartLampInfo == null && this.ControlType == ControlType.DALIDualChannelColor)
            {
                associatedSmartLampInfo = ProductInfoHelper.FilteredSmartLampInfos.FirstOrDefault(fp => fp.FixtureProductType == SmartLampFixtureType.RobinBulb);
            }

            if (associatedSmartLampInfo == null)
            {
                // This sets the cache to an empty list rather than null, so later reads keep
                // returning it, even after a lamp is assigned, until ResetWarmDimCurveInfo runs.
                availableWarmDimCurveInfos = [];
            }
            else if (availableWarmDimCurveInfos == null && associatedSmartLampInfo.WarmDimCurveGroupType != WarmDimCurveGroupType.None)
            {
                // This is computed only when the cache is null and the lamp has a curve group; if
                // the group is None, the cache stays null and null is returned.
                availableWarmDimCurveInfos = DimCurveDefinitionInfo.GetFilteredDimCurveDefinitionInfos((uint)associatedSmartLampInfo.WarmDimCurveGroupType, ControlType, ProductInfoHelper.IsFeatureFlagEnabledForProjectLocation);
            }

            return availableWarmDimCurveInfos;
        }
    }
    
    /// <summary>
    /// Get the SmartLampInfo associated with the ChromaZone, used to populate SmartLampInfo Properties in the UI
    /// </summary>
    /// <returns></returns>
    public SmartLampInfo GetAssociatedSmartLampInfo()
    {
        // Only the first assigned emitter is checked, and it yields an info only when its
        // BelridorParent is a SmartLamp.
        return (GetAssignedZonables().OfType<Emitter>()?.FirstOrDefault()?.BelridorParent as SmartLamp)?.SmartLampInfo;
    }

    /// <summary>
    /// The set of DimCurves available for the zone, calculated based on the AvailableWarmDimCurveInfos and the curves in the project
    /// </summary>
    public IEnumerable<DimCurve> AvailableWarmDimCurves
    {
        get
        {
            SmartLampFixtureType? fixtureProductType = GetAssociatedSmartLampInfo()?.FixtureProductType;
            // Uses the same RobinBulb fallback as AvailableWarmDimCurveInfos, so both properties
            // agree on whether a lamp type is present.
            if (fixtureProductType == null && this.ControlType == ControlType.DALIDualChannelColor)
            {
                fixtureProductType = ProductInfoHelper.FilteredSmartLampInfos.FirstOrDefault(fp => fp.FixtureProductType == SmartLampFixtureType.RobinBulb)?.FixtureProductType;
            }

            if (fixtureProductType == null)
            {
                availableWarmDimCurves = [];
            }
            else if (availableWarmDimCurves == null)
            {
                var availableDimCurves = Project.Fetch().GetChildDimCurves();
                // Join is deferred, so the cached sequence repeats the match against the captured
                // project curve list each time it is enumerated. It yields the project DimCurve
                // objects whose DimCurveInfo.Id equals an available definition's Id, in the order
                // of the definitions.
                availableWarmDimCurves = (AvailableWarmDimCurveInfos ?? Enumerable.Empty<DimCurveDefinitionInfo>()).Join(availableDimCurves, 
                                                                         (DimCurveDefinitionInfo curveInfo) => curveInfo.Id, 
                                                                         curveDO => curveDO.DimCurveInfo.Id, 
                                                                         (DimCurveDefinitionInfo curveInfo, DimCurve curveDO) => curveDO);
            }
            return availableWarmDimCurves;
        }
    }

    /// <summary>
    /// Gets the Default WarmDimCurve info for the Chroma zone 
    /// </summary>
    public DimCurveDefinitionInfo DefaultWarmDimCurveInfo
    {
        get
        {
            // The null-conditional covers the case where AvailableWarmDimCurveInfos returns null
            // because the lamp's group type is None.
            return AvailableWarmDimCurveInfos?.FirstOrDefault();
        }
    }

    public override uint TotalFixtureQuantity
    {
        get
        {
            // Counts every assigned zonable, not only emitters.
            return (uint)GetAssignedZonables().Count;
        }
    }

    public override IRuntimeDomainObject RuntimeDomainObject
    {
        get
        {
            // The runtime object is built lazily and kept, so every caller shares one instance
            // bound to this zone.
            if (runtimeZone == null)
            {
                runtimeZone = new ChromaZoneRuntimeDomainObject(this);
            }
            return runtimeZone;
        }
    }

    public bool IsWarmDimSupported
    {
        get
        {
            return ControlType.IsWarmDimSupported();
        }
    }
    
    public override bool IsLockUnlockProgrammingValid
    {
        get
        {
            // Lock/unlock and security-mode programming both depend on this single control-type
            // check.
            return this.ControlType.IsDALICCTOnly();
        }
    }
    public override bool CanApplySecurityModeProgramming
    {
        get
        {
            return IsLockUnlockProgrammingValid;
        }
    }

    /// <summary>
    /// Runs once per type, so these rules are registered for ChromaZone before any instance is
    /// validated. Some rules are keyed by property name and others by the command that triggers
    /// them.
    /// </summary>
    static ChromaZone()
    {
        Max99SwitchLegsPerZone.Create(typeof(ChromaZone), false, I18NStringKey.MISC_QY_MAX_99_SWITCHLEG);

        ZoneNumberUniqueAtSameLevel.Create(typeof(ChromaZone), "ZoneNumber", I18NStringKey.MISC_ZONE_NUMBER_UNIQUE);
        ZoneNumberRangeChecking.Create(typeof(ChromaZone), "ZoneNumber", I18NStringKey.MISC_ZONE_NUMBER_RANGE_ERROR);
        ZoneHasCompatibleSwitchLegsAssigned.Create(typeof (ChromaZone), typeof(AssignItemCommand), I18NStringKey.MISC_ZONE_SWITCHLEG_COMPATIBLE);
        ZoneHasSameLumarisLoadType.Create(typeof(ChromaZone), typeof(AssignItemCommand), I18NStringKey.MISC_LWTZ_SAME_LUMARIS_LUMINAIRE_TYPE);
        MaxNumberOfSwitchLegOnZone.Create(typeof(AssignItemCommand), typeof(ChromaZone), I18NStringKey.MISC_QY_MAX_99_SWITCHLEG);
        LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(ChromaZone), typeof(ChangeZoneTypeCommand), I18NStringKey.MISC_LOAD_TYPE_CONTROL_TYPE_INCOMPATIBLE);
        ZoneNameUniqueAtSameLevel.Create(typeof(ChromaZone), "Name", I18NStringKey.MISC_ZONENAME_UNIQUE);
        // Limits the description to at most 100 characters, so an empty description also passes.
        StringValidationRules.Create(typeof(ChromaZone), "ZoneDescription", I18NStringKey.MISC_STRING_LIMIT, @"^.{0,100}$");
        // The alternatives accept an empty string, a single non-space character, or text that
        // begins and ends with a non-space character: "ab" passes, "ab " fails.
        StringValidationRules.Create(typeof(ChromaZone), "ZoneDescription", I18NStringKey.MISC_STRING_TRIM, @"^\S.*\S$|^\S$|^$");
        LoadAssignedToCompatibleLinkRule.Create(typeof(ChangeZoneTypeCommand), typeof(ChromaZone), I18NStringKey.MISC_INVALID_ZONE_TYPE);
        SmartLampAssignedOnLinkRule.Create(typeof(ChangeZoneTypeCommand), typeof(SmartLamp), I18NStringKey.MISC_INVALID_ZONE_TYPE);
        CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(ChromaZone), typeof(AssignItemCommand), I18NStringKey.INVALID_ASSIGNMENT_FIXTURECONTROLLER_MUST_BE_ASSIGNED_PRIOR_TO_SMARTLAMP);
    }
    
    internal ChromaZone()
    {
        // Used when the zone is created without a name, parent or number, so only the object type
        // is set here.
        this.ObjectType = ObjectType.ChromaZone;
    }

    private ChromaZone(
        string name,
        Area parent,
        uint zoneNumber)
        : base(ObjectType.ChromaZone, name, parent, zoneNumber)
    {
    }

    /// <summary>
    /// The only way outside this class to build a named zone, because the constructor it wraps is
    /// private.
    /// </summary>
    internal static ChromaZone Create(
        string name,
        Area parent,
        uint zoneNumber)
    {
        var zone = new ChromaZone(name, parent, zoneNumber);
        return zone;
    }

    /// <summary>
    /// Indicates what fixes can be applied when certain database exceptions occur.
    /// </summary>
    /// <returns>List of database issues resolved</returns>
    public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
    {
        return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
    }

    public override IEnumerable<Link> GetLinksAssignedTo()
    {
        // Distinct removes links reached through more than one emitter of the zone.
        return GetAssignedZonables().OfType<Emitter>()
                .SelectMany(emitter => emitter.GetLinksAssignedTo()).Distinct();
    }

    /// <summary>
    /// Gets the delegates for methods that must be invoked when zone is loaded
    /// and has dependent assignments.
    /// </summary>
    /// <returns>List of delegates</returns>
    internal override List<LoadAssignments> GetDelegatesToLoadDependentAssignments()
    {
        var delegateList = base.GetDelegatesToLoadDependentAssignments();
        // The natural-show curve guide loader is added after the base delegates, so it runs after
        // them when the list is invoked in order.
        delegateList.Add(NaturalShowCurveGuide.LoadNaturalShowCurveGuides);
        return delegateList;
    }

    /// <summary>
    /// Gets the list of graphical objects assigned to this Area.
    /// </summary>
    /// <returns>The list of GraphicalDomainObjectBase.</returns>
    public override IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalZonables()
    {
        // This casts instead of filtering by type, so every assigned zonable must be an Emitter;
        // Distinct drops graphics shared by emitters.
        return GetAssignedZonables().SelectMany(zonable => ((Emitter)zonable).GetAssignedGraphicalObjects()).Distinct();
    }

    /// <summary>
    /// The common method used to access all the set property calls and Validates the business rule applied on this object.
    /// </summary>
    /// <param name="propertyName">Property Name as a string.</param>
    /// <param name="propertyValue">Property Value object.</param>
    /// <returns>The set value.</returns>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Validation runs before any assignment, for every property, and not only for Name.
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
        object value;
        if (propertyName == "Name")
        {
            value = base.SetPropertyInternal(propertyName, propertyValue);
            // This compares object references, so the emitter graphics are refreshed whenever the
            // base returns an object other than the one passed in.
            if (value != propertyValue)
            {
                foreach (var emitter in GetAssignedZonables().OfType<Emitter>())
                {
                    emitter.GetAssignedGraphicalObjects().ForEach(gdo => gdo.UpdateGraphicalData(true));
                }
            }
        }
        else
        {
            value = base.SetPropertyInternal(propertyName, propertyValue);
        }

        return value;
    }

    /// <summary>
    /// Method to update the assigned fixture for zone
    /// </summary>
    /// <param name="fixtureObject">The new fixture object to update</param>
    /// <param name="zonables">Childrens of zone</param>
    protected override void UpdateAssignedFixtureInternal(DomainObjectBase fixtureObject, IEnumerable<IZonable> zonables)
    {
        // Only user-defined fixtures flagged as smart-load fixtures are pushed down to lamps; any
        // other fixture leaves the lamps unchanged.
        if (fixtureObject is Fixture fixture && fixture.IsBelridorSmartLoadFixture && fixture.IsUserDefined)
        {
            // Validation is suspended so that the per-lamp assignments can run without rule checks
            // in between; the using block restores validation even if an assignment throws.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                foreach (var emitter in zonables.OfType<Emitter>())
                {
                    // Emitters without a parent smart lamp are skipped.
                    emitter.ParentSmartLamp?.AssignFixture(fixture);
                }
            }
        }
    }

    /// <summary>
    /// Update the load type of the zone
    /// </summary>
    /// <param name="loadType">The load type to be updated for the zone</param>
    protected override void UpdateLoadType(LoadType loadType)
    {
        if (loadType.SupportsSmartLamp())
        {
            // Lamps are updated only if at least one assigned fixture is not user-defined;
            // base.UpdateLoadType runs in every case.
            if (AssignedFixture.Any(fixture => !fixture.IsUserDefined))
            {
                using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                {
                    foreach (var emitter in ObservableAssignedZonables.OfType<Emitter>())
                    {
                        if (emitter.ParentSmartLamp != null)
                        {
                            if (emitter.ParentSmartLamp.AssignedFixture.IsUserDefined)
                            {
                                // The user-defined fixture is cleared before the load type is
                                // written, so the new load type is set on the fixture the lamp
                                // holds after clearing.
                                emitter.ParentSmartLamp.AssignFixture(null);
                            }
                            emitter.ParentSmartLamp.AssignedFixture.LoadType = loadType;
                        }
                    }
                }
            }
        }
        base.UpdateLoadType(loadType);
    }

    /// <summary>
    /// Validates a curveID
    /// </summary>
    /// <param name="warmDimCurveID"></param>
    /// <returns></returns>
    public bool IsWarmDimCurveIdValid(int? warmDimCurveID)
    {
        // Null is always invalid and int.MinValue is always valid. Otherwise the checks
        // short-circuit in order: curves available in the project, then the QsLedWithAmber
        // override for id 1, then curves gated by a feature flag.
        return warmDimCurveID != null &&
            (warmDimCurveID == int.MinValue ||
            AvailableWarmDimCurves.Any(curves => curves.DimCurveInfo.Id == warmDimCurveID) ||
            IsHalogenOverrideApplicable(warmDimCurveID) ||
            IsFeatureFlagOverrideApplicable(warmDimCurveID));
    }

    /// <summary>
    /// Reset WarmDimCurve Cached Information
    /// </summary>
    public void ResetWarmDimCurveInfo()
    {
        // Both caches must be cleared together; otherwise AvailableWarmDimCurves could keep a join
        // built from the old definition list.
        this.availableWarmDimCurveInfos = null;
        this.availableWarmDimCurves = null;
    }

    /// <summary>
    /// Gets the parameters that are valid for the zone for the passed in AssignmentCommandGroup--like CCT and Analog Control.
    /// </summary>
    /// <param name="assignmentCommandGroup"></param>
    /// <returns></returns>
    public override System.Collections.ObjectModel.ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup)
    {
        List<ParameterValueDisplayObject> displayCommandParameters = new List<ParameterValueDisplayObject>();
        // Only the CCTOnly and LoadState groups produce parameters; every other group gets an
        // empty read-only collection.
        if (assignmentCommandGroup == AssignmentCommandGroup.CCTOnly ||
            assignmentCommandGroup == AssignmentCommandGroup.LoadState)
        {
            displayCommandParameters.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.ControlType, assignmentCommandGroup));
        }

        return displayCommandParameters.AsReadOnly();
    }

    /// <summary>
    /// Returns true if the given WarmDimCurveName is compatible with the zone's load type
    /// </summary>
    /// <param name="curveId"></param>
    /// <returns></returns>
    private bool IsHalogenOverrideApplicable(int? curveId)
    {
        // Applies only when the zone's LoadType is QsLedWithAmber and the id is exactly 1.
        return curveId != null && LoadType == LoadType.QsLedWithAmber && curveId == 1;
    }

    /// <summary>
    /// Returns true if the given WarmDimCurveName is compatible with the emitter given the feature flag permissions
    /// </summary>
    /// <param name="curveId"></param>
    /// <returns></returns>
    private bool IsFeatureFlagOverrideApplicable(int? curveId)
    {
        // Ids whose WarmDimCurveName requires no feature flag are rejected here, because they are
        // already covered by the available-curve check.
        if (!curveId.HasValue || ((WarmDimCurveName)curveId.Value).RequiredFeatureFlag() == FeatureFlagType.NotDefined)
        {
            return false;
        }

        var emitter = GetAssociatedSmartLampInfo();

        if (emitter != null && emitter.WarmDimCurveGroupType != WarmDimCurveGroupType.None)
        {
            // The filter passed here accepts every feature flag, unlike
            // AvailableWarmDimCurveInfos, which uses the project-location check. This lets a
            // flag-gated curve in the lamp's group pass validation, and the result is recomputed
            // on every call.
            return DimCurveDefinitionInfo.GetFilteredDimCurveDefinitionInfos((uint)emitter.WarmDimCurveGroupType, ControlType, (featureFlag) => true).Any(curve => curve.Id == curveId);
        }

        return false;
    }
}
