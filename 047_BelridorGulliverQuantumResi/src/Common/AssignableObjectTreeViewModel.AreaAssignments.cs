/*
 * Decides whether a clicked tree node in the programming screen gets preset assignments added or
 * removed, and then carries that out. For an area, the change applies to the area itself or to
 * each of its leaf areas. A click on an area or zone layer is first checked against its descendant
 * counts, and only then is AddRemovePresetAssignmentCommand executed. The toggle either removes
 * existing assignments or adds new ones. Adding goes down to each assignable object in a leaf
 * area, where a filter may skip it, a new PresetAssignmentModelView is attached and group
 * programming is applied. Areas that could not be programmed are collected and reported in one
 * warning that is posted to the dispatcher, and the matching tree count properties are then
 * refreshed. The level helpers rebuild the selectable level values for dimmed, chroma, white-tune
 * and DMX zones.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Unity;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Common.GroupProgramming;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class AssignableObjectTreeViewModel: TreeViewModel
    {
        #region Private Methods
        /// <summary>
        /// Runs the add/remove command for an area only when the area has no active descendant of
        /// the selected kind. The flag is set from that zero count, so an area whose descendants
        /// are already programmed is left alone. For example, with Zone selected and
        /// DescendantActiveZoneObjectCount at 3, the flag stays false and nothing is executed.
        /// </summary>
        private void AddUpdatePresetAssignmentForAssignableObjectInArea(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            // Starts false, so any type not handled below never reaches the command.
            bool isAPresetAssignmentExistingInDescendants = false;
            AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
            switch (SelectedAssignObjectType)
            {
                case AssignObjectType.Zone:
                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveZoneObjectCount == 0;
                    break;
                case AssignObjectType.DryContact:
                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveReceptacleZoneObjectCount == 0;
                    break;
                case AssignObjectType.ContactClosures:
                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveContactClosuresZoneObjectCount == 0;
                    break;
                case AssignObjectType.FanLoadZones:
                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveFanLoadZoneObjectCount == 0;
                    break;
                case AssignObjectType.HVACZones:
                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveHvacZoneObjectCount == 0;
                    break;
                case AssignObjectType.MotorLoadZones:
                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveMotorLoadZoneObjectCount == 0;
                    break;
                case AssignObjectType.ShadeBlindZones:
                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveShadeGroupCount == 0;
                    break;
                case AssignObjectType.OccupancyGroup:
                    // For occupancy groups, the count checked depends on the command group that is
                    // creating the new preset assignment: occupied-level counts, unoccupied-level
                    // counts, or the plain group count for any other group.
                    switch (currentCmdGroupToCreateNewPresetAssignment)
                        {
                        case AssignmentCommandGroup.OccupiedLevel:
                            isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveOccGroupWithOccupiedLevelAssignments == 0;
                            break;
                        case AssignmentCommandGroup.UnoccupiedLevel:
                            isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveOccGroupWithUnoccupiedLevelAssignments == 0;
                            break;
                        default:
                        isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveOccGroupCount == 0;
                            break;
                        }
                    break;
                case AssignObjectType.Area:

                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveLeafAreaCount == 0;
                    break;
                case AssignObjectType.DmxIntegrationZone:

                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveDMXIntegrationZoneObjectCount == 0;
                    break;
                case AssignObjectType.Device: 
                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActiveControlDeviceCount == 0;
                    break;
                case AssignObjectType.HyperionLightingGroup: 
                    isAPresetAssignmentExistingInDescendants = areaModelView.DescendantActivePartitionWallCount == 0;
                    break;
                // This is the only case that checks for a null area, because a sensor association
                // can also be reached from an HVAC zone node. Any other node leaves the flag
                // false.
                case AssignObjectType.SensorAssociation:
                    if (areaModelView!=null)
                    {
                        isAPresetAssignmentExistingInDescendants = (areaModelView.DescendantActiveSensorAssociationCount == 0);
                    }
                    else if (assignableObjectModelViewBase is HVACZoneModelView)
                    {
                        HVACZoneModelView hvacZoneModelView= assignableObjectModelViewBase as HVACZoneModelView;
                        isAPresetAssignmentExistingInDescendants = (hvacZoneModelView.DescendantActiveSensorAssociationCount == 0);
                    }
                    break;
                case AssignObjectType.DimDayAreas:
                    isAPresetAssignmentExistingInDescendants = (areaModelView.DescendantActiveDimmingDaylightingAreasCount == 0);
                    break;
                case AssignObjectType.NaturalLightOptimizer:
                    // True when the area's own natural light optimizer exists but has no preset
                    // assignment. It is also true when the area is not a leaf and none of its
                    // child leaf areas that have an optimizer is assigned. All() on an empty
                    // sequence is true, so a non-leaf area whose leaves have no optimizer at all
                    // still qualifies.
                    isAPresetAssignmentExistingInDescendants = (areaModelView.NaturalLightOptimizer != null && areaModelView.NaturalLightOptimizer.AssociatedPresetAssignmentModelView == null)
                        || (!areaModelView.IsLeaf && areaModelView.ChildLeafAreaModelViewList
                        .Where(area => area.HasAssignedNLO)
                        .All(nloArea => nloArea.NaturalLightOptimizer.AssociatedPresetAssignmentModelView == null));
                    break;
                case AssignObjectType.CreateTemperatureOffset:
                    // Temperature offsets check the mode count, the state count, or both,
                    // depending on the current command group. The default branch needs both counts
                    // to be zero.
                    switch (currentCmdGroupToCreateNewPresetAssignment)
                    {
                        case AssignmentCommandGroup.HyperionMode:
                            isAPresetAssignmentExistingInDescendants = (areaModelView.DescendantActiveHyperionModeCount == 0);
                            break;
                        case AssignmentCommandGroup.HyperionState:
                            isAPresetAssignmentExistingInDescendants = (areaModelView.DescendantActiveHyperionStateCount == 0);
                            break;
                        default:
                            isAPresetAssignmentExistingInDescendants = (
                                areaModelView.DescendantActiveHyperionStateCount == 0
                                && areaModelView.DescendantActiveHyperionModeCount == 0
                                );
                            break;
                    }
                    break;
                // These types never trigger the command from an area click, since the flag stays
                // false.
                case AssignObjectType.PresetEditZoneScene:
                case AssignObjectType.HallwayAssignments:
                case AssignObjectType.SecurityMode:
                case AssignObjectType.DockDetectType:
                case AssignObjectType.PoolControlAssignment:
                case AssignObjectType.ChromaLightingZone:
                case AssignObjectType.ClockTimer:
                case AssignObjectType.CustomVariabilityTimer:
                case AssignObjectType.FixedTimerAssignment:
                    break;
            }
            if (isAPresetAssignmentExistingInDescendants)
            {
                AddRemovePresetAssignmentCommand.Execute(assignableObjectModelViewBase);
            }
        }

        /// <summary>
        /// Zone layers only ever check the zone object count: the command runs only when the layer
        /// has no active zone objects yet.
        /// </summary>
        private void AddUpdatePresetAssignmentForAssignableObjectInZoneLayer(ZoneLayerModelView zoneLayerModelView)
        {           
            if (zoneLayerModelView.DescendantActiveZoneObjectCount == 0)
            {
                AddRemovePresetAssignmentCommand.Execute(zoneLayerModelView);
            }
        }

        /// <summary>
        /// Toggles programming for a node. A leaf area under Area or CreateTemperatureOffset
        /// toggles on whether it already has its own preset assignment. Any other node is fully
        /// removed when everything under it is already assigned, and otherwise gets the missing
        /// assignments added.
        /// </summary>
        private void AddRemovePresetAssignmentForAssignableObjectInArea(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
            if ((SelectedAssignObjectType == AssignObjectType.Area || SelectedAssignObjectType == AssignObjectType.CreateTemperatureOffset) && areaModelView != null && areaModelView.IsLeaf)
            {
                if (GetAssociatedPresetAssignment(areaModelView) == null)
                {
                    AddPresetAssignmentForAssignableObjectInArea(areaModelView);
                }
                else
                {
                    RemovePresetAssignmentForAssignableObjectInArea(areaModelView);
                }
                // Returning here keeps the leaf-area toggle from also running the all-assigned
                // test below.
                return;
            }
            if (AreAllObjectAssigned(assignableObjectModelViewBase))
            {
                RemovePresetAssignmentForAssignableObjectInArea(assignableObjectModelViewBase);
            }
            else
            {
                AddPresetAssignmentForAssignableObjectInArea(assignableObjectModelViewBase);
            }
        }

        /// <summary>
        /// Security-mode programming with a lighting-zone handler uses that handler's own
        /// completeness test. Every other case passes the single-scene flag and the current command
        /// group to the general handler check.
        /// </summary>
        private bool AreAllObjectAssigned(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            bool areAssigned;
            if (SupportedProgramAction == Programming.ProgramAction.DefineSecurityMode
                && AssignObjectTypeHandler is LightingZoneAssignableObjectHandler lightingZoneAssignableObjectHandler)
            {
                areAssigned = lightingZoneAssignableObjectHandler.AreAllObjectAssignedForSecurityMode(assignableObjectModelViewBase);
            }
            else
            {
                areAssigned = AssignObjectTypeHandler.AreAllObjectAssigned(assignableObjectModelViewBase, isSingleSceneProgrammingModelTypeSelected, currentCmdGroupToCreateNewPresetAssignment);
            }
            return areAssigned;
        }

        /// <summary>
        /// Keeps a flash command when the current level is a flash, so a new level does not turn a
        /// flash assignment into raise/lower. With no selected level, or with a non-flash one, the
        /// level is applied as a GotoLevel value of a Dimmed zone.
        /// </summary>
        protected virtual void UpdateLevelValueForDimmedZone(int expectedLevel)
        {
            if (SelectedLevelValue != null)
            {
                if (SelectedLevelValue.DisplayObjectCommand == AssignmentCommandType.FlashOn
                    || SelectedLevelValue.DisplayObjectCommand.IsFlashCommand())
                {
                    AssignObjectTypeHandler.SetSelectedLevelValue(
                    SelectedNode as AssignableObjectModelViewBase, GetParameterValueDisplayObjectForAssignmentCommandType(expectedLevel,
                            AssignmentCommandType.FlashOn, ControlType.Dimmed));
                    return;
                }
            }
            AssignObjectTypeHandler.SetSelectedLevelValue(
                SelectedNode as AssignableObjectModelViewBase, GetParameterValueDisplayObjectForAssignmentCommandType(expectedLevel,
                AssignmentCommandType.GotoLevel, ControlType.Dimmed));
        }

        /// <summary>
        /// Unlike the dimmed-zone update, this does nothing when no level value is selected. The
        /// value is sent as an IntensityValue command for the given control type.
        /// </summary>
        private void UpdateIntensityValueForChromaZone(int expectedValue, ControlType controlType)
        {
            if (SelectedLevelValue != null)
            {
                AssignObjectTypeHandler.SetSelectedLevelValue(
                   SelectedNode as AssignableObjectModelViewBase, GetParameterValueDisplayObjectForAssignmentCommandType(expectedValue,
                   AssignmentCommandType.IntensityValue, controlType));
            }
        }

        /// <summary>
        /// Always true here; subclasses can override it to lock the level editor.
        /// </summary>
        protected virtual bool CanUserModifyLevelValue()
        {
            return true;
        }

        /// <summary>
        /// Convert the level into DMX value and append "Live Status" if provided by user for that channel.
        /// For ex; 3 Live Status
        /// </summary>
        private void UpdateColorLevelValueForDMXZone(int expectedLevel)
        {
            // The display text is built by the DMX helper from the GoToDMXColorLevel command
            // type, and is stored as the color level rather than the plain level.
            AssignObjectTypeHandler.SetSelectedColorLevelValue(
                    SelectedNode as AssignableObjectModelViewBase, GetDisplayParameterStringByDisplayValueForDMX(expectedLevel,
                            AssignmentCommandType.GoToDMXColorLevel, ControlType.DMX3ChannelLighting));

        }

        /// <summary>
        /// Sets a color-temperature value whose text comes from the Kelvin formatter and whose
        /// number is the raw level, sent as a RaiseLower command.
        /// </summary>
        private void UpdateColorLevelValueForWhiteTuneZone(int expectedLevel)
        {
            AssignObjectTypeHandler.SetSelectedColorTempLevelValue(
                    SelectedNode as AssignableObjectModelViewBase, new ParameterValueDisplayObject(
                        I18NUtilities.ConvertToKelvinString((uint)expectedLevel),
                            expectedLevel, AssignmentCommandType.RaiseLower));
        }

        /// <summary>
        /// First publishes a UI communication event so other screens know an area-wide add is
        /// starting. It then adds assignments to the selected area or to its leaf areas, and
        /// collects the paths of the areas that could not be programmed.
        /// </summary>
        private void AddPresetAssignmentForAssignableObjectInArea(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext,
            QuantumResiUICommunicationType.AddPresetAssignmentForAssignableObjectInArea);

            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);

            AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
            List<string> allAreaNotAssigned = new List<string>();
            if (areaModelView != null && !areaModelView.IsLeaf)
            {
                List<AreaModelView> areaViewList = null;
                // Most types work on the non-instance leaf areas under the area. Hyperion lighting
                // groups instead work on the non-leaf areas, with the selected area itself
                // appended to that list.
                if (selectedAssignObjectType != AssignObjectType.HyperionLightingGroup)
                {
                    areaViewList = areaModelView.ChildLeafAreaModelViewList.Where(area => area.IsInstanceArea == false).ToList();
                }
                else
                {
                    areaViewList = areaModelView.AllNonLeafAreas;
                    areaViewList.Add(areaModelView);
                }

                foreach (AreaModelView childLeafAreaModelView in areaViewList)
                {
                    bool areaAssigned = false;
                    // When an area passes the check but its leaf add is refused, the loop stops.
                    // That area and every later one are then neither programmed nor listed in the
                    // warning. Areas that fail the check are only listed, and the loop moves on.
                    if (CanAddPresetAssignment(childLeafAreaModelView))
                    {
                        areaAssigned = AddPresetAssignmentForAssignableObjectInLeafArea(childLeafAreaModelView);
                        if (areaAssigned)
                        {
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    allAreaNotAssigned.Add(childLeafAreaModelView.FullPathWithoutRootArea);
                }
            }
            else
            {
                // A leaf area, or a node that is not an area, is handled once. When it cannot be
                // programmed, its area path is reported.
                if (CanAddPresetAssignment(assignableObjectModelViewBase))
                {
                    AddPresetAssignmentForAssignableObjectInLeafArea(assignableObjectModelViewBase);
                }
                else
                {
                    allAreaNotAssigned.Add(areaModelView?.FullPathWithoutRootArea);
                }
            }
            // All the failed paths go into a single warning, one per line, so the user sees one
            // dialog rather than one per area.
            if (allAreaNotAssigned.Any())
            {
                HandleIfAssignableObjectCouldNotBeProgrammed(assignableObjectModelViewBase, string.Join("\n", allAreaNotAssigned));
            }
        }

        /// <summary>
        /// Clears the area/zone mutual-exclusivity flag, then shows the warning later at Background
        /// priority so it appears after the current tree update. Lighting zones get a warning that
        /// names the zone. Areas get a warning only when Area or Zone is selected, and in both
        /// cases the tree's count and HasProgramming bindings are refreshed so the badges match
        /// what was actually programmed.
        /// </summary>
        private void HandleIfAssignableObjectCouldNotBeProgrammed(AssignableObjectModelViewBase assignableObjectModelView, string allAreaNames)
        {
            isAreaSceneAndZoneProgrammingMutualExclusivityMaintained = false;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (assignableObjectModelView.ObjectType.IsLightingZone())
                {
                    MessageDialogService.ShowWarning(languageManager.GetString(I18NStringKey.Report_15902, assignableObjectModelView.Name, allAreaNames));
                    assignableObjectModelView.OnPropertyChanged(nameof(AssignableObjectModelViewBase.HasProgramming));
                    return;
                }
                if (assignableObjectModelView.ObjectType == ObjectType.Area)
                {
                    switch (SelectedAssignObjectType)
                    {
                        case AssignObjectType.Area:
                            MessageDialogService.ShowWarning(languageManager.GetString(I18NStringKey.Report_15901, allAreaNames));
                            assignableObjectModelView.OnPropertyChanged(nameof(AreaModelView.DescendantActiveLeafAreaCount));
                            assignableObjectModelView.OnPropertyChanged(nameof(AssignableObjectModelViewBase.HasProgramming));
                            break;
                        case AssignObjectType.Zone:
                            MessageDialogService.ShowWarning(languageManager.GetString(I18NStringKey.Report_15900, allAreaNames));
                            assignableObjectModelView.OnPropertyChanged(nameof(AreaModelView.DescendantActiveZoneObjectCount)); 
                            assignableObjectModelView.OnPropertyChanged(nameof(AreaModelView.DescendantActiveDimmedAndSwitchedZoneObjectCount));
                            assignableObjectModelView.OnPropertyChanged("DescendantActiveNonOblaniaLightingZoneCount");
                            break;
                    }
                }
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// The factory may return no programmer for the current preset container, and in that case
        /// group programming is skipped.
        /// </summary>
        private void PerformGroupProgrammingIfRequired(AssignableObjectModelViewBase assignableObjectModelView)
        {
            var programmer = GroupProgrammerFactory.Build(PresetContainerModelView);
            programmer?.AddGroupProgramming(assignableObjectModelView);
        }

        private void RemovePresetAssignmentForGroupProgrammingIfRequired(AssignableObjectModelViewBase assignableObjectModelView)
        {
            var programmer = GroupProgrammerFactory.Build(PresetContainerModelView);
            programmer?.RemoveGroupProgramming(assignableObjectModelView);
        }

        /// <summary>
        /// Returns true once both guards pass, even if every object in the leaf area is filtered
        /// out. A false result stops the caller's area loop. Each object that passes the filter
        /// gets a fresh preset assignment, which is associated through the handler and then
        /// group-programmed.
        /// </summary>
        private bool AddPresetAssignmentForAssignableObjectInLeafArea(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            bool canCreateNewPresetAssignmentAndDeleteOld = CheckIfCanCreateNewPresetAssignmentAndDeleteOld(assignableObjectModelViewBase);
            if (canCreateNewPresetAssignmentAndDeleteOld && CheckNewPresetAssignmentConflictsWithSecurityModeAssignment(assignableObjectModelViewBase))
            {
                var listOfAllAssignableObjectInLeafArea = AssignObjectTypeHandler.GetListOfAllAssignableObjectInLeafArea(assignableObjectModelViewBase);
                foreach (AssignableObjectModelViewBase assignableObjectModelView in listOfAllAssignableObjectInLeafArea)
                {
                    if (CanAddPresetAssignmentForAssignableObject(assignableObjectModelView))
                    {
                        PresetAssignmentModelView newPresetAssignment = GetNewPresetAssignmentForAssignableObject(assignableObjectModelView);
                        // When whole areas are programmed and the settings don't call for default
                        // values, a switched zone that had no assignment before starts at level 1,
                        // which is on, instead of the new assignment's own level.
                        if (assignableObjectModelView.ControlType == ControlType.Switched
                            && SelectedAssignObjectType == AssignObjectType.Area
                            && assignableObjectModelView.AssociatedPresetAssignmentModelView == null
                            && !ShouldPresetAssignmentHaveDefaultValues())
                        {
                            //Set Default Level of New Preset to 1 for -Switched On and False for Switched Off
                            newPresetAssignment.Level = 1;//Switched On - Level 1
                        }

                        AssignObjectTypeHandler.AssociatePresetAssignmentWithAssignableObject(assignableObjectModelView, newPresetAssignment);

                        PerformGroupProgrammingIfRequired(assignableObjectModelView);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds an assignment to every zone in the layer that passes the same per-object filter
        /// used for leaf areas, followed by group programming. No conflict or replace checks are
        /// run here.
        /// </summary>
        private void AddPresetAssignmentForAssignableObjectInZoneLayer(ZoneLayerModelView zoneLayerModelView)
        {
            foreach (ZoneModelView zoneModelView in zoneLayerModelView.ZoneCollection)
            {
                if (CanAddPresetAssignmentForAssignableObject(zoneModelView))
                {
                    PresetAssignmentModelView newPresetAssignment = GetNewPresetAssignmentForAssignableObject(zoneModelView);
                    AssignObjectTypeHandler.AssociatePresetAssignmentWithAssignableObject(zoneModelView, newPresetAssignment);

                    PerformGroupProgrammingIfRequired(zoneModelView);
                }
            }
        }

        /// <summary>
        /// Filters out CCO RGB zones in single-scene programming, and CCO maintained lighting zones
        /// when those are hidden. The conditional expression binds after the &amp;&amp;, so the
        /// cast to ZoneModelView is only done for lighting zones. In security-mode programming, a
        /// zone's lock/unlock validity replaces any earlier result, so a filtered CCO zone can
        /// still be allowed.
        /// </summary>
        private bool CanAddPresetAssignmentForAssignableObject(AssignableObjectModelViewBase assignableObjectModelView)
        {
            bool canAddPresetAssignment = true;
            if (isSingleSceneProgrammingModelTypeSelected && assignableObjectModelView.ControlType == ControlType.CCORGBLightingZone)
            {
                canAddPresetAssignment = false;
            }
            else if (HideCCOMaintainedLightingZones && assignableObjectModelView.ObjectType == ObjectType.LightingZone ? (assignableObjectModelView as ZoneModelView).LoadType == LoadType.CCOMaintained : false)
            {
                canAddPresetAssignment = false;
            }
            if (SupportedProgramAction == Programming.ProgramAction.DefineSecurityMode)
            {
                if (assignableObjectModelView is ZoneModelView zoneModelView)
                {
                    canAddPresetAssignment = zoneModelView.IsLockUnlockProgrammingValid;
                }
            }
            return canAddPresetAssignment;
        }

        /// <summary>
        /// Walks the same set of areas as the add path but does no per-area checks and never stops
        /// early, so each listed area is cleared.
        /// </summary>
        private void RemovePresetAssignmentForAssignableObjectInArea(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
            if (areaModelView != null && !areaModelView.IsLeaf)
            {
                List<AreaModelView> areaViewList = null;
                if (selectedAssignObjectType != AssignObjectType.HyperionLightingGroup)
                {
                    areaViewList = areaModelView.ChildLeafAreaModelViewList.Where(area => area.IsInstanceArea == false).ToList();
                }
                else
                {
                    areaViewList = areaModelView.AllNonLeafAreas;
                    areaViewList.Add(areaModelView);
                }

                foreach (AreaModelView childLeafAreaModelView in areaViewList)
                {
                    RemovePresetAssignmentForAssignableObjectInLeafArea(childLeafAreaModelView);
                }
            }
            else
            {
                RemovePresetAssignmentForAssignableObjectInLeafArea(assignableObjectModelViewBase);
            }
        }

        /// <summary>
        /// When the variable collection changes, the areas view is re-raised and the default
        /// assignable object type is reset, because the available choices may have changed.
        /// </summary>
        private void VariableModelViewCollectionWithoutVacationMode_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            RaisePropertyChangedEvent("AreasCollectionView");
            SetDefaultAssignableObjectType();
        }

        /// <summary>
        /// Returns the first press-on preset container of the selected programming. It returns null
        /// when nothing is selected or no container has that preset type.
        /// </summary>
        private PresetContainerModelView GetPressPresetContainerModelView()
        {
            if (SelectedProgrammingModelView != null)
            {
                foreach (PresetContainerModelView presetContainerModelView in SelectedProgrammingModelView.PresetContainerModelViewCollection)
                {
                    if (presetContainerModelView.PresetType.IsPressOnPreset())
                    {
                        return presetContainerModelView;
                    }
                }
            }
            return null;
        }

        protected virtual void ReInitailizeValuesOnEditCommand()
        {
            ReInitailizeSelectedLevelValue();
        }

        /// <summary>
        /// The level list is reset only when the selected node maps to an assignable object.
        /// </summary>
        private void ReInitailizeSelectedLevelValue()
        {
            AssignableObjectModelViewBase assignableObject = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);
            if (assignableObject!=null)
            {
                ResetLevelParameterValueCollection();
                var apm = assignableObject.AssociatedPresetAssignmentModelView;
            }
        }

        /// <summary>
        /// Accepts levels from 0 up to MAX_DIMMED_LEVEL_VALUE. The binary search needs the current
        /// list to be sorted by the same comparer, and a negative result means the level is
        /// missing. The list is then rebuilt from the default dimmed-zone levels plus the new one,
        /// so custom levels added earlier are dropped. For example, adding 37 yields the defaults
        /// with 37 sorted into place.
        /// </summary>
        protected virtual void AddNewLevelInLevelCollectionAndUpdateSelectedLevel(int newLevel)
        {
            if (newLevel > -1 && newLevel <= MAX_DIMMED_LEVEL_VALUE)
            {
                ParameterValueDisplayObject parameterValueDisplayObject = new ParameterValueDisplayObject(
                    I18NUtilities.ConvertToPercentString(newLevel, false),
                    newLevel, AssignmentCommandType.GotoLevel);

                if (LevelParameterValueCollection.ToList().BinarySearch(parameterValueDisplayObject, new ParameterValueDisplayObjectComparer()) < 0)
                {
                    List<ParameterValueDisplayObject> collection = new List<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandType.GotoLevel));
                    collection.Add(parameterValueDisplayObject);
                    collection.Sort(new ParameterValueDisplayObjectComparer());

                    LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(collection);
                }
            }
        }
        #endregion
    }
}
