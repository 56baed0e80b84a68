/*
 * Links room areas to scene presets for shade states and modes. The base handler calls these
 * Internal overrides to do the work. Each leaf area has two preset assignment slots, one for the
 * state group and one for the mode group, and most methods branch on the command group to pick one
 * slot or both. Parent areas hold no assignments of their own. Reads on a parent return values the
 * area aggregates from its descendants, while writes and delay changes recurse down to the leaf
 * areas. When a preset is selected, its assignments are bound back into the area slots, and
 * counts, delays and aggregated values are refreshed.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
	using System.Collections.Generic;
	using System.Linq;
	using Belridor.Gulliver.ModelViews;
	using Belridor.Gulliver.InfoObjects.ReferenceInfo;
	using Belridor.Gulliver.CommonServices;
	using Belridor.Gulliver.PlaceFirst;
	using Belridor.Gulliver.InfoObjects;
	using Belridor.Gulliver.QuantumResi;
	using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
	using Belridor.Gulliver.DomainObjects;

    /// <summary>
    /// Every override treats its assignable object as an AreaModelView, so areas are the only
    /// objects this handler acts on.
    /// </summary>
    public class HyperionAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        /// <summary>
        /// Registers with the base for the HyperionStates object type and the HyperionState command
        /// group.
        /// </summary>
        public HyperionAssignableObjectHandler()
            : base(AssignObjectType.HyperionStates, AssignmentCommandGroup.HyperionState)
        {
        }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            List<ParameterValueDisplayObject> listOfParameterValue = new List<ParameterValueDisplayObject>();
            // Returns a new list holding the state-group values from the area's assignable object,
            // so callers can reorder or trim it without touching the source; mode values come from
            // GetHyperionModeValuesInternal instead.
            return new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandGroup.HyperionState));
        }

        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView, AssignmentCommandGroup commandGroup)
        {
            AreaModelView area = assignableObjectModelViewBase as AreaModelView;
            if (area != null && area != null)
            {
                // Unknown removes both groups through the two-argument overload, which checks each
                // slot first; any other group is removed directly.
                if (commandGroup == AssignmentCommandGroup.Unknown)
                {
                    RemovePresetAssignmentForLeafAreaInternal(area, presetModelView);
                    return;
                }

                presetModelView.RemovePresetAssignment(area, commandGroup);
            }
        }

        /// <summary>
        /// Only slots that currently hold an assignment trigger a removal, so an area with only a
        /// mode assignment gets a single HyperionMode removal call.
        /// </summary>
        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            AreaModelView area = assignableObjectModelViewBase as AreaModelView;
            if (area != null)
            {
                if (area.HyperionStatePresetAssignment != null)
                {
                    presetModelView.RemovePresetAssignment(area, AssignmentCommandGroup.HyperionState);
                }

                if (area.HyperionModePresetAssignment != null)
                {
                    presetModelView.RemovePresetAssignment(area, AssignmentCommandGroup.HyperionMode);
                }
            }
        }

        /// <summary>
        /// A leaf contributes only itself to the collection, and an object that is not an area adds
        /// nothing.
        /// </summary>
        protected override void GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
            if (listOfAssignableObject == null)
            {
                listOfAssignableObject = new List<AssignableObjectModelViewBase>();
            }

            AreaModelView area = assignableObjectModelViewBase as AreaModelView;
            if (area != null)
            {
                listOfAssignableObject.Add(area);
            }
        }

        protected override PresetAssignmentModelView GetAssociatedPresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            AreaModelView area = assignableObject as AreaModelView;

            // Parent areas never own an assignment, so they report none for every group.
            if (area != null && !area.IsLeaf)
            {
                return null;
            }

            PresetAssignmentModelView returnValue = null;
            switch (commandGroup)
            {
                case AssignmentCommandGroup.HyperionState:
                    returnValue = area.HyperionStatePresetAssignment;
                    break;
                case AssignmentCommandGroup.HyperionMode:
                    returnValue = area.HyperionModePresetAssignment;
                    break;
                // Any other group, such as All, prefers the state assignment and falls back to the
                // mode assignment, so the result is null only when both slots are empty.
                default:
                    returnValue = area.HyperionStatePresetAssignment;
                    if (returnValue == null)
                    {
                        returnValue = area.HyperionModePresetAssignment;
                    }

                    break;
            }

            return returnValue;
        }

        protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            this.UpdateParameterValueOfAssignableObject(areaModelView, value, assignmentCommandParameterType);
        }

        protected override ParameterValueDisplayObject GetSelectedHyperionStateInternal(AssignableObjectModelViewBase assignableObject)
        {
            AreaModelView area = assignableObject as AreaModelView;
            // Reads the selected value from the leaf's state assignment; the base helper turns the
            // assignment into its display value.
            return this.GetSelectedLevelValueFromPresetAssignment(area.HyperionStatePresetAssignment);
        }

        protected override ParameterValueDisplayObject GetSelectedHyperionModeInternal(AssignableObjectModelViewBase assignableObject)
        {
            AreaModelView area = assignableObject as AreaModelView;
            return this.GetSelectedLevelValueFromPresetAssignment(area.HyperionModePresetAssignment);
        }

        /// <summary>
        /// A parent reports a shared state only when at least one descendant has an active state
        /// and all of them agree; two leaves with different states, or no active leaves at all,
        /// give null. Leaf areas always get null here.
        /// </summary>
        protected override ParameterValueDisplayObject GetSelectedHyperionStateForAreaInternal(AreaModelView area)
        {
            ParameterValueDisplayObject returnValue = null;
            if (!area.IsLeaf && area.DescendantActiveHyperionStateCount != 0 && !area.IsVaryingHyperionStateValue)
            {
                returnValue = area.HyperionStateValue;
            }

            return returnValue;
        }

        /// <summary>
        /// Same rule as the state version, using the mode counters and the mode varying flag.
        /// </summary>
        protected override ParameterValueDisplayObject GetSelectedHyperionModeForAreaInternal(AreaModelView area)
        {
            ParameterValueDisplayObject returnValue = null;
            if (!area.IsLeaf && area.DescendantActiveHyperionModeCount != 0 && !area.IsVaryingHyperionModeValue)
            {
                returnValue = area.HyperionModeValue;
            }

            return returnValue;
        }

        protected override void AssociatePresetAssignmentWithAssignableObjectInternal(AssignableObjectModelViewBase assignableObject, PresetAssignmentModelView presetAssignment)
        {
            AreaModelView area = assignableObject as AreaModelView;
            // Only the HyperionState and HyperionMode groups fill a slot; an assignment from any other
            // group is ignored.
            switch (presetAssignment.AssignmentCommandGroup)
            {
                case AssignmentCommandGroup.HyperionState:
                    area.HyperionStatePresetAssignment = presetAssignment;
                    break;
                case AssignmentCommandGroup.HyperionMode:
                    area.HyperionModePresetAssignment = presetAssignment;
                    break;
            }
        }

        /// <summary>
        /// Refreshes the aggregated level values across the related areas for the HyperionStates
        /// object type after a leaf's assignment changes.
        /// </summary>
        private static void UpdateHyperionSettingForAllAssociatedAreas(AreaModelView area)
        {
            area.UpdateLevelValueForAllAreas(AssignObjectType.HyperionStates);
        }

        /// <summary>
        /// Rebinds a newly selected preset: every shade assignment on an area is placed in its
        /// slot, adds one to the preset count for its group, and pushes its delay to the area.
        /// Assignments on non-areas and those not programmed for Hyperion are skipped.
        /// </summary>
        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (PresetAssignmentModelView presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                AreaModelView areaModelView = presetAssignment.AssignableObjectModelView as AreaModelView;
                if (areaModelView != null && presetAssignment.IsPresetAssignmentProgrammedForHyperion)
                {
                    switch (presetAssignment.AssignmentCommandGroup)
                    {
                        case AssignmentCommandGroup.HyperionState:
                            areaModelView.HyperionStatePresetAssignment = presetAssignment;
                            break;
                        case AssignmentCommandGroup.HyperionMode:
                            areaModelView.HyperionModePresetAssignment = presetAssignment;
                            break;
                        default: 
                            break;
                    }

                    areaModelView.UpdateAssociatedPresetCountForAssociatedAreas(presetAssignment.AssignmentCommandGroup, 1);
                    areaModelView.UpdateDelayValue(presetAssignment.Delay);
                    // The aggregated values are refreshed only when the stored level matches one
                    // of the assignment's listed parameters, so an unmatched level leaves the
                    // parents' aggregates as they were.
                    if (presetAssignment.LevelParameterCollection.Where(
                        parameter => parameter.DisplayValue == presetAssignment.Level).FirstOrDefault() != null)
                    {
                        UpdateHyperionSettingForAllAssociatedAreas(areaModelView);
                    }
                }
            }
        }

        /// <summary>
        /// A leaf returns its own list. A parent unions the lists of all its leaf areas, so a value
        /// shared by several leaves appears once, by the type's equality, in order of first
        /// appearance. The recursive call always takes the leaf branch.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView assignableObjectModelView)
        {
            List<ParameterValueDisplayObject> levelValues = new List<ParameterValueDisplayObject>();
            if (assignableObjectModelView.IsLeaf)
            {
                levelValues = this.GetLevelValueCollectionInternal(assignableObjectModelView).ToList();
            }
            else
            {
                foreach (AreaModelView area in assignableObjectModelView.GetAllLeafAreas(false))
                {
                    levelValues = levelValues.Union(this.GetLevelValueCollectionForAreasInternal(area)).ToList();
                }
            }

            return levelValues;
        }

        protected override void SetSelectedHyperionStateInternal(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
            AreaModelView area = assignableObject as AreaModelView;
            // Setting a value on a parent fans it out to every leaf below rather than storing it
            // on the parent.
            if (!area.IsLeaf)
            {
                this.SetSelectedHyperionStateForNonLeafArea(area, valueToSet);
                return;
            }

            // A leaf without a state assignment is left unchanged, so setting a value never
            // creates an assignment.
            if (area.HyperionStatePresetAssignment != null)
            {
                SetPresetAssignmentParameter(area.HyperionStatePresetAssignment, valueToSet);
            }
        }

        /// <summary>
        /// Walks the child tree depth-first, handing leaves to the leaf path and recursing into
        /// nested parents.
        /// </summary>
        private void SetSelectedHyperionStateForNonLeafArea(AreaModelView area, ParameterValueDisplayObject valueToSet)
        {
            foreach (AreaModelView areaMV in area.AreaModelViewCollection)
            {
                if (areaMV.IsLeaf)
                {
                    this.SetSelectedHyperionStateInternal(areaMV, valueToSet);
                }
                else
                {
                    this.SetSelectedHyperionStateForNonLeafArea(areaMV, valueToSet);
                }
            }
        }

        protected override void SetSelectedHyperionModeInternal(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
            AreaModelView area = assignableObject as AreaModelView;
            if (!area.IsLeaf)
            {
                this.SetSelectedHyperionModeForNonLeafArea(area, valueToSet);
                return;
            }

            if (area.HyperionModePresetAssignment != null)
            {
                SetPresetAssignmentParameter(area.HyperionModePresetAssignment, valueToSet);
            }
        }

        /// <summary>
        /// Mirror of the state walk, applying the mode value to every leaf below the area.
        /// </summary>
        private void SetSelectedHyperionModeForNonLeafArea(AreaModelView area, ParameterValueDisplayObject valueToSet)
        {
            foreach (AreaModelView areaMV in area.AreaModelViewCollection)
            {
                if (areaMV.IsLeaf)
                {
                    this.SetSelectedHyperionModeInternal(areaMV, valueToSet);
                }
                else
                {
                    this.SetSelectedHyperionModeForNonLeafArea(areaMV, valueToSet);
                }
            }
        }

        /// <summary>
        /// Sets the command before the level and then lets the assignment adjust its command to its
        /// level options. If a PreValidationException is thrown, the old command and level are both
        /// restored, so the assignment is not left half-updated. Other exceptions pass to the
        /// caller.
        /// </summary>
        private static void SetPresetAssignmentParameter(PresetAssignmentModelView presetAssignment, ParameterValueDisplayObject valueToSet)
        {
            int oldValue = presetAssignment.Level;
            AssignmentCommandType oldCommand = presetAssignment.AssignmentCommandType;
            try
            {
                presetAssignment.AssignmentCommandType = valueToSet.DisplayObjectCommand;
                presetAssignment.Level = valueToSet.DisplayValue;
                presetAssignment.UpdateCommandAccordingToLevelOptions();
            }
            catch (PreValidationException)
            {
                presetAssignment.AssignmentCommandType = oldCommand;
                presetAssignment.Level = oldValue;
            }
        }

        protected override ICollection<ParameterValueDisplayObject> GetHyperionModeValuesInternal(DomainObjectModelViewBase assignableObject)
        {
            List<ParameterValueDisplayObject> listOfHyperionMode = new List<ParameterValueDisplayObject>();
            // Returns a new list of the mode-group values from the assignable object.
            listOfHyperionMode = new List<ParameterValueDisplayObject>((assignableObject as AssignableObjectModelViewBase).AssignableObject.GetListOfDisplayParameterValues(AssignmentCommandGroup.HyperionMode));
            return listOfHyperionMode;
        }

        /// <summary>
        /// For Unknown, true when either slot is filled; any group other than the three handled gives
        /// false.
        /// </summary>
        protected override bool IsPresetAssignmentAssociatedWithAssignableObjectInternal(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            AreaModelView area = (AreaModelView)assignableObject;
            bool returnValue = false;
            switch (commandGroup)
            {
                case AssignmentCommandGroup.HyperionState:
                    returnValue = area.HyperionStatePresetAssignment != null;
                    break;
                case AssignmentCommandGroup.HyperionMode:
                    returnValue = area.HyperionModePresetAssignment != null;
                    break;
                case AssignmentCommandGroup.Unknown:
                    returnValue = area.HyperionStatePresetAssignment != null || area.HyperionModePresetAssignment != null;
                    break;
                default:
                    break;
            }

            return returnValue;
        }

        protected override void RemovePresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, PresetModelView preset, AssignmentCommandGroup commandGroup)
        {
            // Unknown removes both shade groups from the preset, state first and then mode.
            if (commandGroup == AssignmentCommandGroup.Unknown)
            {
                preset.RemovePresetAssignment(assignableObject, AssignmentCommandGroup.HyperionState);
                preset.RemovePresetAssignment(assignableObject, AssignmentCommandGroup.HyperionMode);
            }
            else
            {
                preset.RemovePresetAssignment(assignableObject, commandGroup);
            }
        }

        /// <summary>
        /// Forwards the count change to the area, which applies it to its associated areas for the
        /// given group; selecting a preset passes 1 per assignment.
        /// </summary>
        protected override void UpdateTheActiveAssignableObjectCountInternal(
            PresetModelView preset,
            AssignableObjectModelViewBase assignableObject,
            AssignmentCommandGroup commandGroup,
            int count)
        {
            AreaModelView area = (AreaModelView)assignableObject;
            area.UpdateAssociatedPresetCountForAssociatedAreas(commandGroup, count);
        }

        /// <summary>
        /// The state and mode groups are fully assigned when every descendant leaf has an active
        /// entry: three leaves with three active states give true, and with two give false. Unknown
        /// defers to the area for this handler's object type. Non-areas and other groups give
        /// false.
        /// </summary>
        internal override bool AreAllObjectAssigned(AssignableObjectModelViewBase assignableObjectModelViewBase, bool isSingleSceneProgrammingModelTypeSelected, AssignmentCommandGroup commandGroupOfAssociatedAssignment)
        {
            bool returnValue = false;

            AreaModelView area = assignableObjectModelViewBase as AreaModelView;
            if (area != null)
            {
                switch (commandGroupOfAssociatedAssignment)
                {
                    case AssignmentCommandGroup.HyperionState:
                        returnValue = area.DescendantLeafAreaCount == area.DescendantActiveHyperionStateCount;
                        break;
                    case AssignmentCommandGroup.Unknown:
                        returnValue = area.AreAllObjectAssigned(this.CurrentAssignObjectType);
                        break;
                    case AssignmentCommandGroup.HyperionMode:
                        returnValue = area.DescendantLeafAreaCount == area.DescendantActiveHyperionModeCount;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// A leaf gets the delay directly; a parent sets it on each area in its
        /// ChildLeafAreaModelViewList.
        /// </summary>
        protected override void SetDelayValueForAreaNodeInternal(AreaModelView areaModelView, int parameterValue)
        {
            if (areaModelView.IsLeaf)
            {
                SetDelayForLeafArea(areaModelView, parameterValue);
            }
            else
            {
                foreach (var area in areaModelView.ChildLeafAreaModelViewList)
                {
                    SetDelayForLeafArea(area, parameterValue);
                }
            }
        }

        /// <summary>
        /// Applies the same delay to whichever of the two slots are filled, leaving empty slots
        /// alone.
        /// </summary>
        private static void SetDelayForLeafArea(AreaModelView areaModelView, int parameterValue)
        {
            if (areaModelView.HyperionModePresetAssignment != null)
            {
                areaModelView.HyperionModePresetAssignment.Delay = parameterValue;
            }

            if (areaModelView.HyperionStatePresetAssignment != null)
            {
                areaModelView.HyperionStatePresetAssignment.Delay = parameterValue;
            }
        }
    }
}
