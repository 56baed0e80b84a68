/*
 * Presents one fixture assignment, meaning a fixture and its count on a switch leg, shade switch
 * leg, device switch leg or emitter, and keeps the surrounding screen in step with it. Reads go
 * straight to the FixtureAssignment domain object. Writes go through SetProperty or, when fixture
 * groups are involved, through the parent switch leg or its switch leg groups. When the domain
 * object reports a change, HandlePropertyChange passes it on as change notices to the parent
 * switch leg, its zone, control stations, the area and a power supply. It can also move remote
 * zone controls to a model that accepts the new fixture's voltage. Many members expect the parent
 * to be a SwitchLegModelView.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews.BaseClasses;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews;

public class FixtureAssignmentModelView : DomainObjectModelViewBase, IParentModelViewType<SwitchLegModelView, SwitchLeg>, IParentModelViewType<ShadeSwitchLegModelView, ShadeSwitchLeg>, IParentModelViewType<SwitchLegModelView, DeviceSwitchLeg>, IParentModelViewType<EmitterModelView, Emitter>
{
    public FixtureAssignment FixtureAssignment
    {
        get
        {
            return (FixtureAssignment)base.DomainObject;
        }
    }

    public uint NumberOfFixtures
    {
        get
        {
            return FixtureAssignment.NumberOfFixtures;
        }
        set
        {
            // Zero and unchanged counts are ignored, so this setter never brings the count below
            // 1. The value is written through SetProperty by name rather than through the property
            // itself.
            if (FixtureAssignment.NumberOfFixtures != value && value > 0)
            {
                ((DomainObjectBase)FixtureAssignment).SetProperty("NumberOfFixtures", value);
            }
        }
    }

    public uint TotalWattage
    {
        get
        {
            return FixtureAssignment.TotalWattage;
        }
    }

    public FixtureModelView AssignedFixtureModelView
    {
        get
        {
            if (FixtureAssignment.AssignedFixture == null)
            {
                return null;
            }
            FixtureModelView fixtureModelView = null;
            // Picks the model view subtype from the fixture's ObjectType so the cache hands back
            // the specialised view. Shade fixtures and shade fixture types both get
            // ShadeFixtureModelView, and any unlisted type gets the plain FixtureModelView. For
            // example, an LedFixture fixture comes back as LedFixtureModelView.
            switch (FixtureAssignment.AssignedFixture.ObjectType)
            {
                case ObjectType.ShadeFixture:
                case ObjectType.ShadeFixtureType:
                    fixtureModelView = ModelViewCache.GetModelView<ShadeFixtureModelView>(FixtureAssignment.AssignedFixture);
                    break;
                case ObjectType.LedFixture:
                    fixtureModelView = ModelViewCache.GetModelView<LedFixtureModelView>(FixtureAssignment.AssignedFixture);
                    break;
                case ObjectType.BelridorFixture:
                    fixtureModelView = ModelViewCache.GetModelView<BelridorFixtureModelView>(FixtureAssignment.AssignedFixture);
                    break;
                case ObjectType.EcosystemEmbeddedFixture:
                    fixtureModelView = ModelViewCache.GetModelView<EcosystemEmbeddedFixtureModelView>(FixtureAssignment.AssignedFixture);
                    break;
                case ObjectType.LedClassicFixture:
                    fixtureModelView = ModelViewCache.GetModelView<LedClassicFixtureModelView>(FixtureAssignment.AssignedFixture);
                    break;
                case ObjectType.LSIFixture:
                    fixtureModelView = ModelViewCache.GetModelView<LSIFixtureModelView>(FixtureAssignment.AssignedFixture);
                    break;
                case ObjectType.LimelightFixture:
                    fixtureModelView = ModelViewCache.GetModelView<LimelightFixtureModelView>(FixtureAssignment.AssignedFixture);
                    break;
                default:
                    fixtureModelView = ModelViewCache.GetModelView<FixtureModelView>(FixtureAssignment.AssignedFixture);
                    break;
            }
            return fixtureModelView;
        }
        set
        {
            // Goes through AssignFixture, which may route the change through fixture groups
            // instead of setting AssignedFixture directly.
            AssignFixture(value);
        }
    }

    public DeviceModelViewBase AutoAssociatedControllerDevice
    {
        get
        {
            if (FixtureAssignment.AutoAssociatedControllerDevice == null)
            {
                return null;
            }
            return DeviceModelViewBase.GetDeviceModelView(FixtureAssignment.AutoAssociatedControllerDevice);
        }
    }

    public bool IsControllerDeviceActivated
    {
        get
        {
            // True only when an auto-associated controller exists and it is activated. Each use of
            // AutoAssociatedControllerDevice repeats the model view lookup.
            return AutoAssociatedControllerDevice != null && AutoAssociatedControllerDevice.IsActivated;
        }
    }

    public IEnumerable<ReceptacleControlStationDevice> AssociatedReceptacleControlStationDevices
    {
        get
        {
            return FixtureAssignment.GetAssociatedReceptacleDevices();
        }
    }

    public SwitchLegModelView SwitchLegModelView
    {
        get
        {
            // Null whenever the parent is not a SwitchLegModelView.
            return base.ParentModelView as SwitchLegModelView;
        }
    }

    public ZoneModelView AssociatedZone
    {
        get
        {
            // Casts the parent to IZonableModelView; the cast throws if the parent does not
            // implement it.
            return ((IZonableModelView)ParentModelView).AssociatedZone;
        }
    }

    public virtual bool IsMixingFixturesInLoadSupported
    {
        get
        {
            return SwitchLegModelView.SupportMixingFixturesInLoad;
        }
    }

    public object FixtureTypeAndQtyGroupingProperty
    {
        get
        {
            // Key for grouping rows by fixture type and quantity. Fixtures in a fixture group
            // share the group's key, and other fixtures that are not user-defined share their load
            // type. Each user-defined fixture is keyed by its own view, so it groups alone.
            if (AssignedFixtureModelView == null)
            {
                return null;
            }
            if (AssignedFixtureModelView.AssociatedFixtureGroup != null)
            {
                return AssignedFixtureModelView.AssociatedFixtureGroup;
            }
            if (!AssignedFixtureModelView.IsUserDefined)
            {
                return AssignedFixtureModelView.LoadType;
            }
            return AssignedFixtureModelView;
        }
    }

    public IEnumerable<SwitchLegGroupModelView> AssociatedSwitchLegGroupModelViews
    {
        get
        {
            // Deferred query: each enumeration maps the current switch leg groups to their cached
            // model views again.
            return FixtureAssignment.AssociatedSwitchLegGroups.Select((SwitchLegGroup swlg) => ModelViewCache.GetModelView<SwitchLegGroupModelView>(swlg));
        }
    }

    public virtual bool IsParentLoadActivated
    {
        get
        {
            // A load counts as activated when its controller's communications master has a verified
            // serial number; a load on a link also needs an addressed ballast. For example, an
            // assigned serial with no link gives true, while the same load on a link with an
            // unaddressed ballast gives false.
            if (SwitchLegModelView.SwitchLeg.ZonableControllerAssignedTo != null && SwitchLegModelView.SwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.SerialNumberState == SerialNumberState.Verified)
            {
                if (SwitchLegModelView.IsAssignedToLink)
                {
                    return SwitchLegModelView.IsBallastAddressed;
                }
                return true;
            }
            return false;
        }
    }

    public void MakeFixtureChangeCompatible(FixtureModelView fixtureModelView)
    {
        FixtureAssignment.MakeFixtureChangeCompatible(fixtureModelView.Fixture);
    }

    public void MakeLoadTypeChangeCompatible(LoadType loadType)
    {
        FixtureAssignment.MakeLoadTypeChangeCompatible(loadType);
    }

    protected virtual void AssignFixture(FixtureModelView fixtureModelView)
    {
        // When the current fixture belongs to a fixture group, the change is applied to every
        // associated switch leg group. Null unassigns the group, a grouped fixture assigns its
        // group, and an ungrouped fixture is passed to AssignFixtureGroup as a bare fixture.
        // Otherwise a grouped new fixture is assigned through the parent switch leg, and anything
        // else, including null, is set straight on the domain object.
        if (AssignedFixtureModelView?.AssociatedFixtureGroup != null)
        {
            if (fixtureModelView == null)
            {
                AssociatedSwitchLegGroupModelViews.ForEach(delegate (SwitchLegGroupModelView swlgMV)
                {
                    swlgMV.UnassignFixtureGroup();
                });
            }
            else if (fixtureModelView.AssociatedFixtureGroup != null)
            {
                AssociatedSwitchLegGroupModelViews.ForEach(delegate (SwitchLegGroupModelView swlgMV)
                {
                    swlgMV.SwitchLegGroup.AssignFixtureGroup(fixtureModelView.AssociatedFixtureGroup.FixtureGroup);
                });
            }
            else
            {
                AssociatedSwitchLegGroupModelViews.ForEach(delegate (SwitchLegGroupModelView swlgMV)
                {
                    swlgMV.SwitchLegGroup.AssignFixtureGroup(fixtureModelView.Fixture);
                });
            }
        }
        else
        {
            // Null when clearing, so that AssignedFixture is set to null below.
            Fixture assignedFixture = fixtureModelView?.Fixture;
            if (fixtureModelView != null && fixtureModelView.AssociatedFixtureGroup != null)
            {
                SwitchLegModelView.AssignFixtureGroup(fixtureModelView.AssociatedFixtureGroup, this);
            }
            else
            {
                ((DomainObjectBase)FixtureAssignment).SetProperty("AssignedFixture", assignedFixture);
            }
        }
    }

    public FixtureParameters FixtureParameters
    {
        get
        {
            return FixtureAssignment.GetFixtureParameters();
        }
    }

    public static FixtureAssignmentModelView GetModelView(FixtureAssignment fixtureAssignment)
    {
        FixtureAssignmentModelView result = null;
        // The emitter subtype is tested first so emitter assignments get
        // EmitterFixtureAssignmentModelView and its overrides; every other assignment gets this
        // class.
        if (fixtureAssignment is EmitterFixtureAssignment)
        {
            result = ModelViewCache.GetModelView<EmitterFixtureAssignmentModelView>(fixtureAssignment);
        }
        else
        {
            result = ModelViewCache.GetModelView<FixtureAssignmentModelView>(fixtureAssignment);
        }
        return result;
    }

    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Base handling runs before the fan-out so that subclasses overriding HandlePropertyChange
        // see its effects.
        base.DomainObject_PropertyChanged(sender, e);
        HandlePropertyChange(sender, e);
    }

    protected virtual void HandlePropertyChange(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "AssignedFixture")
        {
            // Captures the newly assigned fixture's voltage once, for the remote control check
            // further down.
            VoltageTypes voltage = AssignedFixtureModelView?.Voltage ?? default;
            OnPropertyChanged("AssignedFixtureModelView");
            OnPropertyChanged("FixtureTypeAndQtyGroupingProperty");
            OnPropertyChanged("IsMixingFixturesInLoadSupported");
            if (AssociatedZone != null)
            {
                // The zone's fixture, quantity and multiple-fixture notices are raised only when a
                // zone is associated.
                AssociatedZone.OnPropertyChanged("AssignedFixtureModelView");
                AssociatedZone.OnPropertyChanged("TotalFixtureQuantity");
                AssociatedZone.OnPropertyChanged("ContainsMultipleFixtureLoadOfSameLoadType");
                AssociatedZone.OnPropertyChanged("ContainsMultipleFixtureLoad");
                if (AssociatedZone is ShadeZoneModelView shadeZoneModelView)
                {
                    // Shade zones also refresh their shade group so it matches the new fixture.
                    shadeZoneModelView.ShadeGroupAssignedTo.RefreshShadeGroupOnFixtureChange();
                }
            }
            // Collections and product option visibility on the switch leg depend on the fixture,
            // so they are rebuilt before the flag notices are raised.
            SwitchLegModelView.RefreshInterfacesAndCollections();
            SwitchLegModelView.UpdateProductOptionsVisibility();
            SwitchLegModelView.OnPropertyChanged("IsSmartLoad");
            if (AssignedFixtureModelView != null && SwitchLegModelView.AssociatedZone != null)
            {
                // Every remote control of the zone whose model lists no voltage equal to the new
                // fixture's is moved to a compatible model. For example, a new fixture whose
                // voltage is missing from a remote control's VoltageTypeList triggers
                // ChangeModelToCompatibleVoltage with that voltage.
                foreach (ZoneControlUIModelView remoteZoneControlUI in SwitchLegModelView.AssociatedZone.GetRemoteZoneControlUIs())
                {
                    ControlStationDeviceModelView controlStationDeviceModelView = remoteZoneControlUI.ParentModelView as ControlStationDeviceModelView;
                    if (!controlStationDeviceModelView.ModelInfo.VoltageTypeList.Any((VoltageTypes voltagetype) => voltagetype == voltage))
                    {
                        controlStationDeviceModelView.ChangeModelToCompatibleVoltage(voltage);
                    }
                }
            }
            SwitchLegModelView.OnPropertyChanged("IsMultipleFixtureLoad");
            SwitchLegModelView.OnPropertyChanged("ContainsMultipleFixtureLoadOfSameLoadType");
            SwitchLegModelView.OnPropertyChanged("ContainsUserDefinedFixture");
            SwitchLegModelView.OnPropertyChanged("AssignedFixtureModelView");
        }
        else if (e.PropertyName == "FixtureLoadType")
        {
            // A load type change alters grouping keys, mixing support and multiple-fixture flags;
            // dimmer warnings are refreshed only when the switch leg has a zone.
            OnPropertyChanged("FixtureTypeAndQtyGroupingProperty");
            OnPropertyChanged("IsMixingFixturesInLoadSupported");
            if (SwitchLegModelView.AssociatedZone != null)
            {
                SwitchLegModelView.AssociatedZone.OnPropertyChanged("TotalFixtureQuantity");
                SwitchLegModelView.AssociatedZone.OnPropertyChanged("ContainsMultipleFixtureLoadOfSameLoadType");
                RaisePropertyChangeForWarningMessageRequiredForDimmer();
            }
            SwitchLegModelView.OnPropertyChanged("IsMultipleFixtureLoad");
            SwitchLegModelView.OnPropertyChanged("ContainsMultipleFixtureLoadOfSameLoadType");
            SwitchLegModelView.OnPropertyChanged("TotalFixtureQuantity");
            // Load type also decides whether an auto-detect or LED load exists, which is refreshed
            // on the area, control stations and power supply.
            FirePropertyChangeForProductSelection();
        }
        else if (e.PropertyName == "TotalWattage")
        {
            // A wattage change is reported to the switch leg and, when a zone exists, to the zone
            // along with its fixture quantity and the dimmer warnings.
            SwitchLegModelView.OnPropertyChanged("TotalWattage");
            SwitchLegModelView.OnPropertyChanged("FixtureWattage");
            SwitchLegModelView.OnPropertyChanged("LampWattage");
            SwitchLegModelView.OnPropertyChanged("LampQuantity");
            if (AssociatedZone != null)
            {
                AssociatedZone.OnPropertyChanged("TotalWattage");
                AssociatedZone.OnPropertyChanged("FixtureWattage");
                AssociatedZone.OnPropertyChanged("LampWattage");
                AssociatedZone.OnPropertyChanged("LampQuantity");
                AssociatedZone.OnPropertyChanged("AssignedFixtureModelView");
                AssociatedZone.OnPropertyChanged("TotalFixtureQuantity");
                RaisePropertyChangeForWarningMessageRequiredForDimmer();
            }
        }
        else
        {
            // A count change is handled only when a zone exists. Without one it falls through to
            // the checks below, none of which match, so nothing is raised.
            if (e.PropertyName == "NumberOfFixtures" && AssociatedZone != null)
            {
                AssociatedZone.OnPropertyChanged("TotalFixtureQuantity");
                SwitchLegModelView.RefreshInterfacesAndCollections();
                RaisePropertyChangeForWarningMessageRequiredForDimmer();
                return;
            }
            // Timing and electrical settings are passed to the zone under the same property name,
            // but only when the parent switch leg has a zone.
            if ((e.PropertyName == "JogTime" || e.PropertyName == "TimeToOff" || e.PropertyName == "InterlockDelay" || e.PropertyName == "JogToLatchTime" || e.PropertyName == "PhaseControl" || e.PropertyName == "VoltageCompensationAlgorithm" || e.PropertyName == "Voltage") && SwitchLegModelView != null && SwitchLegModelView.AssociatedZone != null)
            {
                AssociatedZone.OnPropertyChanged(e.PropertyName);
                return;
            }
            // Deleting an assignment changes the multiple-fixture and user-defined flags and the
            // fixture total on the switch leg.
            if (e.PropertyName == "IsDeleted")
            {
                SwitchLegModelView.OnPropertyChanged("IsMultipleFixtureLoad");
                SwitchLegModelView.OnPropertyChanged("ContainsMultipleFixtureLoadOfSameLoadType");
                SwitchLegModelView.OnPropertyChanged("ContainsUserDefinedFixture");
                if (AssociatedZone != null)
                {
                    AssociatedZone.OnPropertyChanged("ContainsMultipleFixtureLoadOfSameLoadType");
                }
                SwitchLegModelView.OnPropertyChanged("TotalFixtureQuantity");
            }
            else if (e.PropertyName == "HighEnd" || e.PropertyName == "LowEnd")
            {
                // A change to either end of the range changes whether the switch leg counts as
                // customized.
                SwitchLegModelView.OnPropertyChanged("IsCustomized");
            }
            else if (e.PropertyName == "AutoAssociatedControllerDevice")
            {
                (base.ParentModelView as IDaylightableModelView).ParentAreaModelView.UpdateDescendantInFixtureDaylightingZonableCountProperty();
                (base.ParentModelView as IDaylightableModelView).ParentAreaModelView.UpdateDescendantInFixtureDaylightingProgrammedZonableCountProperty();
            }
        }
    }

    private void FirePropertyChangeForProductSelection()
    {
        // Raises DoesAutoDetectOrLEDLoadTypeExist on the ancestor area, on each control station
        // holding a control for the zone, and on the power supply above the zone's controller.
        if (GetAncestorObject(ObjectType.Area) is AreaModelView areaModelView)
        {
            areaModelView.OnPropertyChanged("DoesAutoDetectOrLEDLoadTypeExist");
        }
        // Stops when there is no switch leg parent or it has no zone, so only the area is
        // refreshed.
        if (!(SwitchLegModelView != null) || SwitchLegModelView.AssociatedZone == null)
        {
            return;
        }
        foreach (ZoneControlUIModelView associatedZoneControlUIModelView in SwitchLegModelView.AssociatedZone.AssociatedZoneControlUIModelViewCollection)
        {
            if (associatedZoneControlUIModelView.GetAncestorObject(ObjectType.ControlStation) is ControlStationModelView controlStationModelView)
            {
                controlStationModelView.OnPropertyChanged("DoesAutoDetectOrLEDLoadTypeExist");
            }
        }
        // With no controller or no controller device there is no power supply to find.
        if (SwitchLegModelView.ZonableControllerModelView == null)
        {
            return;
        }
        DeviceModelViewBase deviceModelView = SwitchLegModelView.ZonableControllerModelView.DeviceModelView;
        if (deviceModelView == null)
        {
            return;
        }
        DomainObjectModelViewBase domainObjectModelViewBase = null;
        // For DALI or Eco ballast enclosure devices, the power supply is the ancestor of the
        // device that owns the link assigned to the first link node; with no node or no assigned
        // link none is found. Every other controller uses its own ancestor power supply.
        if (deviceModelView.ModelInfo.EnclosureDeviceInfo != null && deviceModelView.ModelInfo.EnclosureDeviceInfo.IsDALIOrEcoBallastDeviceType)
        {
            if (deviceModelView.LinkNodeModelViewCollection.Count > 0 && deviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo != null)
            {
                domainObjectModelViewBase = deviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo.OwnerLinkNode.DeviceModelView.GetAncestorObject(ObjectType.PowerSupply);
            }
        }
        else
        {
            domainObjectModelViewBase = SwitchLegModelView.ZonableControllerModelView.GetAncestorObject(ObjectType.PowerSupply);
        }
        // No notice is raised when no power supply was found.
        domainObjectModelViewBase?.OnPropertyChanged("DoesAutoDetectOrLEDLoadTypeExist");
    }

    private void RaisePropertyChangeForWarningMessageRequiredForDimmer()
    {
        if (SwitchLegModelView.ZonableControllerModelView != null)
        {
            // The controller's parent is cast to a device model view. The dimmer warning flags are
            // raised only when that device sits directly under a control station.
            DeviceModelViewBase deviceModelViewBase = (DeviceModelViewBase)SwitchLegModelView.ZonableControllerModelView.ParentModelView;
            if (deviceModelViewBase.ParentModelView is ControlStationModelView controlStationModelView)
            {
                controlStationModelView.OnPropertyChanged("IsWarningMessageRequiredForDimmer");
                controlStationModelView.OnPropertyChanged("IsWarningMessageRequiredForDivaDimmer");
                controlStationModelView.OnPropertyChanged("IsWarningMessageRequiredForDivaDimmerWithPowerPack");
            }
        }
    }

    public void ChangeLampType(FixtureModelView fixtureToSet)
    {
        // Hands the lamp change to the domain object using the chosen fixture view's underlying
        // fixture.
        FixtureAssignment.ChangeLampType(fixtureToSet.Fixture);
    }
}
