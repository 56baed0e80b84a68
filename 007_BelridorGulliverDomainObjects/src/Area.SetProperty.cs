/*
 * Handles property edits and processor routing for an area, meaning a room, floor or region in the
 * lighting design tree. SetPropertyInternal runs the business-rule pre-check, converts daylight
 * values to lux, stores the backing field and raises change notifications. Many cases also push
 * the new value down to child areas, zones, gain groups, shade groups or occupancy groups. The
 * rest of the class finds the processor ids this area's programming must reach. Leaf areas gather
 * ids from their own devices, other areas merge their children's ids, and ancestors, partition
 * walls and HVAC associations serve as fallbacks, all in first-seen order without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Xml.Serialization;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>, IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
    IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
    IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
{
    // Sets property values
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Business rules see the proposed value before any case below changes a field or touches a
        // child object.
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
        object oldValue;
        switch (propertyName)
        {
            case "MinimumLightLevel":
                // The incoming value is converted to lux before the comparison, so re-entering the
                // same level in display units is a no-op.
                var minimumLightLevelInLux = (ushort)GetValueInLuxForLight(Convert.ToInt32(propertyValue));

                oldValue = minimumLightLevel;

                if ((ushort)oldValue == minimumLightLevelInLux)
                {
                    break;
                }

                // Hysteresis is the turn-off level minus the value as entered, not the lux
                // conversion; it is worked out before the new minimum is stored.
                var hysteresis = (ushort)(TurnOffLevel - (ushort)propertyValue);
                minimumLightLevel = minimumLightLevelInLux;

                // Every gain group of every child daylighting region gets the same hysteresis.
                // ToList takes a snapshot of each collection before it is walked.
                ChildDaylightingRegions.ToList().ForEach(daylightingRegion => daylightingRegion.ObservableGainGroups.ToList()
                .ForEach(gainGroup => { gainGroup.Hysteresis = hysteresis; }));

                RaisePropertyChangeAndMarkDirty("MinimumLightLevel");
                // The display value is derived from the stored minimum, so it is announced too.
                RaisePropertyChangeAndMarkDirty("MinimumLightLevelToShow");
                break;

            case "DaylightingAlwaysEnabled":
                oldValue = DaylightingAlwaysEnabled;

                if ((bool)oldValue == (bool)propertyValue)
                {
                    break;
                }

                daylightingAlwaysEnabled = (bool)propertyValue;

                // Only the enable direction touches scenes; turning the flag off leaves scene
                // flags as they are.
                if (daylightingAlwaysEnabled)
                {
                    // -- If scene is daylighting scene make it false
                    foreach (var s in SceneController.GetChildScenes())
                    {
                        if (s.IsDaylightingScene)
                        {
                            // The break stops after the first daylighting scene found, so at most
                            // one scene is cleared per change.
                            s.IsDaylightingScene = false;
                            break;
                        }
                    }
                }

                RaisePropertyChangeAndMarkDirty("DaylightingAlwaysEnabled");

                // Other areas in the same daylighting group are brought in line after this area
                // has stored and announced its own value.
                UpdateAreasUnderSameDaylightingGroup("DaylightingAlwaysEnabled");
                break;

            case "DaylightingToOff":
                oldValue = DaylightingToOff;

                if ((bool)oldValue == (bool)propertyValue)
                {
                    break;
                }

                daylightingToOff = (bool)propertyValue;
                RaisePropertyChangeAndMarkDirty("DaylightingToOff");

                UpdateAreasUnderSameDaylightingGroup("DaylightingToOff");
                break;

            case "UserUniqueId":
                // These simple cases assign through the public property with no equality check
                // here, so notification and dirty marking are left to the property setter.
                oldValue = this.UserUniqueId;
                this.UserUniqueId = (string)propertyValue;
                break;

            case "NighttimeDaylightCommissioningDone":
                oldValue = this.NighttimeDaylightCommissioningDone;
                this.NighttimeDaylightCommissioningDone = (bool)propertyValue;
                break;

            case "DaytimeDaylightCommissioningDone":
                oldValue = this.DaytimeDaylightCommissioningDone;
                this.DaytimeDaylightCommissioningDone = (bool)propertyValue;
                break;

            case "IsPartitioned":
                oldValue = this.IsPartitioned;

                if ((bool)oldValue == (bool)propertyValue)
                {
                    break;
                }

                isPartitioned = (bool)propertyValue;
                this.RaisePropertyChangeAndMarkDirty("IsPartitioned");

                // Only the true-to-false transition deletes the partition walls; turning
                // partitioning on creates nothing here.
                if ((bool)oldValue && !(bool)propertyValue)
                {
                    this.ChildPartitionWalls.DeleteAll();
                }

                break;

            case "LoadShedAllowed":
                oldValue = this.LoadShedAllowed;
                this.LoadShedAllowed = Convert.ToBoolean(propertyValue);
                break;

            case "GoalLoadShedAmount":
                oldValue = this.GoalLoadShedAmount;
                this.GoalLoadShedAmount = Convert.ToUInt32(propertyValue);
                break;

            case "DaylightingType":
                oldValue = this.DaylightingType;
                this.DaylightingType = (DaylightingType)propertyValue;
                break;

            case "ActiveTargetSetPoint":
                oldValue = this.ActiveTargetSetPoint;
                this.ActiveTargetSetPoint = (DaylightingSetPointDefinition)propertyValue;
                break;

            case "TargetLightLevel":
                oldValue = this.TargetLightLevel;
                var targetLightLevelInLux = (ushort)GetValueInLuxForLight(Convert.ToInt32(propertyValue));

                // Like the minimum level, the stored value is in lux and compared after
                // conversion.
                if (TargetLightLevel == targetLightLevelInLux)
                {
                    break;
                }

                targetLightLevel = targetLightLevelInLux;

                ChildDaylightingSetPointLevelAssignments.ToList().ForEach(daylightingSetPoint =>
                {
                    // Set-point assignments receive the value as entered, converted only to
                    // ushort, not the lux value stored on the area.
                    daylightingSetPoint.TargetLightLevel = Convert.ToUInt16(propertyValue);
                });

                RaisePropertyChangeAndMarkDirty("TargetLightLevel");
                break;

            case "TurnOffLevel":

                oldValue = TurnOffLevel;

                if (TurnOffLevel == (ushort)propertyValue)
                {
                    break;
                }

                // The gap between the turn-off level and the shown minimum is kept when the
                // turn-off level moves. For example, TurnOffLevel 50 and MinimumLightLevelToShow
                // 30 give a gap of 20, so a new turn-off of 60 gives a minimum of 40.
                var daylightingDifferencePropertyValue = (ushort)(TurnOffLevel - MinimumLightLevelToShow);
                var minimumLightLevelPropertyValue = (ushort)propertyValue - daylightingDifferencePropertyValue;
                ushort turnOffLevelPropertyValue = 0;

                // In the en-US culture input is taken as foot-candles and scaled to lux for
                // storage. Other cultures store the entered numbers unchanged.
                if (I18NManager.CurrentCulture.Name == "en-US")
                {
                    turnOffLevelPropertyValue = Convert.ToUInt16((ushort)propertyValue * DaylightingConstants.FcToLuxUnitMultiplier);
                    minimumLightLevel = Convert.ToUInt16((minimumLightLevelPropertyValue) * DaylightingConstants.FcToLuxUnitMultiplier);
                }
                else
                {
                    turnOffLevelPropertyValue = Convert.ToUInt16(propertyValue);
                    minimumLightLevel = Convert.ToUInt16((minimumLightLevelPropertyValue));
                }

                turnOffLevel = turnOffLevelPropertyValue;
                
                RaisePropertyChangeAndMarkDirty("TurnOffLevel");
                RaisePropertyChangeAndMarkDirty("MinimumLightLevel");
                RaisePropertyChangeAndMarkDirty("MinimumLightLevelToShow");
                break;

            case "FacingDirection":
                oldValue = this.FacingDirection;

                // This compares the boxed objects by reference, since both sides are typed object.
                if (oldValue == propertyValue)
                {
                    break;
                }

                facingDirection = (FacingDirection)propertyValue;
                // The flag makes ReevaluateFacingDirection skip its resolution while the shade
                // groups below are being rewritten from this area's new value.
                facingDirectionUpdating = true;
                // The old value is passed so shade groups without a direction can be filled only
                // when the area had none before.
                UpdateFacingDirectionOfShadeGroupsInArea(facingDirection, oldValue);
                this.RaisePropertyChangeAndMarkDirty("FacingDirection");

                //Reset flag to accommodate any future facing direction updation
                this.facingDirectionUpdating = false;
                break;

            case "CustomSortOrder":
                oldValue = CustomSortOrder;

                // Convert.ToInt32 is used for the check but a direct unbox is used for the store,
                // so the stored value must arrive as a boxed int.
                if (customSortOrder == Convert.ToInt32(propertyValue))
                {
                    break;
                }

                customSortOrder = (int)propertyValue;
                RaisePropertyChangeAndMarkDirty("CustomSortOrder");
                break;

            case "IsHyperionShadowOverrideEnabled":
                oldValue = ((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)this).IsHyperionSensorOverrideEnabled;
                var hysShadowSensorOverrideStatus = (HyperionSensorOverrideStatus)propertyValue;

                if (isHyperionShadowOverrideEnabled == hysShadowSensorOverrideStatus)
                {
                    break;
                }

                isHyperionShadowOverrideEnabled = hysShadowSensorOverrideStatus;
                this.RaisePropertyChangeAndMarkDirty("IsHyperionShadowOverrideEnabled");
                // Each Hyperion override status is stored and announced first, then pushed down
                // through its own Update method.
                UpdateIsHyperionShadowOverrideEnabled(hysShadowSensorOverrideStatus);
                break;

            case "IsHyperionBrightnessOverrideEnabled":
                oldValue = ((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)this).IsHyperionSensorOverrideEnabled;
                var hysBrightnessSensorOverrideStatus = (HyperionSensorOverrideStatus)propertyValue;

                if (isHyperionBrightnessOverrideEnabled == hysBrightnessSensorOverrideStatus)
                {
                    break;
                }

                isHyperionBrightnessOverrideEnabled = hysBrightnessSensorOverrideStatus;
                this.RaisePropertyChangeAndMarkDirty("IsHyperionBrightnessOverrideEnabled");
                UpdateIsHyperionBrightnessOverrideEnabled(hysBrightnessSensorOverrideStatus);
                break;

            case "IsHyperionHoldVisorOverrideEnabled":
                oldValue = ((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)this).IsHyperionSensorOverrideEnabled;
                var hysHoldVisorSensorOverrideStatus = (HyperionSensorOverrideStatus)propertyValue;

                if (isHyperionHoldVisorOverrideEnabled == hysHoldVisorSensorOverrideStatus)
                {
                    break;
                }

                isHyperionHoldVisorOverrideEnabled = hysHoldVisorSensorOverrideStatus;
                RaisePropertyChangeAndMarkDirty("IsHyperionHoldVisorOverrideEnabled");
                UpdateIsHyperionHoldVisorOverrideEnabled(hysHoldVisorSensorOverrideStatus);
                break;

            case "AreaOccupancyControlType":
                oldValue = AreaOccupancyControlType;

                var newValue = (OccupancyControlType)propertyValue;
                if (areaOccupancyControlType == newValue)
                {
                    break;
                }

                areaOccupancyControlType = newValue;
                // Rollback is enabled only when the product type supports that feature, and it
                // happens before the change is announced.
                if (GulliverConfiguration.Instance.ProductType.IsRollbackFeatureSupported())
                {
                    EnableRollback();
                }

                RaisePropertyChangeAndMarkDirty("AreaOccupancyControlType");
                break;

            case "FullOnContribution":
                oldValue = FullOnContribution;
                var fullOnContributionInFootCandle = Convert.ToUInt32(propertyValue, CultureInfo.InvariantCulture);
                // FullOnContribution follows the same unit rule: en-US input is multiplied by the
                // foot-candle-to-lux factor and compared after conversion.
                if (I18NManager.CurrentCulture.Name == "en-US")
                {
                    fullOnContributionInFootCandle = Convert.ToUInt32(Convert.ToUInt32(propertyValue, CultureInfo.InvariantCulture) * DaylightingConstants.FcToLuxUnitMultiplier);
                }
                if (fullOnContribution == fullOnContributionInFootCandle)
                {
                    break;
                }

                fullOnContribution = fullOnContributionInFootCandle;
                RaisePropertyChangeAndMarkDirty("FullOnContribution");
                break;

            case AreaTypeProperty:
                oldValue = AreaType;

                if (AreaType == (AreaType)propertyValue)
                {
                    break;
                }

                areaType = (AreaType)propertyValue;
                RaisePropertyChangeAndMarkDirty(AreaTypeProperty);

                break;

            case "HasBACNetId":
                oldValue = HasBACNetId;
                if (HasBACNetId == (bool)propertyValue)
                {
                    break;
                }

                var value = (bool)propertyValue;

                // The manager owns the BACnet id. This case stores no field and raises no
                // notification of its own.
                BACNetIdManager.GetManager().SetBACNetId(this, value);
                break;

            case SquareFeetDataBasePropertyName:
                oldValue = squareFeet;
                // SquareFeet is nullable, so null clears it. The runtime twin is updated after the
                // notification.
                var squareFeetUint = (uint?)propertyValue;
                if (SquareFeet == squareFeetUint)
                {
                    break;
                }

                squareFeet = squareFeetUint;
                RaisePropertyChangeAndMarkDirty(SquareFeetDataBasePropertyName);
                UpdateRuntimeTwin(SquareFeetDataBasePropertyName);

                break;

            case HIGHENDPROPERTYNAME:
                // The cascading cases from here down return null as the old value, because the
                // value lives on child areas, zones or the occupancy group rather than on the
                // area.
                oldValue = null;

                // The value goes to every child area first, which recurses through their own
                // SetProperty, so only leaf rooms reach the zone loop.
                foreach (var childArea in ChildAreas)
                {
                    childArea.SetProperty(HIGHENDPROPERTYNAME, propertyValue);
                }

                // Set the value to all the zones below this area if it's a room
                if (IsLeaf)
                {
                    var highEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);

                    // Set the high end only for those loads that allow it to be edited.
                    var zones = GetZones().Where(zone => !zone.IsWhiteTuningZone);
                    foreach (var zone in zones)
                    {
                        var loadType = zone.LoadType;
                        if (LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(loadType))
                        {
                            var validHighEnd = highEnd;

                            // The value is clamped into the zone's allowed range. For example, 95
                            // on a zone allowing 50 to 90 becomes 90, and 40 becomes 50.
                            if (validHighEnd < zone.MinAllowableHighEnd)
                            {
                                validHighEnd = zone.MinAllowableHighEnd;
                            }
                            else if (validHighEnd > zone.MaxAllowableHighEnd)
                            {
                                validHighEnd = zone.MaxAllowableHighEnd;
                            }

                            zone.HighEnd = validHighEnd;
                        }
                    }
                }

                // OnPropertyChanged is raised here, not RaisePropertyChangeAndMarkDirty, since the
                // area's own fields are unchanged.
                OnPropertyChanged(HIGHENDPROPERTYNAME);
                break;

            case LOWENDPROPERTYNAME:
                oldValue = null;

                foreach (var childArea in ChildAreas)
                {
                    childArea.SetProperty(LOWENDPROPERTYNAME, propertyValue);
                }

                if (IsLeaf)
                {
                    // Same cascade and clamping as the high end, using the zone's low-end limits
                    // instead.
                    var lowEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);

                    // Set the low end only for those loads that allow it to be edited.
                    var zones = GetZones().Where(zone => !zone.IsWhiteTuningZone);
                    foreach (var zone in zones)
                    {
                        var loadType = zone.LoadType;
                        if (LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(loadType))
                        {
                            var validLowEnd = lowEnd;

                            if (validLowEnd < zone.MinAllowableLowEnd)
                            {
                                validLowEnd = zone.MinAllowableLowEnd;
                            }
                            else if (validLowEnd > zone.MaxAllowableLowEnd)
                            {
                                validLowEnd = zone.MaxAllowableLowEnd;
                            }

                            zone.LowEnd = validLowEnd;
                        }
                    }
                }

                OnPropertyChanged(LOWENDPROPERTYNAME);
                break;

            case OCCUPIEDLEVELPROPERTYNAME:
                oldValue = null;

                // Child areas are updated before the null check, so children with their own
                // occupancy group are still set when this area has none.
                foreach (var childArea in ChildAreas)
                {
                    childArea.SetProperty(OCCUPIEDLEVELPROPERTYNAME, propertyValue);
                }

                // With no occupancy group there is nothing to store on this area and no
                // notification is raised.
                if (OccupancyGroupAssignedTo == null)
                {
                    break;
                }

                OccupancyGroupAssignedTo.OccupiedLevel = Convert.ToInt32(propertyValue);
                OnPropertyChanged(OCCUPIEDLEVELPROPERTYNAME);
                break;

            case UNOCCUPIEDLEVELPROPERTYNAME:
                oldValue = null;

                foreach (var childArea in ChildAreas)
                {
                    childArea.SetProperty(UNOCCUPIEDLEVELPROPERTYNAME, propertyValue);
                }

                if (OccupancyGroupAssignedTo == null)
                {
                    break;
                }

                OccupancyGroupAssignedTo.UnoccupiedLevel = Convert.ToInt32(propertyValue);
                OnPropertyChanged(UNOCCUPIEDLEVELPROPERTYNAME);
                break;

            case SENSORTIMEOUTPROPERTYNAME:
                oldValue = null;

                foreach (var childArea in ChildAreas)
                {
                    childArea.SetProperty(SENSORTIMEOUTPROPERTYNAME, propertyValue);
                }

                if (OccupancyGroupAssignedTo == null)
                {
                    break;
                }

                OccupancyGroupAssignedTo.SensorTimeout = Convert.ToInt32(propertyValue);
                OnPropertyChanged(SENSORTIMEOUTPROPERTYNAME);
                break;

            case AFTERHOURSTIMEOUTPROPERTYNAME:
                oldValue = null;

                foreach (var childArea in ChildAreas)
                {
                    childArea.SetProperty(AFTERHOURSTIMEOUTPROPERTYNAME, propertyValue);
                }

                if (OccupancyGroupAssignedTo == null)
                {
                    break;
                }

                OccupancyGroupAssignedTo.AfterHoursTimeout = Convert.ToInt32(propertyValue);
                OnPropertyChanged(AFTERHOURSTIMEOUTPROPERTYNAME);
                break;

            case WARNINGLEVELTIMEOUTPROPERTYNAME:
                oldValue = null;

                foreach (var childArea in ChildAreas)
                {
                    childArea.SetProperty(WARNINGLEVELTIMEOUTPROPERTYNAME, propertyValue);
                }

                if (OccupancyGroupAssignedTo == null)
                {
                    break;
                }

                OccupancyGroupAssignedTo.WarningLevelTimeout = Convert.ToInt32(propertyValue);
                OnPropertyChanged(WARNINGLEVELTIMEOUTPROPERTYNAME);
                break;

            case OCCUPANCYROGRAMMINGTYPEPROPERTYNAME:
                oldValue = null;

                foreach (var childArea in ChildAreas)
                {
                    childArea.SetProperty(OCCUPANCYROGRAMMINGTYPEPROPERTYNAME, propertyValue);
                }

                if (OccupancyGroupAssignedTo == null)
                {
                    break;
                }

                // PCD-5273: if no occupancy sensors regardless of zone or area, then show manual button.
                // This lets all occ/vacancy zones be edited if there's no occ sensors in the area.
                if (!GetAllSensors().Any(sensor => sensor.SensorTypes.IsOccupancySensor()))
                {
                    break;
                }

                // The incoming value is an OccupancyActiveStateEnum and is mapped to the group's
                // programming type.
                OccupancyGroupAssignedTo.OccupancyProgrammingType = Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.OccupancyActiveStateEnumExtension.GetOccupancyProgrammingType((OccupancyActiveStateEnum)propertyValue);
                OnPropertyChanged(OCCUPANCYROGRAMMINGTYPEPROPERTYNAME);
                break;

            case "MultiplierCount":
                oldValue = MultiplierCount;
                int multiplierCountPropertyValue = Convert.ToInt32(propertyValue);

                if (MultiplierCount == multiplierCountPropertyValue)
                {
                    break;
                }

                // No need to allow to set less than 2 as multiplier if already assigned to a template since position count is parentAreaInstancecount * MultiplierCount
                // Bug ID: VSTS-82155 - areas cannot be unlinked if MultiplierCount is set 1 or less
                if (IsTemplateArea && multiplierCountPropertyValue < 2)
                {
                    UnassignAllInstancesFromTemplate();
                }

                multiplierCount = multiplierCountPropertyValue;
                RaisePropertyChangeAndMarkDirty("MultiplierCount");
                // Listeners get the old count, which is null when it was not an int, along with
                // the new one, after the notification.
                OnMultiplierCountChanged((int?)oldValue, multiplierCountPropertyValue);
                // Every change of multiplier resets the serial numbers of all devices and sensors
                // under this area.
                DeActivateAllDevicesAfterMultiplierCountChanged(this);
                break;

            case ObjectActivationStatePropertyName:
                {
                    oldValue = ObjectActivationState;
                    var state = (ObjectActivationState)propertyValue;
                    if (ObjectActivationState == state)
                    {
                        break;
                    }

                    objectActivationState = state;
                    RaisePropertyChangeAndMarkDirty(ObjectActivationStatePropertyName);
                    break;
                }

            case "AssignedInstanceCount":
                oldValue = AssignedInstanceCount;
                // No equality check is made here, so setting the same count still raises the
                // change and marks the area dirty.
                assignedInstanceCount = Convert.ToInt32(propertyValue);
                RaisePropertyChangeAndMarkDirty("AssignedInstanceCount");
                break;

            case "QuickTestTimeStamp":
                oldValue = QuickTestTimeStamp;
                // A value that is not a DateTime becomes null and clears the timestamp.
                var newTimeStamp = propertyValue as DateTime?;
                if (quickTestTimeStamp == newTimeStamp)
                {
                    break;
                }

                quickTestTimeStamp = newTimeStamp;
                RaisePropertyChangeAndMarkDirty("QuickTestTimeStamp");
                break;

            case "Name":

                // The base class stores the name and supplies the old value; the extra steps only
                // run after that.
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);

                // OOT-3168: if it is a Floor area, then update all the ancestor graphic sheets name
                if (IsFloor())
                {
                    // Graphical sheets of a floor are told the floor name changed.
                    GetGraphicalSheets().ForEach(sheet => sheet.OnParentFloorNameChanged());
                }

                // Update dynamic new room based on parent room's name update.
                if (IsRoot)
                {
                    // Only root areas pass their new name on for the room-level area handling.
                    HandleRoomLevelAreaIfNeeded((string)propertyValue);
                }

                break;

            default:
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }

        return oldValue;
    }

    /// <summary>
    /// Adds the natural show curve guide loader after the loaders supplied by the base class.
    /// </summary>
    internal override List<LoadAssignments> GetDelegatesToLoadDependentAssignments()
    {
        var delegates = base.GetDelegatesToLoadDependentAssignments();
        delegates.Add(NaturalShowCurveGuide.LoadNaturalShowCurveGuides);

        return delegates;
    }

    /// <summary>
    /// Clears serial numbers on every device and sensor under the given area. The state goes
    /// through SetPropertyInternal and the number is set to 0 through the property.
    /// </summary>
    private void DeActivateAllDevicesAfterMultiplierCountChanged(Area area)
    {
        // VSTS 51029- MDU_ Every time that the serial number is reassigned, the multiplier changes need to be cleared out.
        foreach (var deviceBase in area.GetAllDevices())
        {
            deviceBase.SetPropertyInternal("SerialNumberState", SerialNumberState.Unknown);
            deviceBase.SerialNumber = 0;
        }

        foreach (var sensor in area.GetAllSensors())
        {
            sensor.SetPropertyInternal("SerialNumberState", SerialNumberState.Unknown);
            sensor.SerialNumber = 0;
        }
    }

    /// <summary>
    /// Raises FacingDirection, with dirty marking, only when the resolution below reports that the
    /// stored direction changed.
    /// </summary>
    internal void ReevaluateFacingDirection()
    {
        if (ReevaluateFacingDirectionWithoutRaisingPropertyChanged())
        {
            RaisePropertyChangeAndMarkDirty("FacingDirection");
        }
    }

    /// <summary>
    /// Works out the area's facing direction from its shade groups and returns true when the stored
    /// reference changed.
    /// </summary>
    private bool ReevaluateFacingDirectionWithoutRaisingPropertyChanged()
    {
        var hasFacingDirectionChanged = false;

        // For the time being, this logic will only apply if the area facing direction assignment was made via UI.
        if (!facingDirectionUpdating)
        {
            var shadeGroupList = ChildShadeGroups;

            FacingDirection resolvedFacingDirection = null;

            // With no shade groups the stored direction is cleared directly, without going through
            // the change check below.
            if (shadeGroupList.Count > 0)
            {
                // We're going to use the facing direction of the first shade group affected by Hyperion as the starting point
                foreach (var shadeGroup in shadeGroupList)
                {
                    // Only Hyperion-affected groups count; when there are none the resolved value
                    // stays null.
                    if (shadeGroup.IsAffectedbyHyperion)
                    {
                        // This sets the initial (starting point) reference ...
                        if (resolvedFacingDirection == null)
                        {
                            resolvedFacingDirection = shadeGroup.FacingDirection;
                        }
                        // ... and if the two don't match, mark the area face direction resolution as 'None'
                        else if (!ReferenceEquals(resolvedFacingDirection, shadeGroup.FacingDirection))
                        {
                            resolvedFacingDirection = Domain.DummyFacingDirection;
                            break;
                        }
                    }
                }
            }
            else
            {
                hasFacingDirectionChanged = facingDirection != null;
                facingDirection = null;
            }

            if (!ReferenceEquals(resolvedFacingDirection, facingDirection))
            {
                facingDirection = resolvedFacingDirection;
                hasFacingDirectionChanged = true;
            }
        }

        return hasFacingDirectionChanged;
    }

    /// <summary>
    /// Pushes a new area facing direction down to the child shade groups. Null clears every group.
    /// </summary>
    private void UpdateFacingDirectionOfShadeGroupsInArea(FacingDirection facingDirection, object oldFacingDirection)
    {
        var shadeGroupList = ChildShadeGroups;

        if (shadeGroupList.Count > 0)
        {
            if (facingDirection == null)
            {
                foreach (var shadeGroup in shadeGroupList)
                {
                    shadeGroup.FacingDirection = null;
                }
            }
            else
            {
                foreach (var shadeGroup in shadeGroupList)
                {
                    // A group with no direction gets one only when the area had none before, the
                    // group has a window type and its hardware shade type is UpperCellular.
                    if (oldFacingDirection == null && shadeGroup.WindowType != null && shadeGroup.ShadeType.HardwareShadeType(shadeGroup.Fabric) == ShadeType.UpperCellular)
                    {
                        shadeGroup.FacingDirection = facingDirection;
                    }
                    else if (shadeGroup.FacingDirection != null)
                    {
                        shadeGroup.FacingDirection = facingDirection;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gathers this area's processor ids. When no processor can be found even after the fallback,
    /// only the area's Id is recorded in the map.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
        var processorIdsToSendTo = GetProcessorIdsToSend();

        if (!CanTransferToProcessor(processorIdsToSendTo))
        {
            ObjectToProcessorMap.Add(Id);
        }
    }

    /// <summary>
    /// Records this area in the map with its processor list and a primary processor, and returns
    /// whether any processor was found.
    /// </summary>
    private bool CanTransferToProcessor(IList<uint> processorIdsToSendTo)
    {
        bool canTransfer = false;

        // An empty list falls back to the nearest ancestor, starting from the root area parent,
        // that already has processor ids, but only when the VirtualRoom flag is on or the area has
        // presets.
        if (processorIdsToSendTo.Count == 0)
        {
            // Use VirtualRoom feature flag to gate this behavior
            if (FeatureFlagType.VirtualRoom.IsFeatureFlagEnabled() || ChildPresets.Count > 0)
            {
                // If there is no paired processor for the zone, attract an up-stream paired monitoring processor.
                processorIdsToSendTo = GetParentProcessorIdsToSend(RootAreaParent as DomainObjectBase).ToList();
            }
        }

        if (processorIdsToSendTo.Count != 0)
        {
            // FirstOrDefault on a uint list yields 0 when no processor is verified. So for ids 7
            // and 12 with only 12 verified the primary is 12, and with neither verified it is 7.
            uint? firstPairedMonitoringProcessorId = processorIdsToSendTo.FirstOrDefault(procId => Processor.FetchProcessor(procId)?.SerialNumberState == SerialNumberState.Verified);
            ObjectToProcessorMap.Add(this, processorIdsToSendTo, firstPairedMonitoringProcessorId == 0 ? processorIdsToSendTo[0] : firstPairedMonitoringProcessorId.GetValueOrDefault());
            canTransfer = true;
        }

        return canTransfer;
    }

    /// <summary>
    /// Builds the deduplicated processor id list for this area in first-seen order. The order
    /// matters because the first entry becomes the primary processor when none is verified.
    /// </summary>
    public List<uint> GetProcessorIdsToSend()
    {
        var processorIdsToSendTo = new List<uint>();

        // Regions take ids from their child processor systems first, then from their child areas.
        if (IsRegion)
        {
            foreach (var processorSystem in GetChildProcessorSystems())
            {
                foreach (var processorId in processorSystem.ProcessorsToTransferToIds)
                {
                    if (!processorIdsToSendTo.Contains(processorId))
                    {
                        processorIdsToSendTo.Add(processorId);
                    }
                }
            }

            var areaList = new ReadOnlyCollection<Area>(ChildAreas);
            UpdateListOfChildObjectProcessors(areaList, processorIdsToSendTo);
        }
        else if (IsLeaf)
        {
            // Leaf rooms take ids from their own devices first.
            CompileProcessorsToTransferToInternal(processorIdsToSendTo);

            if (processorIdsToSendTo.Count == 0)
            {
                // A room with no device processors borrows the ids of partition walls that touch
                // it, but only when the parent area is partitioned.
                var parentArea = BelridorParent as Area;
                if (parentArea != null && parentArea.IsPartitioned)
                {
                    var partitions = parentArea.GetPartitionWalls();
                    foreach (var partition in partitions)
                    {
                        if ((partition.AdjacentArea1 != null && partition.AdjacentArea1.Equals(this)) || (partition.AdjacentArea2 != null && partition.AdjacentArea2.Equals(this)))
                        {
                            foreach (var processorId in partition.ProcessorsToTransferToIds)
                            {
                                if (!processorIdsToSendTo.Contains(processorId))
                                {
                                    processorIdsToSendTo.Add(processorId);
                                }
                            }
                        }
                    }
                }
            }

            var processor = ProcessorAssignedTo;

            // The processor assigned directly to the room is added last, so device-derived
            // processors come first in the list.
            if (processor != null && !processorIdsToSendTo.Contains(processor.Id))
            {
                processorIdsToSendTo.Add(processor.Id);
            }
        }
        else
        {
            // Any other area merges the ids its child areas already hold, which reads their lists
            // as they stand at call time.
            UpdateListOfChildObjectProcessors(GetAreas(), processorIdsToSendTo);
        }

        // check for Virtual Rooms association
        if (processorIdsToSendTo.Count == 0)
        {
            var hvacZoneAreaAssociations = ChildHvacZoneAreaAssociations.ToList().AsReadOnly();
            UpdateListOfChildObjectProcessors(hvacZoneAreaAssociations, processorIdsToSendTo);
        }

        return processorIdsToSendTo;
    }

    /// <summary>
    /// Walks up the parent chain and returns the first non-empty processor id list found, or an
    /// empty sequence when the chain runs out.
    /// </summary>
    private IEnumerable<uint> GetParentProcessorIdsToSend(DomainObjectBase domainObjectBase)
    {
        if (domainObjectBase == null)
        {
            return Enumerable.Empty<uint>();
        }

        if (domainObjectBase.ProcessorsToTransferToIds.Count > 0)
        {
            return domainObjectBase.ProcessorsToTransferToIds;
        }

        return GetParentProcessorIdsToSend(domainObjectBase.BelridorParent);
    }

    /// <summary>
    /// Leaf areas only; ids are merged from sensors, enclosures, control stations, zones and switch
    /// legs, in that order.
    /// </summary>
    internal void CompileProcessorsToTransferToInternal(List<uint> processorIdsToSendTo)
    {
        if (IsLeaf)
        {
            var sensors = GetSensorBase();
            UpdateListOfChildObjectProcessors(sensors, processorIdsToSendTo);

            var enclosures = GetEnclosures();
            UpdateListOfChildObjectProcessors(enclosures, processorIdsToSendTo);

            var controlStations = GetControlStations();
            UpdateListOfChildObjectProcessors(controlStations, processorIdsToSendTo);

            var zones = GetZones();
            UpdateListOfChildObjectProcessors(zones, processorIdsToSendTo);

            var switchLegs = GetSwitchLegs();
            UpdateListOfChildObjectProcessors(switchLegs, processorIdsToSendTo);
        }
    }

    /// <summary>
    /// Recurses through non-leaf areas and maps every leaf with no processors to the given list.
    /// The list must not be empty, because its first id is taken as the primary.
    /// </summary>
    private void CheckChildAreaForProcessorIds(AreaList areaList, List<uint> processorIdsToSendTo)
    {
        foreach (var childArea in areaList)
        {
            if (childArea.IsLeaf)
            {
                if (childArea.ProcessorsToTransferToIds == null || childArea.ProcessorsToTransferToIds.Count == 0)
                {
                    ObjectToProcessorMap.Add(childArea, processorIdsToSendTo, processorIdsToSendTo[0]);
                }
            }
            else
            {
                CheckChildAreaForProcessorIds(childArea.ChildAreas, processorIdsToSendTo);
            }
        }
    }

    /// <summary>
    /// Appends each child's processor ids, skipping ids already present, so list order follows the
    /// collection order.
    /// </summary>
    private void UpdateListOfChildObjectProcessors<T>(ReadOnlyCollection<T> childObjectCollection, List<uint> processorIdsToSendTo) where T : ProjectDomainObjectBase
    {
        foreach (T obj in childObjectCollection)
        {
            foreach (var processorId in obj.ProcessorsToTransferToIds)
            {
                if (!processorIdsToSendTo.Contains(processorId))
                {
                    processorIdsToSendTo.Add(processorId);
                }
            }
        }
    }

    /// <summary>
    /// True only when the project supports area groups and has at least one area group.
    /// </summary>
    private bool ShouldUpdateAreaGroup()
    {
        var projectObject = Project.Fetch();
        return projectObject.IsAreaGroupSuppored && projectObject.ObservableAreaGroups.Any();
    }
}
