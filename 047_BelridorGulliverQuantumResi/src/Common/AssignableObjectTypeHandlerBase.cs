/*
 * Maps each assign-object kind to a handler object and supplies the shared routines that read and
 * write scene-assignment parameters on preset assignment model views: level, switched level,
 * colour, lock, fade, delay, set-points, HVAC and shade options. Every public getter and setter
 * first checks the runtime type of the model view it gets. Areas go to area hooks, zone layers go
 * to zone-layer hooks, and every other object goes to its associated preset assignment. Subclasses
 * override the virtual hooks; most of them here return null, -1 or an empty list, or do nothing.
 * Area writes go through UpdateParameterValueForArea, which recurses down to leaf areas and then
 * calls the leaf hook, while single-object writes go through
 * UpdateParameterValueOfAssignableObject, which sets the field chosen by the parameter type. The
 * only per-handler state is the assign-object type fixed at construction, a settable default
 * command group and a settable restore flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure;
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Common.GroupProgramming;
using ZoneItemModelView = Belridor.Gulliver.ModelViews.ZoneModelView;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Handles the assignable to assignable object & level value selection logic.
    /// </summary>
    public abstract partial class AssignableObjectTypeHandlerBase
    {
        #region Member Variables

        /// <summary>
        /// Kind of assignable object this handler serves, set once in the constructor and only read
        /// afterwards. It selects the partition-wall branch in UpdateParameterValueForArea, the
        /// zone filter in GetControlTypesAvailableInArea, the kind passed when active counts are
        /// updated, and the kind checked in AreAllObjectAssigned.
        /// </summary>
        Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType currentAssignObjectType;
        #endregion //Member Variables

        #region Protected Methods

        /// <summary>
        /// Gets the parameter values which users can select instead of directly selecting commands.
        /// </summary>
        /// <returns></returns>
        protected abstract ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView); 
        #endregion //Protected Methods     
   
        #region Public Static Methods
        #region static instance creator
        
        /// <summary>
        /// Factory that builds a new handler on every call, so two calls with the same kind return
        /// two separate instances that share no state. Each case maps exactly one enum member to
        /// one handler class; adding a new assign-object kind needs a new case here or the call
        /// throws.
        /// </summary>
        public static AssignableObjectTypeHandlerBase GetAssignableObjectTypeHandlerForAssignObjectType(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType assignObjectType)
        {
            // Starts as null but is always replaced by a case below, because the default case
            // throws instead of falling through to the return.
            AssignableObjectTypeHandlerBase assignableObjectTypeHandlerBase = null;

            switch (assignObjectType)
            {
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Area:
                    assignableObjectTypeHandlerBase = new LightingAreasAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Zone:
                    assignableObjectTypeHandlerBase = new LightingZoneAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.DMX1ChannelIntegration:
                    assignableObjectTypeHandlerBase = new DMX1ChannelIntegrationAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.ContactClosuresZones:
                    assignableObjectTypeHandlerBase = new ContactClosuresZonesAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Fan:
                    assignableObjectTypeHandlerBase = new FanSpeedAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Motor3Wire:
                    assignableObjectTypeHandlerBase = new Motor3WireAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.HVAC:
                    assignableObjectTypeHandlerBase = new HVACZonesAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.ShadeGroup:
                    assignableObjectTypeHandlerBase = new ShadeGroupAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Variables:
                    assignableObjectTypeHandlerBase = new VariableAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Sequences:
                    assignableObjectTypeHandlerBase = new SequencesAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.TimeClock:
                    assignableObjectTypeHandlerBase = new TimeClockAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.VacationMode:
                    assignableObjectTypeHandlerBase = new VacationModeAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.ThirdPartyDevices:
                    assignableObjectTypeHandlerBase = new ControlThirdPartyDevicesAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.QSDevices:
                    assignableObjectTypeHandlerBase = new QSDevicesAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.SecurityMode:
                    assignableObjectTypeHandlerBase = new SecurityModeAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.PartitionWall:
                    assignableObjectTypeHandlerBase = new PartitionWallAssignableObjectHandler();
                    break;
                
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Occupancy:
                    assignableObjectTypeHandlerBase = new OccupancyAssignableObjectHandler();
                    break;

                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Hyperion:
                    assignableObjectTypeHandlerBase = new HyperionAssignableObjectHandler();
                    break;
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.DaylightingTSP:
                    assignableObjectTypeHandlerBase = new DaylightingTSPAssignableObjectHandler();
                    break;
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Receptacle:
                    assignableObjectTypeHandlerBase = new ReceptacleAssignableObjectHandler();
                    break;
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.TemperatureSensors:
                    assignableObjectTypeHandlerBase = new TemperatureSensorsAssignableObjectHandler();
                    break;
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.NaturalLightOptimizer:
                    assignableObjectTypeHandlerBase = new NaturalLightOptimizerAssignableObjectHandler();
                    break;
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.RentableSpaceRoomProperties:
                    assignableObjectTypeHandlerBase = new RentableSpaceRoomPropertiesAssignableObjectHandler();
                    break;
                // Any assign-object kind that has no case above ends here, and the caller gets an
                // InvalidOperationException instead of a null handler.
                default:
                    throw new InvalidOperationException("");                    
            }
            return assignableObjectTypeHandlerBase;
        }
        #endregion
        #endregion Public Static Methods

        #region Protected Properties

        /// <summary>
        /// Read-only view of the kind fixed at construction, so subclasses can branch on it but
        /// cannot change which kind the handler serves.
        /// </summary>
        protected Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType CurrentAssignObjectType
        {
            get
            {
                return this.currentAssignObjectType;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// get command group for assignment. based on command group, handler will get associated preset assignment. e.g, DryContact or colourPresetAssignment.
        /// </summary>
        public AssignmentCommandGroup DefaultAssignmentCommandGroup { get; set; }

        /// <summary>
        /// Indicates, whether to restore All Switched Zone;
        /// </summary>
        public virtual bool ShouldRestoreSwitchedZone { get; set; }
        #endregion //Public Properties

        #region Constructors
        /// <summary>
        /// Convenience constructor for handlers that use no particular command group; it chains
        /// with AssignmentCommandGroup.Unknown.
        /// </summary>
        protected AssignableObjectTypeHandlerBase(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType assignObjectType)
            :this(assignObjectType,AssignmentCommandGroup.Unknown)
        {
        }

        /// <summary>
        /// The assign-object kind is stored in a field with no setter, while
        /// DefaultAssignmentCommandGroup stays a public auto-property, so callers can still change
        /// the group after construction.
        /// </summary>
        protected AssignableObjectTypeHandlerBase(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType assignObjectType, AssignmentCommandGroup defaultAssignmentCommandGroup)
        {
            this.currentAssignObjectType = assignObjectType;            
            this.DefaultAssignmentCommandGroup = defaultAssignmentCommandGroup;
        }
        #endregion //Constructors

        #region Public Methods
        /// <summary>
        /// returns display object of selected AssigneObject
        /// </summary>
        /// <returns></returns>
        public ParameterValueDisplayObject GetSelectedLevelValue(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ParameterValueDisplayObject displayObjectValue = null;
            // Areas are tested first, then zone layers, then everything else. Because the base
            // area and zone-layer hooks return null, a handler that does not override them reports
            // no selected level for those nodes.
            if (assignableObjectModelView is AreaModelView)
            {
                displayObjectValue = this.GetSelectedLevelValueForAreaInternal(assignableObjectModelView as AreaModelView);
            }
            else
            {
                var zoneLayerModelView = assignableObjectModelView as ZoneLayerModelView;
                if (zoneLayerModelView != null)
                {
                    displayObjectValue = this.GetSelectedLevelValueForZoneLayerInternal(zoneLayerModelView);
                }
                else
                {
                    displayObjectValue = this.GetSelectedLevelValueInternal(assignableObjectModelView);
                }
            }
            return displayObjectValue;
        }

        /// <summary>
        /// Updates the display object. Also update the associated PresetAssignment Object.
        /// </summary>
        /// <returns></returns>
        protected virtual ParameterValueDisplayObject GetSelectedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // A missing associated preset assignment gives null here, because
            // GetSelectedLevelValueFromPresetAssignment checks for null before it reads the
            // collection.
            return this.GetSelectedLevelValueFromPresetAssignment(assignableObjectModelView.AssociatedPresetAssignmentModelView);
        }

        /// <summary>
        /// Base handlers have no area-wide level selection; subclasses that can show a common level
        /// for an area override this hook.
        /// </summary>
        protected virtual ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView assignableObjectModelView)
        {
            return null;
        }

        /// <summary>
        /// Base handlers show no level for a zone layer; the result is null unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual ParameterValueDisplayObject GetSelectedLevelValueForZoneLayerInternal(ZoneLayerModelView zoneLayerModelView)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedLevelValueFromPresetAssignment(PresetAssignmentModelView presetAssignment)
        {
            ParameterValueDisplayObject selectedLevelValue = null;
            // With no preset assignment there is nothing to match, so the method returns null,
            // which the UI can show as no selection.
            if (presetAssignment != null)
            {
                // An entry is chosen only when both its value and its command match the
                // assignment. For example, an assignment with Level 50 matches the entry with
                // DisplayValue 50 and the same command, but not a 50 entry for another command. If
                // no entry matches, the result is null; if several match, FirstOrDefault takes the
                // first in collection order.
                selectedLevelValue = presetAssignment.LevelParameterCollection
                    .FirstOrDefault(i => i.DisplayValue == presetAssignment.Level && i.DisplayObjectCommand == presetAssignment.AssignmentCommandType);
            }
            return selectedLevelValue;
        }
        /// <summary>
        /// Hook to class
        /// </summary>
        /// <param name="presetModelView"></param>
        public void UpdatePresetAssignmentForSelectedPreset(PresetModelView presetModelView)
        {
            // Public entry point for the abstract hook; every concrete handler must decide how its
            // assignments follow a newly selected preset.
            this.UpdatePresetAssignmentForSelectedPresetInternal(presetModelView);
        }

        /// <summary>
        /// Works on a list of assignments instead of the single associated one. It first finds the
        /// assignment whose preset has the same Id as the given preset and then applies the same
        /// value-and-command match. A null list, a null preset or no assignment for that preset
        /// gives null.
        /// </summary>
        public ParameterValueDisplayObject GetSelectedNLOValueFromPresetAssignment(List<PresetAssignmentModelView> presetAssignments, PresetModelView preset)
        {
            ParameterValueDisplayObject selectedNLOInternal = null;
            if (presetAssignments != null && preset != null)
            {
                var currentPresetAssignment = presetAssignments.FirstOrDefault(presetAss => presetAss.PresetModelView.Id == preset.Id);
                if (currentPresetAssignment != null)
                {
                    selectedNLOInternal = currentPresetAssignment.LevelParameterCollection
                                                                .FirstOrDefault(i => i.DisplayValue == currentPresetAssignment.Level && i.DisplayObjectCommand == currentPresetAssignment.AssignmentCommandType);
                }
            }
            return selectedNLOInternal;
        }
        /// <summary>
        /// Finds the object's assignment for the given preset by preset Id and, if there is one,
        /// copies the chosen DisplayValue into Level. The command type is left unchanged here,
        /// unlike the Level path through UpdateLevelParameter, and there is no rollback on
        /// validation errors.
        /// </summary>
        public void UpdateParameterValueOfAssignableObjectForNLO(AssignableObjectModelViewBase assignableObject, object value, PresetModelView preset)
        {
            var selectedValue = value as ParameterValueDisplayObject;
            var presetAssignment = assignableObject.AssociatedPresetAssignments.FirstOrDefault(presetAss => presetAss.PresetModelView.Id == preset.Id);
            if (presetAssignment != null)
            {
                presetAssignment.Level = selectedValue.DisplayValue;
            }
        }

        /// <summary>
        /// Updates the command parameter of the associated preset assignment object.
        /// </summary>
        public virtual void SetSelectedLevelValue(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Areas go to the area hook and zone layers are written with the Level parameter type.
            // Other objects are written only when they already have an associated preset
            // assignment; otherwise the call does nothing and no assignment is created.
            var areaModelView = assignableObjectModelView as AreaModelView;

            if (areaModelView != null)
            {
                this.SetSelectedLevelValueForAreaInternal(areaModelView, objSelectedLevelValue);
            }
            else
            {
                var zoneLayerMV = assignableObjectModelView as ZoneLayerModelView;
                if (zoneLayerMV != null)
                {
                    this.UpdateParameterValueForAssignableObjectUsingZoneLayer(zoneLayerMV, objSelectedLevelValue, AssignmentCommandParameterType.Level);
                }
                else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetSelectedLevelValueInternal(assignableObjectModelView, objSelectedLevelValue);
                }
            }
        }

        protected virtual void SetSelectedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // The selection is treated as the Last option only when three things match: its
            // display string equals the localized text of GoToLevelOption.Last, its command is
            // GoToLastLevel, and its value equals the numeric value of Last. Only then is it
            // routed through the LockedLevel path, which also sets LevelOptions.
            if (objSelectedLevelValue.DisplayString == BelridorEnum.GetValueString(Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.GoToLevelOption.Last, null) &&
                objSelectedLevelValue.DisplayObjectCommand == AssignmentCommandType.GoToLastLevel &&
                objSelectedLevelValue.DisplayValue == (int)Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.GoToLevelOption.Last)
            {
                // The LockedLevel branch of UpdateParameterValueOfAssignableObject sets the
                // command and LevelOptions and then recomputes the command, which a plain Level
                // write would not do.
                this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.LockedLevel);
            }
            else
            {
                // Every other selection is a plain level change, which goes through
                // UpdateLevelParameter with rollback on validation errors.
                this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.Level);
            }
        }

        protected virtual void SetSelectedLevelValueForAreaInternal(AreaModelView areaModelView, object value)
        {
            // The base area behaviour spreads the selection over the area's leaf descendants
            // through UpdateParameterValueForArea with the Level parameter type.
            this.UpdateParameterValueForArea(areaModelView, value, AssignmentCommandParameterType.Level);
        }

        public ParameterValueDisplayObject GetSelectedSwitchedLevelValue(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ParameterValueDisplayObject displayObjectValue = null;
            // Same dispatch order as GetSelectedLevelValue: area, then zone layer, then the
            // object's own preset assignment.
            if (assignableObjectModelView is AreaModelView)
            {
                displayObjectValue = this.GetSelectedSwitchedLevelValueForAreaInternal(assignableObjectModelView as AreaModelView);
            }
            else
            {
                var zoneLayerModelView = assignableObjectModelView as ZoneLayerModelView;
                if (zoneLayerModelView != null)
                {
                    displayObjectValue = this.GetSelectedSwitchedLevelValueForZoneLayerInternal(zoneLayerModelView);
                }
                else
                {
                    displayObjectValue = this.GetSelectedSwitchedLevelValueInternal(assignableObjectModelView);
                }
            }
            return displayObjectValue;
        }

        public ParameterValueDisplayObject GetSelectedColorTempLevelValue(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ParameterValueDisplayObject displayObjectValue = null;
            // Has no zone-layer branch, so a zone layer is handled by
            // GetSelectedColorTempLevelValueInternal like any other non-area object.
            if (assignableObjectModelView is AreaModelView)
            {
                displayObjectValue = this.GetSelectedColorTempLevelValueForAreaInternal(assignableObjectModelView as AreaModelView);
            }
            else
            {
                displayObjectValue = this.GetSelectedColorTempLevelValueInternal(assignableObjectModelView);
            }
            return displayObjectValue;
        }

        /// <summary>
        /// Gets the SelectedLevel value from the corresponding Preset Assignment. 
        /// </summary>
        /// <returns></returns>
        protected virtual ParameterValueDisplayObject GetSelectedSwitchedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ParameterValueDisplayObject currentDisplayObj = null;

            // Only the associated preset assignment is consulted; an object without one reports no
            // switched level.
            PresetAssignmentModelView presetAssignmentMV = assignableObjectModelView.AssociatedPresetAssignmentModelView;
            if (presetAssignmentMV != null)
            {
                // Unlike the FirstOrDefault lookup in GetSelectedLevelValueFromPresetAssignment,
                // Single requires exactly one entry with the assignment's level and command. If
                // there is none, or more than one, LINQ throws InvalidOperationException instead
                // of returning null.
                currentDisplayObj = presetAssignmentMV.LevelParameterCollection.Single(
                    i => i.DisplayValue == presetAssignmentMV.Level && i.DisplayObjectCommand == presetAssignmentMV.AssignmentCommandType);

            }
            return currentDisplayObj;
        }

        protected virtual ParameterValueDisplayObject GetSelectedColorTempLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Colour temperature reuses the switched-level lookup, so it has the same rule that
            // exactly one entry must match the assignment's level and command.
            return this.GetSelectedSwitchedLevelValueInternal(assignableObjectModelView);
        }

        /// <summary>
        /// Default of null means base handlers show no common switched level for an area.
        /// </summary>
        protected virtual ParameterValueDisplayObject GetSelectedSwitchedLevelValueForAreaInternal(AreaModelView assignableObjectModelView)
        {
            return null;
        }

        /// <summary>
        /// Default of null; zone layers show no switched level unless a subclass overrides this.
        /// </summary>
        protected virtual ParameterValueDisplayObject GetSelectedSwitchedLevelValueForZoneLayerInternal(ZoneLayerModelView assignableObjectModelView)
        {
            return null;
        }

        /// <summary>
        /// Default of null; base handlers show no common colour-temperature value for an area.
        /// </summary>
        protected virtual ParameterValueDisplayObject GetSelectedColorTempLevelValueForAreaInternal(AreaModelView assignableObjectModelView)
        {
            return null;
        }

        /// <summary>
        /// Updates the command parameter of the associated preset assignment object.
        /// </summary>
        public void SetSelectedSwitchedLevelValue(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Mirrors SetSelectedLevelValue but uses the SwitchLevel parameter type.
            // UpdateParameterValueOfAssignableObject treats SwitchLevel and Level in the same
            // branch, so the difference only matters to hooks that a subclass overrides.
            var areaModelView = assignableObjectModelView as AreaModelView;

            if (areaModelView != null)
            {
                this.SetSelectedSwitchedLevelValueForAreaInternal(areaModelView,objSelectedLevelValue);
            }
            else
            {
                var zoneLayerMV = assignableObjectModelView as ZoneLayerModelView;
                if (zoneLayerMV != null)
                {
                    UpdateParameterValueForAssignableObjectUsingZoneLayer(zoneLayerMV, objSelectedLevelValue, AssignmentCommandParameterType.SwitchLevel);
                }
                else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetSelectedSwitchedLevelValueInternal(assignableObjectModelView, objSelectedLevelValue);
                }             
            }
        }

        public void SetSelectedColorTempLevelValue(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Has no zone-layer branch, unlike the level and switched-level setters; a zone layer
            // goes to the internal hook only if it has an associated preset assignment.
            var areaModelView = assignableObjectModelView as AreaModelView;

            if (areaModelView != null)
            {
                this.SetSelectedColorTempLevelValueForAreaInternal(areaModelView, objSelectedLevelValue);
            }
            else
            {
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetSelectedColorTempValueInternal(assignableObjectModelView, objSelectedLevelValue);
                }
            }
        }

        protected virtual void SetSelectedColorTempValueInternal(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Colour temperature is stored as an ordinary Level write, so it goes through
            // UpdateLevelParameter and gets the same command update and rollback.
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.Level);
        }

        protected virtual void SetSelectedSwitchedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Writes through the SwitchLevel parameter type, which reaches the same
            // UpdateLevelParameter logic as Level.
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.SwitchLevel);
        }

        protected virtual void SetSelectedSwitchedLevelValueForAreaInternal(AreaModelView areaModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Area switched levels are pushed down to the leaf areas with the SwitchLevel
            // parameter type.
            this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.SwitchLevel);
        }

        protected virtual void SetSelectedColorTempLevelValueForAreaInternal(AreaModelView areaModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Area colour temperature is spread as a Level write, matching the single-object path.
            this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.Level);
        }

        public ParameterValueDisplayObject GetSelectedLockedLevelValue(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ParameterValueDisplayObject displayObjectValue = null;
            // The locked level is resolved only for areas and single objects; zone layers have no
            // separate branch and fall into the internal hook.
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                displayObjectValue = this.GetSelectedLockedLevelValueForAreaInternal(areaModelView);
            }
            else
            {
                displayObjectValue = this.GetSelectedLockedLevelValueInternal(assignableObjectModelView);
            }
            return displayObjectValue;
        }

        /// <summary>
        /// Gets the SelectedLevel value from the corresponding Preset Assignment. 
        /// </summary>
        /// <returns></returns>
        protected virtual ParameterValueDisplayObject GetSelectedLockedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ParameterValueDisplayObject currentDisplayObj = null;

            // Starts false so that non-zone objects are always treated as non-DMX and go on to the
            // assignment lookup.
            bool isDMX = false;
            ZoneModelView zoneModelView = assignableObjectModelView as ZoneModelView;
            if (zoneModelView != null)
            {
                // Zones with a DMX load never report a locked level; for them the method returns
                // null whatever the assignment holds.
                isDMX = zoneModelView.LoadType.IsDMXLoad();
            }
            if (!isDMX)
            {
                PresetAssignmentModelView presetAssignmentMV = assignableObjectModelView.AssociatedPresetAssignmentModelView;
                // The lookup runs only when the assignment's control type supports locking
                // options; for other control types the result stays null.
                if (presetAssignmentMV != null && presetAssignmentMV.AssignmentControlType.DoesSupportLockingOptions())
                {
                    // Single requires exactly one entry in LockedLevelParameterValueCollection
                    // whose value equals LockedLevel; zero or several matches throw
                    // InvalidOperationException. The command is not part of this match.
                    currentDisplayObj = presetAssignmentMV.LockedLevelParameterValueCollection.Single(i => i.DisplayValue == presetAssignmentMV.LockedLevel);
                }
            }

            return currentDisplayObj;

        }

        /// <summary>
        /// Default of null; base handlers show no common locked level for an area.
        /// </summary>
        protected virtual ParameterValueDisplayObject GetSelectedLockedLevelValueForAreaInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            return null;
        }

        /// <summary>
        /// Public virtual default of null; only subclasses that restore switched loads for an area
        /// give a value.
        /// </summary>
        public virtual ParameterValueDisplayObject GetSelectedRestoreLevelValueForSwitchedLoadsForAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            return null;
        }

        /// <summary>
        /// Updates the command parameter of the associated preset assignment object.
        /// </summary>
        public void SetSelectedLockedLevelValue(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Areas go to the area hook; single objects are written only when they already have a
            // preset assignment.
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;

            if (areaModelView != null)
            {
                this.SetSelectedLockedLevelValueForAreaInternal(areaModelView, objSelectedLevelValue);
            }
            else
            {
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetSelectedLockedLevelValueInternal(assignableObjectModelView, objSelectedLevelValue);
                }
            }
        }

        protected virtual void SetSelectedLockedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Goes through the LockedLevel branch, which skips dimmer local loads and may rewrite
            // the command, LevelOptions and Level.
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.LockedLevel);
        }

        protected virtual void SetSelectedLockedLevelValueForAreaInternal(AreaModelView areaModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // The area lock choice is spread to each leaf area with the LockedLevel parameter
            // type.
            this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.LockedLevel);
        }

        public void SetSelectedColorLevelValue(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Colour level follows the usual pattern: area hook for areas, otherwise a write only
            // when a preset assignment exists.
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.SetSelectedColorLevelValueForAreaInternal(areaModelView, objSelectedLevelValue);
            }
            else
            {
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetSelectedColorLevelValueInternal(assignableObjectModelView, objSelectedLevelValue);
                }
            }
        }

        protected virtual void SetSelectedColorLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // The ColorLevel branch sets the command before the level and restores both if
            // validation rejects the change.
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.ColorLevel);
        }

        protected virtual void SetSelectedColorLevelValueForAreaInternal(AreaModelView areaModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Pushes the colour choice to every leaf area below this area.
            this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.ColorLevel);
        }

        public void SetSelectedVenetianBlindAffectLevelValue(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Shade-slat selection uses the same dispatch: area hook for areas, preset assignment
            // write for others that have one.
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                SetSelectedVenetianBlindAffectLevelValueForAreaInternal(areaModelView, objSelectedLevelValue);
            }
            else
            {
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetSelectedVenetianBlindAffectLevelValueInternal(assignableObjectModelView, objSelectedLevelValue);
                }
            }

        }
        protected virtual void SetSelectedVenetianBlindAffectLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // The VenetianBlindAffecting branch uses the chosen DisplayValue both as the
            // affected-property value and as the Level.
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.VenetianBlindAffecting);
        }

        protected virtual void SetSelectedVenetianBlindAffectLevelValueForAreaInternal(AreaModelView areaModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Area shade-slat choices reach the leaf areas through the recursive area update.
            this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.VenetianBlindAffecting);
        }

        public ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForNode(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ICollection<ParameterValueDisplayObject> collection = null;
            // Areas get their list from GetLevelValueCollectionForAreasInternal, which returns
            // null in the base class; everything else, including a null argument, goes to the
            // abstract per-handler list.
            if (assignableObjectModelView is AreaModelView)
            {
                collection = GetLevelValueCollectionForAreasInternal((AreaModelView)assignableObjectModelView);
            }
            else
            {
                collection = GetLevelValueCollectionInternal(assignableObjectModelView);
            }
            return collection;
        }

        /// <summary>
        /// Default of null; handlers that let a whole area pick one value override this.
        /// </summary>
        protected virtual ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView assignableObjectModelView)
        {
            return null;
        }

        /// <summary>
        /// Public virtual default of null; handlers that build area lists by control type and
        /// parameter type override it.
        /// </summary>
        public virtual ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreas(ControlType controlType, AreaModelView areaModelView, AssignmentCommandParameterType parameterType)
        {
            return null;
        }

        /// <summary>
        /// Default of null; handlers that support locking return their lock options here.
        /// </summary>
        public virtual ICollection<ParameterValueDisplayObject> GetLockedLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            return null;
        }

        /// <summary>
        /// Fade is off by default, and then GetFadeValue answers -1 without looking at the node.
        /// </summary>
        public virtual bool IsFadeEnabledForAssignObjectType
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Checked in order: if fade is disabled for this kind, -1; for an area, the area hook
        /// (base -1); for a zone layer, the zone-layer hook (base -1); for an assignment with
        /// FadeEnabled, its stored Fade; otherwise a default value. An assignment whose FadeEnabled
        /// is false therefore shows the default, not its stored Fade.
        /// </summary>
        public int? GetFadeValue(AssignableObjectModelViewBase assignableObjectModelView, bool usePreference)
        {
            if (IsFadeEnabledForAssignObjectType)
            {
                AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
                if (areaModelView != null)
                {
                    return this.GetFadeValueForAreaInternal(areaModelView);
                }
                ZoneLayerModelView zoneLayerModelView = assignableObjectModelView as ZoneLayerModelView;
                if (zoneLayerModelView != null)
                {
                    return this.GetFadeValueForZoneLayer(zoneLayerModelView);
                }
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView.FadeEnabled)
                {
                    return assignableObjectModelView.AssociatedPresetAssignmentModelView.Fade;
                }
                // The default is looked up by the object's control type and its preset assignment
                // command type, with usePreference choosing between preference and built-in
                // defaults in DefaultAssignableObjectValues.
                return GetDefaultValueBasedOnControlTypeAndAssignmentCommandType(assignableObjectModelView.ControlType, assignableObjectModelView.PresetAssignmentCommandType, AssignmentCommandParameterType.Fade, usePreference);
            }
            else
            {
                // -1 is the marker for "fade not applicable" used by this class and its default
                // hooks.
                return -1;
            }
        }

        /// <summary>
        /// Used for load shedding: it does not check IsFadeEnabledForAssignObjectType and has no
        /// zone-layer branch. The default fade is looked up with the command type the caller
        /// passes, not the object's own command type.
        /// </summary>
        public int? GetFadeValueForLoadShed(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandType assignmentCommandType, bool usePreference)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                return this.GetFadeValueForAreaInternal(areaModelView);
            }
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null && assignableObjectModelView.AssociatedPresetAssignmentModelView.FadeEnabled)
            {
                return assignableObjectModelView.AssociatedPresetAssignmentModelView.Fade;
            }
            return GetDefaultValueBasedOnControlTypeAndAssignmentCommandType(assignableObjectModelView.ControlType, assignmentCommandType, AssignmentCommandParameterType.Fade, usePreference);
        }

        /// <summary>
        /// Default marker -1: base handlers have no area-wide fade value.
        /// </summary>
        protected virtual int? GetFadeValueForAreaInternal(AreaModelView areaModelView)
        {
            return -1;
        }

        /// <summary>
        /// Default marker -1: base handlers have no zone-layer fade value.
        /// </summary>
        protected virtual int? GetFadeValueForZoneLayer(ZoneLayerModelView zoneLayerModelView)
        {
            return -1;
        }

        /// <summary>
        /// Areas return right after their hook so they never reach the single-object branch. Other
        /// objects are written only through a zone layer or an existing preset assignment;
        /// otherwise nothing happens.
        /// </summary>
        public void SetFadeValue(AssignableObjectModelViewBase assignableObjectModelView, int fadeValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.SetFadeValueForAreaNodeInternal(areaModelView, fadeValue);
                return;
            }
            ZoneLayerModelView zoneLayerModelView = assignableObjectModelView as ZoneLayerModelView;
            if (zoneLayerModelView != null)
            {
                this.SetFadeValueForZoneLayer(zoneLayerModelView, fadeValue);
            }
            else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.SetFadeValueInternal(assignableObjectModelView, fadeValue);
            }
        }
        protected virtual void SetFadeValueInternal(AssignableObjectModelViewBase assignableObjectModelView, int fadeValue)
        {
            // The FadeTime branch unboxes the value with (int), so the boxed value must really be
            // an int.
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, fadeValue, AssignmentCommandParameterType.FadeTime);
        }

        protected virtual void SetFadeValueForAreaNodeInternal(AreaModelView areaModelView, int fadeValue)
        {
            // The fade time is spread over the area's leaf descendants through the recursive area
            // update.
            this.UpdateParameterValueForArea(areaModelView, fadeValue, AssignmentCommandParameterType.FadeTime);
        }

        /// <summary>
        /// Forwards to the zone-layer update hook, which does nothing in the base class.
        /// </summary>
        protected virtual void SetFadeValueForZoneLayer(ZoneLayerModelView zoneLayerModelView, int fadeValue)
        {
            this.UpdateParameterValueForAssignableObjectUsingZoneLayer(zoneLayerModelView, fadeValue, AssignmentCommandParameterType.FadeTime);
        }

        /// <summary>
        /// Delay is on by default, unlike fade; a subclass turns it off by overriding this to
        /// return false, and then GetDelayValue answers -1.
        /// </summary>
        public virtual bool IsDelayEnabledForAssignableObjectType
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Parent nodes are detected through the virtual IsParentNode instead of a direct type
        /// test, so a subclass can treat other node kinds as parents. An existing assignment's
        /// Delay is returned without any enabled flag check, unlike the FadeEnabled check for fade.
        /// </summary>
        public int? GetDelayValue(AssignableObjectModelViewBase assignableObjectModelView, bool usePreference)
        {
            if (this.IsDelayEnabledForAssignableObjectType)
            {
                if (this.IsParentNode(assignableObjectModelView))
                {
                    return this.GetDelayValueForParentInternal(assignableObjectModelView);
                }
                else
                {
                    ZoneLayerModelView zoneLayerModelView = assignableObjectModelView as ZoneLayerModelView;
                    if (zoneLayerModelView != null)
                    {
                        return GetDelayValueForZoneLayer(zoneLayerModelView);
                    }
                    if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                    {
                        return assignableObjectModelView.AssociatedPresetAssignmentModelView.Delay;
                    }
                    // Used when the object has no assignment; the default delay comes from the
                    // object's control type and command type.
                    return GetDefaultValueBasedOnControlTypeAndAssignmentCommandType(assignableObjectModelView.ControlType, assignableObjectModelView.PresetAssignmentCommandType, AssignmentCommandParameterType.Delay, usePreference);
                }
            }
            else
            {
                return -1;
            }
        }

        protected virtual int? GetDelayValueForParentInternal(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            // Only areas are handled in the base class; any other parent node gets null.
            var areaModelView = assignableObjectModelViewBase as AreaModelView;
            int? delayValue = null;
            if (areaModelView != null)
            {
                // When the child assignments hold different delays, null is returned so no single
                // value is shown. For example, children at 0 and 5 give null, and two children at
                // 5 give 5.
                if (!areaModelView.IsVaryingDelayValue)
                    delayValue = areaModelView.DelayValue;
            }
            return delayValue;
        }

        protected virtual int? GetDelayValueForZoneLayer(ZoneLayerModelView zoneLayerModelView)
        {
            // Default marker -1: base handlers show no zone-layer delay.
            return -1;
        }

        public void SetDelayValue(AssignableObjectModelViewBase assignableObjectModelView, int parameterValue)
        {
            // Areas return right after their hook. Non-area, non-zone-layer objects always reach
            // SetDelayValueInternal, which does its own check for a preset assignment, so
            // overrides of that hook must check for it too.
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.SetDelayValueForAreaNodeInternal(areaModelView, parameterValue);
                return;
            }
            ZoneLayerModelView zoneLayerModelView = assignableObjectModelView as ZoneLayerModelView;
            if (zoneLayerModelView != null)
            {
                this.SetDelayValueForZoneLayer(zoneLayerModelView, parameterValue);
            }
            else
            {
                this.SetDelayValueInternal(assignableObjectModelView, parameterValue);
            }
        }

        protected virtual void SetDelayValueInternal(AssignableObjectModelViewBase assignableObjectModelView, int parameterValue)
        {
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                // The DelayTime branch writes Delay only when the assignment's command parameter
                // collection contains a delay; otherwise the value is dropped without error.
                this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, parameterValue, AssignmentCommandParameterType.DELAY_TIME);
            }
        }

        protected virtual void SetDelayValueForAreaNodeInternal(AreaModelView areaModelView, int parameterValue)
        {
            // The delay is spread over the area's leaf descendants through the recursive area
            // update.
            this.UpdateParameterValueForArea(areaModelView, parameterValue, AssignmentCommandParameterType.DELAY_TIME);
        }

        protected virtual void SetDelayValueForZoneLayer(ZoneLayerModelView zoneLayerModelView, int delayValue)
        {
            // Forwards to the zone-layer update hook, which does nothing in the base class.
            this.UpdateParameterValueForAssignableObjectUsingZoneLayer(zoneLayerModelView, delayValue, AssignmentCommandParameterType.DELAY_TIME);
        }

        /// <summary>
        /// Areas use a hook that gives null when the children's heat set-points differ; single
        /// objects read HeatSetPoint from their assignment; objects without an assignment give
        /// null.
        /// </summary>
        public int? GetHeatPointSetValue(AssignableObjectModelViewBase assignableObjectModelView)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                return GetHeatPointSetValueForAreaInternal(areaModelView);
            }
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                return assignableObjectModelView.AssociatedPresetAssignmentModelView.HeatSetPoint;
            }
            return null;
        }

        protected virtual int? GetHeatPointSetValueForAreaInternal(AreaModelView areaModelView)
        {
            // Null signals differing heat set-points below the area, so no single number is shown.
            if (areaModelView.IsVaryingHeatSetPointValue)
            {
                return null;
            }
            else
            {
                return areaModelView.HeatSetPointValue;
            }
        }

        /// <summary>
        /// Areas read NegativeDeltaValue directly without a virtual hook or a check for differing
        /// values, unlike the heat and cool set-point getters.
        /// </summary>
        public int? GetNegativeDeltaValue(AssignableObjectModelViewBase assignableObjectModelView)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                return areaModelView.NegativeDeltaValue;
            }
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                return assignableObjectModelView.AssociatedPresetAssignmentModelView.NegativeDeltaValue;
            }
            return null;
        }

        public void SetHeatPointSetValue(AssignableObjectModelViewBase assignableObjectModelView, int parameterValue)
        {
            // Heat set-points are written only to areas or to objects that already have an
            // assignment; otherwise nothing happens.
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.SetHeatPointSetValueForAreaNodeInternal(areaModelView, parameterValue);
            }
            else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.SetHeatPointSetValueInternal(assignableObjectModelView, parameterValue);
            }
        }

        protected virtual void SetHeatPointSetValueInternal(AssignableObjectModelViewBase assignableObjectModelView, int parameterValue)
        {
            // The HeatPointValue branch unboxes to int and stores it in HeatSetPoint.
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, parameterValue, AssignmentCommandParameterType.HeatPointValue);
        }

        protected virtual void SetHeatPointSetValueForAreaNodeInternal(AreaModelView areaModelView, int parameterValue)
        {
            this.UpdateParameterValueForArea(areaModelView, parameterValue, AssignmentCommandParameterType.HeatPointValue);
        }

        /// <summary>
        /// Calls UpdateParameterValueForArea directly instead of a virtual area hook, so subclasses
        /// can only change area behaviour through the leaf hook.
        /// </summary>
        public void SetNegativeDeltaValue(AssignableObjectModelViewBase assignableObjectModelView, int parameterValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.UpdateParameterValueForArea(areaModelView, parameterValue, AssignmentCommandParameterType.NegativeDelta);
            }
            else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, parameterValue, AssignmentCommandParameterType.NegativeDelta);
            }
        }

        /// <summary>
        /// Same pattern as the heat getter: area hook (null when values differ), the assignment's
        /// CoolSetPoint, or null.
        /// </summary>
        public int? GetCoolPointSetValue(AssignableObjectModelViewBase assignableObjectModelView)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                return GetCoolPointSetValueForAreaInternal(areaModelView);
            }
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                return assignableObjectModelView.AssociatedPresetAssignmentModelView.CoolSetPoint;
            }
            return null;
        }

        protected virtual int? GetCoolPointSetValueForAreaInternal(AreaModelView areaModelView)
        {
            // Null signals differing cool set-points below the area.
            if (areaModelView.IsVaryingCoolSetPointValue)
            {
                return null;
            }
            else
            {
                return areaModelView.CoolSetPointValue;
            }
        }

        /// <summary>
        /// Areas read PositiveDeltaValue directly with no check for differing values, like
        /// GetNegativeDeltaValue.
        /// </summary>
        public int? GetPositiveDeltaValue(AssignableObjectModelViewBase assignableObjectModelView)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                return areaModelView.PositiveDeltaValue;
            }
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                return assignableObjectModelView.AssociatedPresetAssignmentModelView.PositiveDeltaValue;
            }
            return null;
        }

        /// <summary>
        /// Cool set-points are written only to areas or to objects with an assignment.
        /// </summary>
        public void SetCoolPointSetValue(AssignableObjectModelViewBase assignableObjectModelView, int parameterValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.SetCoolPointSetValueForAreaNodeInternal(areaModelView, parameterValue);
            }
            else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.SetCoolPointSetValueInternal(assignableObjectModelView, parameterValue);
            }
        }

        protected virtual void SetCoolPointSetValueInternal(AssignableObjectModelViewBase assignableObjectModelView, int parameterValue)
        {
            // The CoolPointValue branch unboxes to int and stores it in CoolSetPoint.
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, parameterValue, AssignmentCommandParameterType.CoolPointValue);
        }

        protected virtual void SetCoolPointSetValueForAreaNodeInternal(AreaModelView areaModelView, int parameterValue)
        {
            this.UpdateParameterValueForArea(areaModelView, parameterValue, AssignmentCommandParameterType.CoolPointValue);
        }

        /// <summary>
        /// Like SetNegativeDeltaValue, this uses the area update directly instead of a virtual area
        /// hook.
        /// </summary>
        public void SetPositiveDeltaValue(AssignableObjectModelViewBase assignableObjectModelView, int parameterValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.UpdateParameterValueForArea(areaModelView, parameterValue, AssignmentCommandParameterType.PositiveDelta);
            }
            else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, parameterValue, AssignmentCommandParameterType.PositiveDelta);
            }
        }

        /// <summary>
        /// HVAC schedule state uses the usual dispatch. The base switch in
        /// UpdateParameterValueOfAssignableObject has no HvacScheduleState case, so the write only
        /// takes effect where a subclass overrides that method or these hooks.
        /// </summary>
        public void SetHvacScheduleStateValue(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;

            if (areaModelView != null)
            {
                this.SetHvacScheduleStateValueForAreaInternal(areaModelView, objSelectedLevelValue);
            }
            else
            {
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetHvacScheduleStateValueInternal(assignableObjectModelView, objSelectedLevelValue);
                }
            }
        }

        protected virtual void SetHvacScheduleStateValueInternal(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.HvacScheduleState);
        }

        protected virtual void SetHvacScheduleStateValueForAreaInternal(AreaModelView areaModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.HvacScheduleState);
        }

        /// <summary>
        /// HVAC operating mode has no case in the base update switch either; handling must come
        /// from an override.
        /// </summary>
        public void SetHvacOperatingModeValue(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;

            if (areaModelView != null)
            {
                this.SetHvacOperatingModeValueForAreaInternal(areaModelView, objSelectedLevelValue);
            }
            else
            {
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetHvacOperatingModeValueInternal(assignableObjectModelView, objSelectedLevelValue);
                }
            }
        }

        protected virtual void SetHvacOperatingModeValueInternal(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.HvacOperatingMode);
        }

        protected virtual void SetHvacOperatingModeValueForAreaInternal(AreaModelView areaModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.HvacOperatingMode);
        }

        /// <summary>
        /// HVAC fan speed is likewise not handled by the base update switch and relies on
        /// overrides.
        /// </summary>
        public void SetHvacFanSpeedValue(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;

            if (areaModelView != null)
            {
                this.SetHvacFanSpeedValueForAreaInternal(areaModelView, objSelectedLevelValue);
            }
            else
            {
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetHvacFanSpeedValueInternal(assignableObjectModelView, objSelectedLevelValue);
                }
            }
        }

        protected virtual void SetHvacFanSpeedValueInternal(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.HvacFanSpeed);
        }

        protected virtual void SetHvacFanSpeedValueForAreaInternal(AreaModelView areaModelView, ParameterValueDisplayObject objSelectedLevelValue)
        {
            this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.HvacFanSpeed);
        }

        /// <summary>
        /// AdjustSetpoint is a bool option; the base update switch has no case for it, so overrides
        /// give it its effect.
        /// </summary>
        public void SetAdjustSetpoints(AssignableObjectModelViewBase assignableObjectModelView, bool objSelectedLevelValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;

            if (areaModelView != null)
            {
                this.SetAdjustSetpointsForAreaInternal(areaModelView, objSelectedLevelValue);
            }
            else
            {
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.SetAdjustSetpointsInternal(assignableObjectModelView, objSelectedLevelValue);
                }
            }
        }

        protected virtual void SetAdjustSetpointsInternal(AssignableObjectModelViewBase assignableObjectModelView, bool objSelectedLevelValue)
        {
            this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.AdjustSetpoint);
        }

        /// <summary>
        /// AdjustTarget has no virtual hook of its own; the area and object update routines are
        /// called directly with the bool value.
        /// </summary>
        public void SetAdjustTarget(AssignableObjectModelViewBase assignableObjectModelView, bool objSelectedLevelValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.AdjustTarget);
            }
            else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.AdjustTarget);
            }
        }

        /// <summary>
        /// The delta option is written with the IsDeltaApplied parameter type, which the base
        /// update switch does not handle.
        /// </summary>
        public void SetAdjustDelta(AssignableObjectModelViewBase assignableObjectModelView, bool objSelectedLevelValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.IsDeltaApplied);
            }
            else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.IsDeltaApplied);
            }
        }

        /// <summary>
        /// The target set-point is passed as a boxed int with the TargetSetPoint parameter type,
        /// which has no case in the base update switch.
        /// </summary>
        public void SetTargetSetPoint(AssignableObjectModelViewBase assignableObjectModelView, int objSelectedLevelValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.TargetSetPoint);
            }
            else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue, AssignmentCommandParameterType.TargetSetPoint);
            }
        }

        protected virtual void SetAdjustSetpointsForAreaInternal(AreaModelView areaModelView, bool objSelectedLevelValue)
        {
            this.UpdateParameterValueForArea(areaModelView, objSelectedLevelValue, AssignmentCommandParameterType.AdjustSetpoint);
        }

        /// <summary>
        /// Sets the motor directon type based of type of command.
        /// </summary>
        /// <param name="assignableObjectModelView"> Assign Object. could be Zone or Area. </param>
        /// <param name="commandTypeValue">Determines the command selected using Enable/disable option.</param>
        public void SetMotorDirectionValue(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandType commandTypeValue)
        {
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                // The motor direction is passed as a command type value with the
                // AssignmentCommandType parameter type; the base update switch has no case for it,
                // so handlers that support motors must handle it in an override.
                this.UpdateParameterValueForArea(areaModelView, commandTypeValue, AssignmentCommandParameterType.AssignmentCommandType);
            }
            else if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.UpdateParameterValueOfAssignableObject(assignableObjectModelView, commandTypeValue, AssignmentCommandParameterType.AssignmentCommandType);
            }
        }
        #endregion //Public Methods

        #region Private/Protected/Internal Methods

        /// <summary>
        /// Updates the the parameter value. Also updates the associated PresetAssignment model view.
        /// </summary>
        protected void UpdateParameterValueForArea<T>(AreaModelView areaModelView, T value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // A leaf area is handed to the leaf hook directly. A partitioned area also stops the
            // recursion, but only for the partition-wall handler. Any other area recurses
            // depth-first into its children. For example, area A with leaf B and non-leaf C, where
            // C holds leaf D, calls the leaf hook for B and then D, and never for A or C.
            if (areaModelView.IsLeaf)
            {
                this.UpdateParameterValueForAssignableObjectUsingLeafArea(areaModelView, value, assignmentCommandParameterType);
            }
            else if (areaModelView.IsPartitioned && CurrentAssignObjectType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.PartitionWall)
            {
                this.UpdateParameterValueForAssignableObjectUsingLeafArea(areaModelView, value, assignmentCommandParameterType);
            }
            else
            {
                // A non-leaf area with no child areas gets no update at all, because the loop has
                // nothing to visit.
                foreach (var mv in areaModelView.AreaModelViewCollection)
                {
                    this.UpdateParameterValueForArea(mv, value, assignmentCommandParameterType);
                }
            }
        }

        /// <summary>
        /// Updates the parameter value for each child item of the leaf area. 
        /// </summary>       
        /// <param name="areaModelView"> Level parameter value is not directly updated to each child item. 
        /// This gets updated for assign Objects like BacnetBacnetLoad via the presetassignment update.
        /// Or the level value gets updated to the child items through command queueing. For e.g- Zones.</param>
        protected virtual void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView,object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
        }

        /// <summary>
        /// Updates the value of associated preset assignment value.
        /// </summary>     
        internal virtual void UpdateParameterValueOfAssignableObject(AssignableObjectModelViewBase assignableObject, object value, AssignmentCommandParameterType assignmentCommandParameter)
        {
            // Null when the value is a boxed int or bool. The Level, SwitchLevel, ColorLevel,
            // VenetianBlindAffecting and LockedLevel branches skip their write when the value is
            // not a ParameterValueDisplayObject.
            ParameterValueDisplayObject parameterDisplayValue = value as ParameterValueDisplayObject;
            //Check added, in case of area deselected where associable preset assignment is null 
            if (assignableObject.AssociatedPresetAssignmentModelView != null)
            {
                // Parameter types without a case here, such as the HVAC, adjust, target set-point
                // and command-type ones, fall through and change nothing.
                switch (assignmentCommandParameter)
                {
                    case AssignmentCommandParameterType.FadeTime:
                        // Unboxing with (int) needs a boxed int; any other boxed type throws
                        // InvalidCastException.
                        assignableObject.AssociatedPresetAssignmentModelView.Fade = (int)value;
                        break;
                    case AssignmentCommandParameterType.DELAY_TIME:
                        if (assignableObject.AssociatedPresetAssignmentModelView.IsDelayPresentInCommandParameterCollection)
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.Delay = (int)value;
                        }
                        break;
                    case AssignmentCommandParameterType.Level:
                    case AssignmentCommandParameterType.SwitchLevel:
                        // Level and SwitchLevel share UpdateLevelParameter, which may also change
                        // the command and rolls back on validation errors.
                        UpdateLevelParameter(assignableObject, parameterDisplayValue);
                        break;
                    case AssignmentCommandParameterType.ColorLevel:
                        if (parameterDisplayValue != null)
                        {
                            // The current level and command are saved before any change so that
                            // both can be restored if validation rejects the new values.
                            var currentLevel = assignableObject.AssociatedPresetAssignmentModelView.Level;
                            var currentCommandType = assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType;

                            try
                            {
                                // The command is set before the level, so the level is validated
                                // against the new command.
                                assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                                assignableObject.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue;
                            }
                            // BusinessRule PreValidation is moved from model to modelview layer. Need to handle exception in such case
                            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException)
                            {
                                assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType = currentCommandType;
                                assignableObject.AssociatedPresetAssignmentModelView.Level = currentLevel;
                            }
                        }
                        break;
                    case AssignmentCommandParameterType.HeatPointValue:
                        assignableObject.AssociatedPresetAssignmentModelView.HeatSetPoint = (int)value;
                        break;
                    case AssignmentCommandParameterType.CoolPointValue:
                        assignableObject.AssociatedPresetAssignmentModelView.CoolSetPoint = (int)value;
                        break;
                    case AssignmentCommandParameterType.VenetianBlindAffecting:
                        if (parameterDisplayValue != null)
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                            // The same DisplayValue is stored twice: cast to
                            // VenetianBlindAffectedProperties for the affected-property field, and
                            // as the numeric Level. The command is set first.
                            assignableObject.AssociatedPresetAssignmentModelView.VenetianBlindAffectedValue = (VenetianBlindAffectedProperties)parameterDisplayValue.DisplayValue;
                            assignableObject.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue;
                        }
                        break;
                    case AssignmentCommandParameterType.NegativeDelta:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.NegativeDeltaValue = (int)value;
                            break;
                        }
                    case AssignmentCommandParameterType.PositiveDelta:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.PositiveDeltaValue = (int)value;
                            break;
                        }
                    case AssignmentCommandParameterType.DirectLevel:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue;
                        }
                        break;
                    case AssignmentCommandParameterType.CIE1931X:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.CIE1931X = (int)value;
                        }
                        break;
                    case AssignmentCommandParameterType.CIE1931Y:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.CIE1931Y = (int)value;
                        }
                        break;
                    case AssignmentCommandParameterType.Vibrancy:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.Vibrancy = (int)value;
                        }
                        break;
                    case AssignmentCommandParameterType.ColorSwatchTemplateID:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID = (int)value;
                        }
                        break;
                    case AssignmentCommandParameterType.IsAutoVibrancyOn:
                        {
                            // Convert.ToBoolean also accepts numeric values, where any nonzero
                            // value becomes true.
                            assignableObject.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn = Convert.ToBoolean(value);
                        }
                        break;
                    case AssignmentCommandParameterType.NaturalShowObjectId:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.NaturalShowObjectId = (int)value;
                        }
                        break;
                    case AssignmentCommandParameterType.WarmDimCurveId:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.WarmDimCurveId = (int)value;
                        }
                        break;
                    case AssignmentCommandParameterType.CCTValue:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.CCTValue = (int)value;
                        }
                        break;
                    case AssignmentCommandParameterType.LockedLevel:
                        {
                            // Dimmer local loads skip the whole lock update, so their command,
                            // options and level stay unchanged.
                            if (!assignableObject.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad)
                            {
                                if (parameterDisplayValue != null)
                                {
                                    // The command before any change is saved here because the
                                    // check after the option update needs the original value.
                                    var prevValue = assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType;
                                    // Flash commands keep their command type here; only the Last
                                    // option below replaces the command in that case.
                                    if (!assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType.IsFlashCommand())
                                    {
                                        assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                                    }

                                    /*
                                     * "Last" option value is 6. 
                                     * if selection is "last" option, need to update Command Type along with Command Option.
                                     * This is needed for area preset Assignment, as updating lock option for area, will think of
                                     * zone assignments are lock and area
                                     */
                                    if (parameterDisplayValue.DisplayValue == (int)Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.GoToLevelOption.Last)
                                    {   
                                        //for last command type need to be set first and then set the command option 
                                        assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                                        if (assignableObject.AssociatedPresetAssignmentModelView != null)
                                        {
                                            assignableObject.AssociatedPresetAssignmentModelView.LevelOptions = parameterDisplayValue.DisplayValue;
                                        }
                                    }
                                    else
                                    {
                                        // For every option other than Last, only the level option
                                        // is stored; the command was already updated above unless
                                        // it is a flash command.
                                        assignableObject.AssociatedPresetAssignmentModelView.LevelOptions = parameterDisplayValue.DisplayValue;
                                    }

                                    //Bug #1649 : Go To Level dropdown is showing blank even when Go To Level is set as 100%. 
                                    if (prevValue == AssignmentCommandType.LockDisable)
                                    {
                                        // Coming from a disabled lock, the level is reset to this
                                        // fixed value before the command is recomputed.
                                        assignableObject.AssociatedPresetAssignmentModelView.Level = 65280;
                                    }
                                    // Runs after LevelOptions and Level are written, so the
                                    // command is recomputed from their final values.
                                    assignableObject.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();

                                }
                            }
                            break;
                        }
                    case AssignmentCommandParameterType.KaleidoDisplayID:
                        {
                            assignableObject.AssociatedPresetAssignmentModelView.KaleidoDisplayID = (int)value;
                            break;
                        }

                }
            }

        }

        /// <summary>
        /// Base does nothing, so level, switched level, fade and delay writes to zone layers have
        /// no effect until a subclass overrides this hook.
        /// </summary>
        protected virtual void UpdateParameterValueForAssignableObjectUsingZoneLayer(ZoneLayerModelView zoneLayerModelView,object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
        }

        /// <summary>
        /// Finds the matching assignment in the first step of the enclosing security-mode sequence.
        /// The exit assignment's preset parent must be a SecurityModeSequenceModelView, or the cast
        /// throws InvalidCastException. The sequence needs at least one step, and First throws
        /// InvalidOperationException if no assignment there has an equal assignable object.
        /// </summary>
        public PresetAssignmentModelView GetEnterTabPresetAssignment(PresetAssignmentModelView exitTabPresetAssignment)
        {
            return (((SecurityModeSequenceModelView)exitTabPresetAssignment.PresetModelView.ParentModelView).SequenceStepModelViewCollection[0].StepPreset.PresetAssignmentModelViewCollection.First(
                p => p.AssignableObjectModelView.Equals(exitTabPresetAssignment.AssignableObjectModelView)));
        }

        /// <summary>
        /// Gets the default value of the given parameter for the control type and command type.
        /// </summary>
        protected int? GetDefaultValueBasedOnControlTypeAndAssignmentCommandType(ControlType selectedControlType, AssignmentCommandType selectedAssignmentCommandType, AssignmentCommandParameterType selectedAssignmentCommandParameterType, bool usePreferenceValue)
        {
            // Reads the singleton's parameter list for the control type and command type. Single
            // requires exactly one entry with the asked parameter type and throws otherwise.
            // Convert.ToInt32 turns a null value into 0, so this method never returns null despite
            // its int? type.
            return Convert.ToInt32(Singleton<DefaultAssignableObjectValues>.Instance
                .GetParameterValueList(selectedControlType, selectedAssignmentCommandType, usePreferenceValue)
                .Where(p => p.ParameterType == selectedAssignmentCommandParameterType)
                .Single().ParameterValue);
        }

        /// <summary>
        /// Gets the control types of the zones in the area that are supported by the current assign object type.
        /// </summary>
        protected ICollection<ControlType> GetControlTypesAvailableInArea(AreaModelView areaModelView)
        {
            // Stays null for kinds without a case, and then every descendant zone counts.
            Func<ZoneModelView, bool> zoneFilter = null;
            switch (this.currentAssignObjectType)
            {
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Zone:
                    // A zone counts if it has an assignment or its own area reports no active
                    // zones of this kind. So once any zone there is active, only assigned zones
                    // contribute control types; with none active, all zones do.
                    zoneFilter = zone => zone.AssociatedPresetAssignmentModelView != null || zone.AreaModelView.DescendantActiveZoneObjectCount == 0;
                    break;
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.DMX1ChannelIntegration:
                    zoneFilter = zone => zone.AssociatedPresetAssignmentModelView != null || zone.AreaModelView.DescendantActiveDMXIntegrationZoneObjectCount == 0;
                    break;
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.ContactClosuresZones:
                    zoneFilter = zone => zone.AssociatedPresetAssignmentModelView != null || zone.AreaModelView.DescendantActiveContactClosuresZoneObjectCount == 0;
                    break;
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Fan:
                    zoneFilter = zone => zone.AssociatedPresetAssignmentModelView != null || zone.AreaModelView.DescendantActiveFanLoadZoneObjectCount == 0;
                    break;
                case Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType.Receptacle:
                    zoneFilter = zone => zone.AssociatedPresetAssignmentModelView != null || zone.AreaModelView.DescendantActiveReceptacleZoneObjectCount == 0;
                    break;
            }

            // Takes every zone below the area, not just direct children.
            IEnumerable<ZoneModelView> zones = areaModelView.DescendantAllZones.Values;
            if (zoneFilter != null)
            {
                zones = zones.Where(zoneFilter);
            }
            // Distinct keeps each control type once even when several zones share it.
            var controlTypesInArea = zones.Select(zone => zone.ControlType).Distinct();
            // The dictionary indexer throws KeyNotFoundException if the current assign-object kind
            // has no entry.
            IList<ControlType> supportedControlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[this.currentAssignObjectType];
            // Keeps only the control types this kind supports and returns a new list, so callers
            // can change it freely.
            return controlTypesInArea.Intersect(supportedControlTypes).ToList();
        }
        #endregion //Private Methods

        #region Public Methods

        public PresetAssignmentModelView GetAssociatedPresetAssignment(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            return this.GetAssociatedPresetAssignmentInternal(assignableObject, commandGroup);
        }

        /// <summary>
        /// The base ignores the command group and always returns the single associated assignment;
        /// handlers with several assignment groups per object override this.
        /// </summary>
        protected virtual PresetAssignmentModelView GetAssociatedPresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            return assignableObject.AssociatedPresetAssignmentModelView;
        }

        public AssignableObjectModelViewBase GetAssignableObjectForSelectedNode(object selectedNode)
        {
            return this.GetAssignableObjectForSelectedNodeInternal(selectedNode);
        }       

        protected virtual AssignableObjectModelViewBase GetAssignableObjectForSelectedNodeInternal(object selectedNode)
        {
            // Nodes that are not assignable objects give null, except enclosures.
            var assignableObject = selectedNode as AssignableObjectModelViewBase;

            var enclosureMV = selectedNode as EnclosureModelView;
            if (enclosureMV != null)
            {
                // An enclosure stands for its first device, so it must hold at least one device.
                assignableObject = enclosureMV.DeviceModelViewCollection[0];
            }
            return assignableObject;
        }


        public ICollection<AssignableObjectModelViewBase> GetListOfAllAssignableObjectInLeafArea(AssignableObjectModelViewBase areaModelView)
        {
            // A new list is made for each call and filled by
            // GetListOfAllAssignableObjectInLeafAreaInternal, so the caller owns the result.
            var listOfAssignableObject = new List<AssignableObjectModelViewBase>();
            GetListOfAllAssignableObjectInLeafAreaInternal(areaModelView, listOfAssignableObject);
            return listOfAssignableObject;
        }

        /// <summary>
        /// Base handlers add nothing; each handler adds the objects of its kind that the leaf area holds.
        /// </summary>
        protected virtual void GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
        }

        /// <summary>
        /// Base handlers keep the level options; the zone handler sets the enter and exit presets of
        /// restore commands.
        /// </summary>
        public virtual void UpdateLevelOptionsForPresetAssignmentForArea(AreaModelView areaMV, AssignmentCommandParameterType commandType = AssignmentCommandParameterType.Level)
        {
        }

        public virtual void UpdateLevelOptionsForEnterAndExitPresetRestoreSettings(PresetAssignmentModelView exitPresetAssignmentMV,
            Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.GoToLevelOption levelOptionForExitTab = Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.GoToLevelOption.RestoreAllSettings,
            Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.GoToLevelOption levelOptionForEnterTab = Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.GoToLevelOption.RestoreAllSettings)
        {
        }

        public virtual bool IsParentNode(AssignableObjectModelViewBase assignableObject)
        {
            // Only areas count as parents in the base class; GetDelayValue uses this test.
            return assignableObject is AreaModelView;
        }

        public bool IsPresetAssignmentAssociatedWithAssignableObject(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            return this.IsPresetAssignmentAssociatedWithAssignableObjectInternal(assignableObject, commandGroup);
        }

        public bool IsPresetAssignmentAssociatedWithAssignableObject(AssignableObjectModelViewBase assignableObject)
        {
            // The overload without a group checks with AssignmentCommandGroup.Unknown.
            return this.IsPresetAssignmentAssociatedWithAssignableObjectInternal(assignableObject, AssignmentCommandGroup.Unknown);
        }

        protected virtual bool IsPresetAssignmentAssociatedWithAssignableObjectInternal(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            // The base ignores the command group: an object counts as assigned whenever it has an
            // associated preset assignment.
            return assignableObject.AssociatedPresetAssignmentModelView != null;
        }

        /// <summary>
        /// Update the active child count of the parent.
        /// </summary>
        /// <param name="preset"></param>
        /// <param name="assignableObject"></param>
        /// <param name="commandGroup"></param>
        /// <param name="count"></param>
        public void UpdateTheActiveAssignableObjectCount(PresetModelView preset, AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup, int count)
        {
            this.UpdateTheActiveAssignableObjectCountInternal(preset, assignableObject, commandGroup, count);
        }

        protected virtual void UpdateTheActiveAssignableObjectCountInternal(PresetModelView preset, AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup, int count)
        {
            // The preset and command group are not used in the base class. Objects with no area
            // are skipped entirely.
            if (assignableObject.AreaModelView != null)
            {
                // The area gets the count change together with this handler's kind, so the counts
                // are kept per assign-object kind.
                assignableObject.AreaModelView.UpdateTheActiveAssignableObjectCount(count, currentAssignObjectType);

                ZoneModelView zoneMV = assignableObject as ZoneModelView;
                if (zoneMV != null)
                {
                    // Zones also adjust their zone layer's count, but only for the Zone kind.
                    this.UpdatActiveZoneCountForZoneLayer(count, zoneMV);
                }
            }
        }

        protected void UpdatActiveZoneCountForZoneLayer(int updateCount, ZoneModelView zone)
        {
            if (CurrentAssignObjectType == AssignObjectType.Zone)
            {
                // A zone with no zone layer is skipped by the null-conditional call.
                zone.ZoneLayerModelView?.UpdateActiveZoneObjectCount(updateCount);
            }
        }

        /// <summary>
        /// Removes the preset assignment from the preset model view. Calling object need to make sure that
        /// parent node remain active if required.        
        /// </summary>
        /// <param name="assignableObject"></param>
        /// <param name="preset"></param>
        public void RemovePresetAssignment(AssignableObjectModelViewBase assignableObject, PresetModelView preset)
        {
            this.RemovePresetAssignmentInternal(assignableObject, preset);
        }

        public void RemovePresetAssignment(AssignableObjectModelViewBase assignableObject, PresetModelView preset, AssignmentCommandGroup commandGroup)
        {
            this.RemovePresetAssignmentInternal(assignableObject, preset, commandGroup);
        }

        /// <summary>
        /// The base ignores the command group and falls back to the two-argument removal.
        /// </summary>
        protected virtual void RemovePresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, PresetModelView preset, AssignmentCommandGroup commandGroup)
        {
            this.RemovePresetAssignmentInternal(assignableObject, preset);
        }

        protected virtual void RemovePresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, PresetModelView preset)
        {
            // The actual removal is done by the preset model view.
            preset.RemovePresetAssignment(assignableObject);
        }

        public void RemovePresetAssignmentForLeafArea(AreaModelView areaModelView, PresetModelView presetModelView)
        {
            this.RemovePresetAssignmentForLeafAreaInternal(areaModelView, presetModelView);
        }

        public void RemovePresetAssignmentForLeafArea(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView, AssignmentCommandGroup commandGroup)
        {
            // Forwards to the group-aware hook, which in the base class drops the group and calls
            // the two-argument hook.
            this.RemovePresetAssignmentForLeafAreaInternal(assignableObjectModelViewBase, presetModelView, commandGroup);
        }

        internal void AssociatePresetAssignmentWithAssignableObject(AssignableObjectModelViewBase assignableObject, PresetAssignmentModelView presetAssignment)
        {
            // Only sets the link from the object to the assignment; it adds nothing to any preset.
            this.AssociatePresetAssignmentWithAssignableObjectInternal(assignableObject, presetAssignment);
        }

        protected virtual void AssociatePresetAssignmentWithAssignableObjectInternal(AssignableObjectModelViewBase assignableObject, PresetAssignmentModelView presetAssignment)
        {
            assignableObject.AssociatedPresetAssignmentModelView = presetAssignment;
        }

        internal ICollection<ParameterValueDisplayObject> GetOccupiedLevelValues(object selectedNode)
        {
            return this.GetOccupiedLevelValuesInternal(selectedNode);
        }

        internal ICollection<ParameterValueDisplayObject> GetUnoccupiedLevelValues(object selectedNode)
        {
            return this.GetUnoccupiedLevelValuesInternal(selectedNode);
        }

        /// <summary>
        /// Default of null; only handlers for devices with a backlight return values.
        /// </summary>
        internal virtual ICollection<ParameterValueDisplayObject> GetBacklightIntensityValues(AssignableObjectModelViewBase assignableObject)
        {
            return null;
        }

        /// <summary>
        /// Default of null; only handlers for devices with status lights return values.
        /// </summary>
        internal virtual ICollection<ParameterValueDisplayObject> GetStatusIntensityValues(AssignableObjectModelViewBase assignableObject)
        {
            return null;
        }

        internal ICollection<ParameterValueDisplayObject> GetHyperionModeValues(DomainObjectModelViewBase selectedNode)
        {
            return this.GetHyperionModeValuesInternal(selectedNode);
        }

        /// <summary>
        /// Defaults return a new empty list, never null, so callers can enumerate the result
        /// without a null check.
        /// </summary>
        protected virtual ICollection<ParameterValueDisplayObject> GetOccupiedLevelValuesInternal(object assignableObject)
        {
            return new List<ParameterValueDisplayObject>();
        }

        protected virtual ICollection<ParameterValueDisplayObject> GetOccupiedLevelValuesForAreaInternal(AreaModelView area)
        {
            return new List<ParameterValueDisplayObject>();
        }

        protected virtual ICollection<ParameterValueDisplayObject> GetUnoccupiedLevelValuesInternal(object selectedNode)
        {
            return new List<ParameterValueDisplayObject>();
        }

        protected virtual ICollection<ParameterValueDisplayObject> GetUnoccupiedLevelValuesForAreaInternal(AreaModelView area)
        {
            return new List<ParameterValueDisplayObject>();
        }

        protected virtual ICollection<ParameterValueDisplayObject> GetHyperionModeValuesInternal(DomainObjectModelViewBase assignableObject)
        {
            return new List<ParameterValueDisplayObject>();
        }

        protected virtual void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            //Nothing to do
        }

        protected virtual void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView, AssignmentCommandGroup commandGroup)
        {
            // Drops the command group and calls the two-argument hook, which does nothing in the
            // base class.
            this.RemovePresetAssignmentForLeafAreaInternal(assignableObjectModelViewBase, presetModelView);
        }
        
        internal ParameterValueDisplayObject GetRoomPropertyParameterSelectedLevelValue(object selectedNode, AssignmentCommandParameterType parameterType)
        {
            // The selected node is mapped first, so an enclosure becomes its first device.
            // Anything that is not a RentableSpaceModelView is passed on as null.
            var assignObject = this.GetAssignableObjectForSelectedNode(selectedNode) as RentableSpaceModelView;
            return this.GetRoomPropertyParameterSelectedLevelValueInternal(assignObject, parameterType);
        }
        
        internal ICollection< ParameterValueDisplayObject > GetRoomPropertyParameterLevelValues(AssignmentCommandParameterType parameterType)
        {
            return this.GetRoomPropertyParameterLevelValuesInternal(parameterType);
        }

        /// <summary>
        /// Default of null for handlers that have no room properties.
        /// </summary>
        protected virtual ParameterValueDisplayObject GetRoomPropertyParameterSelectedLevelValueInternal(RentableSpaceModelView rentableSpaceModelView, AssignmentCommandParameterType parameterType)
        {
            return null;
        }

        protected virtual void SetRoomPropertyParameterSelectedLevelInternal(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
        }

        /// <summary>
        /// Default of an empty list for handlers that have no room properties.
        /// </summary>
        protected virtual ICollection<ParameterValueDisplayObject> GetRoomPropertyParameterLevelValuesInternal(AssignmentCommandParameterType parameterType)
        {
            return new List< ParameterValueDisplayObject >();
        }

        internal void SetRoomPropertyParameterSelectedLevel(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
            this.SetRoomPropertyParameterSelectedLevelInternal(assignableObject, valueToSet);
        }

        /// <summary>
        /// Each concrete handler defines how assignments follow a newly selected preset;
        /// UpdatePresetAssignmentForSelectedPreset is its public entry point.
        /// </summary>
        protected abstract void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView);                       
        #endregion //Public Methods

        #region Occupancy, NLO and Hyperion Methods

        internal ParameterValueDisplayObject GetSelectedOccupiedLevelValue(object selectedNode)
        {
            // The node is mapped to an assignable object first, so enclosures resolve to their
            // first device before the area check.
            var assignableObject = this.GetAssignableObjectForSelectedNode(selectedNode);
            var areaModelView = assignableObject as AreaModelView;
            ParameterValueDisplayObject selectedValue = null;
            if (areaModelView != null)
            {
                selectedValue = this.GetSelectedOccupiedLevelValueForAreaInternal(areaModelView);
            }
            else
            {
                selectedValue = this.GetSelectedOccupiedLevelValueInternal(assignableObject);
            }
            return selectedValue;
        }

        internal ParameterValueDisplayObject GetSelectedUnoccupiedLevelValue(AssignableObjectModelViewBase assignableObject)
        {
            // Unlike the occupied getter, this takes an assignable object directly, with no node
            // mapping.
            var areaModelView = assignableObject as AreaModelView;
            ParameterValueDisplayObject selectedValue = null;
            if (areaModelView != null)
            {
                selectedValue = this.GetSelectedUnoccupiedLevelValueForAreaInternal(areaModelView);
            }
            else
            {
                selectedValue = this.GetSelectedUnoccupiedLevelValueInternal(assignableObject);
            }
            return selectedValue;
        }

        internal void SetSelectedOccupiedLevel(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
            this.SetSelectedOccupiedLevelInternal(assignableObject, valueToSet);
        }

        /// <summary>
        /// Base does nothing for the occupied level, whereas the unoccupied hook below writes area
        /// levels by default.
        /// </summary>
        protected virtual void SetSelectedOccupiedLevelInternal(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
        }

        internal void SetSelectedUnoccupiedLevel(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
            this.SetSelectedUnoccupiedLevelInternal(assignableObject, valueToSet);
        }

        protected virtual void SetSelectedUnoccupiedLevelInternal(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
            // Only areas are written in the base class: the value is spread as a Level write to
            // the leaf areas. Single objects are left unchanged.
            var areaModelView = assignableObject as AreaModelView;
            if (areaModelView != null)
            {
                this.UpdateParameterValueForArea(areaModelView, valueToSet, AssignmentCommandParameterType.Level);
            }
        }

        protected virtual void SetSelectedHyperionStateInternal(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
        }

        protected virtual void SetSelectedHyperionModeInternal(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
        }

        /// <summary>
        /// Base handlers have no occupancy, NLO or Hyperion selection: the getters below give null
        /// unless a handler of that kind overrides them.
        /// </summary>
        protected virtual ParameterValueDisplayObject GetSelectedOccupiedLevelValueInternal(AssignableObjectModelViewBase assignableObject)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedOccupiedLevelValueForAreaInternal(AreaModelView area)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedUnoccupiedLevelValueInternal(AssignableObjectModelViewBase assignableObject)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedUnoccupiedLevelValueForAreaInternal(AreaModelView area)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedOccupancyStateInternal(AssignableObjectModelViewBase assignableObject)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedOccupancyStateForAreaInternal(AreaModelView area)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedNLOStateInternal(AssignableObjectModelViewBase assignableObject)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedNLOStateForAreaInternal(AreaModelView area)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedHyperionStateInternal(AssignableObjectModelViewBase assignableObject)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedHyperionStateForAreaInternal(AreaModelView area)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedHyperionModeInternal(AssignableObjectModelViewBase assignableObject)
        {
            return null;
        }

        protected virtual ParameterValueDisplayObject GetSelectedHyperionModeForAreaInternal(AreaModelView area)
        {
            return null;
        }

        internal List<ParameterValueDisplayObject> GetOccupiedStateValues(DomainObjectModelViewBase selectNode)
        {
            // The three state-list getters all return the same level list. A node that is not an
            // assignable object is passed on as null. The hook must return a non-null collection,
            // because ToList throws ArgumentNullException on null.
            return this.GetLevelValueCollectionForNode(selectNode as AssignableObjectModelViewBase).ToList();
        }

        internal List<ParameterValueDisplayObject> GetNLOStateValues(DomainObjectModelViewBase selectNode)
        {
            return this.GetLevelValueCollectionForNode(selectNode as AssignableObjectModelViewBase).ToList();
        }

        internal List<ParameterValueDisplayObject> GetHyperionStateValues(DomainObjectModelViewBase selectNode)
        {
            return this.GetLevelValueCollectionForNode(selectNode as AssignableObjectModelViewBase).ToList();
        }

        internal void SetSelectedOccupancyState(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject value)
        {
            var areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                // Areas spread the chosen state as a Level write to their leaf areas.
                this.UpdateParameterValueForArea(areaModelView, value, AssignmentCommandParameterType.Level);
            }
            else
            {
                var occupancyGroupModelView = assignableObjectModelView as OccupancyGroupModelView;
                // Non-area objects are written as OccupancyGroupModelView with the Level parameter
                // type.
                this.UpdateParameterValueOfAssignableObject(occupancyGroupModelView, value, AssignmentCommandParameterType.Level);
            }
        }

        internal virtual void SetSelectedNLOState(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject value)
        {
            var areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                this.UpdateParameterValueForArea(areaModelView, value, AssignmentCommandParameterType.Level);
            }
            else
            {
                // Non-area objects that are not NaturalLightOptimizerModelView are ignored.
                var naturalLightOptimizerModelView = assignableObjectModelView as NaturalLightOptimizerModelView;
                if (naturalLightOptimizerModelView != null)
                {
                    this.UpdateParameterValueOfAssignableObject(naturalLightOptimizerModelView, value, AssignmentCommandParameterType.Level);
                }
            }
        }

        internal void SetSelectedHyperionState(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject value)
        {
            // Forwards to a hook that does nothing in the base class.
            this.SetSelectedHyperionStateInternal(assignableObjectModelView, value);
        }

        internal void SetSelectedHyperionMode(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject value)
        {
            this.SetSelectedHyperionModeInternal(assignableObjectModelView, value);
        }

        internal ParameterValueDisplayObject GetSelectedOccupancyState(object selectedNode)
        {
            ParameterValueDisplayObject selectedState = null;
            // Maps the node first so that enclosures resolve to a device before the area check.
            var assignableObject = this.GetAssignableObjectForSelectedNode(selectedNode);
            var areaModelView = assignableObject as AreaModelView;
            if (areaModelView != null)
            {
                selectedState = this.GetSelectedOccupancyStateForAreaInternal(areaModelView);
            }
            else
            {
                selectedState = this.GetSelectedOccupancyStateInternal(assignableObject);
            }
            return selectedState;
        }

        public virtual ParameterValueDisplayObject GetSelectedNLOState(DomainObjectModelViewBase selectedNode)
        {
            ParameterValueDisplayObject selectedState = null;
            var assignableObject = this.GetAssignableObjectForSelectedNode(selectedNode);
            var areaModelView = assignableObject as AreaModelView;
            if (areaModelView != null)
            {
                selectedState = this.GetSelectedNLOStateForAreaInternal(areaModelView);
            }
            else
            {
                selectedState = this.GetSelectedNLOStateInternal(assignableObject);
            }
            return selectedState;
        }

        internal ParameterValueDisplayObject GetSelectedHyperionState(object selectedNode)
        {
            ParameterValueDisplayObject selectedState = null;
            var assignableObject = this.GetAssignableObjectForSelectedNode(selectedNode);
            var areaModelView = assignableObject as AreaModelView;
            // Unlike the occupancy and NLO getters, only non-leaf areas use the area hook here;
            // leaf areas are handled like single objects by the non-area hook.
            if (areaModelView != null && !areaModelView.IsLeaf)
            {
                selectedState = this.GetSelectedHyperionStateForAreaInternal(areaModelView);
            }
            else
            {
                selectedState = this.GetSelectedHyperionStateInternal(assignableObject);
            }
            return selectedState;
        }

        internal ParameterValueDisplayObject GetSelectedHyperionMode(object selectedNode)
        {
            ParameterValueDisplayObject selectedMode = null;
            var assignableObject = this.GetAssignableObjectForSelectedNode(selectedNode);
            var areaModelView = assignableObject as AreaModelView;
            // Same rule as the state getter above: leaf areas go to the per-object hook.
            if (areaModelView != null && !areaModelView.IsLeaf)
            {
                selectedMode = this.GetSelectedHyperionModeForAreaInternal(areaModelView);
            }
            else
            {
                selectedMode = this.GetSelectedHyperionModeInternal(assignableObject);
            }
            return selectedMode;
        }

        /// <summary>
        /// Base does nothing; only handlers with status lights override this.
        /// </summary>
        internal virtual void UpdateStatusIntensityAsAuto(object selectedNode)
        {
        }

        internal virtual bool IsStatusIntensityAuto(object selectedNode)
        {
            return false;
        }

        internal virtual ParameterValueDisplayObject GetSelectedBacklightIntensity(object selectedNode)
        {
            return null;
        }

        internal virtual ParameterValueDisplayObject GetSelectedStatusIntensity(object selectedNode)
        {
            return null;
        }

        /// <summary>
        /// Non-area objects always give false. The base ignores the command group and asks the area
        /// whether all objects of this handler's kind are assigned.
        /// </summary>
        internal virtual bool AreAllObjectAssigned(AssignableObjectModelViewBase assignableObjectModelViewBase, bool isSingleSceneProgrammingModelTypeSelected, AssignmentCommandGroup commandGroupOfAssociatedAssignment)
        {
            var areaModelView = assignableObjectModelViewBase as AreaModelView;
            return areaModelView != null && areaModelView.AreAllObjectAssigned(this.currentAssignObjectType, isSingleSceneProgrammingModelTypeSelected);
        }

        protected virtual void RemoveGroupProgrammingIfRequired(AssignableObjectModelViewBase assignableObjectModelView, PresetModelView presetModelView)
        {
            // Acts only when the preset's parent is a ProgrammingModelView that has at least one
            // preset container; otherwise nothing happens.
            var programmingModelView = presetModelView?.ParentModelView as ProgrammingModelView;
            if (programmingModelView != null && programmingModelView.PresetContainerModelViewCollection.Any())
            {
                // Picks the container that holds this exact preset; if none does, nothing is
                // removed.
                var presetContainer = programmingModelView.PresetContainerModelViewCollection.FirstOrDefault(containerMV => containerMV.Preset == presetModelView);
                if (presetContainer != null)
                {
                    // The factory may return null for a container, and then the call is skipped.
                    GroupProgrammerFactory.Build(presetContainer)?.RemoveGroupProgramming(assignableObjectModelView);
                }
            }
        }

        #endregion


        #region Private Internal Methods

        /// <summary>
        /// Handles both Level and SwitchLevel writes. It does nothing for a null value. The current
        /// level is saved first so that a write rejected by validation can be undone.
        /// </summary>
        private static void UpdateLevelParameter(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject parameterDisplayValue)
        {
            if (parameterDisplayValue != null)
            {
                var currentLevel = assignableObject.AssociatedPresetAssignmentModelView.Level;
                // When the assignment says a level change also changes the command, the command,
                // the level and the recomputed command are written together and rolled back
                // together; otherwise only the level is written.
                if (assignableObject.AssociatedPresetAssignmentModelView.ShouldUpdateAssignmentCommandTypeOnLevelUpdate())
                {
                    var currentCommandType = assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType;
                    try
                    {
                        // Setting the command before the level lets the level be validated against
                        // the new command; the recompute runs last, and it is inside the try so
                        // its validation errors also trigger the rollback.
                        assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType = parameterDisplayValue.DisplayObjectCommand;
                        assignableObject.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue;
                        assignableObject.AssociatedPresetAssignmentModelView.UpdateCommandAccordingToLevelOptions();
                    }
                    // BusinessRule PreValidation is moved from model to modelview layer. Need to handle exception in such case
                    catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException)
                    {
                        assignableObject.AssociatedPresetAssignmentModelView.AssignmentCommandType = currentCommandType;
                        assignableObject.AssociatedPresetAssignmentModelView.Level = currentLevel;
                    }
                }
                else
                {
                    try
                    {
                        // In this branch only the level changes, so the rollback restores only the
                        // level.
                        assignableObject.AssociatedPresetAssignmentModelView.Level = parameterDisplayValue.DisplayValue;
                    }
                    catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException)
                    {
                        assignableObject.AssociatedPresetAssignmentModelView.Level = currentLevel;
                    }
                }
            }
        }

        #endregion
    }
}
