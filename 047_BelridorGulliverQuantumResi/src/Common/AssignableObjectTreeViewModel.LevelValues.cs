/*
 * Adds to the tree view model the bindable values a user edits for the selected tree node in a
 * preset: light level, switched level, colour temperature, venetian blind tilt, occupancy, and the
 * NLO and Hyperion states. It also adds flags that tell the view which of these editors apply.
 * Every setter follows one path: resolve the assignable object for SelectedNode, ask
 * GetEditingSharedPresetUserAction whether editing is allowed, make sure a preset assignment
 * exists, hand the value to AssignObjectTypeHandler, then raise change notifications. Level
 * setters first run the lock check, which gathers the zones under the selection and asks each
 * zone's preset assignment whether the new level fits its locked level. The field
 * currentCmdGroupToCreateNewPresetAssignment is state shared by several setters: each sets it
 * before an assignment may be created and resets it to Unknown before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// Provides the list of paramters that are suitable for DMX 3 Channel Load.
        /// </summary>
        public List<ParameterValueDisplayObject> ColorLevelParameterValueCollection
        {
            get
            {
                if (colorLevelParameterValueCollection == null)
                {
                    List<ParameterValueDisplayObject> colorLevelParameterValueDisplayCollection = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.DMX3ChannelLoad);
                    var assignedObject = SelectedNode as AssignableObjectModelViewBase;
                    if (SelectedPresetModelView != null && assignedObject is AreaModelView && this.SelectedAssignObjectType == AssignObjectType.PresetModelView)
                    {
                        // Starts as true so that an area with no qualifying switch legs is not
                        // marked as mixed. In that case associatedZone stays null, so only the
                        // defaults are cached.
                        var islightingControlTypeCorrect = true;
                        DomainObjectModelViewBase dmx3ChnlLoad = null;

                        ZoneModelView associatedZone = null;
						List<SwitchLegModelView> switchLegs = new List<SwitchLegModelView>();

                        // A leaf area reads its own switch legs, and a parent area pools the
                        // switch legs of all its child leaf areas. In both cases only DMX 3
                        // channel switch legs that are assigned to a controller are kept, which
                        // lets later lines read SwitchLegControllerAssignedTo without a null
                        // check.
                        if ((assignedObject as AreaModelView).IsLeaf)
                        {
							switchLegs = (assignedObject as AreaModelView).SwitchLegModelViewCollection.Where(switchLeg => switchLeg.ControlType == ControlType.DMX3ChannelLoad &&
                                                                                                                               switchLeg.SwitchLegControllerAssignedTo != null).ToList();
                        }
                        else
                        {
							switchLegs = (assignedObject as AreaModelView).ChildLeafAreaModelViewList.SelectMany(p => p.SwitchLegModelViewCollection).Where(switchLeg => switchLeg.ControlType == ControlType.DMX3ChannelLoad &&
                                                                                                                                      switchLeg.SwitchLegControllerAssignedTo != null).ToList();
                        }

                        if (switchLegs.FirstOrDefault() != null)
                        {
							// The first switch leg supplies the reference parent and the zone
							// whose DMX values may be appended.
							dmx3ChnlLoad = switchLegs.First().SwitchLegControllerAssignedTo.ParentModelView;
							associatedZone = switchLegs.First().AssociatedZone;

							// Compares each switch leg's controller parent by reference with the
							// first one. For example, three switch legs on controllers that share
							// one parent keep the flag true. If one switch leg sits under a
							// different parent, the flag turns false and only the default
							// parameters are cached.
							foreach (var switchLeg in switchLegs)
                            {
                                if (dmx3ChnlLoad != switchLeg.SwitchLegControllerAssignedTo.ParentModelView)
                                {
                                    islightingControlTypeCorrect = false;
                                    break;
                                }
                            }
                        }

                        if (islightingControlTypeCorrect && associatedZone != null) // checking whether all switchLegs have the same DMX3ChnlLoad as Controller
                        {
                            // Appends the zone's DMX display values after the defaults, so the
                            // defaults always come first in the list.
                            colorLevelParameterValueDisplayCollection.AddRange(associatedZone.DMXZoneDisplayParameterValues);
                        }
                        colorLevelParameterValueCollection = colorLevelParameterValueDisplayCollection;
                    }
                }

                return colorLevelParameterValueCollection;
            }

            set
            {
                // Change notification is raised only when a different list instance is assigned.
                if (colorLevelParameterValueCollection != value)
                {
                    colorLevelParameterValueCollection = value;
                    RaisePropertyChangedEvent("ColorLevelValues");
                }
            }
        }

        public bool IsDMX3ChannelLoadExist
        {
            get
            {
                // True only when the selected node is an area edited as a preset and at least one
                // zone anywhere below it, taken from AllZoneModelViewList, has the DMX 3 channel
                // control type.
                var assignedObject = SelectedNode as AssignableObjectModelViewBase;
                if (assignedObject is AreaModelView && SelectedAssignObjectType == AssignObjectType.PresetModelView)
                    return (assignedObject as AreaModelView).AllZoneModelViewList.Any(zone => zone.ControlType == ControlType.DMX3ChannelLoad);
                return false;
            }

        }

        /// <summary>
        /// Check to see if there is a ChromaZone in the selected space.
        /// This decides whether or not to show the color chart tab. See NGQSWSFW-14462
        /// </summary>
        public bool DoesAnyChromaZoneExist
        {
            get
            {
                // Stays false for any node that is neither an area under preset assignment nor a
                // zone layer.
                var doesAnyChromaZoneExist = false;
                var selectedArea = SelectedNode as AreaModelView;
                // Preset Designation level check for any chromaZone in the space.
                if (selectedArea != null && SelectedAssignObjectType == AssignObjectType.PresetModelView)
                {
                    doesAnyChromaZoneExist = selectedArea.AllZoneModelViewList.Any(zone => zone.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ChromaZone);
                    return doesAnyChromaZoneExist;
                }

                // Keypad level check for any chromaZone in the space. To enable the Zone color selection from DeviceMapping panel. 
                var selectedZoneLayer = SelectedNode as ZoneLayerModelView;
                if (selectedZoneLayer != null)
                {
                    doesAnyChromaZoneExist = selectedZoneLayer.ZoneCollection.Any(zone => zone.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ChromaZone);
                    return doesAnyChromaZoneExist;
                }

                return doesAnyChromaZoneExist;
            }
        }

        public bool IsLightingZoneExist
        {
            get
            {
                // Returns true for any assign object type other than preset or shading. For
                // presets the answer depends on the node. An area counts only if its assigned load
                // type is one of the five lighting load types. A zone always counts. A zone layer
                // counts if it holds at least one zone. Any other node returns false.
                var assignedObject = SelectedNode as AssignableObjectModelViewBase;
                if (SelectedAssignObjectType == AssignObjectType.PresetModelView)
                {
                    if (assignedObject is AreaModelView)
                        return assignedObject.AssignedLoadType == AssignLoadType.Incandescent || assignedObject.AssignedLoadType == AssignLoadType.Halogen
                                || assignedObject.AssignedLoadType == AssignLoadType.Fluorescent || assignedObject.AssignedLoadType == AssignLoadType.LED || assignedObject.AssignedLoadType == AssignLoadType.MLV;
                    if (assignedObject is ZoneModelView)
                        return true;
                    var selectedZoneLayer = assignedObject as ZoneLayerModelView;
                    if (selectedZoneLayer != null && selectedZoneLayer.ZoneCollection.Count > 0)
                        return true;
                    return false;
                }
                if (this.SelectedAssignObjectType == AssignObjectType.ShadingDesignationModelView)
                    return false;
                return true;
            }
        }

        public bool IsReceptacleZoneExist
        {
            get
            {
                // Only shading assignment can show a receptacle editor. There, an area needs at
                // least one receptacle zone below it, and a single zone always qualifies. Every
                // other case returns false.
                var assignedObject = SelectedNode as AssignableObjectModelViewBase;

                if (this.SelectedAssignObjectType == AssignObjectType.ShadingDesignationModelView)
                {
                    if (assignedObject is AreaModelView)
                        return (assignedObject as AreaModelView).AllZoneModelViewList.Where(zone => zone.ControlType == ControlType.Receptacle).Count() > 0;
                    else if (assignedObject is ZoneModelView)
                        return true;
                }

                return false;
            }
        }

        public ParameterValueDisplayObject SelectedVenetianBlindAffectedProperties
        {
            get
            {

                // Areas are answered by GetVenetianBlindAffectedPropertiesForArea. For any other
                // node, the stored value on its preset assignment is matched by its integer value
                // against the entries of VenetianBlindAffectedPropertiesCollection.
                var assignableObject = SelectedNode as AssignableObjectModelViewBase;
                if (assignableObject is AreaModelView)
                    return GetVenetianBlindAffectedPropertiesForArea(assignableObject as AreaModelView);

                PresetAssignmentModelView assignmentModelView = assignableObject.AssociatedPresetAssignmentModelView;
                if (assignmentModelView != null)
                {
                    var affectedValue = assignmentModelView.VenetianBlindAffectedValue;
                    if (affectedValue != null)
                        return VenetianBlindAffectedPropertiesCollection.Single(val => val.DisplayValue == (int)affectedValue);
                }

                return null;

            }
            set
            {
                var assignableObject = SelectedNode as AssignableObjectModelViewBase;

                // Writes only when editing is allowed. A preset assignment is created first if the
                // node has none, so the handler always has an assignment to write into.
                if (GetEditingSharedPresetUserAction(assignableObject) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (assignableObject.AssociatedPresetAssignmentModelView == null) //keypad programming
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    this.AssignObjectTypeHandler.SetSelectedVenetianBlindAffectLevelValue(assignableObject, value);
                    RaisePropertyChangedEvent("SelectedVenetianBlindAffectedProperties");
                }
            }
        }

        public List<ParameterValueDisplayObject> VenetianBlindAffectedPropertiesCollection
        {
            //This drop down need not have settled/park positions.
            get
            {
                // Group courtesy is checked first, so it wins even when the lighting control type
                // is also smart flip and tilt. Smart flip and tilt gets the full venetian list,
                // and every other model gets the raise list.
                if (SelectedProgrammingModelView != null && SelectedProgrammingModelView.ProgrammingModelType == ProgrammingModelType.GroupCourtesy)
                    return ControlTypeCommandTypeParameterTypeReference.Instance.GetLowerParameterValuesForVenetianShades();
                else if (SelectedProgrammingModelView != null && SelectedProgrammingModelView.LightingControlType == LightingControlType.SmartFlipAndTilt)
                    return ControlTypeCommandTypeParameterTypeReference.Instance.GetParameterValuesForVenetianShades();
                else
                    return ControlTypeCommandTypeParameterTypeReference.Instance.GetRaiseParameterValuesForVenetianShades();
            }
        }

        public virtual ParameterValueDisplayObject SelectedLevelValue
        {
            get
            {
                // The handler maps the tree node to the object that actually holds the assignment,
                // which can differ from SelectedNode itself.
                var assignableObject = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);
                return AssignObjectTypeHandler.GetSelectedLevelValue(assignableObject);
            }
            set
            {
                var assignableObject = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);
                this.SetCurrentCommandGroup(assignableObject);
                PresetEditingActionType userAction = GetEditingSharedPresetUserAction(assignableObject);
                if (userAction != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // Checks the new level against the locked level of every dimmed zone under the
                    // selection. If any zone rejects it, a message is shown and nothing is changed
                    // or logged.
                    if (!IsLevelValueValidWithLockOption(value.DisplayValue.ToString(), LockUnlockZonesValidation.Dimmed))
                    {
                        DisplayInvalidLockUnlockProgrammingMessage();
                    }
                    else
                    {
                        // Skips creating a preset assignment while isInTransaction is set. In that
                        // case the handler is called on the object as it is.
                        if (assignableObject.AssociatedPresetAssignmentModelView == null && !this.isInTransaction)
                            this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                        this.AssignObjectTypeHandler.SetSelectedLevelValue(assignableObject, value);
                        // Logging comes after the handler call, so the log records the level that
                        // was actually applied.
                        this.LogPresetAssignmentChange("SelectedLevelValue",this.SelectedNode);
                        RaisePropertyChangedEvent("SelectedLevelValue");
                        RaisePropertyChangedEvent("CurrentLevelValue");
                    }
                }

                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
            }
        }

        private IEnumerable<Belridor.Gulliver.ModelViews.ZoneModelView> GetZonesToValidateForLockUnlock(LockUnlockZonesValidation lockUnlockZonesValidation)
        {
            // Starts empty. Outside preset assignment, for a node that is neither an area nor a
            // zone, or for a zone without a preset assignment, the list stays empty. The All calls
            // in the two lock checks then return true, so the check passes.
            List<Belridor.Gulliver.ModelViews.ZoneModelView> zones = new List<ZoneModelView>();
            if (SelectedAssignObjectType == AssignObjectType.PresetModelView)
            {
                var assignableObject = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);
                var area = assignableObject as AreaModelView;
                if (area != null)
                {
                    // Switched and Dimmed narrow the area's eligible zones to that control type,
                    // and Both keeps every eligible zone.
                    switch (lockUnlockZonesValidation)
                    {
                        case LockUnlockZonesValidation.Switched:
                            zones = GetZoneModelViewCollection(area).Where(x => x.ControlType == ControlType.Switched).ToList();
                            break;
                        case LockUnlockZonesValidation.Dimmed:
                            zones = GetZoneModelViewCollection(area).Where(x => x.ControlType == ControlType.Dimmed).ToList();
                            break;
                        case LockUnlockZonesValidation.Both:
                            zones = GetZoneModelViewCollection(area).ToList();
                            break;
                    }
                }
                else if (assignableObject is ZoneModelView && (assignableObject as ZoneModelView).AssociatedPresetAssignmentModelView != null)
                {
                    zones.Add(assignableObject as ZoneModelView);
                }
            }
            return zones;
        }

        private bool IsLockOptionValidWithLevelValue(int lockLevel, LockUnlockZonesValidation lockUnlockZonesValidation)
        {
            // Runs the lock check the other way round from the method below: each zone's current
            // stored level is tested against a proposed lock level instead of a proposed level
            // against each zone's stored lock. Both read AssociatedPresetAssignmentModelView
            // without a null check, which the filters in GetZonesToValidateForLockUnlock make
            // possible.
            return GetZonesToValidateForLockUnlock(lockUnlockZonesValidation).All(zone => zone.AssociatedPresetAssignmentModelView.IsLevelValueValidWithLockOption(zone.AssociatedPresetAssignmentModelView.Level.ToString(), lockLevel));
        }

        private bool IsLevelValueValidWithLockOption(string level, LockUnlockZonesValidation lockUnlockZonesValidation)
        {
            // The same level string is tested against each zone's own locked level, so one zone
            // that rejects it fails the whole selection.
            return GetZonesToValidateForLockUnlock(lockUnlockZonesValidation).All(zone => zone.AssociatedPresetAssignmentModelView.IsLevelValueValidWithLockOption(level, zone.AssociatedPresetAssignmentModelView.LockedLevel));
        }

        private IEnumerable<ZoneModelView> GetZoneModelViewCollection(AreaModelView area)
        {
            // Keeps only zones that allow lock and unlock programming and already have a preset
            // assignment. A parent area collects such zones from all of its leaf areas.
            if (area.IsLeaf)
                return area.ZoneModelViewCollection.Where(zone => zone.IsLockUnlockProgrammingValid && zone.AssociatedPresetAssignmentModelView != null);

            return area.GetAllLeafAreas(false).SelectMany(a => a.ZoneModelViewCollection.Where(zone => zone.IsLockUnlockProgrammingValid && zone.AssociatedPresetAssignmentModelView != null));
        }

        public virtual ParameterValueDisplayObject SelectedOccupancyState
        {
            get
            {
                return this.AssignObjectTypeHandler.GetSelectedOccupancyState(SelectedNode);
            }
            set
            {
                // Marks the occupancy command group before the lookup, so an assignment created on
                // the next lines belongs to that group. The mark is cleared on the last line
                // whether or not editing was allowed.
                var assignableObject = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);
                var userAction = GetEditingSharedPresetUserAction(assignableObject);
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.OccupancyState;
                if (userAction != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // The existing assignment is looked up by command group rather than through
                    // AssociatedPresetAssignmentModelView. This lets a node hold separate
                    // assignments per group, and a new one is created only when this group has
                    // none.
                    if (AssignObjectTypeHandler.GetAssociatedPresetAssignment(assignableObject, AssignmentCommandGroup.OccupancyState) == null)
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    this.AssignObjectTypeHandler.SetSelectedOccupancyState(assignableObject, value);
                    RaisePropertyChangedEvent("SelectedOccupancyState");
                }
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
            }
        }

        public virtual ParameterValueDisplayObject SelectedNLOState
        {
            get
            {
                return this.AssignObjectTypeHandler.GetSelectedNLOState(SelectedNode);
            }
            set
            {
                var assignableObject = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);
                var userAction = GetEditingSharedPresetUserAction(assignableObject);
                // Uses the same pattern as occupancy, with the NaturalLightOptimizer command group
                // deciding which assignment is looked up or created.
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.NaturalLightOptimizer;
                if (userAction != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (AssignObjectTypeHandler.GetAssociatedPresetAssignment(assignableObject, AssignmentCommandGroup.NaturalLightOptimizer) == null)
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    this.AssignObjectTypeHandler.SetSelectedNLOState(assignableObject, value);
                    RaisePropertyChangedEvent("SelectedNLOState");
                }
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
            }
        }

        public virtual ParameterValueDisplayObject SelectedHyperionState
        {
            get
            {
                return this.AssignObjectTypeHandler.GetSelectedHyperionState(SelectedNode);
            }
            set
            {
                var assignableObject = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);
                var userAction = GetEditingSharedPresetUserAction(assignableObject);
                // Uses the same per group pattern as occupancy, with the HyperionState group.
                // CurrentLevelValue is raised as well, so any view that shows the level reads it
                // again after the state changes.
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.HyperionState;
                if (userAction != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (AssignObjectTypeHandler.GetAssociatedPresetAssignment(assignableObject, AssignmentCommandGroup.HyperionState) == null)
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    this.AssignObjectTypeHandler.SetSelectedHyperionState(assignableObject, value);
                    RaisePropertyChangedEvent("SelectedHyperionState");
                    RaisePropertyChangedEvent("CurrentLevelValue");
                }
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
            }
        }

        public virtual ParameterValueDisplayObject SelectedHyperionMode
        {
            get
            {
                return this.AssignObjectTypeHandler.GetSelectedHyperionMode(SelectedNode);
            }
            set
            {
                var assignableObject = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);
                var userAction = GetEditingSharedPresetUserAction(assignableObject);
                // Uses the same per group pattern as occupancy, with the HyperionMode group, and
                // also refreshes CurrentLevelValue.
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.HyperionMode;
                if (userAction != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    if (AssignObjectTypeHandler.GetAssociatedPresetAssignment(assignableObject, AssignmentCommandGroup.HyperionMode) == null)
                        this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    this.AssignObjectTypeHandler.SetSelectedHyperionMode(assignableObject, value);
                    RaisePropertyChangedEvent("SelectedHyperionMode");
                    RaisePropertyChangedEvent("CurrentLevelValue");
                }
                this.currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
            }
        }

        /// <summary>
        /// For Switch Dimmer set the Switched Level Value.
        /// </summary>
        public virtual ParameterValueDisplayObject SelectedSwitchedLevelValue
        {
            get
            {
                // Returns null for any selected node that is not an assignable object.
                if (SelectedNode is AssignableObjectModelViewBase)
                    return AssignObjectTypeHandler.GetSelectedSwitchedLevelValue(SelectedNode as AssignableObjectModelViewBase);
                return null;
            }
            set
            {
                var assignableObject = SelectedNode as AssignableObjectModelViewBase;

                if (GetEditingSharedPresetUserAction(assignableObject) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {
                    // Validates against the switched zones under the selection and returns early
                    // if any one rejects the value. Unlike SelectedLevelValue,
                    // AddUpdatePresetAssignmentForAssignableObject is then called on every
                    // accepted edit, with no existing assignment or transaction check.
                    if (!IsLevelValueValidWithLockOption(value.DisplayValue.ToString(), LockUnlockZonesValidation.Switched))
                    {
                        DisplayInvalidLockUnlockProgrammingMessage();
                        return;
                    }
                    this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    this.AssignObjectTypeHandler.SetSelectedSwitchedLevelValue(assignableObject, value);
                    RaisePropertyChangedEvent("SelectedSwitchedLevelValue");
                    RaisePropertyChangedEvent("CurrentLevelValue");
                }

            }
        }

        /// <summary>
        /// For CCO the CurrentValue Property.
        /// </summary>
        public ParameterValueDisplayObject SelectedColorTempValue
        {
            get
            {
                // Returns null for any selected node that is not an assignable object.
                if (SelectedNode is AssignableObjectModelViewBase)
                    return AssignObjectTypeHandler.GetSelectedColorTempLevelValue(SelectedNode as AssignableObjectModelViewBase);
                return null;
            }
            set
            {
                var assignableObject = SelectedNode as AssignableObjectModelViewBase;

                if (GetEditingSharedPresetUserAction(assignableObject) != PresetEditingActionType.SharedPresetEditingCancelledAction)
                {

                    // Runs the same switched zone lock check as SelectedSwitchedLevelValue,
                    // passing the colour temperature's display value as the level string.
                    if (!IsLevelValueValidWithLockOption(value.DisplayValue.ToString(), LockUnlockZonesValidation.Switched))
                    {
                        DisplayInvalidLockUnlockProgrammingMessage();
                        return;
                    }

                    // Creates or updates the assignment on every accepted edit, then raises
                    // CurrentColorTempLevelValue so that views showing colour temperature refresh.
                    this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
                    this.AssignObjectTypeHandler.SetSelectedColorTempLevelValue(assignableObject, value);
                    RaisePropertyChangedEvent("SelectedColorTempValue");
                    RaisePropertyChangedEvent("CurrentColorTempLevelValue");
                }
            }
        }
    }
}
