/*
 * Models a shade zone that keeps a lazily loaded link to its ShadeGroup, writes the group Id (or
 * 0) with its other properties, and registers the business rules checked when it is renamed,
 * renumbered or assigned. The group link changes through callbacks handed to
 * AssociationCallbackMethods. SetAssociatedShadeGroup marks the zone dirty and pushes the group's
 * shade type, fabric, fixture and facade onto the zone's shade switch legs, while
 * LoadAssociatedShadeGroup only stores the group. The shade type comes from the first assigned
 * fixture, and most switch-leg work goes through the first shade switch leg.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
///     Class representing the Shade zone.
/// </summary>
public class ShadeZone : Zone, IAssociationObject<ShadeZone, ShadeGroup>
{
    /// <summary>
    /// Null until a group is first set; after that the wrapper is reused and only its Value
    /// changes.
    /// </summary>
    private ReferenceLazyLoad<uint, ObjectType, ShadeGroup> shadeGroupAssignedTo;
    
    private ShadeGroup LazyLoadedShadeGroupAssignedTo
    {
        // Returns null when no group was ever set, without creating the wrapper.
        get => shadeGroupAssignedTo?.Value;
        set
        {
            if (shadeGroupAssignedTo != null)
            {
                shadeGroupAssignedTo.Value = value;
            }
            else
            {
                shadeGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, ShadeGroup>(value);
            }
        }
    }

    /// <summary>
    ///     Gets the Shade group to which this zone is assigned
    /// </summary>
    public ShadeGroup ShadeGroupAssignedTo
    {
        get { return LazyLoadedShadeGroupAssignedTo; }
    }

    /// <summary>
    ///     Gets the shade type.
    /// </summary>
    public ShadeType ShadeType
    {
        get
        {
            ShadeType shadeType = ShadeType.RomanShade;
            // Only the first assigned fixture counts. RomanShade is returned when there is no fixture
            // or when the first one is not a ShadeFixture.
            var shadeFixture = AssignedFixture.Count > 0 ? AssignedFixture[0] as ShadeFixture : default;
            if (shadeFixture != null)
            {
                shadeType = shadeFixture.ShadeType;
            }

            return shadeType;
        }
    }

    internal ShadeSwitchLeg AssociatedShadeSwitchLeg
    {
        // First shade switch leg of the zone; First throws InvalidOperationException when none is
        // assigned, so callers below need at least one.
        get { return GetAssignedShadeSwitchLegs().First(); }
    }

    /// <summary>
    /// Runs once per process and registers the ShadeZone rules: number and name uniqueness at the
    /// same level, number range, integration Id, HighEnd and LowEnd ranges, and compatibility and
    /// link-capacity checks tied to AssignItemCommand and AssignToLinkCommand.
    /// </summary>
    static ShadeZone()
    {
        _ = ZoneNumberUniqueAtSameLevel.Create(typeof(ShadeZone), "ZoneNumber",
            I18NStringKey.GulliverDomainBusinessRule_AreaItemNumberConflictsMessage);
        _ = ZoneNumberRangeChecking.Create(typeof(ShadeZone), "ZoneNumber",
            I18NStringKey.GulliverDomainBusinessRule_ZoneNumberrangecheckingerrormessage);
        _ = SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(ShadeZone), typeof(AssignItemCommand),
            I18NStringKey.GulliverDomainBusinessRule_SwitchLegZoneIncompatibleErrorMessage);

        _ = ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(ShadeZone), typeof(AssignItemCommand),
            I18NStringKey.GulliverDomainBusinessRule_ShadeZoneSwitchLegOrShadeGroupOrShadeTypeIncompatibleWarning);
        _ = ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(ShadeZone), typeof(AssignToLinkCommand),
            I18NStringKey.GulliverDomainBusinessRule_ShadeZoneSwitchLegOrShadeGroupOrShadeTypeIncompatibleWarning);
        // Registered for the base Zone type, not ShadeZone, and tied to
        // AddNewSwitchLegAndAssignToZoneCommand.
        _ = ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(Zone), typeof(AddNewSwitchLegAndAssignToZoneCommand),
            I18NStringKey.GulliverDomainBusinessRule_ShadeZoneSwitchLegOrShadeGroupOrShadeTypeIncompatibleWarning);

        _ = ValidateIntegrationId.Create(typeof(ShadeZone), "IntegrationId",
            I18NStringKey.GulliverDomainBusinessRule_ShadeZoneIntegrationIdConflict);

        _ = ZoneNameUniqueAtSameLevel.Create(typeof(ShadeZone), "Name",
            I18NStringKey.GulliverDomainBusinessRule_ShadeItemNameConflictsMessage);
        _ = MaxAssignedZoneCountOnLink.Create(typeof(ShadeZone), typeof(AssignItemCommand), I18NStringKey.GulliverDomainBusinessRule_ShadeDMXChannelIsFull);
        _ = HighEndsWithinRange.Create(typeof(ShadeZone), "HighEnd",
            I18NStringKey.Gulliver_UI_QRS_Shade_HighEnd_RangeList_Zone_ErrorMessage_1);
        _ = LowEndsWithinRange.Create(typeof(ShadeZone), "LowEnd",
            I18NStringKey.Gulliver_UI_QRS_Shade_HighEnd_RangeList_Zone_ErrorMessage_1);
        _ = MaxAssignedZoneCountOnLink.Create(typeof(ShadeZone), typeof(AssignToLinkCommand), I18NStringKey.GulliverDomainBusinessRule_ShadeDMXChannelIsFull);
        // LoadAssignedToCompatibleLinkRule takes the command type first and the object type
        // second, the reverse of the rules above.
        _ = LoadAssignedToCompatibleLinkRule.Create(typeof(AssignItemCommand), typeof(ShadeZone),
            I18NStringKey.GulliverDomainBusinessRule_ShadeZoneSwitchLegOrShadeGroupOrShadeTypeIncompatibleWarning);
        _ = LoadAssignedToCompatibleLinkRule.Create(typeof(AssignToLinkCommand), typeof(ShadeZone),
            I18NStringKey.GulliverDomainBusinessRule_ShadeZoneSwitchLegOrShadeGroupOrShadeTypeIncompatibleWarning);
    }

    /// <summary>
    /// Initializes a new instance of the class
    /// </summary>
    /// <param name="objectType"></param>
    /// <param name="name"></param>
    /// <param name="parentArea"></param>
    /// <param name="zoneNumber"></param>
    protected ShadeZone(ObjectType objectType, string name, Area parentArea, uint zoneNumber)
        : base(objectType, name, parentArea, zoneNumber)
    {
    }

    /// <summary>
    /// Initializes a new instance of the class
    /// </summary>
    /// <param name="objectType"></param>
    internal ShadeZone(ObjectType objectType)
    {
        // Sets only the object type; name, parent area and zone number keep the defaults of the
        // base type's parameterless constructor.
        ObjectType = objectType;
    }

    /// <summary>
    ///     Create function...
    /// </summary>
    /// <param name="objectType"></param>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <param name="zoneNumber"></param>
    /// <returns></returns>
    internal static ShadeZone Create(ObjectType objectType, string name, Area parent, uint zoneNumber)
    {
        return new ShadeZone(objectType, name, parent, zoneNumber);
    }

    /// <summary>
    /// Initialize From Database
    /// </summary>
    /// <param name="reader"></param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        base.InitializeFromDatabase(reader);
        // Events are suppressed while loading, and MarkOld at the end keeps the loaded zone from
        // counting as new or changed.
        SuppressEvent = true;
        // The zone does not store the group here; a fetched group that is not deleted is only
        // asked to load its assigned zones.
        if (reader.GetUInt32("ShadeGroupAssignedToID") is not null)
        {
            var shadeGroup = ShadeGroup.Fetch(reader.GetNotNullUInt32("ShadeGroupAssignedToID"));
            if (shadeGroup is not null && !shadeGroup.IsDeleted)
            {
                _ = shadeGroup.GetAssignedZones();
            }
        }

        MarkOld();
        SuppressEvent = false;
    }

    /// <summary>
    /// Write Zone Specific Properties
    /// </summary>
    /// <param name="writer"></param>
    protected override void WriteZoneSpecificProperties(IWriter writer)
    {
        // An unassigned zone writes 0 under both keys rather than leaving them out; both keys
        // always carry the same value.
        if (ShadeGroupAssignedTo is not null)
        {
            writer.Write("ShadeGroupAssignedToId", ShadeGroupAssignedTo.Id);
            writer.Write("ShadeGroupAssignedToId_PROCESSOR", ShadeGroupAssignedTo.Id);
        }
        else
        {
            writer.Write("ShadeGroupAssignedToId", (uint?)0U);
            writer.Write("ShadeGroupAssignedToId_PROCESSOR", (uint?)0U);
        }
    }

    /// <summary>
    /// Delete Internal.
    /// </summary>
    protected override void DeleteInternal()
    {
        // The area is looked up before the base delete runs, then revalidated for HyperionOverride
        // items only, without paired link info.
        var area = (Area)GetAncestorObject(ObjectType.Area);
        base.DeleteInternal();
        area.ValidateAreaItemType(false, [AreaItemType.HyperionOverride]);
    }

    protected override bool CanChangeObjectType(ObjectType newObjectType) {
        // A shade zone may change only to ShadeZone, VenetianBlindZone or SoftSheerZone; any other
        // target is refused.
        if (newObjectType == ObjectType.ShadeZone ||
            newObjectType == ObjectType.VenetianBlindZone ||
            newObjectType == ObjectType.SoftSheerZone)
            return true;
        return false;
    }

    /// <summary>
    /// returns list of assigned shadeswitchLegs 
    /// </summary>
    /// <returns></returns>
    public IEnumerable<ShadeSwitchLeg> GetAssignedShadeSwitchLegs()
    {
        // Non-shade zonables are filtered out, so the result can be empty.
        return GetAssignedZonables().OfType<ShadeSwitchLeg>();
    }
    public void SetAssociationCallback(AssociationCallbackMethods<ShadeZone, ShadeGroup> callbackMethods)
    {
        // The unassign delegate is chosen when this runs: the null delegate if no group is set
        // yet, otherwise that group's UnassignZone, which stays bound to that group instance.
        callbackMethods.SetCallbackMethods(GetAssociatedShadeGroup,
            SetAssociatedShadeGroup,
            LazyLoadedShadeGroupAssignedTo == null ? callbackMethods.NullUnassignDelegate : ShadeGroupAssignedTo.UnassignZone,
            LoadAssociatedShadeGroup);
    }
    private ShadeGroup GetAssociatedShadeGroup()
    {
        return LazyLoadedShadeGroupAssignedTo;
    }

    private void SetAssociatedShadeGroup(ShadeGroup newShadeGroup)
    {
        // Setting the same group again does nothing, with no dirty mark; setting null clears the
        // link and still raises the change below.
        if (LazyLoadedShadeGroupAssignedTo != newShadeGroup)
        {
            LazyLoadedShadeGroupAssignedTo = newShadeGroup;
            if (LazyLoadedShadeGroupAssignedTo != null)
            {
                // If any group fixture is user-defined, each leg follows the first group fixture
                // that differs from the zone's own first fixture. A non-user-defined one clears
                // each leg's fixture and copies the group's shade type and fabric; a user-defined
                // one is set on each leg. When no group fixture differs, nothing changes.
                if (LazyLoadedShadeGroupAssignedTo.AssignedFixture.Any(fixture => fixture.IsUserDefined))
                {
                    var differentFixture = LazyLoadedShadeGroupAssignedTo.AssignedFixture.FirstOrDefault(fixture => fixture != AssignedFixture.FirstOrDefault());
                    if (differentFixture != null)
                    {
                        foreach (ShadeSwitchLeg switchLeg in GetAssignedSwitchLegs())
                        {
                            if (!differentFixture.IsUserDefined)
                            {
                                _ = switchLeg.SetProperty(nameof(AssignedFixture), null);
                                switchLeg.ShadeType = LazyLoadedShadeGroupAssignedTo.ShadeType;
                                switchLeg.Fabric = LazyLoadedShadeGroupAssignedTo.Fabric;
                            }
                            else
                            {
                                _ = switchLeg.SetProperty(nameof(AssignedFixture), differentFixture);
                            }
                        }
                    }
                }
                else if (GetAssignedShadeSwitchLegs().Any())
                {
                    // Without user-defined fixtures only the first shade switch leg is updated: it
                    // takes the group's shade type and fabric, and its facade is matched to the
                    // facade of the first zone in the group.
                    AssociatedShadeSwitchLeg.ShadeType = LazyLoadedShadeGroupAssignedTo.ShadeType;
                    var shadeZone = LazyLoadedShadeGroupAssignedTo.GetAssignedZones().FirstOrDefault();
                    if (shadeZone != null && shadeZone.GetAssignedShadeSwitchLegs().Any())
                    {
                        // If the first zone's leg has a facade that lacks this leg, the leg joins
                        // it; if that leg has no facade, this leg leaves its own facade. A facade
                        // that already holds the leg is left as is.
                        var facade = shadeZone.AssociatedShadeSwitchLeg.FacadeAssignedTo;
                        if (facade != null
                            && !facade.GetAssignedShadeSwitchLeg().Any(shadeSwitchLeg => shadeSwitchLeg.Id == AssociatedShadeSwitchLeg.Id))
                        {
                            facade.AssignShadeSwitchLeg(AssociatedShadeSwitchLeg);
                        }
                        else if (shadeZone.AssociatedShadeSwitchLeg.FacadeAssignedTo == null)
                        {
                            var otherFacade = AssociatedShadeSwitchLeg.FacadeAssignedTo;
                            otherFacade?.UnassignShadeSwitchLeg(AssociatedShadeSwitchLeg);
                        }
                    }
                    AssociatedShadeSwitchLeg.Fabric = LazyLoadedShadeGroupAssignedTo.Fabric;
                }
            }

            // Raised for every real change, so the zone is marked dirty on both assign and
            // unassign.
            RaisePropertyChangeAndMarkDirty(nameof(ShadeGroupAssignedTo));
        }
    }
    private void LoadAssociatedShadeGroup(ShadeGroup newShadeGroup)
    {
        // Stores the group with no property change, no dirty mark and no switch-leg updates.
        if (ShadeGroupAssignedTo != newShadeGroup)
        {
            LazyLoadedShadeGroupAssignedTo = newShadeGroup;
        }
    }
    internal void AssignToShadeGroupInParentArea()
    {
        if (ControlType != ControlType.Shade ||
            ControlType != ControlType.ShadeZone ||
            ControlType != ControlType.HybridShade)
        {
            return;
        }

        // Reads the first shade switch leg's type, which throws if the zone has no shade switch
        // leg.
        ShadeType shadeTypeOfThis = AssociatedShadeSwitchLeg.ShadeType;
        // Only a group whose BelridorParent is the zone's own parent is considered.
        if (LazyLoadedShadeGroupAssignedTo != null
            && BelridorParent == LazyLoadedShadeGroupAssignedTo.BelridorParent)
        {
            _ = shadeTypeOfThis == LazyLoadedShadeGroupAssignedTo.ShadeType ? shadeTypeOfThis : LazyLoadedShadeGroupAssignedTo.ShadeType;
        }
    }
}
