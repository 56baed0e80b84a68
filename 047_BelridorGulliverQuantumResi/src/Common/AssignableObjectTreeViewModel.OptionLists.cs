/*
 * Builds the option lists and current selections that a preset editor binds to for the node
 * selected in the tree, and writes the user's choices back through AssignObjectTypeHandler. Most
 * lists are fetched from the handler again on every read, so they follow SelectedNode without any
 * refresh. The grouped level view and the color-temperature list are cached in fields once built.
 * Each setter asks GetEditingSharedPresetUserAction first and does nothing on SharedPresetEditingCancelledAction. When
 * the change goes ahead, it adds a preset assignment if one is needed, stores the level, and
 * raises the property's change event. The occupancy setters also hold
 * currentCmdGroupToCreateNewPresetAssignment at their command group while they work and reset it
 * to Unknown afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// Level choices held as a plain collection that is created empty on first read. The setter
        /// raises a change event only when a different instance is assigned, so reassigning the
        /// same collection stays silent.
        /// </summary>
        public virtual ObservableCollection<ParameterValueDisplayObject> LevelParameterValueCollection
        {
            get
            {
                if (levelParameterValueCollection == null)
                {
                    levelParameterValueCollection = new ObservableCollection<Belridor.Gulliver.InfoObjects.ReferenceInfo.ParameterValueDisplayObject>();

                }
                return levelParameterValueCollection;
            }
            set
            {
                if (!ReferenceEquals(levelParameterValueCollection, value))
                {
                    levelParameterValueCollection = value;
                    this.RaisePropertyChangedEvent("LevelParameterValueCollection");
                }
            }
        }

        /// <summary>
        /// Level choices for the selected node, grouped for display under each item's
        /// GroupDisplayString.
        /// </summary>
        public virtual ListCollectionView GroupedLevelParameterValueCollection
        {
            get
            {
                // The view is built once, from whatever node is selected at first read. Selecting
                // another node later does not rebuild it; it changes only when the setter assigns
                // a new view.
                if (groupedLevelParameterValueCollection == null)
                {
                    groupedLevelParameterValueCollection =
                        new ObservableListCollectionView(
                            AssignObjectTypeHandler.GetLevelValueCollectionForNode(AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(this.SelectedNode)).ToList(),
                            "AssignableObjectTreeView_" + this.GetType().Name);

                    groupedLevelParameterValueCollection.GroupDescriptions.Add(new PropertyGroupDescription("GroupDisplayString"));
                }
                return groupedLevelParameterValueCollection;
            }
            set
            {
                if (!ReferenceEquals(groupedLevelParameterValueCollection, value))
                {
                    groupedLevelParameterValueCollection = value;
                    this.RaisePropertyChangedEvent("GroupedLevelParameterValueCollection");
                }
            }
        }

        /// <summary>
        /// These state and mode lists are asked of the handler on every read for the current
        /// SelectedNode, so they are never cached here.
        /// </summary>
        public ICollection<ParameterValueDisplayObject> OccupancyStateValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetOccupiedStateValues(this.SelectedNode);
            }
        }

        public ICollection<ParameterValueDisplayObject> NLOStateValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetNLOStateValues(this.SelectedNode);
            }
        }

        public ICollection<ParameterValueDisplayObject> OccupiedLevelValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetOccupiedLevelValues(this.SelectedNode);
            }
        }

        public ICollection<ParameterValueDisplayObject> HyperionStateValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetHyperionStateValues(this.SelectedNode);
            }
        }

        public ICollection<ParameterValueDisplayObject> HyperionModeValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetHyperionModeValues(this.SelectedNode);
            }
        }

        /// <summary>
        /// Matches by DisplayValue text and returns the item from the bound collection rather than
        /// the handler's object, so a bound selector can find it among its own items. The result is
        /// null when no item's text matches.
        /// </summary>
        public ParameterValueDisplayObject SelectedAutomationEnabledLevelValue
        {
            get
            {
                return this.AutomationEnabledLevelValueCollection.FirstOrDefault(level => level.DisplayValue == this.AssignObjectTypeHandler.GetRoomPropertyParameterSelectedLevelValue(this.SelectedNode, AssignmentCommandParameterType.AutomationEnabled).DisplayValue);
            }
            set
            {
                // The four setters below use the same shared helper; only the property name raised
                // afterwards differs.
                this.SetRoomPropertyParameterSelectedValue(value, "SelectedAutomationEnabledLevelValue");
            }
        }

        public ParameterValueDisplayObject SelectedInitialEntryPendingLevelValue
        {
            get
            {
                return this.InitialEntryPendingLevelValueCollection.FirstOrDefault(level => level.DisplayValue == this.AssignObjectTypeHandler.GetRoomPropertyParameterSelectedLevelValue(this.SelectedNode, AssignmentCommandParameterType.InitialEntryPending).DisplayValue);
            }
            set
            {
                this.SetRoomPropertyParameterSelectedValue(value, "SelectedInitialEntryPendingLevelValue");
            }
        }

        public ParameterValueDisplayObject SelectedTurnDownSceneActivationPendingLevelValue
        {
            get
            {
                return this.TurnDownSceneActivationPendingLevelValueCollection.FirstOrDefault(level => level.DisplayValue == this.AssignObjectTypeHandler.GetRoomPropertyParameterSelectedLevelValue(this.SelectedNode, AssignmentCommandParameterType.TurnDownSceneActivationPending).DisplayValue);
            }
            set
            {
                this.SetRoomPropertyParameterSelectedValue(value, "SelectedTurnDownSceneActivationPendingLevelValue");
            }
        }

        public ParameterValueDisplayObject SelectedDoNotDisturbStateLevelValue
        {
            get
            {
                return this.DoNotDisturbStateLevelValueCollection.FirstOrDefault(level => level.DisplayValue == this.AssignObjectTypeHandler.GetRoomPropertyParameterSelectedLevelValue(this.SelectedNode, AssignmentCommandParameterType.DoNotDisturbState).DisplayValue);
            }
            set
            {
                this.SetRoomPropertyParameterSelectedValue(value, "SelectedDoNotDisturbStateLevelValue");
            }
        }

        public ParameterValueDisplayObject SelectedMakeUpRoomStateLevelValue
        {
            get
            {
                return this.MakeUpRoomStateLevelValueCollection.FirstOrDefault(level => level.DisplayValue == this.AssignObjectTypeHandler.GetRoomPropertyParameterSelectedLevelValue(this.SelectedNode, AssignmentCommandParameterType.MakeUpRoomState).DisplayValue);
            }
            set
            {
                this.SetRoomPropertyParameterSelectedValue(value, "SelectedMakeUpRoomStateLevelValue");
            }
        }

        /// <summary>
        /// Shared write path for the room-property selections. If the user cancels a shared-preset
        /// edit, nothing is stored and no event is raised. A null value skips the assignment and
        /// the write, yet still raises the event, so bindings re-read the stored value.
        /// </summary>
        private void SetRoomPropertyParameterSelectedValue(ParameterValueDisplayObject value, string propertyName)
        {
            AssignableObjectModelViewBase assignableObject = this.AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(this.SelectedNode);
            PresetEditingActionType userAction = GetEditingSharedPresetUserAction(assignableObject);
            if (userAction != PresetEditingActionType.SharedPresetEditingCancelledAction)
            {
                if (value != null)
                {
                    // The preset assignment is added before the level is set, so the new level
                    // lands on an assignment that already exists for the object.
                    this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    this.AssignObjectTypeHandler.SetRoomPropertyParameterSelectedLevel(assignableObject, value);
                }

                RaisePropertyChangedEvent(propertyName);
            }
            // Runs on every path, including cancel, so the field is always Unknown when
            // this helper returns.
            this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
        }

        /// <summary>
        /// These choices are looked up by parameter type alone, without the selected node, so every
        /// node offers the same options for a given room property.
        /// </summary>
        public ICollection<ParameterValueDisplayObject> AutomationEnabledLevelValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetRoomPropertyParameterLevelValues(AssignmentCommandParameterType.AutomationEnabled);
            }
        }

        public ICollection<ParameterValueDisplayObject> InitialEntryPendingLevelValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetRoomPropertyParameterLevelValues(AssignmentCommandParameterType.InitialEntryPending);
            }
        }

        public ICollection<ParameterValueDisplayObject> TurnDownSceneActivationPendingLevelValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetRoomPropertyParameterLevelValues(AssignmentCommandParameterType.TurnDownSceneActivationPending);
            }
        }

        public ICollection<ParameterValueDisplayObject> DoNotDisturbStateLevelValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetRoomPropertyParameterLevelValues(AssignmentCommandParameterType.DoNotDisturbState);
            }
        }

        public ICollection<ParameterValueDisplayObject> MakeUpRoomStateLevelValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetRoomPropertyParameterLevelValues(AssignmentCommandParameterType.MakeUpRoomState);
            }
        }


        public ParameterValueDisplayObject SelectedOccupiedLevel
        {
            get
            {
                // The stored level is looked up from SelectedNode and matched by display text. For
                // example, if the handler's level shows the same text as the third item, the third
                // item is returned.
                return this.OccupiedLevelValueCollection.FirstOrDefault(occupiedLevel => occupiedLevel.DisplayValue == this.AssignObjectTypeHandler.GetSelectedOccupiedLevelValue(this.SelectedNode).DisplayValue);
            }
            set
            {
                AssignableObjectModelViewBase assignableObject = this.AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(this.SelectedNode);
                PresetEditingActionType userAction = GetEditingSharedPresetUserAction(assignableObject);

                // Set after the shared-preset question has been answered, and kept for the whole
                // add-and-set sequence below.
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.OccupiedLevel;
                if (userAction != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    PresetAssignmentModelView associatedParameter = this.AssignObjectTypeHandler.GetAssociatedPresetAssignment(assignableObject, AssignmentCommandGroup.OccupiedLevel);
                    // A new assignment is added only when the object has none for the
                    // occupant-sensing group, so repeated edits reuse one assignment instead of
                    // adding another each time. Unlike the room-property helper, a null value is
                    // passed on to the handler.
                    if (associatedParameter == null)
                    {
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    }
                    this.AssignObjectTypeHandler.SetSelectedOccupiedLevel(assignableObject, value);
                    this.RaisePropertyChangedEvent("SelectedOccupiedLevel");
                }
                // Reset on both the confirmed and the cancelled path.
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
            }
        }

        public ICollection<ParameterValueDisplayObject> UnoccupiedLevelValueCollection
        {
            get
            {
                return this.AssignObjectTypeHandler.GetUnoccupiedLevelValues(this.SelectedNode);
            }
        }

        /// <summary>
        /// True only when the configured product is QuantumResi or RadioRa3 and the selected object
        /// type is OccupancyGroup_ControlStation. The product comes from
        /// GulliverConfiguration.Instance.
        /// </summary>
        public bool IsOccupancyGroupSelectedAssignableObjectAndIsResidentialProduct
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
                       this.selectedAssignObjectType == AssignObjectType.OccupancyGroup_ControlStation;
            }
        }

        public bool IsResidentialProduct
        {
            get
            {
                // Reads CurrentProductType rather than the configuration instance used by the
                // property above.
                return CurrentProductType.IsQuantumResiOrRadioRa3();
            }
        }

        public ParameterValueDisplayObject SelectedUnoccupiedLevel
        {
            get
            {
                // The stored unoccupied level is read from the resolved assignable object, whereas
                // the occupied getter passes SelectedNode.
                AssignableObjectModelViewBase assignableObject = this.AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(this.SelectedNode);

                return this.UnoccupiedLevelValueCollection.FirstOrDefault(unoccupiedLevel => unoccupiedLevel.DisplayValue == this.AssignObjectTypeHandler.GetSelectedUnoccupiedLevelValue(assignableObject).DisplayValue);
            }
            set
            {
                AssignableObjectModelViewBase assignableObject = this.AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(this.SelectedNode);
                PresetEditingActionType userAction = GetEditingSharedPresetUserAction(assignableObject);

                // Mirrors the occupied setter, but uses the unoccupied-sensing command group for
                // both the marker field and the existing-assignment check.
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.UnoccupiedLevel;

                if (userAction != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {                  
                    PresetAssignmentModelView associatedParameter = this.AssignObjectTypeHandler.GetAssociatedPresetAssignment(assignableObject, AssignmentCommandGroup.UnoccupiedLevel);

                    if (associatedParameter == null)
                    {
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    }
                    this.AssignObjectTypeHandler.SetSelectedUnoccupiedLevel(assignableObject, value);
                    this.RaisePropertyChangedEvent("SelectedUnoccupiedLevel");
                }
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;


            }
        }

        /// <summary>
        /// Builds a new list on every read. For any object type other than Area or ControlStation,
        /// the list is empty.
        /// </summary>
        public virtual List<ParameterValueDisplayObject> LockedLevelParameterValueCollection
        {
            get
            {
                List<ParameterValueDisplayObject> returnValWrapper = new();
                if (this.SelectedAssignObjectType == AssignObjectType.Area)
                {
                    AssignableObjectModelViewBase assignableObject = this.AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(this.SelectedNode);
                    ZoneModelView zone = assignableObject as ZoneModelView;
                    // A zone whose load type is DMX gets no locked levels. An Area that is not a
                    // ZoneModelView counts as non-DMX and gets the handler's locked values.
                    var isDMXLoad = false;
                    if (zone != null)
                    {
                        isDMXLoad = zone.LoadType.IsDMXLoad();
                    }
                    if (!isDMXLoad)
                    {
                        returnValWrapper.AddRange(this.AssignObjectTypeHandler.GetLockedLevelValueCollectionInternal(assignableObject));
                    }
                }
                else if (this.SelectedAssignObjectType == AssignObjectType.ControlStation)
                {
                    // The control type comes from the node when it is a control-station or
                    // enclosure device, for the GoToLockState command. Any other node falls back to the OccupancyGroup
                    // defaults for the AvailabilitySetting command.
                    if (this.SelectedNode is ControlStationDeviceModelView)
                    {


                        var palconStationView = this.SelectedNode as ControlStationDeviceModelView;
                        returnValWrapper.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                        palconStationView.ControlType, AssignmentCommandType.GoToLockState));
                    }
                    else if (this.SelectedNode is EnclosureDeviceModelView)
                    {
                        var EnclosureView = this.SelectedNode as EnclosureDeviceModelView;
                        returnValWrapper.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                        EnclosureView.ControlType, AssignmentCommandType.GoToLockState));
                    }
                    else
                    {
                        returnValWrapper.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
                                                                                                                                 ControlType.OccupancyGroup, AssignmentCommandType.AvailabilitySetting));
                    }
                }

                return returnValWrapper;
            }
        }

        /// <summary>
        /// Recomputes and stores the switched-level list on each read without raising a change
        /// event. For object types not handled here, it returns whatever list the field last held,
        /// which is null if nothing was built yet.
        /// </summary>
        public virtual ICollection<ParameterValueDisplayObject> SwitchedLevelParameterValueCollection
        {
            get
            {
                if (this.SelectedAssignObjectType == AssignObjectType.Area)
                {
                    // For an Area, an AreaModelView gets choices built from that area's
                    // switched-load levels.
                    AreaModelView areaModelView = this.AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(this.SelectedNode) as AreaModelView;
                    if (areaModelView != null)
                    {
                        switchedLevelParameterValueCollection =
                            new ObservableCollection<ParameterValueDisplayObject>(
                                this.AssignObjectTypeHandler.GetLevelValueCollectionForAreas(
                                    ControlType.Switched,
                                    areaModelView,
                                    AssignmentCommandParameterType.SwitchedLevel));
                    }
                    else
                    {
                        // Per-zone-layer levels are used only when the handler is the
                        // lighting-zone handler and the resolved object is a ZoneLayerModelView.
                        // Otherwise the Switched defaults, requested with true, are used.
                        LightingZoneAssignableObjectHandler LightingZoneHandler = this.AssignObjectTypeHandler as LightingZoneAssignableObjectHandler;
                        if (LightingZoneHandler != null)
                        {
                            ZoneLayerModelView zoneLayerModelView = this.AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(this.SelectedNode) as ZoneLayerModelView;
                            if (zoneLayerModelView != null)
                            {
                                switchedLevelParameterValueCollection =
                                    new ObservableCollection<ParameterValueDisplayObject>(
                                        LightingZoneHandler.GetLevelValueCollectionOfControlTypeForZoneLayers(
                                            ControlType.Switched,
                                            zoneLayerModelView,
                                            AssignmentCommandParameterType.SwitchedLevel));
                            }
                            else
                            {
                                switchedLevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Switched, true));
                            }
                        }
                        else
                        {
                            switchedLevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Switched, true));
                        }
                    }
                }
                else if (this.selectedAssignObjectType == AssignObjectType.ACTransferSwitch)
                {
                    // Transfer switches, shade groups and HVAC groups get the fixed default list
                    // for the Switched, QSShade and HeatingVentilationAirConditioning control types.
                    switchedLevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Switched));
                }
                else if (this.SelectedAssignObjectType == AssignObjectType.ShadeGroup)
                {
                    switchedLevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.QSShade));
                }
                else if (this.SelectedAssignObjectType == AssignObjectType.HVACGroup)
                {
                    switchedLevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.HeatingVentilationAirConditioning));
                }

                return switchedLevelParameterValueCollection;
            }
        }

        /// <summary>
        /// Color-temperature choices: the dual-color-temperature defaults, followed by values
        /// spanning the selected area's or zone's range.
        /// </summary>
        public List<ParameterValueDisplayObject> ColorTempParameterValueCollection
        {
            get
            {
                // The result is cached only once the Area branch below completes. While no preset
                // is selected, or the node is not an area or zone, this returns null and tries
                // again on the next read.
                if (colorTempParameterValueCollection == null)
                {
                    var ControlTempParameter = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.LightGroup_DualColorTemp_HWB);

                    if (this.SelectedPresetModelView != null)
                    {
                        // The node itself is cast to the assignable type here, not resolved
                        // through the handler as the other properties do.
                        AssignableObjectModelViewBase assignableObj = this.SelectedNode as AssignableObjectModelViewBase;
                        if( assignableObj is AreaModelView || assignableObj is ZoneModelView)
                        {
                               if( SelectedAssignObjectType == AssignObjectType.Area)
                                {
                                    // The first bound comes from the high end's minimum and the
                                    // second from the low end's maximum. Both come from the area
                                    // methods or the zone methods, depending on the node's type.
                                    ushort Level1StLevel, Level1nMaxLevel;
                                    if (assignableObj is AreaModelView)
                                    {
                                        Level1StLevel = ((AreaModelView)assignableObj).MinValueOfColorTempHighEnd();
                                        Level1nMaxLevel = ((AreaModelView)assignableObj).MaxValueOfColorTempLowEnd();
                                    }
                                    else// ZoneModelView
                                    {
                                        Level1StLevel = ((ZoneModelView)assignableObj).MinValueOfHighEnd();
                                        Level1nMaxLevel = ((ZoneModelView)assignableObj).MaxValueOfLowEnd();
                                    }
                                    // The computed range values are appended after the default
                                    // entries, so the defaults always come first in the list.
                                    ControlTempParameter.AddRange(ControlTypeCommandTypeParameterTypeReference.Instance.GetColorTempDisplayParameterValues(Level1StLevel, Level1nMaxLevel));
                                colorTempParameterValueCollection = ControlTempParameter;
                                }
                        }
                    }
                }

                return colorTempParameterValueCollection;
            }
            set
            {
                if (!ReferenceEquals(colorTempParameterValueCollection, value))
                {
                    colorTempParameterValueCollection = value;
                    // Assigning a new list replaces the cache and notifies bindings. Assigning
                    // null makes the next read rebuild the list.
                    this.RaisePropertyChangedEvent("ColorTempParameterValueCollection");
                }
            }
        }
    }
}
