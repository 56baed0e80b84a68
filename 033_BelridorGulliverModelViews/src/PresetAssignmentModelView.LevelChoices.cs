/*
 * Wraps one preset or scene assignment for display. It resolves the assigned domain object to its
 * cached model view, builds a display name from that model view, and builds the level choices
 * shown for the assignment. LevelParameterCollection first picks a source list by command type and
 * command group. It then filters and extends that list: flash entries go for some loads, the
 * current level is added, and soft-sheer shades get their own list. The list is rebuilt and stored
 * in levelParameterCollection on every read, while LockedLevelParameterValueCollection builds its
 * list once and keeps it.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    public partial class PresetAssignmentModelView : DomainObjectModelViewBase, IParentModelViewType<PresetModelView, Preset>, IParentModelViewType<SceneModelView, Scene>
    {
        /// <summary>
        /// Looks up the model view for the assignment's domain object in ModelViewCache by testing
        /// its runtime type, and returns null when no test matches. The tests run in order and the
        /// first match wins. If a type tested earlier derives from one tested later, the earlier,
        /// more specific model view is chosen, so reordering the checks can change which view comes
        /// back.
        /// </summary>
        public AssignableObjectModelViewBase AssignableObjectModelView
        {
            get
            {
                if (this.PresetAssignment.AssignableObject is Area)
                {
                    return ModelViewCache.GetModelView<AreaModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is ShadeZone)
                {
                    return ModelViewCache.GetModelView<ShadeZoneModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is HVACZone)
                {
                    return ModelViewCache.GetModelView<HVACZoneModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is ChromaZone)
                {
                    return ModelViewCache.GetModelView<ChromaZoneModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is Zone)
                {
                    return ModelViewCache.GetModelView<ZoneModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is ShadeGroup)
                {
                    return ModelViewCache.GetModelView<ShadeGroupModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is SliderControlStationDevice)
                {
                    return ModelViewCache.GetModelView<SliderControlStationDeviceModelView>(this.PresetAssignment.AssignableObject);
                }

                // Control station devices are split again by ControlType: DynamicKeypad devices
                // get DynamicKeypadModelView and every other control station device gets the
                // general ControlStationDeviceModelView.
                if (this.PresetAssignment.AssignableObject is ControlStationDevice)
                {
                    if (this.PresetAssignment.AssignableObject.ControlType == ControlType.DynamicKeypad)
                    {
                        return ModelViewCache.GetModelView<DynamicKeypadModelView>(this.PresetAssignment.AssignableObject);
                    }

                    return ModelViewCache.GetModelView<ControlStationDeviceModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is ThirdPartyDevice)
                {
                    return ModelViewCache.GetModelView<ThirdPartyDeviceModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is EnclosureDevice)
                {
                    return ModelViewCache.GetModelView<EnclosureDeviceModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is TimeClock)
                {
                    return ModelViewCache.GetModelView<TimeClockModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is Variable)
                {
                    return ModelViewCache.GetModelView<VariableModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is SecurityModeSequence)
                {
                    return ModelViewCache.GetModelView<SecurityModeSequenceModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is Sequence)
                {
                    return ModelViewCache.GetModelView<SequenceModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is OccupancyGroup)
                {
                    return ModelViewCache.GetModelView<OccupancyGroupModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is PartitionWall)
                {
                    return ModelViewCache.GetModelView<PartitionWallModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is SwitchLeg)
                {
                    return ModelViewCache.GetModelView<SwitchLegModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is DaylightingGroup)
                {
                    return ModelViewCache.GetModelView<DaylightingGroupModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is Door)
                {
                    return ModelViewCache.GetModelView<DoorModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is HyperionInfo)
                {
                    return ModelViewCache.GetModelView<HyperionInfoModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is DeviceSensorAssociation)
                {
                    return ModelViewCache.GetModelView<DeviceSensorAssociationModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is DaliEmergencyTestGroup)
                {
                    return ModelViewCache.GetModelView<DaliEmergencyTestGroupModelView>(this.PresetAssignment.AssignableObject);
                }

                if (this.PresetAssignment.AssignableObject is RentableSpace rentableSpace)
                {
                    return ModelViewCache.GetModelView<RentableSpaceModelView>(rentableSpace);
                }

                if (this.PresetAssignment.AssignableObject is NaturalLightOptimizer)
                {
                    return ModelViewCache.GetModelView<NaturalLightOptimizerModelView>(this.PresetAssignment.AssignableObject);
                }

                // Any object type not listed above yields null, which makes Name fall back to
                // base.Name.
                return null;
            }
        }

        /// <summary>
        /// Builds the label from the resolved model view. An area shows its own Name, a device
        /// shows its area, device group and device names joined by single spaces, and any other
        /// model view shows its DisplayName.
        /// </summary>
        public override string Name
        {
            get
            {
                // AssignableObjectModelView is a getter with no stored result, so every access
                // here and below runs the whole type-test chain again.
                if (this.AssignableObjectModelView != null)
                {
                    if (this.AssignableObjectModelView is AreaModelView)
                    {
                        return this.AssignableObjectModelView.Name;
                    }

                    if (this.AssignableObjectModelView is DeviceModelViewBase)
                    {
                        DeviceModelViewBase device = (DeviceModelViewBase)this.AssignableObjectModelView;
                        // For example, area name "Lobby", group "East Wall" and device "Keypad 1"
                        // give "Lobby East Wall Keypad 1".
                        return device.AreaModelView.AssignableObjectName + " " + device.DeviceGroupModelView.Name + " " + device.AssignableObjectName;
                    }

                    return this.AssignableObjectModelView.DisplayName;
                }

                return base.Name;
            }
        }

        /// <summary>
        /// Gets a list of custom parameters for Level
        /// </summary>
        public List<ParameterValueDisplayObject> LevelParameterCollection
        {
            // Each branch replaces levelParameterCollection and the first matching condition wins.
            // A LoadShed command type therefore overrides every command group check, and the
            // GreenTrimGroup and DeviceIcon groups are tested before the LED, remote and occupancy cases.
            get
            {
                if (this.PresetAssignment.AssignmentCommandType == AssignmentCommandType.LoadShed)
                {
                    // LoadShed choices come from the shared reference table, not from the assigned
                    // object.
                    this.levelParameterCollection = new List<ParameterValueDisplayObject>(ControlTypeCommandTypeParameterTypeReference.Instance.GetDefaultParameterValuesForLoadShed());
                }
                else if (this.PresetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.GreenTrimGroup)
                {
                    this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandGroup.GreenTrimGroup));
                }
                else if (this.PresetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.DeviceIcon)
                {
                    this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandGroup.DeviceIcon));
                }
                else if (this.AssignmentCommandGroup == AssignmentCommandGroup.BacklightIntensity)
                {
                    this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandGroup.BacklightIntensity));
                    // After the LED list is loaded, the current Level is matched against it so
                    // that a custom intensity appears as a selectable entry.
                    this.UpdateIntensityParameterValue();
                }
                else if (this.AssignmentCommandGroup == AssignmentCommandGroup.StatusIntensity)
                {
                    this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandGroup.StatusIntensity));
                    this.UpdateIntensityParameterValue();
                }
                else if (this.AssignmentCommandType == AssignmentCommandType.CopyAndRemoteMaster || this.AssignmentCommandType == AssignmentCommandType.RemoteMaster || this.AssignmentCommandType == AssignmentCommandType.CopyAndRemoteSlave)
                {
                    // These remote command types pass the command type itself to the object, not a
                    // command group.
                    this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues(this.AssignmentCommandType));
                }
                else if (this.IsPresetAssignmentProgrammedForHyperion)
                {
                    this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues(this.PresetAssignment.AssignmentCommandGroup));
                }
                else if (this.PresetAssignment.AssignableObject.ControlType == ControlType.OccupancyGroup)
                {
                    // The cast expects the assigned object to resolve to an
                    // OccupancyGroupModelView; any other model view type makes this cast throw
                    // InvalidCastException.
                    OccupancyGroupModelView occupancyGroup = (OccupancyGroupModelView)this.AssignableObjectModelView;

                    // With exactly one associated area, that area's own occupied or unoccupied
                    // level list is used. The command type is also written back, as a true, false
                    // or null evaluate flag, both on this view and on the area's occupancy
                    // settings.
                    if (occupancyGroup.AssociatedArea.Count == 1)
                    {
                        switch (this.PresetAssignment.AssignmentCommandGroup)
                        {
                            case AssignmentCommandGroup.OccupiedLevel:
                                // ToList copies the area's collection into a new list, so the
                                // later flash removal and level additions change only this copy.
                                this.levelParameterCollection = occupancyGroup.AssociatedArea[0].AreaOccupancySettings.OccupiedLevelCollection.ToList();

                                // WithoutEvaluate maps to false, WithEvaluate to true and plain
                                // Occupy to null; any other command type leaves both flags as they
                                // were.
                                if (this.AssignmentCommandType == AssignmentCommandType.OccupancyGroupZoneTuningOccupiedWithoutEvaluate)
                                {
                                    this.IsOccupyWithEvaluate = false;
                                    occupancyGroup.AssociatedArea[0].AreaOccupancySettings.IsOccupyWithEvaluate = false;
                                }
                                else if (this.AssignmentCommandType == AssignmentCommandType.OccupancyGroupZoneTuningOccupiedWithEvaluate)
                                {
                                    this.IsOccupyWithEvaluate = true;
                                    occupancyGroup.AssociatedArea[0].AreaOccupancySettings.IsOccupyWithEvaluate = true;
                                }
                                else if (this.AssignmentCommandType == AssignmentCommandType.Occupy)
                                {
                                    this.IsOccupyWithEvaluate = null;
                                    occupancyGroup.AssociatedArea[0].AreaOccupancySettings.IsOccupyWithEvaluate = null;
                                }

                                break;

                            case AssignmentCommandGroup.UnoccupiedLevel:
                                this.levelParameterCollection = occupancyGroup.AssociatedArea[0].AreaOccupancySettings.UnoccupiedLevelCollection.ToList();

                                // Same mapping as the occupied case, applied to the unoccupied
                                // evaluate flag.
                                if (this.AssignmentCommandType == AssignmentCommandType.OccupancyGroupZoneTuningUnoccupiedWithoutEvaluate)
                                {
                                    this.IsUnoccupyWithEvaluate = false;
                                    occupancyGroup.AssociatedArea[0].AreaOccupancySettings.IsUnoccupyWithEvaluate = false;
                                }
                                else if (this.AssignmentCommandType == AssignmentCommandType.OccupancyGroupZoneTuningUnoccupiedWithEvaluate)
                                {
                                    this.IsUnoccupyWithEvaluate = true;
                                    occupancyGroup.AssociatedArea[0].AreaOccupancySettings.IsUnoccupyWithEvaluate = true;
                                }
                                else if (this.AssignmentCommandType == AssignmentCommandType.Occupy)
                                {
                                    this.IsUnoccupyWithEvaluate = null;
                                    occupancyGroup.AssociatedArea[0].AreaOccupancySettings.IsUnoccupyWithEvaluate = null;
                                }

                                break;

                            default:
                                // Other command groups on an occupancy group ask the object for
                                // its list for that group.
                                this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues(this.PresetAssignment.AssignmentCommandGroup));
                                break;
                        }
                    }
                    else
                    {
                        // With zero or several associated areas, the list starts empty and each
                        // area's levels are merged into it. For the two occupancy groups, zero
                        // areas leave the list empty until the current value is added below.
                        this.levelParameterCollection = new List<ParameterValueDisplayObject>();

                        switch (this.PresetAssignment.AssignmentCommandGroup)
                        {
                            case AssignmentCommandGroup.OccupiedLevel:
                                foreach (AreaModelView areaModelView in occupancyGroup.AssociatedArea)
                                {
                                    // Union keeps the first occurrence of each entry and drops
                                    // later ones that are equal under
                                    // ParameterValueDisplayObject's default equality. For example,
                                    // areas holding {A, B} and {B, C} merge to {A, B, C}.
                                    this.levelParameterCollection = this.levelParameterCollection.Union(areaModelView.AreaOccupancySettings.OccupiedLevelCollection).ToList();
                                }

                                break;

                            case AssignmentCommandGroup.UnoccupiedLevel:
                                foreach (AreaModelView areaModelView in occupancyGroup.AssociatedArea)
                                {
                                    this.levelParameterCollection = this.levelParameterCollection.Union(areaModelView.AreaOccupancySettings.UnoccupiedLevelCollection).ToList();
                                }

                                break;

                            default:
                                this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues(this.PresetAssignment.AssignmentCommandGroup));
                                break;
                        }
                    }

                    // Called after every occupancy branch, including the default ones, so it acts
                    // on whichever list was chosen above.
                    this.AddCurrentSelectedOccupancyValueIfNotInLevelCollection();
                }
                else if (this.AssignmentCommandType == AssignmentCommandType.LOCK || (this.AssignmentCommandType == AssignmentCommandType.UNLOCK || this.AssignmentCommandType == AssignmentCommandType.STOPSWITCH) && this.LevelOptions != 0)
                {
                    // Zones read the OtherLockLevelOptions table, HVAC and shade zones read
                    // LocalLockLevelOptions, and other control types use the object's
                    // parameterless default list.
                    switch (this.AssignmentControlType)
                    {
                        case ControlType.Zone:
                            this.levelParameterCollection = AssignableObjectModelViewBase.GetLevelCollectionForLockingCommand(this.AssignmentControlType, this.AssignmentCommandType, AssignmentCommandParameterType.OtherLockLevelOptions).ToList();
                            break;
                        case ControlType.HvacZone:
                        case ControlType.ShadeZone:
                            this.levelParameterCollection = AssignableObjectModelViewBase.GetLevelCollectionForLockingCommand(this.AssignmentControlType, this.AssignmentCommandType, AssignmentCommandParameterType.LocalLockLevelOptions).ToList();
                            break;
                        default:
                            this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues());
                            break;
                    }
                }
                else
                {
                    this.levelParameterCollection = new List<ParameterValueDisplayObject>(this.PresetAssignment.AssignableObject.GetListOfDisplayParameterValues());
                }

                // Flash is removed for zones with a DMX or CCO load type and for dimmer local
                // loads. By precedence, IsDimmerLocalLoad applies even when the model view is not
                // a ZoneModelView.
                var zoneModelView = this.AssignableObjectModelView as ZoneModelView;
                if (zoneModelView != null && (zoneModelView.LoadType.IsDMXLoad() || zoneModelView.LoadType.IsCCOLoadType()) || this.IsDimmerLocalLoad)
                {
                   // Only the first flash entry found is removed; any further flash entries stay
                   // in the list.
                   var paramValue = this.levelParameterCollection.FirstOrDefault(p => p.DisplayObjectCommand.IsFlashCommand());

                    if (paramValue != null)
                    {
                        this.levelParameterCollection.Remove(paramValue);
                    }
                }

                // Runs on whatever list the branches and the flash filter produced, whichever
                // branch was taken.
                this.AddLevelInLevelCollection();

                // Soft-sheer shades replace the list with GetParametersForSoftSheer's result. This
                // step runs last, so it receives the filtered list that already includes the added
                // level.
                if (this.AssignableObjectModelView.ShadeType.IsSoftSheerShade())
                {
                    PresetAssignmentModelView.softSheerParameters.Remove(AssignmentCommandParameterType.OtherLockLevelOptions);
                    this.levelParameterCollection = GetParametersForSoftSheer(this.levelParameterCollection, AssignmentCommandParameterType.OtherLockLevelOptions);
                }

                return this.levelParameterCollection;
            }
        }

        /// <summary>
        /// Makes sure the LED list holds an entry for the current Level. When no entry's
        /// DisplayValue equals Level, the entry that counts as a custom intensity for this control
        /// type is swapped for a new one. The new entry keeps that entry's display string and
        /// command but carries Level as its value.
        /// </summary>
        private void UpdateIntensityParameterValue()
        {
            ParameterValueDisplayObject currentValueObject = this.levelParameterCollection.FirstOrDefault(x => x.DisplayValue == this.Level);

            // Check if the Level contains a custom KeypadWallControl intensity value
            if (currentValueObject == null)
            {
                currentValueObject = this.levelParameterCollection.FirstOrDefault(x => x.DisplayValue.IsCustomIntensity(x.DisplayObjectCommand, this.AssignmentControlType));
                this.levelParameterCollection.Remove(currentValueObject);
                // The replacement is appended, so the custom intensity option moves to the end of
                // the list.
                this.levelParameterCollection.Add(new ParameterValueDisplayObject(currentValueObject.DisplayString, this.Level, currentValueObject.DisplayObjectCommand));
            }
        }

        /// <summary>
        /// Built on first read and kept in lockedLevelParameterValueCollection. Later changes to
        /// LevelOptions, the configured product type or the assigned zone do not rebuild it.
        /// </summary>
        public List<ParameterValueDisplayObject> LockedLevelParameterValueCollection
        {
            get
            {
                if (this.lockedLevelParameterValueCollection == null)
                {
                    // Starts from the full LockingLockLevelOptions table for a LOCK command on
                    // this control type, then removes entries whose DisplayValue is 32 or 64.
                    this.lockedLevelParameterValueCollection = AssignableObjectModelViewBase.GetLevelCollectionForLockingCommand(this.AssignmentControlType, AssignmentCommandType.LOCK, AssignmentCommandParameterType.LockingLockLevelOptions).ToList();
                    // When LevelOptions is 32 or 64, the entry with that value is kept and the
                    // other is removed. Otherwise the configured product type or the zone's
                    // local-lock support removes the 32 entry, and if neither holds, the 64 entry
                    // is removed. For example, LevelOptions 0 on a zone with
                    // DoesSupportLocalLockControl true removes the DisplayValue 32 entries.
                    if (this.LevelOptions == 32)
                    {
                        this.lockedLevelParameterValueCollection.RemoveAll(item => item.DisplayValue == 64);
                    }
                    else if (this.LevelOptions == 64)
                    {
                        this.lockedLevelParameterValueCollection.RemoveAll(item => item.DisplayValue == 32);
                    }
                    else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProductOrRadioRa3() || (this.AssignableObjectModelView as ZoneModelView)?.DoesSupportLocalLockControl == true)
                    {
                        lockedLevelParameterValueCollection.RemoveAll(item => item.DisplayValue == 32);
                    }
                    else
                    {
                        // Default when LevelOptions is neither 32 nor 64 and neither the product
                        // check nor local-lock support applies.
                        lockedLevelParameterValueCollection.RemoveAll(item => item.DisplayValue == 64);
                    }
                }

                return this.lockedLevelParameterValueCollection;
            }
        }
    }
}
